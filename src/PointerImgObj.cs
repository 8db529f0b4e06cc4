/*
 * On each enable, puts a UI element back at myStartPos and moves it by myMovePos after delayTime,
 * repeating loopNum times.
 */
using UnityEngine;
using DG.Tweening;
public class PointerImgObj : MonoBehaviour
{
    private RectTransform myPosition;
    public float delayTime;
    public int loopNum;
    public Vector2 myStartPos = new Vector2(0, 0);
    public Vector2 myMovePos;
    public float animTime = 1.0f;
    private void OnEnable()
    {
        myPosition.DOKill();
        myPosition = gameObject.GetComponent<RectTransform>();
        myPosition.anchoredPosition = myStartPos;
        // SetRelative makes myMovePos an offset from the start rather than a target; a loopNum of
        // -1 loops forever.
        myPosition.DOLocalMove(myMovePos, animTime).SetRelative(true).SetDelay(delayTime).SetLoops(loopNum);
    }

    private void Update()
    {
    }
}
