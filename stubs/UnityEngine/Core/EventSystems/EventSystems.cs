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
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		protected override void OnEnable() { current = this; }
		protected override void OnDisable() { if (current == this) current = null; }
	}

	public abstract class BaseInputModule : UIBehaviour { }
	public class StandaloneInputModule : BaseInputModule { }
	public class TouchInputModule : BaseInputModule { }
}
