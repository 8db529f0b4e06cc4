/*
 * Plays one intro step in which a panel scales in and three images fade in one after another. It
 * then hands off to NextAnimation or, when none is set, calls introManager.GoPrevScene. The
 * animationEnd flag makes AnimationEnd and AnimationSkip act once per run, and AnimationReset
 * clears it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroScene2_5 : IIntroAnimation
{
    [Header("애니메이션 이미지 세트")]
    [SerializeField] Image image_1;
    [SerializeField] Image image_2;
    [SerializeField] Image image_3;
    [SerializeField] RectTransform rect_1;

    [Header("두번째 백그라운드 이미지")]
    [SerializeField] Image chapter2BgImg;
    [SerializeField] IntroManager introManager;

    // 챕터 순서
    int chapterNum = 2;

    private void Start()
    {
        AnimationReset();
    }

    public override void AnimationStart()
    {
        AnimationReset();

        // 챕터 2 or 3 Background Set
        if (chapterNum == 2)
        {
            // With chapterNum fixed at 2, the background fades to opaque over 0.5 s unless it
            // already is.
            if (chapter2BgImg.color.a != 1)
            {
                chapter2BgImg.DOKill();
                chapter2BgImg.DOFade(1, 0.5f);
            }
        }
        else
        {
            if (chapter2BgImg.color.a != 0)
            {
                chapter2BgImg.DOKill();
                chapter2BgImg.DOFade(0, 0.5f);
            }
        }

        // The scale-in runs from 2 s to 3 s and the images start at 3.5, 4.5 and 5.5 s, so
        // AnimationEnd fires at 6.5 s.
        rect_1.DOScale(1, 1).SetDelay(2).SetEase(Ease.OutBack);
        image_1.DOFade(1, 1f).SetDelay(3.5f);
        image_2.DOFade(1, 1f).SetDelay(4.5f);
        image_3.DOFade(1, 1f).SetDelay(5.5f).OnComplete(() => { AnimationEnd(); });
    }

    public override void AnimationEnd()
    {
        if (animationEnd) return;
        animationEnd = true;

        if (NextAnimation != null)
        {
            NextAnimation.AnimationStart();
        }
        else
        {
            // After the normal sequence image_3 is already opaque, so this mostly waits 1.5 s
            // before leaving.
            image_3.DOFade(1, 1f).SetDelay(0.5f).OnComplete(() => { introManager.GoPrevScene(); });
        }
    }

    public override void AnimationSkip()
    {
        if (animationEnd) return;
        animationEnd = true;

        // Skip kills pending tweens and snaps everything to its final state, leaving the
        // background untouched.
        image_1.DOKill();
        image_2.DOKill();
        image_3.DOKill();
        rect_1.DOKill();

        image_1.color = Color.white;
        image_2.color = Color.white;
        image_3.color = Color.white;
        rect_1.localScale = Vector2.one;

        if (NextAnimation != null)
            NextAnimation.AnimationStart();
        else
            introManager.GoPrevScene();
    }

    public override void AnimationReset()
    {
        animationEnd = false;

        image_1.DOKill();
        image_2.DOKill();
        image_3.DOKill();
        rect_1.DOKill();

        // AnimationStart tweens from zero alpha and scale up to 1.
        Color color = new Color(1, 1, 1, 0);
        image_1.color = color;
        image_2.color = color;
        image_3.color = color;
        rect_1.localScale = Vector2.zero;
    }
}
