using DG.Tweening;
using UnityEngine;

/// <summary>
/// Slides the option bar and the pad controller set in and out.
/// </summary>
public class OptionOnOffAni : MonoBehaviour
{
    public RectTransform optionBar;
    public RectTransform padControllerSet;
    private Vector2 optionOnPos;

    private void Awake()
    {
        // The bar's designed position is where it shows; hidden, it sits its own height above it.
        optionOnPos = optionBar.anchoredPosition;
        optionBar.anchoredPosition = OptionOffPos();
        optionBar.gameObject.SetActive(false);
    }

    private Vector2 OptionOffPos()
    {
        return optionOnPos + new Vector2(0, optionBar.sizeDelta.y);
    }

    public void OptionOn()
    {
        optionBar.DOKill();
        optionBar.gameObject.SetActive(true);
        optionBar.DOAnchorPosY(optionOnPos.y, 0.3f).SetEase(Ease.OutQuad);
    }

    public void OptionOff()
    {
        optionBar.DOKill();
        optionBar.DOAnchorPosY(OptionOffPos().y, 0.3f).SetEase(Ease.InQuad)
            .OnComplete(() => { optionBar.gameObject.SetActive(false); });
    }

    public void PadControllerSetOn()
    {
        padControllerSet.DOKill();
        padControllerSet.gameObject.SetActive(true);
        padControllerSet.DOAnchorPosY(-215f, 0.5f, true);
    }

    public void PadControllerSetOff()
    {
        padControllerSet.DOKill();
        padControllerSet.DOAnchorPosY(-800f, 0.5f, true);
    }
}
