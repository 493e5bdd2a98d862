// Stand-in for Unity's rendering, sound and GUI parts: nothing is drawn or played; each keeps the
// values that scripts set, so that the host can print them.
using System;
using StbImageSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; }
	}

	public class Texture2D : Texture
	{
		readonly Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[Math.Max(0, width * height)];
		}

		/// <summary>Reads a PNG; row 0 is the image's bottom row, as in Unity.</summary>
		internal static Texture2D FromPng(byte[] data)
		{
			ImageResult img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
			var tex = new Texture2D(img.Width, img.Height);
			for (int y = 0; y < img.Height; y++)
				for (int x = 0; x < img.Width; x++)
				{
					int i = 4 * ((img.Height - 1 - y) * img.Width + x);
					tex.pixels[y * img.Width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
				}
			return tex;
		}

		/// <summary>Coordinates outside the texture are clamped to its edge.</summary>
		public Color GetPixel(int x, int y)
		{
			if (pixels.Length == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
		}
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		/// <summary>pivot is given in parts of the rect (0 to 1), as Unity takes it.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture.name };
		}
		/// <summary>A blank sprite: one unit square, centred.</summary>
		internal static Sprite Blank()
		{
			var tex = new Texture2D(100, 100) { name = "Blank" };
			return Create(tex, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
		}
		public Bounds bounds
		{
			get
			{
				Vector2 size = rect.size / pixelsPerUnit;
				Vector2 centre = (rect.size / 2f - pivot) / pixelsPerUnit;
				return new Bounds(centre, size);
			}
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Material material
		{
			get { return mat ?? (mat = new Material()); }
			set { mat = value; }
		}
		public Material sharedMaterial { get { return material; } set { material = value; } }
		/// <summary>Visible while active and its bounds meet the main camera's view.</summary>
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				Camera cam = Camera.main;
				Vector3 c = cam.transform.position;
				// The view comes from the main camera's orthographic size and aspect, whatever its
				// projection, and only in x and y, while Unity's isVisible counts any camera, the
				// scene view included, and is updated by rendering.
				Vector3 view = new Vector3(2f * cam.orthographicSize * cam.aspect, 2f * cam.orthographicSize, 0f);
				Bounds b = bounds;
				b.center = new Vector3(b.center.x, b.center.y, 0f);
				return b.Intersects(new Bounds(new Vector3(c.x, c.y, 0f), view));
			}
		}
		/// <summary>
		/// A renderer with no sprite shape, such as MeshRenderer here, is taken as a unit square at
		/// its position with zero depth, scaled by its lossy scale, while Unity takes a
		/// MeshRenderer's bounds from its mesh.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(Vector3.one, Abs(transform.lossyScale))); } }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), 0f); }
		internal override void ResetCopy() { if (mat != null) mat = new Material { color = mat.color }; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return new Bounds(transform.position, Vector3.zero);
				Bounds b = sprite.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(b.center, s), Vector3.Scale(b.size, Abs(s)));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
	}

	public class Collider2D : Behaviour
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	/// <summary>One unit square by default, as in Unity.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset = Vector2.zero;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				// Rotation is left out of the box, while Unity's collider bounds enclose the
				// rotated box.
				return new Bounds(transform.position + Vector3.Scale(offset, s), Vector3.Scale(size, Renderer.Abs(s)));
			}
		}
	}

	/// <summary>No clips: Play records the state, and animation events come from the host.</summary>
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public string state { get; private set; } = string.Empty;
		public void Play(string stateName) { state = stateName; }
		public void Play(string stateName, int layer) { state = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		internal override void ResetCopy() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
	}

	public enum EventType { Layout, Repaint }

	/// <summary>The GUI event that OnGUI handles: the host sends a Layout, then a Repaint, each frame.</summary>
	public class Event
	{
		public EventType type;
		public static Event current { get; internal set; } = new Event { type = EventType.Repaint };
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		/// <summary>Nothing is drawn: the last texture and colour are kept.</summary>
		public static Texture lastTexture { get; private set; }
		public static void DrawTexture(Rect position, Texture image) { lastTexture = image; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
		public int fontSize { get; set; }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class Button : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class CanvasRenderer : Component
	{
		float alpha = 1f;
		public void SetAlpha(float value) { alpha = value; }
		public float GetAlpha() { return alpha; }
	}
}
