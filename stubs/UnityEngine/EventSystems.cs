// Stand-in for the Unity engine (UnityEngine.EventSystems): pointer event data and the pointer and
// drag handler interfaces. No input module: the host calls the handlers (e.g. to click a button).
namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour { }

	public class PointerEventData {
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public PointerEventData(EventSystem eventSystem) { }
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
