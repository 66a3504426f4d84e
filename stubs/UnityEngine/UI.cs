// Stand-in for Unity's UI (UnityEngine.UI): graphics with stored colours and sprites, texts, and the selectables
// with Unity's states (normal, highlighted, pressed, disabled), sprite swap, clicks, toggles, sliders and input fields.
// No layout engine and no drawing: layout calls keep the stored sizes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public bool raycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		/// <summary>
		/// Does nothing here; Unity fades the graphic's drawn alpha to the given value over the
		/// duration, leaving color as it is.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		[NonSerialized] Sprite overridden;
		public bool preserveAspect;

		public Sprite overrideSprite
		{
			get { return overridden ? overridden : sprite; }
			set { overridden = value; }
		}

		public void SetNativeSize()
		{
			if (overrideSprite)
				rectTransform.sizeDelta = overrideSprite.rect.size;
		}
	}

	public struct UILineInfo
	{
		public int startCharIdx;
	}

	// Lines are the text's own line breaks (no wrapping without a font).
	public class TextGenerator
	{
		readonly Text owner;

		internal TextGenerator(Text owner)
		{
			this.owner = owner;
		}

		public IList<UILineInfo> lines
		{
			get
			{
				var list = new List<UILineInfo> { new UILineInfo() };
				string text = owner.text ?? "";
				for (int i = 0; i < text.Length; i++)
					if (text[i] == '\n')
						list.Add(new UILineInfo { startCharIdx = i + 1 });
				return list;
			}
		}

		public int lineCount
		{
			get { return lines.Count; }
		}

		public int characterCount
		{
			get { return (owner.text ?? "").Length + 1; }
		}

		public int characterCountVisible
		{
			get { return (owner.text ?? "").Length; }
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public int fontSize = 14;
		public float lineSpacing = 1f;
		[NonSerialized] TextGenerator generator;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public TextGenerator cachedTextGenerator
		{
			get { return generator ?? (generator = new TextGenerator(this)); }
		}
	}

	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color disabledColor;
		public float colorMultiplier;
		public float fadeDuration;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f), pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
					disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f
				};
			}
		}
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite;
		public Sprite pressedSprite;
		public Sprite disabledSprite;
	}

	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		public Mode mode;
		public Selectable selectOnUp;
		public Selectable selectOnDown;
		public Selectable selectOnLeft;
		public Selectable selectOnRight;

		public static Navigation defaultNavigation
		{
			get { return new Navigation { mode = Mode.Automatic }; }
		}
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		public Transition transition = Transition.ColorTint;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public SpriteState spriteState;
		public Navigation navigation = Navigation.defaultNavigation;
		[NonSerialized] bool isPointerInside;
		[NonSerialized] bool isPointerDown;
		[NonSerialized] bool hasSelection;

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
					return;
				m_Interactable = value;
				if (!value && EventSystem.current && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
				Transit(false);
			}
		}

		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { m_TargetGraphic = value; }
		}

		public Image image
		{
			get { return m_TargetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}

		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable())
					return SelectionState.Disabled;
				if (isPointerDown && isPointerInside)
					return SelectionState.Pressed;
				return hasSelection || isPointerInside ? SelectionState.Highlighted : SelectionState.Normal;
			}
		}

		// The editor gives a new button its own image as the target graphic.
		internal override void OnDeserialized()
		{
			if (m_TargetGraphic == null)
				m_TargetGraphic = GetComponent<Graphic>();
		}

		protected override void Awake()
		{
			if (m_TargetGraphic == null)
				m_TargetGraphic = GetComponent<Graphic>();
		}

		protected override void OnEnable()
		{
			if (EventSystem.current && EventSystem.current.currentSelectedGameObject == gameObject)
				hasSelection = true;
			Transit(true);
		}

		protected override void OnDisable()
		{
			isPointerInside = isPointerDown = hasSelection = false;
			Transit(true);
		}

		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			// Every enabled CanvasGroup above counts here; Unity stops climbing at a group that
			// ignores parent groups.
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group && group.enabled && !group.interactable)
					return false;
			}
			return true;
		}

		void Transit(bool instant)
		{
			if (isActiveAndEnabled)
				DoStateTransition(currentSelectionState, instant);
		}

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			// Only sprite swap happens here; for ColorTint, Unity's default, Unity tints the
			// target graphic from colors, and for Animation it sets animator triggers.
			if (transition != Transition.SpriteSwap || image == null)
				return;
			image.overrideSprite = state == SelectionState.Highlighted ? spriteState.highlightedSprite
				: state == SelectionState.Pressed ? spriteState.pressedSprite
				: state == SelectionState.Disabled ? spriteState.disabledSprite : null;
		}

		public virtual void Select()
		{
			if (EventSystem.current && !EventSystem.current.alreadySelecting)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			isPointerDown = true;
			Transit(false);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			isPointerDown = false;
			Transit(false);
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			isPointerInside = true;
			Transit(false);
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			isPointerInside = false;
			Transit(false);
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
			hasSelection = true;
			Transit(false);
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			hasSelection = false;
			Transit(false);
		}
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		void Press()
		{
			if (IsActive() && IsInteractable())
				m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				Press();
		}

		/// <summary>
		/// Unity also shows the pressed state for the fade duration after a submit; here the state
		/// stays as it was.
		/// </summary>
		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
		}
	}

	public class ToggleGroup : UIBehaviour
	{
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			// Only stores and raises onValueChanged; Unity also shows or hides the check graphic
			// and tells the toggle's group.
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
				isOn = !isOn;
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (IsActive() && IsInteractable())
				isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		public float minValue;
		public float maxValue = 1f;
		public bool wholeNumbers;
		[SerializeField] float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();

		public float value
		{
			get { return m_Value; }
			set
			{
				// Rounds before clamping, where Unity clamps first: with minValue 0.5, an input of
				// 0.2 gives 0.5 here and 0 in Unity.
				float clamped = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
				if (m_Value == clamped)
					return;
				m_Value = clamped;
				onValueChanged.Invoke(clamped);
			}
		}
	}

	/// <summary>
	/// Plain fields here: Unity clamps value and size to 0 to 1 and raises onValueChanged when
	/// value changes.
	/// </summary>
	public class Scrollbar : Selectable
	{
		public float value;
		public float size = 0.2f;
	}

	/// <summary>
	/// Only a selectable here, without the options and the list that Unity's dropdown opens on a
	/// click.
	/// </summary>
	public class Dropdown : Selectable
	{
	}

	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField] string m_Text = "";
		public SubmitEvent onEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public bool isFocused { get; private set; }

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		[Obsolete("onValueChange has been renamed to onValueChanged")]
		public OnChangeEvent onValueChange
		{
			get { return m_OnValueChanged; }
		}

		public string text
		{
			get { return m_Text; }
			set
			{
				// Kept as given; Unity also cuts text to the character limit and drops line breaks
				// in a single-line field.
				if (m_Text == (value ?? ""))
					return;
				m_Text = value ?? "";
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		public void ActivateInputField()
		{
			// Focus comes at once here; Unity's field takes it at its next LateUpdate.
			if (IsActive() && IsInteractable())
				isFocused = true;
		}

		public void DeactivateInputField()
		{
			if (!isFocused)
				return;
			isFocused = false;
			onEndEdit.Invoke(m_Text);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				ActivateInputField();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (isFocused)
				DeactivateInputField();
			else
				ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}
	}

	public class ScrollRect : UIBehaviour
	{
		[Wired] public RectTransform content;
		[Wired] public RectTransform viewport;
		public Vector2 velocity;
		public Vector2 normalizedPosition;

		// The content moves at its velocity; normalizedPosition.y is 1 at the top and 0 at the bottom.
		void LateUpdate()
		{
			RectTransform view = viewport ? viewport : (RectTransform)transform;
			float scrollable = content ? content.rect.height - view.rect.height : 0f;
			// Velocity never decays here; Unity's inertia slows it by decelerationRate each frame.
			if (scrollable > 0f && velocity.y != 0f)
				normalizedPosition.y = Mathf.Clamp01(normalizedPosition.y - velocity.y * Time.unscaledDeltaTime / scrollable);
		}

		// As the engine's, a scroll view that is turned off loses its speed.
		protected override void OnDisable()
		{
			velocity = Vector2.zero;
		}
	}

	public class LayoutElement : UIBehaviour
	{
		public bool ignoreLayout;
		public float minHeight = -1f;
		public float preferredHeight = -1f;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}

	public class Mask : UIBehaviour
	{
		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow
	{
	}
}
