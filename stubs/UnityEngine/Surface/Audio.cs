// Stand-in for Unity's AudioSource and AudioClip: state only, no sound is played.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }

		public float length
		{
			get { return frequency > 0 ? (float)samples / frequency : 0f; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float pitch = 1f;

		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop; Unity clears it by itself once a non-looping clip ends.
		/// </summary>
		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
