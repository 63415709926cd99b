// Stand-in for Unity's rendering, camera, animation and audio parts (state only: nothing is drawn or heard).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal Material m_material;
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public Material() { m_name = "Default-Material"; }
		public Material(Material p_source) { m_name = p_source.m_name; mainTexture = p_source.mainTexture; color = p_source.color; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	/// <summary>Keeps the image bytes it is given (not decoded).</summary>
	public class Texture2D : Texture
	{
		internal byte[] m_bytes;
		public TextureFormat format;
		public Texture2D(int p_width, int p_height) : this(p_width, p_height, TextureFormat.ARGB32, false) { }
		public Texture2D(int p_width, int p_height, TextureFormat p_format, bool p_mipmap) { width = p_width; height = p_height; format = p_format; }
		/// <summary>
		/// Width and height stay as constructed and the call always reports success. Unity's
		/// LoadImage resizes the texture to the image and returns false on data it cannot read.
		/// </summary>
		public bool LoadImage(byte[] p_data)
		{
			m_bytes = p_data;
			return true;
		}
		/// <summary>
		/// Gives back whatever bytes LoadImage stored, or an empty array. It does not encode pixels
		/// to PNG as Unity does.
		/// </summary>
		public byte[] EncodeToPNG() { return m_bytes ?? new byte[0]; }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		/// <summary>
		/// Play, Stop and PlayOneShot do nothing in this stub, unlike Unity, which plays the clip.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip p_clip, float p_volume) { }
	}

	/// <summary>Orthographic camera: pixels per unit = pixel rect height / (2 * orthographicSize); no rotation.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// <summary>First active camera whose object is tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Player.m_all)
				{
					if (g.tag != "MainCamera" || !g.activeInHierarchy) continue;
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		float PixelsPerUnit { get { return rect.height * Screen.height / (2f * orthographicSize); } }
		Vector2 PixelCenter { get { return new Vector2((rect.x + rect.width / 2f) * Screen.width, (rect.y + rect.height / 2f) * Screen.height); } }

		public Vector3 WorldToScreenPoint(Vector3 p_world)
		{
			Vector3 d = p_world - transform.position;
			Vector2 c = PixelCenter;
			return new Vector3(c.x + d.x * PixelsPerUnit, c.y + d.y * PixelsPerUnit, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p_screen)
		{
			Vector3 p = transform.position;
			Vector2 c = PixelCenter;
			return new Vector3(p.x + (p_screen.x - c.x) / PixelsPerUnit, p.y + (p_screen.y - c.y) / PixelsPerUnit, p.z + p_screen.z);
		}
	}

	public struct AnimatorStateInfo
	{
		public int nameHash;
		public float normalizedTime;
	}

	/// <summary>One state whose normalizedTime advances by deltaTime / length; onEnd is called once when it reaches 1.</summary>
	public class Animator : Behaviour
	{
		public float length = 1f;
		public Action onEnd;
		internal int m_hash;
		internal float m_time;
		internal bool m_ended;

		public void Play(int p_stateNameHash, int p_layer = -1, float p_normalizedTime = 0f)
		{
			m_hash = p_stateNameHash;
			m_time = p_normalizedTime;
			m_ended = p_normalizedTime >= 1f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int p_layer)
		{
			return new AnimatorStateInfo { nameHash = m_hash, normalizedTime = m_time };
		}

		void Update()
		{
			m_time += Time.deltaTime / length;
			if (m_time < 1f || m_ended) return;
			m_ended = true;
			if (onEnd != null) onEnd();
		}
	}
}
