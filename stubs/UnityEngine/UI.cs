// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events) and TextMesh Pro (TMPro): a button's
// click and a toggle's flip run their listeners, as a player's tap does.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => this.listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in this.listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => this.listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in this.listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        private bool _isOn = true;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get => this._isOn;
            set
            {
                if (this._isOn != value)
                {
                    this._isOn = value;
                    this.onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text { get; set; }
    }
}
