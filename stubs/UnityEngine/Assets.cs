// Stand-in for Unity's assets and scene components (UnityEngine): textures, sprites, sounds, text assets, materials,
// cameras, canvases, renderers and the audio source and mixer. Nothing is drawn or heard: pixels are stored,
// a sound "plays" for its length as time passes, a mixer stores its parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum SpriteMeshType { FullRect, Tight }
	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

	public class Texture : Object
	{
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
		public virtual int width { get; protected set; } = 1;
		public virtual int height { get; protected set; } = 1;
	}

	public sealed class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D()
		{
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			Resize(width, height);
		}

		void Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		Color[] Pixels
		{
			get { return pixels ?? (pixels = new Color[width * height]); }
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				Pixels[y * width + x] = color;
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(Pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(colors, j * blockWidth, Pixels, (y + j) * width + x, blockWidth);
		}

		public void Apply()
		{
		}

		// The image's size is read from its PNG header; its pixels stay blank (nothing is drawn here).
		public bool LoadImage(byte[] data)
		{
			// Only a PNG header is recognized here, so any other data gives false; Unity's
			// LoadImage also decodes JPG data.
			if (data == null || data.Length < 24 || Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
				return false;
			Resize(BigEndian(data, 16), BigEndian(data, 20));
			return true;
		}

		static int BigEndian(byte[] data, int offset)
		{
			return data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];
		}

		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = Pixels[y * width + x];
					foreach (float channel in new[] { c.r, c.g, c.b, c.a })
						raw.WriteByte((byte)Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f));
				}
			}
			var compressed = new MemoryStream();
			using (var zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true))
				raw.WriteTo(zlib);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			WriteBigEndian(header, 0, width);
			WriteBigEndian(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteBigEndian(byte[] data, int offset, int value)
		{
			for (int i = 0; i < 4; i++)
				data[offset + i] = (byte)(value >> (24 - 8 * i));
		}

		static void WriteChunk(Stream png, string type, byte[] data)
		{
			var bytes = new byte[8 + data.Length + 4];
			WriteBigEndian(bytes, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, bytes, 4);
			data.CopyTo(bytes, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= bytes[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteBigEndian(bytes, 8 + data.Length, (int)~crc);
			png.Write(bytes, 0, bytes.Length);
		}
	}

	public sealed class Sprite : Object
	{
		Texture2D spriteTexture;
		Rect spriteRect;
		float pixelsPerUnit = 100f;

		public Texture2D texture
		{
			get { return spriteTexture ?? (spriteTexture = new Texture2D(1, 1) { name = name }); }
		}

		public Rect rect
		{
			get { return spriteRect.width > 0 ? spriteRect : new Rect(0, 0, texture.width, texture.height); }
		}

		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f)); }
		}

		/// <summary>
		/// The pivot, extrude and mesh type are ignored, so bounds always stay centred on the
		/// origin; in Unity they follow the pivot and are centred only for a centre pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return new Sprite { spriteTexture = texture, spriteRect = rect, pixelsPerUnit = pixelsPerUnit };
		}
	}

	// A placeholder clip lasts one second of silence.
	public sealed class AudioClip : Object
	{
		public int channels
		{
			get { return 1; }
		}

		public int frequency
		{
			get { return 44100; }
		}

		public int samples
		{
			get { return frequency; }
		}

		public float length
		{
			get { return samples / (float)frequency; }
		}

		public AudioDataLoadState loadState
		{
			get { return AudioDataLoadState.Loaded; }
		}

		public bool LoadAudioData()
		{
			return true;
		}

		public bool UnloadAudioData()
		{
			return true;
		}

		public bool GetData(float[] data, int offsetSamples)
		{
			Array.Clear(data, 0, data.Length);
			return true;
		}
	}

	public class TextAsset : Object
	{
		internal byte[] Bytes = new byte[0];

		public string text
		{
			get { return Encoding.UTF8.GetString(Bytes); }
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public sealed class Camera : Behaviour
	{
		public static Camera main
		{
			get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}

		/// <summary>
		/// The position comes back unchanged; Unity projects it through the camera into pixel
		/// coordinates.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}

	public sealed class Canvas : Behaviour
	{
		public bool overrideSorting;
		public float scaleFactor = 1f;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Camera worldCamera;

		// A root canvas covers the screen.
		internal override void OnAdded()
		{
			if (transform.parent == null && transform is RectTransform rect)
				rect.sizeDelta = new Vector2(Screen.width, Screen.height);
		}

		public static void ForceUpdateCanvases()
		{
		}
	}

	public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
	{
		public float alpha = 1f;
		public bool interactable = true;

		/// <summary>
		/// Always true, since this stub has no blocksRaycasts; Unity's CanvasGroup answers with its
		/// blocksRaycasts setting.
		/// </summary>
		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
		{
			return true;
		}
	}

	public class Renderer : Component
	{
		[NonSerialized] Material instance;
		public bool enabled = true;
		public int sortingOrder;

		public Material material
		{
			get { return instance ?? (instance = new Material { name = name + " (Instance)" }); }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Animator : Behaviour
	{
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUITexture : GUIElement
	{
	}

	// A clip plays for its length (times pitch) in unscaled time; one-shots count while they last.
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float panStereo;
		public float pitch = 1f;
		public float volume = 1f;
		public bool playOnAwake = true;
		[NonSerialized] float startedAt = -1f;
		[NonSerialized] float pausedAt = -1f;
		[NonSerialized] float oneShotsUntil = -1f;

		float Elapsed
		{
			get { return ((pausedAt >= 0 ? pausedAt : Time.unscaledTime) - startedAt) * pitch; }
		}

		public bool isPlaying
		{
			get
			{
				bool main = clip != null && startedAt >= 0 && pausedAt < 0 && (loop || Elapsed < clip.length);
				return main || Time.unscaledTime < oneShotsUntil;
			}
		}

		public float time
		{
			get { return clip == null || startedAt < 0 ? 0f : loop ? Elapsed % clip.length : Mathf.Min(Elapsed, clip.length); }
			set
			{
				float now = pausedAt >= 0 ? pausedAt : Time.unscaledTime;
				startedAt = now - value / (pitch == 0 ? 1f : pitch);
			}
		}

		void Awake()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		public void Play()
		{
			startedAt = Time.unscaledTime;
			pausedAt = -1f;
		}

		public void Stop()
		{
			startedAt = pausedAt = oneShotsUntil = -1f;
		}

		public void Pause()
		{
			if (startedAt >= 0 && pausedAt < 0)
				pausedAt = Time.unscaledTime;
		}

		public void UnPause()
		{
			if (pausedAt < 0)
				return;
			startedAt += Time.unscaledTime - pausedAt;
			pausedAt = -1f;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			PlayOneShot(oneShot, 1f);
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (oneShot != null)
				oneShotsUntil = Mathf.Max(oneShotsUntil, Time.unscaledTime + oneShot.length);
		}
	}
}

namespace UnityEngine.Audio
{
	// A mixer's exposed parameters: each exists at 0 dB until set.
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}

		/// <summary>
		/// Always true, with 0 for a name never set; Unity returns false for a name that the mixer
		/// does not expose.
		/// </summary>
		public bool GetFloat(string name, out float value)
		{
			parameters.TryGetValue(name, out value);
			return true;
		}
	}
}
