/*
 * Plays background music and sound effects for the whole game. One looping AudioSource on the
 * manager's own object plays the music, and each effect gets a new child object of the given
 * parent with its own AudioSource. These effect sources are kept in a list so the effect switch
 * can mute them all. Both switches read PlayerPrefs on every get and default to on. Their setters
 * save at once and apply to the live sources. Clips are looked up by name in the Musics family
 * through AssetLoader, so a name that is not found plays a null clip.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the background music and sound effects (clips of the Musics family); the on/off settings are kept in PlayerPrefs.
/// </summary>
public class SoundManager : SingletonMono<SoundManager>
{
	public enum AudioOutputGroup
	{
		SoundEffect,
		Driving
	}

	private AudioSource m_music;
	private List<AudioSource> m_effects = new List<AudioSource>();

	protected override void Awake()
	{
		base.Awake();
		m_music = gameObject.AddComponent<AudioSource>();
		m_music.loop = true;
		// The switch is read once here; later changes reach the source through the setter.
		m_music.mute = !enabledBackgroundMuisc;
	}

	protected override bool isGlobalScope
	{
		get { return true; }
	}

	public bool enabledBackgroundMuisc
	{
		get { return PlayerPrefs.GetInt("enabledBackgroundMuisc", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("enabledBackgroundMuisc", value ? 1 : 0);
			PlayerPrefs.Save();
			m_music.mute = !value;
		}
	}

	public bool enaledSoundEffect
	{
		get { return PlayerPrefs.GetInt("enaledSoundEffect", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("enaledSoundEffect", value ? 1 : 0);
			PlayerPrefs.Save();
			// Entries whose objects Destroy has already removed are dropped before they are
			// touched.
			m_effects.RemoveAll(source => source == null);
			foreach (AudioSource source in m_effects)
			{
				source.mute = !value;
			}
		}
	}

	public void PlayBackgroundMusic(string name)
	{
		AudioClip clip = AssetLoader.LoadObjectFromCacheOrAssetBundle<AudioClip>(AssetFamily.Musics, name);
		// Asking for the clip that is already playing leaves it running rather than restarting it.
		if (m_music.clip == clip && m_music.isPlaying)
		{
			return;
		}
		m_music.clip = clip;
		m_music.Play();
	}

	public AudioSource PlaySoundEffect(Transform parent, string name, AudioOutputGroup group)
	{
		return PlaySoundEffect(parent, name, false, group);
	}

	public AudioSource PlaySoundEffect(Transform parent, string name, bool loop, AudioOutputGroup group)
	{
		return Play(parent, AssetLoader.LoadObjectFromCacheOrAssetBundle<AudioClip>(AssetFamily.Musics, name), loop);
	}

	public AudioSource PlaySoundEffect(Transform parent, AudioClip clip)
	{
		return Play(parent, clip, false);
	}

	/// <summary>
	/// Stops and removes the effects playing the named clip.
	/// </summary>
	public void StopSoundEffect(string name)
	{
		m_effects.RemoveAll(source => source == null);
		foreach (AudioSource source in m_effects.FindAll(source => source.clip != null && source.clip.name == name))
		{
			source.Stop();
			Destroy(source.gameObject);
			m_effects.Remove(source);
		}
	}

	/// <summary>
	/// Plays the clip on a new child of parent; a clip that does not loop removes its object when done.
	/// </summary>
	private AudioSource Play(Transform parent, AudioClip clip, bool loop)
	{
		GameObject effect = new GameObject(clip != null ? clip.name : "SoundEffect");
		effect.transform.SetParent(parent, false);
		AudioSource source = effect.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = loop;
		source.mute = !enaledSoundEffect;
		source.Play();
		if (!loop)
		{
			// A null clip gives a delay of 0, so its object is destroyed at once.
			Destroy(effect, clip != null ? clip.length : 0f);
		}
		m_effects.RemoveAll(item => item == null);
		m_effects.Add(source);
		return source;
	}
}
