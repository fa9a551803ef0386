// Stand-in for Unity's EventSystems: pointer handler interfaces, event data, EventSystem and input modules (state only).
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1 }
		public InputButton button { get; set; }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		void OnEnable() { current = this; }
		/// <summary>
		/// Another EventSystem that is still enabled doesn't take over here, so current stays null;
		/// Unity falls back to one still enabled.
		/// </summary>
		void OnDisable() { if (current == this) current = null; }
	}

	public abstract class BaseInputModule : UIBehaviour { }
	public class StandaloneInputModule : BaseInputModule { }
	public class TouchInputModule : BaseInputModule { }
}
