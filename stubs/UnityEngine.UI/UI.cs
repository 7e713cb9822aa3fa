// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events): Graphic, Image,
// Selectable, Button with its click event. Nothing is drawn; the state is what the host's `show`
// prints.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        [NonSerialized] ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
    }
}
