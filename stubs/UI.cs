// Stand-in for Unity's UI, events and scene manager: texts, images, buttons, sliders and input
// fields that keep their values, UnityEvent listeners, and SceneManager.LoadScene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> persistent = new List<Delegate>();
        internal List<Delegate> calls = new List<Delegate>();

        /// <summary>Removes the listeners added at run time; those set in the inspector stay.</summary>
        public void RemoveAllListeners() { calls.Clear(); }

        internal IEnumerable<Delegate> All() { return persistent.Concat(calls).ToList(); }

        // A copy whose listeners on the original's objects call the clone's.
        internal UnityEventBase Remapped(Dictionary<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(d => Remap(d, map)).ToList();
            copy.calls = calls.Select(d => Remap(d, map)).ToList();
            return copy;
        }

        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            return d.Target != null && map.TryGetValue(d.Target, out object target)
                ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }

        /// <summary>What the inspector wires.</summary>
        public void AddPersistentListener(UnityAction call) { persistent.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in All())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void AddPersistentListener(UnityAction<T0> call) { persistent.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in All())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        /// <summary>
        /// The empty body means nothing is resized here, while Unity sets the RectTransform to the
        /// sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;

        /// <summary>
        /// Estimated from the character count rather than measured from font glyphs as in Unity;
        /// "Score" at size 14 gives 5 × 14 × 0.6 = 42.
        /// </summary>
        public float preferredWidth { get { return text.Length * fontSize * 0.6f; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current)
                    return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Player.LoadScene(sceneName); }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Present so that the namespace exists; the game's code uses none of its members.</summary>
    public class EventSystem : MonoBehaviour { }
}
