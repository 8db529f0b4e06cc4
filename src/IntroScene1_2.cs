/*
 * Slides a panel horizontally from an offset back to where it was placed, then starts the next
 * intro step. The background fades out because chapterNum is 1. Start records the placed position
 * as the target before AnimationReset moves the panel away, so that order must stay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroScene1_2 : IIntroAnimation
{
    [Header("애니메이션 Rect 세트")]
    [SerializeField] private RectTransform animationRect;

    [Header("두번째 백그라운드 이미지")]
    [SerializeField] private Image chapter2BgImg;
    private Vector2 animationEndPos;
    private int chapterNum = 1;

    private void Start()
    {
        // Must run before AnimationReset. For example, a panel placed at (0, 120) gets the target
        // (0, 120), and reset then moves it to (-580, 120).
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

        // Waits 2s and then moves for 2s, so AnimationEnd runs about 4s after start unless the run
        // is skipped.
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
        // Snapping to the recorded target makes a skipped run end in the same state as a finished
        // one.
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
        animationRect.anchoredPosition = new Vector2(-580, animationRect.anchoredPosition.y);
    }
}
