// Stand-in for the Unity engine's UI and event system: only the members the game calls, as plain state.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent<T0>
	{
		readonly List<Action<T0>> listeners = new List<Action<T0>>();
		public void AddListener(Action<T0> call) { listeners.Add(call); }
		public void RemoveListener(Action<T0> call) { listeners.Remove(call); }
		public void Invoke(T0 arg) { foreach (Action<T0> l in listeners.ToArray()) l(arg); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public int clickCount = 1;
		public GameObject pointerPress;
	}
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : EventSystems.UIBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public Font font;
	}

	public class Selectable : EventSystems.UIBehaviour
	{
		public bool interactable = true;
	}

	public class Scrollbar : Selectable
	{
		public class ScrollEvent : Events.UnityEvent<float> { }
		float valueField;
		public ScrollEvent onValueChanged = new ScrollEvent();
		public float size = 0.2f;
		public float value
		{
			get { return valueField; }
			// Clamps to 0..1 and raises onValueChanged only when the value changes, as Unity does,
			// but this stub has no step rounding and no handle to move.
			set
			{
				float v = Mathf.Clamp01(value);
				if (v == valueField) return;
				valueField = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
