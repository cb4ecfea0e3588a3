// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, Canvas, RectTransformUtility): not Unity's code
// and nothing is drawn. A UI component keeps what the scripts give it, for the host to print.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(cam.ScreenToWorldPoint(screenPoint));
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public bool preserveAspect;
    }

    public class Button : Behaviour { }

    public class ScrollRect : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        void OnEnable() => current = this;
        /// <summary>True while the host's pointer is on a UI object.</summary>
        public bool IsPointerOverGameObject() => Input.pointerOverUI;
    }
}
