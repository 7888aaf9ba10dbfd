// Stand-in for UnityEngine.EventSystems (EventSystem.current, PointerEventData), not the real engine.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        // The control last pressed (the host's click selects it).
        public GameObject currentSelectedGameObject { get; set; }

        private void OnEnable() { current = this; }
        private void OnDisable() { if (current == this) current = null; }
    }

    public class PointerEventData
    {
        public Vector2 delta { get; set; }
        public PointerEventData(EventSystem eventSystem) { }
    }
}
