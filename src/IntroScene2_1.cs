/*
 * Pops an element in from zero scale with an overshoot, wobbles it, and then starts the next intro
 * step. Because chapterNum is 2, the background fades in, 1s later than in the other steps. Every
 * start resets scale to zero and rotation to identity, so the pop always begins hidden.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroScene2_1 : IIntroAnimation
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
                chapter2BgImg.DOFade(1, 0.5f).SetDelay(1f);
            }
        }
        else {
            if (chapter2BgImg.color.a != 0) {
                chapter2BgImg.DOKill();
                chapter2BgImg.DOFade(0, 0.5f);
            }
        }


        // Ease.OutBack overshoots past 1 before settling. The wobble is chained in OnComplete, so
        // it starts only once the scale is done, at about 2.5s.
        animationRect.DOScale(1, 0.5f).SetDelay(2f).SetEase(Ease.OutBack)
            .OnComplete(() =>
            {
                // A 20-degree punch about z lasts 1s with vibrato 10 and elasticity 1, then
                // returns to the start rotation. AnimationEnd arrives at about 3.5s.
                animationRect.DOPunchRotation(new Vector3(0, 0, 20), 1f, 10, 1f)
                    .OnComplete(() =>
                    {
                        AnimationEnd();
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

        // Stops whichever chained tween is running. Its OnComplete does not fire, so neither the
        // punch nor AnimationEnd can follow later.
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
