// Stand-in for Unity's UnityEngine.EventSystems: event data, the pointer handler interfaces and
// EventTrigger, which runs its entries for the matching pointer event (Host sends the events).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public GameObject selectedObject;
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

	/// <summary>
	/// This stub has no OnPointerEnter or OnPointerExit, which Unity's EventTrigger has, so
	/// PointerEnter and PointerExit entries are never run through it.
	/// </summary>
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void run(EventTriggerType id, BaseEventData data)
		{
			foreach (Entry e in triggers.ToArray())
				if (e != null && e.eventID == id && e.callback != null) e.callback.Invoke(data);
		}
		public virtual void OnPointerDown(PointerEventData eventData) { run(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { run(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { run(EventTriggerType.PointerClick, eventData); }
	}
}
