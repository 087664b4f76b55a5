// Stand-in for Unity's UI, event system, events, audio mixer, sorting group, TextMeshPro and
// Anima2D types that the scripts use. Graphics keep their colours and texts; ScrollRect moves its
// content by the drag's delta while dragged.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }

    public class UnityEvent<T0, T1>
    {
        readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var l in listeners.ToArray()) l(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData>
        {
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class GraphicRaycaster : Behaviour
    {
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight = 1;
    }

    public class LayoutElement : Behaviour
    {
        public float minWidth;
    }

    public class HorizontalLayoutGroup : Behaviour
    {
        public float spacing;
    }

    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public Vector2 velocity;
        public float horizontalNormalizedPosition;

        public void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// Moves along x only, even when horizontal is false, with no bounds, elasticity or
        /// inertia, and never updates velocity or horizontalNormalizedPosition, unlike Unity's
        /// ScrollRect.
        /// </summary>
        public void OnDrag(PointerEventData eventData) => content.localPosition += new Vector3(eventData.delta.x, 0);
        public void OnEndDrag(PointerEventData eventData) => velocity = Vector2.zero;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    /// <summary>Stores the exposed parameters.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        /// <summary>
        /// A name never set through SetFloat reads as false here, whereas Unity returns the stored
        /// value of any exposed parameter.
        /// </summary>
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

namespace Anima2D
{
    public class SpriteMeshInstance : UnityEngine.Renderer
    {
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}
