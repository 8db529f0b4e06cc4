/*
 * Spawns the prefab stored at the enum's index under the given parent and calls PopupOn through
 * its IPopupObject component.
 */
using UnityEngine;

public interface IPopupObject {
    void PopupOn();
    void PopupOff();
}

public class PopupManager : Singleton<PopupManager> {
    public enum POPUPLIST { Rate }

    // Popup prefabs indexed by POPUPLIST.
    public GameObject[] popupPrefabSet;

    public void PopupOn(POPUPLIST popup, Transform parent) {
        GameObject popupObj = Instantiate(popupPrefabSet[(int)popup], parent);
        popupObj.GetComponent<IPopupObject>().PopupOn();
    }
}
