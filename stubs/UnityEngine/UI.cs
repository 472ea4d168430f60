// Stand-in for UnityEngine's UI (UnityEngine.UI Graphic/Text/Image/InputField/Button), UnityEngine.Events
// (UnityEvent) and UnityEngine.EventSystems (namespace only).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // [Serializable]: Instantiate copies the listeners.
    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        [NonSerialized] IEnumerator fade;

        // Fades color.a to alpha over duration seconds (unscaled time when ignoreTimeScale).
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // The fade changes color.a itself, unlike Unity, where CrossFadeAlpha fades the
            // CanvasRenderer's alpha and leaves color as it is.
            if (fade != null) StopCoroutine(fade);
            fade = null;
            if (duration <= 0 || !isActiveAndEnabled)
            {
                color.a = alpha;
                return;
            }
            fade = Fade(color.a, alpha, duration, ignoreTimeScale);
            StartCoroutine(fade);
        }

        IEnumerator Fade(float from, float to, float duration, bool unscaled)
        {
            float elapsed = 0;
            while (elapsed < duration)
            {
                yield return null;
                elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                color.a = from + (to - from) * Mathf.Clamp01(elapsed / duration);
            }
            fade = null;
        }

        bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment = TextAnchor.UpperLeft;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour { }

    /// <summary>
    /// Nothing here invokes onClick, unlike Unity's Button, which invokes it on a pointer click or
    /// submit, so callers invoke it themselves.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        public Text textComponent;

        string m_Text = "";
        SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        // Setting text updates textComponent.
        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                if (textComponent != null) textComponent.text = m_Text;
            }
        }
    }
}
