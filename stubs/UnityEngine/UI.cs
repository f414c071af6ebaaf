// Stand-in for Unity's UI and event system: images, texts and buttons as state, with nothing drawn.
// A host passes clicks on by calling the pointer handlers and Button.onClick.Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;

        public RectTransform rectTransform
        {
            get { return gameObject.transform; }
        }
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<Action> calls = new List<Action>();

            public void AddListener(Action call)
            {
                calls.Add(call);
            }

            public void Invoke()
            {
                foreach (Action call in calls.ToArray())
                {
                    call();
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
