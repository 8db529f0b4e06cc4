/*
 * Fades a single image in slowly after a short pause, then starts the next intro step. A skip
 * shows the image at full opacity immediately. The background fades in because chapterNum is 2,
 * and is left alone if it is already opaque.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroScene2_4 : IIntroAnimation
{
    [Header("애니메이션 이미지 세트")]
    [SerializeField] private Image animationImg;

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

        if(chapterNum == 2) {
            if(chapter2BgImg.color.a != 1) {
                chapter2BgImg.DOKill();
                chapter2BgImg.DOFade(1, 0.5f);
            }
        }
        else {
            if(chapter2BgImg.color.a != 0) {
                chapter2BgImg.DOKill();
                chapter2BgImg.DOFade(0, 0.5f);
            }
        }

        // A 1s delay plus a 4s fade means AnimationEnd runs about 5s after start.
        animationImg.DOFade(1, 4).SetDelay(1f)
            .OnComplete(() =>
            {
                AnimationEnd();
            });
    }

    public override void AnimationEnd()
    {
        if (animationEnd) return;
        animationEnd = true;

        if (NextAnimation != null)
        {
            NextAnimation.AnimationStart();
        }
    }

    public override void AnimationSkip()
    {
        // The flag is set here or by AnimationEnd and cleared only by AnimationReset, so the next
        // step starts once per run.
        if (animationEnd) return;
        animationEnd = true;

        animationImg.DOKill();
        animationImg.color = Color.white;

        if (NextAnimation != null) {
            NextAnimation.AnimationStart();
        }
    }

    public override void AnimationReset()
    {
        animationEnd = false;

        animationImg.DOKill();
        // Transparent white, so the fade changes only alpha and a skip can restore full white.
        animationImg.color = new Color(1, 1, 1, 0);
    }
}
