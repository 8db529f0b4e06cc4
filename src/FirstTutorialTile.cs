/*
 * Toggles a tutorial tile's Image between shown and hidden with half-second DOTween fades, keeping
 * isCheck in step with the alpha it fades toward.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class FirstTutorialTile : MonoBehaviour
{
    public bool isCheck;
    private Image myImg;
    private void Awake()
    {
        myImg = gameObject.GetComponent<Image>();
    }

    public void CheckTile()
    {
        if (isCheck)
        {
            RemoveTile();
            return;
        }
        // Killing running tweens first keeps an earlier fade from fighting the new one.
        myImg.DOKill();
        myImg.DOFade(1.0f, 0.5f);
        isCheck = true;
    }

    public void RemoveTile()
    {
        myImg.DOKill();
        myImg.DOFade(0.0f, 0.5f);
        isCheck = false;
    }
    public void RemoveTileQuick()
    {
        myImg.DOKill();

        // A zero-length fade sets alpha to 0 at once.
        myImg.DOFade(0.0f, 0.0f);
        isCheck = false;
    }
}
