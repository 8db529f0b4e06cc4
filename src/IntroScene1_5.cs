/*
 * Fades in a single image over 2s after a 2s delay, then starts the next intro step. A skip shows
 * the image fully at once. The background fades toward transparent because chapterNum is 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroScene1_5 : IIntroAnimation
{
    [Header("애니메이션 이미지 세트")]
    [SerializeField] private Image animationImg;

    [Header("두번째 백그라운드 이미지")]
    [SerializeField] private Image chapter2BgImg;
    private int chapterNum = 1;

    private void Start()
    {
        AnimationReset();
    }

    public override void AnimationStart()
    {
        AnimationReset();

        if (chapterNum == 2) {
            // The alpha check avoids restarting a fade that is already at its target. DOKill first
            // stops any fade still running from an earlier step, so two tweens never drive the
            // same alpha.
            if (chapter2BgImg.color.a != 1) {
                chapter2BgImg.DOKill();
                chapter2BgImg.DOFade(1, 0.5f);
            }
        }
        else {
            if (chapter2BgImg.color.a != 0) {
                chapter2BgImg.DOKill();
                chapter2BgImg.DOFade(0, 0.5f);
            }
        }

        animationImg.DOFade(1, 2).SetDelay(2f)
            .OnComplete(() =>
            {
                AnimationEnd();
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

        animationImg.DOKill();
        // Sets alpha to 1 and rgb to 1, matching the white colour that reset leaves in place.
        animationImg.color = Color.white;

        if (NextAnimation != null)
        {
            NextAnimation.AnimationStart();
        }
    }

    public override void AnimationReset()
    {
        animationEnd = false;

        animationImg.DOKill();
        // Transparent white, so the fade in AnimationStart only has to change alpha.
        animationImg.color = new Color(1, 1, 1, 0);
    }
}
