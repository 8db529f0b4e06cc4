// What the Unity editor would hold for a scene: objects, their components and the wiring between
// them, and the kept objects every scene expects (SoundManager, PopupManager).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SceneKit
{
    static GameObject prefabHolder;

    /// <summary>An object under parent at a local position (UI objects: screen pixels).</summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        GameObject obj = new GameObject(name);
        if (parent != null)
            obj.transform.SetParent(parent, false);
        obj.transform.localPosition = new Vector3(x, y, 0);
        obj.SetActive(active);
        return obj;
    }

    public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) where T : Component
    {
        return Obj(name, parent, x, y, active).AddComponent<T>();
    }

    /// <summary>A button whose click calls target.method(arg), as a button event set in the editor.</summary>
    public static Button Btn(string name, Transform parent, UnityEngine.Object target, string method, object arg = null)
    {
        GameObject obj = Obj(name, parent);
        obj.AddComponent<Image>();
        Button button = obj.AddComponent<Button>();
        if (target != null)
            button.onClick.AddPersistentListener(target, method, arg);
        return button;
    }

    /// <summary>A prefab: an active root kept under an inactive holder, so its scripts do not run.</summary>
    public static GameObject Prefab(string name, bool kept = false)
    {
        GameObject holder = kept ? null : prefabHolder;
        if (holder == null)
        {
            holder = Obj(kept ? "KeptPrefabs" : "Prefabs", null, 0, 0, false);
            if (kept)
                UnityEngine.Object.DontDestroyOnLoad(holder);
            else
                prefabHolder = holder;
        }
        return Obj(name, holder.transform);
    }

    /// <summary>A serialized field the editor sets, private ones included.</summary>
    public static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static Sprite Blank(string name)
    {
        Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100);
        s.name = name;
        return s;
    }

    /// <summary>
    /// The scene's plain references: every serialized image, text, sprite, clip or object field of
    /// the project's scripts under root that is still empty gets a blank placeholder of its own.
    /// </summary>
    public static void Fill(GameObject root)
    {
        for (int i = 0; i < root.transform.childCount; i++)
            Fill(root.transform.GetChild(i).gameObject);
        foreach (MonoBehaviour c in root.GetComponents<MonoBehaviour>())
        {
            if (c.GetType().Namespace != null)
                continue;
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    object value = f.GetValue(c);
                    if (value is UnityEngine.Object o ? o : value != null)
                        continue;
                    object blank = Placeholder(f.FieldType, f.Name, c.transform);
                    if (blank != null)
                        f.SetValue(c, blank);
                }
            }
        }
    }

    static object Placeholder(Type type, string name, Transform parent)
    {
        if (type == typeof(Sprite))
            return Blank(name);
        if (type == typeof(AudioClip))
            return new AudioClip { name = name };
        if (type == typeof(GameObject))
            return Obj(name, parent);
        if (type == typeof(Transform) || type == typeof(RectTransform))
            return Obj(name, parent).transform;
        if (type == typeof(Sprite[]))
        {
            Sprite[] set = new Sprite[10];
            for (int i = 0; i < set.Length; i++)
                set[i] = Blank(name + i);
            return set;
        }
        if (typeof(Component).IsAssignableFrom(type) && type.Namespace != null && type.Namespace.StartsWith("UnityEngine") && !type.IsAbstract)
            return Obj(name, parent).AddComponent(type);
        return null;
    }

    /// <summary>The objects every scene finds kept from the first one: sounds and popups.</summary>
    public static void Kept()
    {
        if (UnityEngine.Object.FindObjectOfType<SoundManager>() != null)
            return;
        SoundManager sound = Add<SoundManager>("SoundManager");
        Fill(sound.gameObject);
        PopupManager popups = Add<PopupManager>("PopupManager");
        popups.popupPrefabSet = new[] { RatePopup() };
    }

    /// <summary>The Rate popup prefab, with its text in each language the game reads.</summary>
    static GameObject RatePopup()
    {
        GameObject prefab = Prefab("RatePopup", true);
        RatePopUP rate = prefab.AddComponent<RatePopUP>();
        SetField(rate, "rateBtnImage", Btn("RateBtn", prefab.transform, rate, "GoRateBtn").GetComponent<Image>());
        SetField(rate, "nextTimeBtnImage", Btn("LaterBtn", prefab.transform, rate, "NextTimeBtn").GetComponent<Image>());
        SetField(rate, "myText", Add<Text>("RateText", prefab.transform));
        SetField(rate, "discText", new[] { "Vous aimez le jeu ? Notez-le !", "¿Te gusta el juego? ¡Valóralo!",
            "Gefällt dir das Spiel? Bewerte es!", "Нравится игра? Оцените её!", "게임이 마음에 드셨나요? 평가해 주세요!",
            "ゲームは楽しいですか？評価してください！", "Enjoying the game? Please rate it!" });
        Fill(prefab);
        return prefab;
    }

    public static void EventSystemObj()
    {
        Add<EventSystem>("EventSystem");
    }
}
