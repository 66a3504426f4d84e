// Stand-in for Unity's events (UnityEngine.Events). Listeners added while a scene or prefab is built are the
// editor's persistent ones: Instantiate copies them onto the copied objects, RemoveAllListeners leaves them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		[NonSerialized] readonly List<Delegate> persistent = new List<Delegate>();
		[NonSerialized] readonly List<Delegate> runtime = new List<Delegate>();

		protected void Add(Delegate listener)
		{
			(Engine.Building ? persistent : runtime).Add(listener);
		}

		protected IEnumerable<T> Listeners<T>()
		{
			return persistent.Concat(runtime).OfType<T>().ToList();
		}

		public void RemoveAllListeners()
		{
			runtime.Clear();
		}

		internal UnityEventBase CopyFor(Dictionary<Object, Object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			// Listeners aimed at a mapped object are rebound to its copy; others, lambdas too,
			// keep their original target, where Unity persists only calls on objects.
			foreach (Delegate listener in persistent)
				copy.persistent.Add(listener.Target is Object target && map.TryGetValue(target, out Object mapped)
					? Delegate.CreateDelegate(listener.GetType(), mapped, listener.Method)
					: listener);
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in Listeners<UnityAction>())
				call();
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Listeners<UnityAction<T0>>())
				call(arg0);
		}
	}
}
