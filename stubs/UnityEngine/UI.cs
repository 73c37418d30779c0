// Stand-in for Unity's UI (UnityEngine.UI: Text, Image, Button, CanvasScaler) and its pointer
// events (UnityEngine.EventSystems), which the host's pointer commands raise.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public float preferredHeight => sprite == null ? 0 : sprite.rect.height;
        public bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(l => l());
        }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class CanvasScaler : Behaviour
    {
        /// <summary>
        /// Unity's CanvasScaler starts at 800 by 600; this stub starts at 720 by 1280.
        /// </summary>
        public Vector2 referenceResolution = new Vector2(720, 1280);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public class EventTrigger : MonoBehaviour
    {
        /// <summary>
        /// Empty here; Unity's EventTrigger runs its triggers list, which this stub lacks.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }
}
