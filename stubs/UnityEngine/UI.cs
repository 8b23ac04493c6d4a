// Stand-in for the Unity engine: the UI types, UnityEvents and event triggers. Nothing is drawn; the
// components keep their state, and events call their listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Canvases overlay the screen, so a UI object's world position is in screen pixels.
	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			return true;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> Listeners = new List<UnityAction>();
		public int Count { get { return Listeners.Count; } }
		public void AddListener(UnityAction call)
		{
			Listeners.Add(call);
		}
		public void Invoke()
		{
			foreach (UnityAction call in Listeners.ToArray()) call();
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> Listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call)
		{
			Listeners.Add(call);
		}
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Listeners.ToArray()) call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class UIBehaviour : MonoBehaviour { }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

		public class Entry
		{
			public TriggerEvent callback = new TriggerEvent();
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : EventSystems.UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : EventSystems.UIBehaviour
	{
		public bool interactable = true;

		// The selectable that has the focus, as the event system's current selection.
		public static Selectable Focused { get; private set; }
		public void Select()
		{
			Focused = this;
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }

		[NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : Events.UnityEvent<string> { }

		[NonSerialized] public OnChangeEvent onValueChanged = new OnChangeEvent();
		string Value = string.Empty;

		// As in Unity, a new value calls the onValueChanged listeners.
		public string text
		{
			get { return Value; }
			set
			{
				value = value ?? string.Empty;
				if (value == Value) return;
				Value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ScrollRect : EventSystems.UIBehaviour
	{
		public Vector2 normalizedPosition;
	}

	public class GridLayoutGroup : EventSystems.UIBehaviour
	{
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
		public int constraintCount = 2;
	}
}
