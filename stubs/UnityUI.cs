// Stand-in for the Unity engine's UI, events, event system and scene manager (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.SceneManagement): only the members the
// game's scripts call. Nothing is drawn; host/ prints what they show.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		List<UnityAction> mListeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => mListeners.Add(call);
		public void Invoke() => mListeners.ForEach(call => call());
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> mListeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => mListeners.Add(call);
		public void Invoke(T0 arg0) => mListeners.ForEach(call => call(arg0));
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	/// <summary>
	/// Unity's Sprite is UnityEngine.Sprite; this stub declares it in UnityEngine.UI instead.
	/// </summary>
	public class Sprite : Object { }

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Button : Behaviour
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	/// <summary>
	/// This stub has only two trigger types, whereas Unity's EventTriggerType also has others such
	/// as PointerClick and Drag.
	/// </summary>
	public enum EventTriggerType { PointerDown, PointerUp }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		public void OnPointerDown(BaseEventData eventData) => Run(EventTriggerType.PointerDown, eventData);
		public void OnPointerUp(BaseEventData eventData) => Run(EventTriggerType.PointerUp, eventData);

		void Run(EventTriggerType id, BaseEventData eventData) =>
			triggers.FindAll(e => e.eventID == id).ForEach(e => e.callback.Invoke(eventData));
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		/// <summary>Loads at the end of the frame, as the engine does.</summary>
		public static void LoadScene(string sceneName) => Engine.sPendingScene = sceneName;
		public static Scene GetActiveScene() => new Scene { name = Engine.sScene };
	}
}
