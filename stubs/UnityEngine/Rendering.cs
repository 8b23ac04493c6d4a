// Stand-in for the Unity engine: cameras, renderers, materials, textures, meshes, animation and audio.
// Nothing is drawn or played: the objects keep what the game gives them.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		float Aspect { get { return (float)Screen.width / Screen.height; } }

		// An orthographic projection along the camera's forward axis.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((v.x / (orthographicSize * Aspect) + 1) * 0.5f * Screen.width, (v.y / orthographicSize + 1) * 0.5f * Screen.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 v = new Vector3((position.x / Screen.width * 2 - 1) * orthographicSize * Aspect, (position.y / Screen.height * 2 - 1) * orthographicSize, position.z);
			return transform.position + transform.rotation * v;
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.rotation * Vector3.forward);
		}
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1;
		public Camera worldCamera;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] bool Instanced;

		// As in Unity, the first read makes a copy of the shared material for this renderer alone.
		public Material material
		{
			get
			{
				if (!Instanced)
				{
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					Instanced = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; Instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Mesh : Object
	{
		/// <summary>
		/// Unity's mesh arrays come back as copies and change the mesh only when assigned; here
		/// writing an element of these arrays changes the mesh at once.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public Vector3 BoundsMin;
		public Vector3 BoundsMax;

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { BoundsMin = BoundsMax = Vector3.zero; return; }
			BoundsMin = BoundsMax = vertices[0];
			foreach (Vector3 v in vertices)
			{
				BoundsMin = new Vector3(Mathf.Min(BoundsMin.x, v.x), Mathf.Min(BoundsMin.y, v.y), Mathf.Min(BoundsMin.z, v.z));
				BoundsMax = new Vector3(Mathf.Max(BoundsMax.x, v.x), Mathf.Max(BoundsMax.y, v.y), Mathf.Max(BoundsMax.z, v.z));
			}
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { ARGB32 = 5 }

	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public int width;
		public int height;
	}

	// Keeps its pixels, row by row from the bottom, as Unity's textures do.
	public class Texture2D : Texture
	{
		public Color[] Pixels = new Color[0];

		internal Texture2D() { }
		/// <summary>
		/// The format and mipChain arguments are ignored here; Unity uses them to lay out the
		/// texture.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			Pixels = new Color[width * height];
		}
		public void SetPixel(int x, int y, Color color)
		{
			// A point outside the texture is dropped here, while Unity clamps or repeats it
			// according to wrapMode.
			if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color;
		}
		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
		}
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;

		/// <summary>
		/// isPlaying stays true until Stop is called, even with no clip; Unity clears it once the
		/// clip ends.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
		}
		public void Stop()
		{
			isPlaying = false;
		}
	}
}
