// Stand-in for Unity's UI components (UnityEngine.UI): what they show is kept for the host to print.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            /// <summary>
            /// Only adding is offered; Unity's click event also has RemoveListener and
            /// RemoveAllListeners.
            /// </summary>
            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void Invoke()
            {
                listeners.ToList().ForEach(call => call());
            }
        }
    }
}
