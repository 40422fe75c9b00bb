// Stand-in for Unity's UI (UnityEngine.UI, .EventSystems, .Events): the components' state and events;
// nothing is drawn. The host (or a test) raises pointer events and clicks by calling the handlers.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        protected virtual void Awake() { }

        public virtual void OnPointerDown(PointerEventData eventData) { }

        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class ToggleGroup : MonoBehaviour { }

    public class Toggle : Selectable
    {
        [SerializeField] private bool m_IsOn;

        public ToggleGroup group;

        /// <summary>Switching one on switches the others of its group off.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                m_IsOn = value;
                if (value && group)
                {
                    foreach (var other in FindObjectsOfType<Toggle>(true))
                    {
                        if (other != this && other.group == group)
                        {
                            other.m_IsOn = false;
                        }
                    }
                }
            }
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public bool raycastTarget = true;
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class VerticalLayoutGroup : MonoBehaviour
    {
        public bool reverseArrangement;
    }
}
