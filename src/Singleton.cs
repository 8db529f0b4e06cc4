using UnityEngine;

/// <summary>
/// One kept instance per manager type: the one placed in the scene, or a new object made on first
/// use. It survives scene loads, so a copy placed again by a later scene removes itself.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
    static T instance;

    public static T GetInstance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<T>();
                if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    // Subclasses that override this check GetInstance != this afterwards to skip their own setup
    // on a copy that is being removed.
    protected virtual void Awake() {
        if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        }
        instance = this as T;
        DontDestroyOnLoad(gameObject);
    }
}
