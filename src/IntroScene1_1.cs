/*
 * Fades three images in one after another, then starts the next intro step. The background image
 * fades toward transparent, because chapterNum stays 1 here and only the else branch runs. Both a
 * finished fade and a skip pass through the animationEnd flag, so NextAnimation starts at most
 * once per run.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroScene1_1 : IIntroAnimation
{
    [Header("애니메이션 이미지 세트")]
    [SerializeField] private Image image_1;
    [SerializeField] private Image image_2;
    [SerializeField] private Image image_3;

    [Header("두번째 백그라운드 이미지")]
    [SerializeField] private Image chapter2BgImg;
    private int chapterNum = 1;

    private void Start()
    {
        AnimationReset();
    }

    public override void AnimationStart()
    {
        // Resetting first clears animationEnd and kills stale fades, so a restart in the middle of
        // a run begins from hidden images.
        AnimationReset();

        if (chapterNum == 2) {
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

        // Each fade lasts 1s with delays of 0, 1 and 2s, so the images appear in turn and the last
        // one finishes at 3s.
        image_1.DOFade(1, 1).SetDelay(0f);

        image_2.DOFade(1, 1).SetDelay(1f);

        image_3.DOFade(1, 1).SetDelay(2f)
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
        // The flag makes a skip after a natural end, or a second skip, do nothing, so the next
        // step is not started twice.
        if (animationEnd) return;
        animationEnd = true;

        // DOKill does not complete the tween by default, so image_3's pending OnComplete never
        // fires and only this method advances the chain.
        image_1.DOKill();
        image_2.DOKill();
        image_3.DOKill();

        image_1.color = Color.white;
        image_2.color = Color.white;
        image_3.color = Color.white;

        if (NextAnimation != null)
        {
            NextAnimation.AnimationStart();
        }
    }

    public override void AnimationReset()
    {
        animationEnd = false;

        image_1.DOKill();
        image_2.DOKill();
        image_3.DOKill();

        Color c = new Color(1, 1, 1, 0);
        image_1.color = c;
        image_2.color = c;
        image_3.color = c;
    }
}
