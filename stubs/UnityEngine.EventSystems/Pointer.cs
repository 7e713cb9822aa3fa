// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): pointer events. The
// host's `touch` and `release` send them to every active handler (Engine.Touch, Engine.Release).
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
