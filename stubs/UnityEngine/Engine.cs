// Stand-in for the Unity player's runtime: the live objects, messages called by name, activation, destruction
// at the end of the frame, coroutines, the fixed frame step, prefab and scene builders with Unity's
// deserialization wiring, and Instantiate's deep copy. Not a Unity API: the host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Audio;

namespace UnityEngine
{
	public static class Engine
	{
		class BuildContext
		{
			public readonly List<GameObject> Made = new List<GameObject>();
			public readonly HashSet<GameObject> Copies = new HashSet<GameObject>();
			public bool Asset;
		}

		public const float FrameTime = 1f / 60f;

		static readonly List<GameObject> live = new List<GameObject>();
		static readonly Stack<BuildContext> builds = new Stack<BuildContext>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();
		static readonly HashSet<(Component, string)> none = new HashSet<(Component, string)>();
		static string pendingScene;

		// Exceptions thrown by messages and coroutines: Unity logs them and goes on; tests read them.
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get; private set; }

		internal static bool Building
		{
			get { return builds.Count > 0; }
		}

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabBuilders[path] = build;
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes.RemoveAll(s => s.Key == name);
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		// A reference that the editor leaves None: the builder's wiring keeps it null.
		public static void None(Component owner, string field)
		{
			none.Add((owner, field));
		}

