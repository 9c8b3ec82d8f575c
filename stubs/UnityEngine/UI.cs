// Stand-in for the Unity engine (not rebuilt): UnityEngine.UI and UnityEngine.Events, with only the
// members the scripts call. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Text : MonoBehaviour {
        public string text = "";
    }

    public class Image : MonoBehaviour {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour {
        /// <summary>
        /// Nothing in this stub raises onClick from input as Unity's pointer clicks do; only a
        /// direct Invoke fires it.
        /// </summary>
        public UnityEvent onClick = new UnityEvent();
    }

    // Changing isOn fires onValueChanged.
    public class Toggle : MonoBehaviour {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool mIsOn = true;
        public bool isOn {
            get { return mIsOn; }
            set {
                if (value == mIsOn) return;
                mIsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour { }
}
