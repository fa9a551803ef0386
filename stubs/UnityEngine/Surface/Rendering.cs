// Stand-in for Unity's rendering and animation types (Renderer, SpriteRenderer, Sprite, Texture2D, RenderTexture, Camera, Mesh, Gizmos, Animator): state only, nothing is drawn; Animator.SetTrigger sends its event message.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public string sortingLayerName = "Default";

		public virtual Bounds bounds
		{
			get { return WorldBounds(transform, Vector2.zero, Vector2.zero); }
		}

		// The world axis-aligned box around a local box (center, size) of t.
		internal static Bounds WorldBounds(Transform t, Vector2 center, Vector2 size)
		{
			Vector2 e = size / 2f;
			return WorldBounds(t, new Vector2[] { new Vector2(-e.x, -e.y), new Vector2(e.x, -e.y), new Vector2(-e.x, e.y), new Vector2(e.x, e.y) }, center);
		}

		internal static Bounds WorldBounds(Transform t, Vector2[] points, Vector2 offset)
		{
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			foreach (Vector2 point in points)
			{
				Vector3 p = t.TransformPoint(point + offset);
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
			if (points.Length == 0)
				min = max = t.TransformPoint(offset);
			return new Bounds((min + max) / 2f, max - min);
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		public override Bounds bounds
		{
			get { return sprite == null ? base.bounds : WorldBounds(transform, sprite.bounds.center, sprite.bounds.size); }
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class Mesh : Object
	{
		public Bounds bounds;
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public enum TextureFormat { RGB24 = 3 }

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		/// <summary>
		/// Copies nothing; in Unity this reads pixels from RenderTexture.active into the texture
		/// and Apply uploads them, but both are empty here.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}

		// A real baseline JPEG of the texture's size, all mid grey (nothing is drawn).
		public byte[] EncodeToJPG()
		{
			int w = Math.Max(width, 1), h = Math.Max(height, 1);
			MemoryStream s = new MemoryStream();
			s.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 }, 0, 7);
			for (int i = 0; i < 64; i++)
				s.WriteByte(1);
			s.Write(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 1, 1, 0x11, 0 }, 0, 13);
			// One-code Huffman tables: DC difference 0 and end of block, each the 1-bit code 0.
			foreach (byte table in new byte[] { 0x00, 0x10 })
			{
				s.Write(new byte[] { 0xFF, 0xC4, 0, 20, table, 1 }, 0, 6);
				s.Write(new byte[16], 0, 16);
			}
			s.Write(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 }, 0, 10);
			int bits = 2 * ((w + 7) / 8) * ((h + 7) / 8);
			s.Write(new byte[bits / 8], 0, bits / 8);
			if (bits % 8 != 0)
				s.WriteByte((byte)(0xFF >> (bits % 8)));
			s.Write(new byte[] { 0xFF, 0xD9 }, 0, 2);
			return s.ToArray();
		}
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Bounds bounds { get; private set; }

		Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
			Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
			return new Sprite { texture = texture, rect = rect, bounds = new Bounds(center, size) };
		}
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public RenderTexture targetTexture;

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera camera in Object.FindObjectsOfType<Camera>())
				{
					if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
						return camera;
				}
				return null;
			}
		}

		public void Render()
		{
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}

	// Data plus one rule: SetTrigger sends the message its events name for that trigger (the clip's animation event).
	public sealed class Animator : Behaviour
	{
		public Dictionary<string, string> events = new Dictionary<string, string>();

		public void SetTrigger(string name)
		{
			// The message goes out during the call; in Unity a trigger only sets an Animator
			// parameter, and an animation event fires later as the clip plays.
			string message;
			if (events != null && events.TryGetValue(name, out message))
				gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}

	public sealed class Animation : Behaviour
	{
	}
}