		// Destroys every object (kept ones too) and forgets queued work, as a fresh start of the player.
		public static void Reset()
		{
			// Destroying may make objects (an OnDisable that asks for a singleton): they go too.
			while (LiveObjects().Any(g => g.transform.parent == null))
				foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null).ToList())
					DestroyNow(go);
			live.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			prefabs.Clear();
			Exceptions.Clear();
			pendingScene = null;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
		}

		// Loads a scene at once, as the player does with the first scene before the first frame.
		public static void Start(string scene)
		{
			LoadNow(scene);
		}

		public static void Quit()
		{
			Broadcast("OnApplicationQuit");
			QuitRequested = true;
		}

		public static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour b in Behaviours().OfType<MonoBehaviour>().Where(b => b.go.activeInHierarchy))
				Send(b, message, args);
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				Frame();
		}

		/// <summary>
		/// Unity's player loop also sends FixedUpdate on its fixed time step, but no frame here
		/// sends FixedUpdate.
		/// </summary>
		public static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			StartNew();
			foreach (Behaviour b in Behaviours())
				if (b.started && b.enableCalled && b.go.activeInHierarchy)
					Send(b, "Update");
			RunCoroutines(false);
			foreach (Behaviour b in Behaviours())
				if (b.started && b.enableCalled && b.go.activeInHierarchy)
					Send(b, "LateUpdate");
			RunCoroutines(true);
			foreach (Object obj in destroyQueue.ToList())
				DestroyNow(obj);
			destroyQueue.Clear();
			Input.EndFrame();
			if (pendingScene != null)
				LoadNow(pendingScene);
		}

		// Start, once, for each behaviour enabled since: before its first Update, and before any input reaches it.
		internal static void StartNew()
		{
			foreach (Behaviour b in Behaviours())
				if (!b.started && b.enableCalled && b.go.activeInHierarchy)
				{
					b.started = true;
					Send(b, "Start");
				}
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			return live.Where(go => !go.destroyed).ToList();
		}

		static List<Behaviour> Behaviours()
		{
			return LiveObjects().SelectMany(go => go.components.OfType<Behaviour>()).ToList();
		}

		internal static int RootIndex(GameObject go)
		{
			return LiveObjects().Where(g => g.transform.parent == null).ToList().IndexOf(go);
		}

		// Messages: the most derived declaration of that name, whatever its access, as Unity finds it.
		internal static bool Send(Component target, string message, params object[] args)
		{
			MethodInfo method = FindMessage(target.GetType(), message, args.Length);
			if (method == null || target.destroyed)
				return method != null;
			try
			{
				method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
			return true;
		}

		static MethodInfo FindMessage(Type type, string message, int argCount)
		{
			var key = (type, message, argCount);
			if (messages.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; found == null && t != typeof(Component) && t != null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount);
			return messages[key] = found;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// Objects and activation.
		internal static void Register(GameObject go)
		{
			if (builds.Count > 0)
			{
				builds.Peek().Made.Add(go);
				go.isAsset = builds.Peek().Asset;
			}
			if (!go.isAsset)
				live.Add(go);
		}

		static bool Quiet(GameObject go)
		{
			return builds.Count > 0 || go.isAsset;
		}

		internal static void Added(Component component)
		{
			if (!Quiet(component.go) && component.go.activeInHierarchy)
				Wake(component);
		}

		static void Wake(Component component)
		{
			if (!(component is Behaviour behaviour) || component.destroyed)
				return;
			if (!component.awakened)
			{
				component.awakened = true;
				Send(component, "Awake");
			}
			if (behaviour.enabled && !component.enableCalled && !component.destroyed && component.go.activeInHierarchy)
			{
				component.enableCalled = true;
				Send(component, "OnEnable");
			}
		}

		static void WakeTree(GameObject go)
		{
			foreach (Component component in go.components.ToList())
				if (go.activeInHierarchy)
					Wake(component);
			foreach (Transform child in go.transform.children.ToList())
				if (go.activeInHierarchy && child.gameObject.activeSelf)
					WakeTree(child.gameObject);
		}

		static void SleepTree(GameObject go)
		{
			foreach (Component component in go.components.ToList())
				Sleep(component);
			foreach (Transform child in go.transform.children.ToList())
				SleepTree(child.gameObject);
		}

		static void Sleep(Component component)
		{
			if (component.enableCalled)
			{
				component.enableCalled = false;
				Send(component, "OnDisable");
			}
			coroutines.ForEach(c => c.Done |= c.Owner == component);
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (Quiet(go) || go.activeInHierarchy == wasActive)
				return;
			if (wasActive)
				SleepTree(go);
			else
				WakeTree(go);
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			if (behaviour.go == null || Quiet(behaviour.go) || !behaviour.awakened || !behaviour.go.activeInHierarchy)
				return;
			if (behaviour.enabled)
				Wake(behaviour);
			else if (behaviour.enableCalled)
			{
				behaviour.enableCalled = false;
				Send(behaviour, "OnDisable");
			}
		}

		internal static bool NeedsRectTransform(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
				if (t.Namespace == "UnityEngine.UI" || t == typeof(Canvas))
					return true;
			return false;
		}

		internal static void ToRectTransform(GameObject go)
		{
			Transform old = go.transform;
			var rect = new RectTransform { go = go, parentValue = old.parentValue, children = old.children };
			rect.localScale = old.localScale;
			rect.localRotation = old.localRotation;
			if (old.parentValue != null)
				old.parentValue.children[old.parentValue.children.IndexOf(old)] = rect;
			old.children.ForEach(c => c.parentValue = rect);
			go.components[0] = rect;
			old.destroyed = true;
		}

		// Destruction: at the end of the frame, or at once.
		internal static void Destroy(Object obj, bool immediate)
		{
			if (!obj)
				return;
			if (immediate)
				DestroyNow(obj);
			else if (!destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			// A Transform falls through to the last branch and is only marked destroyed; Unity
			// refuses to destroy a Transform and logs an error instead.
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy && !go.isAsset)
					SleepTree(go);
				DestroyTree(go);
				go.transform.parentValue?.children.Remove(go.transform);
				go.transform.parentValue = null;
			}
			else if (obj is Component component && !(obj is Transform))
			{
				Sleep(component);
				if (component.awakened)
					Send(component, "OnDestroy");
				component.go.components.Remove(component);
				component.destroyed = true;
			}
			else
				obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToList())
				DestroyTree(child.gameObject);
			foreach (Component component in go.components.ToList())
			{
				if (component.awakened)
					Send(component, "OnDestroy");
				component.destroyed = true;
			}
			go.destroyed = true;
			live.Remove(go);
		}

		// Coroutines.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine { Owner = owner };
			coroutine.Stack.Push(routine);
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Coroutine routine)
		{
			coroutines.ForEach(c => c.Done |= c.Owner == owner && (routine == null || c == routine));
		}

		static void Step(Coroutine coroutine)
		{
			coroutine.Wait = null;
			coroutine.LastFrame = Time.frameCount;
			while (!coroutine.Done)
			{
				IEnumerator top = coroutine.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					coroutine.Done = true;
					return;
				}
				if (!moved)
				{
					coroutine.Stack.Pop();
					coroutine.Done = coroutine.Stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					coroutine.Stack.Push(nested);
					continue;
				}
				coroutine.Wait = top.Current;
				if (top.Current is WaitForSeconds seconds)
					coroutine.ResumeAt = Time.time + seconds.Seconds;
				return;
			}
		}

		static bool Ready(Coroutine coroutine, bool endOfFrame)
		{
			if (coroutine.Wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || coroutine.LastFrame == Time.frameCount)
				return false;
			switch (coroutine.Wait)
			{
				case WaitForSeconds _:
					return Time.time >= coroutine.ResumeAt - 0.0001f;
				case Coroutine other:
					return other.Done;
				case CustomYieldInstruction custom:
					return !custom.keepWaiting;
				default:
					return true;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine coroutine in coroutines.ToList())
			{
				coroutine.Done |= !coroutine.Owner || !coroutine.Owner.go.activeInHierarchy;
				if (!coroutine.Done && Ready(coroutine, endOfFrame))
					Step(coroutine);
			}
			coroutines.RemoveAll(c => c.Done);
		}

		// Scenes and prefabs.
		internal static void LoadScene(string name)
		{
			if (scenes.Any(s => s.Key == name))
				pendingScene = name;
			else
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
		}

		internal static void LoadScene(int index)
		{
			if (index >= 0 && index < scenes.Count)
				pendingScene = scenes[index].Key;
			else
				Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
		}

		static void LoadNow(string name)
		{
			pendingScene = null;
			foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null && !g.persistent))
				DestroyNow(go);
			Application.loadedLevelName = name;
			Build(scenes.First(s => s.Key == name).Value, false);
		}

		internal static Object LoadPrefab(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject prefab) && prefab)
				return prefab;
			if (!prefabBuilders.TryGetValue(path, out Func<GameObject> builder))
				return null;
			GameObject root = null;
			Build(() => root = builder(), true);
			return prefabs[path] = root;
		}

		static void Build(Action builder, bool asset)
		{
			var context = new BuildContext { Asset = asset };
			builds.Push(context);
			try
			{
				builder();
				Wire(context.Made.SelectMany(go => go.components).ToList(), context.Copies);
			}
			finally
			{
				builds.Pop();
			}
			if (asset)
				return;
			foreach (GameObject go in context.Made.Where(g => g.transform.parent == null && g.activeInHierarchy))
				WakeTree(go);
		}

		// Fields as Unity serializes them: every instance field of the stand-in's own types, Unity's rules elsewhere.
		static List<FieldInfo> Fields(Type type)
		{
			if (fields.TryGetValue(type, out List<FieldInfo> list))
				return list;
			list = type.BaseType == null || type == typeof(Object) ? new List<FieldInfo>() : new List<FieldInfo>(Fields(type.BaseType));
			if (type.Assembly == typeof(Engine).Assembly)
				list.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => !f.IsNotSerialized && !f.IsInitOnly));
			else
				list.AddRange(SerializationRules.Fields(type).Where(f => f.DeclaringType == type));
			return fields[type] = list;
		}

		static bool IsArt(Type type)
		{
			return type == typeof(Sprite) || typeof(Texture).IsAssignableFrom(type) || type == typeof(AudioClip)
				|| type == typeof(Material) || type == typeof(TextAsset) || type == typeof(AudioMixer);
		}

		// Deserialization wiring: strings empty, arrays and lists empty, serializable classes created, and a null
		// object reference wired to the one object of its type that the builder made, else to a new child named after it.
		// Copies that the builder instantiated keep what they copied, as a prefab's None stays None in its instances.
		static void Wire(List<Component> made, HashSet<GameObject> copies)
		{
			var queue = new Queue<Component>(made.Where(c => !copies.Contains(c.gameObject)));
			var generation = new Dictionary<Component, int>();
			while (queue.Count > 0)
			{
				Component owner = queue.Dequeue();
				generation.TryGetValue(owner, out int depth);
				Func<Type, string, bool, object> resolve = (type, name, hidden) =>
				{
					if (hidden || depth > 4)
						return null;
					Object wired = Resolve(type, name, owner, made);
					if (wired is Component created && !made.Contains(created) && !generation.ContainsKey(created))
					{
						generation[created] = depth + 1;
						queue.Enqueue(created);
					}
					return wired;
				};
				WireFields(owner, owner.GetType(), resolve, 0);
				owner.OnDeserialized();
			}
		}

		static void WireFields(object target, Type type, Func<Type, string, bool, object> resolve, int depth)
		{
			foreach (FieldInfo field in Fields(type))
			{
				if (field.DeclaringType.Assembly == typeof(Engine).Assembly && !field.IsDefined(typeof(WiredAttribute), false)
					|| target is Component owner && none.Remove((owner, field.Name)))
					continue;
				bool hidden = field.IsDefined(typeof(HideInInspector), false);
				field.SetValue(target, WireValue(field.GetValue(target), field.FieldType, field.Name, hidden, resolve, depth));
			}
		}

		static object WireValue(object value, Type type, string name, bool hidden, Func<Type, string, bool, object> resolve, int depth)
		{
			if (type == typeof(string))
				return value ?? "";
			if (typeof(Object).IsAssignableFrom(type))
				return value as Object ? value : resolve(type, name, hidden);
			if (depth > 10)
				return value;
			if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = (IList)value ?? (type.IsArray ? Array.CreateInstance(element, 0) : (IList)Activator.CreateInstance(type));
				for (int i = 0; i < list.Count; i++)
					list[i] = WireValue(list[i], element, name + i, hidden, resolve, depth + 1);
				return list;
			}
			if (!SerializationRules.IsSerializableClass(type) || type.Namespace == "UnityEngine" && type.IsValueType)
				return value;
			value = value ?? SerializationRules.CreateInstance(type);
			WireFields(value, type, resolve, depth + 1);
			return value;
		}

		static Object Resolve(Type type, string name, Component owner, List<Component> made)
		{
			if (IsArt(type))
				return Placeholder(type, name);
			if (type == typeof(GameObject))
				return NewChild(owner, name, false);
			if (!typeof(Component).IsAssignableFrom(type))
				return null;
			List<Component> matches = made.Where(type.IsInstanceOfType).ToList();
			if (matches.Count == 1)
				return matches[0];
			Type concrete = type == typeof(UI.Graphic) ? typeof(UI.Image) : type == typeof(UI.Selectable) ? typeof(UI.Button) : type;
			if (concrete.IsAbstract || concrete.IsInterface)
				return null;
			GameObject child = NewChild(owner, name, NeedsRectTransform(concrete) || concrete == typeof(RectTransform));
			return typeof(Transform).IsAssignableFrom(concrete) ? child.transform : child.AddComponent(concrete);
		}

		static GameObject NewChild(Component owner, string name, bool ui)
		{
			var child = ui || owner.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			child.transform.SetParent(owner.transform, false);
			return child;
		}

		internal static Object Placeholder(Type type, string name)
		{
			var placeholder = (Object)Activator.CreateInstance(type, true);
			placeholder.name = name;
			return placeholder;
		}

		// Instantiate: a deep copy of the hierarchy, references inside it remapped to the copies.
		internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var context = new BuildContext { Asset = builds.Count > 0 && builds.Peek().Asset };
			builds.Push(context);
			GameObject clone;
			try
			{
				clone = CopyTree(source, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
					if (pair.Key is Component component)
						CopyFields(component, pair.Value, component.GetType(), map);
				clone.name = source.name + "(Clone)";
				if (parent != null)
					clone.transform.SetParent(parent, position.HasValue);
				if (position.HasValue)
					clone.transform.position = position.Value;
				if (rotation.HasValue)
					clone.transform.rotation = rotation.Value;
			}
			finally
			{
				builds.Pop();
			}
			if (builds.Count > 0)
			{
				builds.Peek().Made.AddRange(context.Made);
				builds.Peek().Copies.UnionWith(context.Made);
			}
			else if (clone.activeInHierarchy)
				WakeTree(clone);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			copy.activeSelfValue = source.activeSelfValue;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component component in source.components.Skip(1))
			{
				var added = (Component)Activator.CreateInstance(component.GetType(), true);
				copy.AttachComponent(added);
				added.OnAdded();
				map[component] = added;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo field in Fields(type))
				field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map));
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
		{
			if (value == null || value is string || type.IsPrimitive || type.IsEnum)
				return value;
			if (value is Object obj)
				return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
			if (value is Events.UnityEventBase unityEvent)
				return unityEvent.CopyFor(map);
			if (value is IList list && (type.IsArray || type.IsGenericType))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList copy = type.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < list.Count; i++)
				{
					object item = CopyValue(list[i], element, map);
					if (type.IsArray)
						copy[i] = item;
					else
						copy.Add(item);
				}
				return copy;
			}
			if (!SerializationRules.IsSerializableClass(type) || type.IsValueType && type.Namespace == "UnityEngine")
				return value;
			object target = SerializationRules.CreateInstance(type);
			CopyFields(value, target, type, map);
			return target;
		}
	}

	// Marks a reference of a stand-in component that the editor sets, so that a builder's scene gets it wired.
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class WiredAttribute : Attribute
	{
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Wait;
		internal float ResumeAt;
		internal int LastFrame;
		internal bool Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return predicate(); }
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always true, so a coroutine that yields one resumes on the next frame, as after a plain
		/// yield; in Unity it waits until the operation has finished.
		/// </summary>
		public bool isDone
		{
			get { return true; }
		}
	}
}
