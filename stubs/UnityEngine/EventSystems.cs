// Stand-in for Unity's event system (UnityEngine.EventSystems): the current selection, the pointer event data and
// the handler interfaces. The console's click sends the pointer events through ExecuteEvents, as the input module does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Interfaces, event data and selection state that the console's clicks and keys drive;
	/// EventSystem keeps its enabled instances in a static list, and SetSelectedGameObject sends
	/// deselect to the old object and select to the new one.
	/// </summary>
	public interface IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface ISelectHandler : IEventSystemHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public interface IDeselectHandler : IEventSystemHandler
	{
		void OnDeselect(BaseEventData eventData);
	}

	public interface ISubmitHandler : IEventSystemHandler
	{
		void OnSubmit(BaseEventData eventData);
	}

	public abstract class AbstractEventData
	{
		/// <summary>
		/// Does nothing in this stub, and nothing records that the event was used, unlike Unity,
		/// where Use marks the event as used.
		/// </summary>
		public void Use()
		{
		}

		public virtual void Reset()
		{
		}
	}

	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}

		public BaseInputModule currentInputModule
		{
			get { return eventSystem ? eventSystem.currentInputModule : null; }
		}

		public GameObject selectedObject
		{
			get { return eventSystem ? eventSystem.currentSelectedGameObject : null; }
			set { eventSystem?.SetSelectedGameObject(value, this); }
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }

		public InputButton button;
		public bool eligibleForClick;
		public RaycastResult pointerCurrentRaycast;
		public GameObject pointerEnter;
		public GameObject pointerPress;
		public GameObject pointerDrag;
		public Vector2 position;
		public Vector2 pressPosition;
		public List<GameObject> hovered = new List<GameObject>();

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class BaseInput : UIBehaviour
	{
		public bool mousePresent
		{
			get { return Input.mousePresent; }
		}
	}

	public abstract class BaseInputModule : UIBehaviour
	{
		public BaseInput input
		{
			get { return GetComponent<BaseInput>() ?? gameObject.AddComponent<BaseInput>(); }
		}
	}

	public class StandaloneInputModule : BaseInputModule
	{
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		[NonSerialized] GameObject selected;

		public static EventSystem current
		{
			get { return systems.FirstOrDefault(s => s); }
		}

		public bool alreadySelecting { get; private set; }

		public GameObject currentSelectedGameObject
		{
			get { return selected ? selected : null; }
		}

		public BaseInputModule currentInputModule
		{
			get { return GetComponent<BaseInputModule>(); }
		}

		// The editor's "Event System" object comes with its input module.
		internal override void OnAdded()
		{
			if (!GetComponent<BaseInputModule>())
				gameObject.AddComponent<StandaloneInputModule>();
		}

		protected override void OnEnable()
		{
			systems.Add(this);
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (alreadySelecting)
			{
				Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
				return;
			}
			alreadySelecting = true;
			try
			{
				if (selected == this.selected)
					return;
				ExecuteEvents.Execute<IDeselectHandler>(this.selected, h => h.OnDeselect(pointer));
				this.selected = selected;
				ExecuteEvents.Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
			}
			finally
			{
				alreadySelecting = false;
			}
		}
	}

	public static class ExecuteEvents
	{
		// Calls the handlers of that kind on the object's enabled components; false when it has none.
		public static bool Execute<T>(GameObject target, Action<T> handler) where T : IEventSystemHandler
		{
			if (!target || !target.activeInHierarchy)
				return false;
			List<T> handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
			// A handler that throws here skips the remaining handlers and reaches the caller,
			// unlike Unity, which logs the exception and goes on.
			foreach (T h in handlers)
				handler(h);
			return handlers.Count > 0;
		}

		// The first object up the hierarchy that handles that kind gets it, as a click on a button's label reaches the button.
		public static GameObject ExecuteHierarchy<T>(GameObject target, Action<T> handler) where T : IEventSystemHandler
		{
			for (Transform t = target ? target.transform : null; t != null; t = t.parent)
				if (Execute(t.gameObject, handler))
					return t.gameObject;
			return null;
		}
	}
}
