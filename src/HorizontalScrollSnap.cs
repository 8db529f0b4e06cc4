/*
 * Lays the content's children out one view width apart and pages by shifting the content, so page
 * p sits at x = -width × p (width 720, page 2 gives -1440). Start restores the saved page. The
 * arrow buttons slide there over half a second and GoToScreenFast jumps at once. Both go through
 * ChangePage, which saves the page and raises changePosDelegate.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A paged horizontal scroll view: the content's children are the pages, one view wide each.
/// The page is kept in PlayerPrefs under the key NormalListManager reads.
/// </summary>
public class HorizontalScrollSnap : MonoBehaviour {
    public delegate void ChangePosFunc(int page);
    public ChangePosFunc changePosDelegate;         //페이지가 바뀔 때 호출

    [SerializeField]
    RectTransform content;                         //페이지들의 부모

    int curPage;
    float pageWidth;

    void Start() {
        pageWidth = GetComponent<RectTransform>().sizeDelta.x;
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(pageWidth * i, 0);
        }

        // GetInt gives 0 when nothing is saved, and the clamp pulls a stored page back into range
        // if there are now fewer pages.
        curPage = Mathf.Clamp(PlayerPrefs.GetInt(PageKey()), 0, content.childCount - 1);
        content.anchoredPosition = new Vector2(-pageWidth * curPage, content.anchoredPosition.y);
    }

    public void GoToScreenFast(int page) {
        content.DOKill();
        content.anchoredPosition = new Vector2(-pageWidth * page, content.anchoredPosition.y);
        ChangePage(page);
    }

    //화살표 버튼 이벤트
    public void NextOrBeforeBtnEvent(bool next) {
        int page = curPage + (next ? 1 : -1);
        if (page < 0 || page >= content.childCount) return;

        content.DOKill();
        content.DOAnchorPosX(-pageWidth * page, 0.5f).SetEase(Ease.OutQuad);
        ChangePage(page);
    }

    void ChangePage(int page) {
        // Asking for the current page again neither saves nor raises the delegate; Start also sets
        // curPage without raising it.
        if (page == curPage) return;

        curPage = page;
        PlayerPrefs.SetInt(PageKey(), page);
        if (changePosDelegate != null) changePosDelegate(page);
    }

    string PageKey() {
        return DataBase.SCENE.NormalList.ToString() + "_" + DataBase.GetInstance.playLevel.ToString() + "_ScrollView";
    }
}
