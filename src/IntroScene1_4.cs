/*
 * Raises a panel from below back to its placed position, then starts the next intro step. The
 * background fades out since chapterNum is 1. Start records the target before AnimationReset drops
 * the panel, and the animationEnd flag keeps the next step from starting twice.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroScene1_4 : IIntroAnimation
{
    [Header("애니메이션 Rect 세트")]
    [SerializeField] private RectTransform animationRect;

    [Header("두번째 백그라운드 이미지")]
    [SerializeField] private Image chapter2BgImg;
    private Vector2 animationEndPos;
    private int chapterNum = 1;

    private void Start()
    {
        // For example, a panel placed at (0, 200) is dropped to (0, -860) by reset, so the tween
        // raises it 1060 units.
        animationEndPos = animationRect.anchoredPosition;
        AnimationReset();
    }

    public override void AnimationStart()
    {
        AnimationReset();

        if (chapterNum == 2)
        {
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

        // Waits 2s and then moves for 2s, so AnimationEnd follows about 4s after start.
        animationRect.DOAnchorPos(animationEndPos, 2f).SetDelay(2f)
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
        if (animationEnd) return;
        animationEnd = true;

        animationRect.DOKill();
        animationRect.anchoredPosition = animationEndPos;

        if (NextAnimation != null)
        {
            NextAnimation.AnimationStart();
        }
    }

    public override void AnimationReset()
    {
        animationEnd = false;

        animationRect.DOKill();
        // Only y is overwritten, so x stays at the target's x and the motion is purely vertical.
        animationRect.anchoredPosition = new Vector2(animationRect.anchoredPosition.x, -860);
    }
}
