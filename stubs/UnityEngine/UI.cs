// Stand-in for Unity's UI (UnityEngine.UI, CanvasGroup), UnityEvent (UnityEngine.Events) and EventSystem (UnityEngine.EventSystems):
// components holding their state; nothing is drawn, and clicks and pointer tests come from the host.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // One call set up in the editor: a method on an object, with zero or one argument.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;

        public void Invoke()
        {
            if (target == null) return;
            int count = argument == null ? 0 : 1;
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != methodName || method.GetParameters().Length != count) continue;
                    method.Invoke(target, count == 0 ? null : new[] { argument });
                    return;
                }
            }
            Debug.LogError("No method " + methodName + " on " + target.name);
        }
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        // Listeners added from code are not serialized, so a copy does not call them.
        [NonSerialized] List<UnityAction> runtimeCalls = new List<UnityAction>();

        public void AddListener(UnityAction call) { runtimeCalls.Add(call); }

        // Host entry point: the call a scene's button event would hold.
        public void AddPersistentListener(Object target, string method, object arg = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = method, argument = arg });
        }

        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToArray()) call.Invoke();
            foreach (UnityAction call in runtimeCalls.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        // The sprite's pixel size at the canvas's 100 reference pixels per unit, as Unity sizes it.
        public void SetNativeSize()
        {
            if (m_Sprite == null || rectTransform == null) return;
            float scale = 100f / m_Sprite.pixelsPerUnit;
            rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width * scale, m_Sprite.rect.height * scale);
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
    }

    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        [SerializeField] bool m_Interactable = true;

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        // Set by the host while the finger is on a UI element.
        public static bool pointerOverUI;

        public int pixelDragThreshold = 10;

        protected void OnEnable() { current = this; }

        public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
    }
}
