// The stand-in's screen and input, in text: what a person would see of the scene, and the pointer, keys and typing
// that a person would use. Not a Unity API: the host reads these commands on standard input, the tests call them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class EngineConsole
	{
		static GameObject hovered;

		public const string Help = "commands: screen | click NAME | key KEYCODE | type NAME TEXT | wait SECONDS | quit";

		// Runs one command line; returns what it prints.
		public static string Execute(string line)
		{
			string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return "";
			try
			{
				switch (parts[0])
				{
					case "screen":
						return Screen();
					case "click" when parts.Length > 1:
						Click(string.Join(" ", parts.Skip(1)));
						return "";
					case "key" when parts.Length == 2:
						Key(parts[1]);
						return "";
					case "type" when parts.Length == 3:
						Type(parts[1], parts[2]);
						return "";
					case "wait" when parts.Length == 2:
						Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
						return "";
					case "quit":
						Engine.Quit();
						return "";
				}
			}
			catch (ArgumentException e)
			{
				return e.Message;
			}
			catch (FormatException e)
			{
				return e.Message;
			}
			return Help;
		}

		static string Path(GameObject go)
		{
			return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
		}

		// Each shown object: its kind, the object, and what it shows.
		static IEnumerable<Tuple<string, GameObject, string>> Shown()
		{
			var shown = new List<Tuple<string, GameObject, string>>();
			foreach (GameObject root in Engine.LiveObjects().Where(go => go.transform.parent == null))
				Collect(root, shown);
			return shown;
		}

		static void Collect(GameObject go, List<Tuple<string, GameObject, string>> shown)
		{
			if (!go.activeInHierarchy || go.GetComponents<CanvasGroup>().Any(g => g.enabled && g.alpha <= 0f) || go.GetComponents<Canvas>().Any(c => !c.enabled))
				return;
			Text text = go.GetComponent<Text>();
			if (text && text.enabled && text.color.a > 0f && text.text.Trim().Length > 0)
				shown.Add(Tuple.Create("text", go, text.text.Trim().Replace("\n", " / ")));
			Selectable selectable = go.GetComponent<Selectable>();
			if (selectable && selectable.enabled && selectable.IsInteractable())
			{
				if (selectable is InputField input)
					shown.Add(Tuple.Create("input", go, "\"" + input.text + "\""));
				else if (selectable is Toggle toggle)
					shown.Add(Tuple.Create("toggle", go, toggle.isOn ? "on" : "off"));
				else if (selectable is Slider slider)
					shown.Add(Tuple.Create("slider", go, slider.value.ToString("0.##", CultureInfo.InvariantCulture)));
				else
					shown.Add(Tuple.Create("button", go, ""));
			}
			foreach (Transform child in go.transform.children.ToList())
				Collect(child.gameObject, shown);
		}

		public static string Screen()
		{
			List<Tuple<string, GameObject, string>> shown = Shown().ToList();
			var lines = new List<string> { "== " + Application.loadedLevelName + " ==" };
			lines.AddRange(shown.Select(s =>
			{
				string name = shown.Count(o => o.Item2.name == s.Item2.name) > 1 ? Path(s.Item2) : s.Item2.name;
				return s.Item1 + " " + name + (s.Item3.Length > 0 ? ": " + s.Item3 : "");
			}));
			return string.Join(Environment.NewLine, lines);
		}

		// An active object by name, or by its whole path as screen prints it, or an end of that path, where a name repeats.
		static GameObject Find(string name)
		{
			List<GameObject> found = Engine.LiveObjects().Where(go => go.activeInHierarchy && ("/" + Path(go)).EndsWith("/" + name)).ToList();
			if (found.Count > 1)
			{
				List<GameObject> shown = Shown().Select(s => s.Item2).Where(found.Contains).Distinct().ToList();
				if (shown.Count == 1)
					return shown[0];
				throw new ArgumentException("'" + name + "' is more than one object: " + string.Join(", ", found.Select(Path)));
			}
			if (found.Count == 0)
				throw new ArgumentException("no active object '" + name + "'");
			return found[0];
		}

		static EventSystem Events()
		{
			EventSystem events = EventSystem.current;
			if (!events)
				throw new ArgumentException("no event system in this scene");
			return events;
		}

		// The pointer moves onto the object, presses and releases: the input module's events, then one frame. The events
		// go to what is drawn on top there: a raycast target drawn above the object that fills the screen (a menu over the
		// scene) takes them.
		public static void Click(string name)
		{
			Engine.StartNew();
			GameObject target = Find(name);
			List<GameObject> drawn = Engine.LiveObjects().Where(go => go.transform.parent == null)
				.OrderBy(go => go.GetComponent<Canvas>() ? go.GetComponent<Canvas>().sortingOrder : 0).SelectMany(Drawn).ToList();
			target = drawn.Skip(drawn.IndexOf(target) + Drawn(target).Count()).LastOrDefault(FillsScreen) ?? target;
			EventSystem events = Events();
			Vector2 position = target.transform.position;
			var data = new PointerEventData(events)
			{
				button = PointerEventData.InputButton.Left, position = position, pressPosition = position, eligibleForClick = true,
				pointerCurrentRaycast = new RaycastResult { gameObject = target }, pointerEnter = target
			};
			data.hovered.Add(target);
			Input.mousePosition = position;
			if (hovered != target)
			{
				if (hovered)
					ExecuteEvents.ExecuteHierarchy<IPointerExitHandler>(hovered, h => h.OnPointerExit(data));
				hovered = target;
				ExecuteEvents.ExecuteHierarchy<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
			}
			GameObject selectHandler = Handler<ISelectHandler>(target);
			if (selectHandler != events.currentSelectedGameObject)
				events.SetSelectedGameObject(null, data);
			Input.MouseHeld = true;
			Input.Press(KeyCode.Mouse0);
			GameObject clickHandler = Handler<IPointerClickHandler>(target);
			data.pointerPress = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data)) ?? clickHandler;
			Input.MouseHeld = false;
			ExecuteEvents.Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
			if (data.pointerPress == clickHandler && clickHandler)
				ExecuteEvents.Execute<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(data));
			Engine.Frame();
		}

		// A raycast target as large as the screen.
		static bool FillsScreen(GameObject go)
		{
			Graphic graphic = go.GetComponent<Graphic>();
			return graphic && graphic.enabled && graphic.raycastTarget && go.transform is RectTransform rect
				&& rect.rect.width >= UnityEngine.Screen.width && rect.rect.height >= UnityEngine.Screen.height;
		}

		// The active object and its active children, in the order they are drawn.
		static IEnumerable<GameObject> Drawn(GameObject go)
		{
			return go.activeInHierarchy ? new[] { go }.Concat(go.transform.children.SelectMany(c => Drawn(c.gameObject))) : Enumerable.Empty<GameObject>();
		}

		static GameObject Handler<T>(GameObject target) where T : IEventSystemHandler
		{
			for (Transform t = target.transform; t != null; t = t.parent)
				if (t.GetComponents<T>().Any())
					return t.gameObject;
			return null;
		}

		// The key is down for one frame; Return submits the selected object, as the input module does.
		public static void Key(string key)
		{
			KeyCode code;
			if (!Enum.TryParse(key, true, out code))
				throw new ArgumentException("unknown key '" + key + "'");
			Input.Press(code);
			if (code == KeyCode.Return && EventSystem.current)
				ExecuteEvents.Execute<ISubmitHandler>(EventSystem.current.currentSelectedGameObject, h => h.OnSubmit(new BaseEventData(EventSystem.current)));
			Engine.Frame();
		}

		// Text into an input field (selected, typed, then left, which ends the edit), or a value onto a slider.
		public static void Type(string name, string text)
		{
			Engine.StartNew();
			GameObject target = Find(name);
			Slider slider = target.GetComponent<Slider>();
			InputField input = target.GetComponent<InputField>();
			if (slider)
				slider.value = float.Parse(text, CultureInfo.InvariantCulture);
			else if (input && input.IsInteractable())
			{
				Events().SetSelectedGameObject(target);
				input.ActivateInputField();
				input.text = text;
				input.DeactivateInputField();
			}
			else
				throw new ArgumentException("'" + name + "' takes no text");
			Engine.Frame();
		}

		public static void Wait(float seconds)
		{
			Engine.Frames(Mathf.RoundToInt(seconds / Engine.FrameTime));
		}
	}
}
