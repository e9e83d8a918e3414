// Plain stand-in for the Unity engine's UI (not the engine itself): events, pointer clicks and the UI
// components, with only the members the scripts call.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Holds the listeners added at run time; a clone gets its own, empty event.</summary>
    public class UnityEvent
    {
        UnityAction listeners;
        public void AddListener(UnityAction call) { listeners += call; }
        public void Invoke() { if (listeners != null) listeners(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Button : Component { public Events.UnityEvent onClick = new Events.UnityEvent(); }
    public class Text : Component { public string text; }
    public class Image : Component { public Sprite sprite; public Color color = Color.white; }
    public class InputField : Component { public string text; }
    public class ScrollRect : Component { public float horizontalNormalizedPosition, verticalNormalizedPosition; }
}
