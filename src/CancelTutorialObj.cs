/*
 * Shows a popup that scales its background in, then loops a two-finger cancel demonstration: one
 * finger switches to two, a touch mark punches, a name fades in, and two fill images fade and
 * shrink. While open, the panel is the DataBase popUpDelegate, so invoking that delegate runs
 * ExitPanel. ExitPanel stops the loop, clears the delegate, scales the background out and destroys
 * the object.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CancelTutorialObj : MonoBehaviour
{
    public GameObject BgImg;
    public GameObject cancelSecondImgSet;
    public Image cancelChangeFingerImg;
    public Image cancelPointerImg;
    public Image cancelNameImg;
    public Image cancelFillImg1;
    public Image cancelFillImg2;
    public Image touchImg;
    public Sprite oneFingerSpr;
    public Sprite twoFingerSpr;

    Coroutine cancelRoutine;

    void Start()
    {
        // Registered before the scale-in, so the panel can be closed while cancelRoutine is still
        // null.
        Singleton<DataBase>.GetInstance.popUpDelegate = ExitPanel;

        BgImg.transform.localScale = Vector2.zero;

        BgImg.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack).OnComplete
            (
                () =>
                {
                    // The demonstration loop starts only after the background reaches full size.
                    cancelRoutine = StartCoroutine(LoopCancel());
                }
            );
    }

    public void ExitPanel()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

        if(cancelRoutine != null)
        { StopCoroutine(cancelRoutine); }
        Singleton<DataBase>.GetInstance.popUpDelegate = null;

        BgImg.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack)
            .OnComplete(
            () =>
            {
                Destroy(gameObject);
            }
            );
    }


    IEnumerator LoopCancel()
    {

        // Each pass first restores the start state, because the previous pass left both fills
        // transparent at 0.8 scale.
        touchImg.color = new Color(1f, 1f, 1f, 0f);
        cancelNameImg.color = new Color(1f, 1f, 1f, 0f);
        cancelFillImg1.color = new Color(1f, 1f, 1f, 1f);
        cancelFillImg2.color = new Color(1f, 1f, 1f, 1f);

        cancelFillImg1.GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);
        cancelFillImg2.GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);

        cancelChangeFingerImg.sprite = oneFingerSpr;

        yield return new WaitForSeconds(1f);

        cancelChangeFingerImg.sprite = twoFingerSpr;

        touchImg.color = new Color(1f, 1f, 1f, 1f);
        touchImg.rectTransform.DOPunchScale(new Vector2(0.1f, 0.1f), 0.3f, 10, 1);


        yield return new WaitForSeconds(0.3f);

        cancelNameImg.DOColor(new Color(1f, 1f, 1f, 1f), 0.2f);

        cancelFillImg1.DOColor(new Color(1f, 1f, 1f, 0f), 1f);
        cancelFillImg2.DOColor(new Color(1f, 1f, 1f, 0f), 1f);

        cancelFillImg1.GetComponent<RectTransform>().DOScale(new Vector2(0.8f, 0.8f), 1f);
        cancelFillImg2.GetComponent<RectTransform>().DOScale(new Vector2(0.8f, 0.8f), 1f);

        // The fill tweens take as long as this wait, so they finish right before the next reset.
        yield return new WaitForSeconds(1f);

        cancelRoutine = null;
        // The coroutine restarts itself, so one cycle takes 1 + 0.3 + 1 = 2.3 seconds.
        cancelRoutine = StartCoroutine(LoopCancel());
    }

}
