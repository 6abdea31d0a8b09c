// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems): the widgets' state and the event data, no drawing.
namespace UnityEngine.EventSystems {
public abstract class UIBehaviour : MonoBehaviour { }
public class EventSystem : UIBehaviour { }
public abstract class AbstractEventData { }
/// <summary>
/// The event system argument is dropped; Unity's event data keeps a reference to it.
/// </summary>
public class BaseEventData : AbstractEventData { public BaseEventData(EventSystem eventSystem) { } }
public class PointerEventData : BaseEventData {
    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    public Vector2 delta { get; set; }
}
}

namespace UnityEngine.UI {
[RequireComponent(typeof(RectTransform))]
public abstract class Graphic : EventSystems.UIBehaviour { public virtual Color color { get; set; } = Color.white; }
public class Text : Graphic { public virtual string text { get; set; } = ""; }
public class Image : Graphic {
    public enum Type { Simple, Filled }
    public Type type;
    float fill = 1;
    public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
}
public class RawImage : Graphic { }
}
