using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tile of a big map: a piece of the picture, numbered from 1 row by row from the top-left.
/// BigmapStageSetting lays it out, cuts its piece and picks its state.
/// </summary>
public class BigMapBtn : MonoBehaviour {
    [HideInInspector]
    public Sprite clearImgSpr;
    public Image btnImg;
    public Image saveImg;
    public Text numText;
    public Sprite nonClearSpr;
    private int num;

    // x and y count from the top-left of the parent, whose size the owner set to the whole grid.
    public void BtnPositionSetting(float size, int x, int y, BigmapStageSetting owner) {
        RectTransform rect = GetComponent<RectTransform>();
        Vector2 parentSize = transform.parent.GetComponent<RectTransform>().sizeDelta;
        rect.sizeDelta = new Vector2(size, size);
        rect.anchoredPosition = new Vector2(size * (x + 0.5f) - parentSize.x / 2, parentSize.y / 2 - size * (y + 0.5f));
        // Named by its 1-based number, so a tile can be told apart from its copies.
        name = "Tile" + (y * Mathf.RoundToInt(parentSize.x / size) + x + 1);
        // num is set by the state call that always follows, so the listener reads it on click.
        GetComponent<Button>().onClick.AddListener(() => { owner.OnClick(num); });
    }

    public void NonClearSetting(bool saved, int n) {
        SetState(n, nonClearSpr, n.ToString(), true);
        saveImg.enabled = saved;
    }

    public void ClearSetting(int n) {
        SetState(n, clearImgSpr, string.Empty, true);
    }

    public void ClearEventSetting(int n, float delay = 0) {
        num = n;
        btnImg.enabled = true;
        btnImg.sprite = clearImgSpr;
        numText.text = string.Empty;
        saveImg.enabled = false;
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(delay);
    }

    public void EmptySetting(int n) {
        SetState(n, null, string.Empty, false);
        btnImg.enabled = false;
    }

    public void InvisableSetting(int n) {
        SetState(n, clearImgSpr, string.Empty, false);
        btnImg.color = new Color(1f, 1f, 1f, 0f);
    }

    // Fades out while BigmapStageSetting fades the illustration in (0.5 s after 1.5 s).
    public void ClearInvisableSetting(int n) {
        SetState(n, clearImgSpr, string.Empty, false);
        btnImg.DOKill();
        btnImg.color = Color.white;
        btnImg.DOFade(0f, 0.5f).SetDelay(1.5f);
    }

    // Crossfades with the illustration, which BigmapStageSetting fades over the same second.
    public void VisibleSetting(bool onDotmap, int index) {
        btnImg.DOKill();
        btnImg.DOFade(onDotmap ? 1f : 0f, 1f);
    }

    public void DestroyObj() {
        Destroy(gameObject);
    }

    private void SetState(int n, Sprite spr, string text, bool clickable) {
        num = n;
        btnImg.enabled = true;
        btnImg.sprite = spr;
        numText.text = text;
        saveImg.enabled = false;
        GetComponent<Button>().interactable = clickable;
    }
}
