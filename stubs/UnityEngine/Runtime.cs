// Stand-in for Unity's runtime services (UnityEngine): Time, Input, Application, Debug, Screen, Cursor, Resources,
// SceneManager, and the platform APIs that do nothing here (movies, the Java bridge of Android, social platforms).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum CursorLockMode { None, Locked, Confined }
	public enum CursorMode { Auto, ForceSoftware }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Mouse0 = 323, JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }

		/// <summary>
		/// Sums the fixed frame times that Advance adds, like unscaledTime, instead of reading a
		/// wall clock as Unity does, so it does not move within a frame.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return unscaledTime; }
		}

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = Engine.FrameTime;
			unscaledTime += unscaledDeltaTime;
			deltaTime = Engine.FrameTime * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = time = unscaledDeltaTime = unscaledTime = 0f;
		}
	}

	public struct Touch
	{
		public TouchPhase phase;
	}

	// Keys and the mouse button are pressed through the console: a key or a click is down for one frame.
	public static class Input
	{
		static HashSet<KeyCode> queued = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal static bool MouseHeld;
		public static bool simulateMouseWithTouches = true;
		public static Vector3 mousePosition { get; internal set; }

		public static bool mousePresent
		{
			get { return true; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		internal static void Press(KeyCode key)
		{
			queued.Add(key);
		}

		internal static void BeginFrame()
		{
			down = queued;
			queued = new HashSet<KeyCode>();
		}

		internal static void EndFrame()
		{
			down.Clear();
		}

		internal static void Reset()
		{
			queued.Clear();
			down.Clear();
			MouseHeld = false;
		}

		public static bool anyKeyDown
		{
			get { return down.Count > 0; }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && MouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down.Contains(KeyCode.Mouse0);
		}

		/// <summary>
		/// True on the very frame the click goes down, since a click here is down for one frame
		/// only; Unity reports it on the frame the button is released.
		/// </summary>
		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && down.Contains(KeyCode.Mouse0);
		}

		/// <summary>
		/// Always 0 for any axis name; Unity reads the axis from the input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			return 0f;
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static bool runInBackground;
		public static int targetFrameRate = -1;

		public static RuntimePlatform platform
		{
			// Always LinuxPlayer whatever the host system, where Unity reports the platform the
			// player runs on.
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static bool isMobilePlatform
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string bundleIdentifier
		{
			get { return "com.vilemonarch.ohsir"; }
		}

		public static string persistentDataPath
		{
			get { return Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "", ".config", "unity3d", "Vile Monarch", "Oh...Sir!! The Hollywood Roast"); }
		}

		public static string dataPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "OhSir_Data"); }
		}

		public static void Quit()
		{
			Engine.Quit();
		}
	}

	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	// Logs go to standard error, so that standard output holds what the screen shows.
	public static class Debug
	{
		class Logger : ILogger
		{
			public bool logEnabled { get; set; } = true;
		}

		public static readonly ILogger unityLogger = new Logger();

		static void Write(string kind, object message)
		{
			if (unityLogger.logEnabled)
				Console.Error.WriteLine(kind + message);
		}

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		public static void LogException(Exception exception)
		{
			Write("Exception: ", exception);
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	// One display at 1920x1080, which the game fills.
	public static class Screen
	{
		public static int sleepTimeout;
		public static bool fullScreen = true;

		public static Resolution currentResolution
		{
			get { return new Resolution { width = 1920, height = 1080 }; }
		}

		/// <summary>
		/// Only records the fullscreen flag; width, height and currentResolution stay 1920x1080,
		/// whereas Unity changes the resolution.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			fullScreen = fullscreen;
		}

		public static int width
		{
			get { return 1920; }
		}

		public static int height
		{
			get { return 1080; }
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;

		/// <summary>
		/// Empty body: the texture is ignored, whereas Unity swaps the cursor image.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
		}
	}

	// Resources: prefabs from the registered builders; other assets from the files under the Resources folder
	// (text assets are read; images and sounds are blank placeholders named after their files).
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type type)
		{
			Object prefab = Engine.LoadPrefab(path);
			if (prefab != null && type.IsInstanceOfType(prefab))
				return prefab;
			string folder = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(folder))
				return null;
			return Directory.GetFiles(folder).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
				.Select(f => LoadFile(f, type)).FirstOrDefault(a => a != null);
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return LoadAll(path, typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] LoadAll(string path, Type type)
		{
			string folder = Path.Combine(Root, path);
			IEnumerable<string> files = Directory.Exists(folder)
				? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
				: new string[0];
			return files.Select(f => LoadFile(f, type)).Where(a => a != null).ToArray();
		}

		static Object LoadFile(string file, Type type)
		{
			string extension = Path.GetExtension(file).ToLowerInvariant();
			Type kind = extension == ".png" || extension == ".jpg" || extension == ".psd"
				? (type == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D))
				: extension == ".wav" || extension == ".ogg" || extension == ".mp3" ? typeof(AudioClip)
				: extension == ".meta" ? null : typeof(TextAsset);
			if (kind == null || !type.IsAssignableFrom(kind))
				return null;
			string key = kind.Name + ":" + file;
			if (loaded.TryGetValue(key, out Object asset) && asset)
				return asset;
			asset = Engine.Placeholder(kind, Path.GetFileNameWithoutExtension(file));
			if (asset is TextAsset text)
				text.Bytes = File.ReadAllBytes(file);
			return loaded[key] = asset;
		}

		/// <summary>
		/// Does nothing, and LoadFile keeps its cache entry; Unity unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		/// <summary>
		/// Frees nothing; Unity unloads the assets no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}

	// No movie plays here.
	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			return false;
		}
	}

	// The Java bridge of Android: this is no Android device. A static field reads the Android SDK's constant where
	// the game reads one; the ui-mode manager reports the normal (not television) mode.
	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, int> constants = new Dictionary<string, int> { { "UI_MODE_TYPE_NORMAL", 1 }, { "UI_MODE_TYPE_TELEVISION", 4 } };

		public AndroidJavaObject()
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			return Value<T>(constants.TryGetValue(fieldName, out int value) ? value : 0);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Value<T>(methodName == "getCurrentModeType" ? constants["UI_MODE_TYPE_NORMAL"] : 0);
		}

		static T Value<T>(int number)
		{
			if (typeof(T) == typeof(int))
				return (T)(object)number;
			return typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject() : default(T);
		}

		public IntPtr GetRawObject()
		{
			return IntPtr.Zero;
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}

	public struct jvalue
	{
	}

	public static class AndroidJNI
	{
		public static IntPtr FindClass(string name)
		{
			return IntPtr.Zero;
		}

		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			return IntPtr.Zero;
		}

		public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			return null;
		}
	}

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
		{
			return IntPtr.Zero;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Engine.LoadScene(sceneName);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			Engine.LoadScene(sceneBuildIndex);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
	}

	public interface IScore
	{
		string userID { get; }
		int rank { get; }
	}

	public interface ILeaderboard
	{
	}
}
