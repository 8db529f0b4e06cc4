/*
 * Runs one tutorial step whenever its object is enabled. It clears the popup's tiles, shows or
 * hides the previous and next buttons by step number, and fades in the step's images. On every
 * step except 3, it then checks once a frame until the tile states match isSuccess, and then
 * advances the popup.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Step1Scr : MonoBehaviour
{
    public FirstTutorialPopup firstTutorialPopup;
    public Image textImg; public Image numObj; public Image touchObj;

    public Image[] checkImg;
    public bool[] isSuccess;
    public int myStepNum; private Coroutine myRoutine;
    private void OnEnable()
    {
        firstTutorialPopup.RemoveTileSet();
        switch (myStepNum)
        {
            // Step 0 has no earlier step, so the previous button is hidden at once.
            case 0:
                firstTutorialPopup.prevBtn.DOKill();
                firstTutorialPopup.prevBtn.DOScale(0.0f, 0.0f);
                break;
            default:
                firstTutorialPopup.prevBtn.DOKill();
                firstTutorialPopup.prevBtn.DOScale(1.0f, 0.5f);
                break;
        }

        switch (myStepNum)
        {
            // On step 3 the next button grows in after 1.5 s, then pulses between scale 1 and 1.1
            // forever.
            case 3:
                {
                    firstTutorialPopup.nextBtn.DOKill();
                    firstTutorialPopup.nextBtn.DOScale(1.0f, 0.5f).SetDelay(1.5f).OnComplete(() =>
                    {
                        firstTutorialPopup.nextBtn.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                    });
                }
                break;
            default:
                {
                    firstTutorialPopup.nextBtn.DOKill();
                    firstTutorialPopup.nextBtn.DOScale(0f, 0.0f);
                }
                break;
        }

        textImg.DOKill(); numObj.DOKill(); touchObj.DOKill();
        // Alpha is set back to 0 so each fade starts from invisible every time the step comes
        // back.
        textImg.color = new Color(1, 1, 1, 0); numObj.color = new Color(1, 1, 1, 0); touchObj.color = new Color(1, 1, 1, 0);

        textImg.DOFade(1.0f, 1.0f);
        numObj.DOFade(1.0f, 1.0f).SetDelay(1f);
        touchObj.DOFade(1.0f, 1.0f).SetDelay(1.0f);

        if (checkImg.Length != 0)
        {
            for (int i = 0; i < checkImg.Length; i++)
            {
                checkImg[i].DOKill();
                checkImg[i].color = new Color(1, 1, 1, 0);
                // Check marks appear one per second: index 0 starts at 2 s, index 1 at 3 s.
                checkImg[i].DOFade(1.0f, 1f).SetDelay(2 + i);
            }
        }
        // Step 3 has no tile pattern to check, so no polling runs.
        if (myStepNum != 3)
            myRoutine = StartCoroutine(MyRoutine());
    }
    private IEnumerator MyRoutine()
    {
        // Waiting a frame before each comparison spaces out the retries.
        yield return null;
        for (int i = 0; i < isSuccess.Length; i++)
        {
            // isSuccess must not be longer than tileSet; any mismatch restarts the check on the
            // next frame.
            if (isSuccess[i] != firstTutorialPopup.tileSet[i].isCheck)
            {
                myRoutine = null;
                myRoutine = StartCoroutine(MyRoutine());
                yield break;
            }
        }
        // Every tile matches the wanted pattern, so the popup moves on.
        firstTutorialPopup.NextStage();
        StopCoroutine(myRoutine);
        myRoutine = null;
    }

    private void Update()
    {
    }
}
