/*
 * Grows an element in three quick steps with pauses, wobbles it on the last step, and then starts
 * the next intro step. With chapterNum at 2, the background is either faded in from fully hidden
 * or snapped visible if it is partly shown. Each step is nested in the previous OnComplete, so
 * killing the element's tweens stops the rest of the chain.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroScene2_2 : IIntroAnimation
{
    [Header("애니메이션 Rect 세트")]
    [SerializeField] private RectTransform animationRect;

    [Header("두번째 백그라운드 이미지")]
    [SerializeField] private Image chapter2BgImg;
    private int chapterNum = 2;

    private void Start()
    {
        AnimationReset();
    }

    public override void AnimationStart()
    {
        AnimationReset();

        if (chapterNum == 2) {
            if (chapter2BgImg.color.a != 1) {
                chapter2BgImg.DOKill();

                // Only a fully hidden background fades in. Any partial alpha, such as 0.6 left by
                // a fade that DOKill just stopped, is snapped to opaque white instead.
                if(chapter2BgImg.color.a == 0) {
                    chapter2BgImg.DOFade(1, 0.5f);
                }
                else {
                    chapter2BgImg.color = Color.white;
                }
            }
        }
        else {
            if(chapter2BgImg.color.a != 0) {
                chapter2BgImg.DOKill();
                chapter2BgImg.DOFade(0, 0.5f);
            }
        }

        // Timeline: scale goes 0 to 0.15 at 1.0–1.1s, 0.15 to 0.5 at 1.6–1.7s, and 0.5 to 1 at
        // 2.2–2.3s.
        animationRect.DOScale(0.15f, 0.1f).SetDelay(1f).SetEase(Ease.OutBack)
            .OnComplete(() =>
            {
                animationRect.DOScale(0.5f, 0.1f).SetDelay(0.5f).SetEase(Ease.OutBack)
                    .OnComplete(() =>
                    {
                        // OnStart fires when this last scale begins after its delay. The 0.5s
                        // wobble therefore starts with it and keeps running after AnimationEnd,
                        // which follows the 0.1s scale.
                        animationRect.DOScale(1f, 0.1f).SetDelay(0.5f).SetEase(Ease.OutBounce).OnStart(() =>
                         {
                             animationRect.DOPunchRotation(new Vector3(0, 0, 15), 0.5f, 10, 1f);
                         })
                        .OnComplete(() =>
                        {
                            AnimationEnd();
                        });
                    });
            });
    }

    public override void AnimationEnd()
    {
        if (animationEnd) return;
        animationEnd = true;

        if(NextAnimation != null) {
            NextAnimation.AnimationStart();
        }
    }

    public override void AnimationSkip()
    {
        if (animationEnd) return;
        animationEnd = true;

        // Stops the punch rotation too, and identity rotation removes any tilt the punch left
        // behind.
        animationRect.DOKill();
        animationRect.localScale = Vector2.one;
        animationRect.localRotation = Quaternion.identity;

        if (NextAnimation != null)
        {
            NextAnimation.AnimationStart();
        }
    }

    public override void AnimationReset()
    {
        animationEnd = false;

        animationRect.DOKill();
        animationRect.localRotation = Quaternion.identity;
        animationRect.localScale = Vector2.zero;
    }
}
