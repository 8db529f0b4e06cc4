/*
 * Slides a panel in from the right back to its placed position, then starts the next intro step.
 * The background fades out since chapterNum is 1. The target is captured in Start before reset
 * offsets the panel, and animationEnd keeps the handoff to a single call.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroScene1_3 : IIntroAnimation
{
    [Header("애니메이션 Rect 세트")]
    [SerializeField] private RectTransform animationRect;

    [Header("두번째 백그라운드 이미지")]
    [SerializeField] private Image chapter2BgImg;
    private Vector2 animationEndPos;
    private int chapterNum = 1;

    private void Start()
    {
        // Captured before reset sets x to 580. For example, a panel placed at (-40, 0) starts at
        // (580, 0) and slides back to (-40, 0).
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

        // Uses a 2s delay plus a 2s move. This OnComplete is the only natural route to
        // AnimationEnd.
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
        // Only x is overwritten. The current y is kept, and it matches the target's y because
        // nothing here moves y.
        animationRect.anchoredPosition = new Vector2(580, animationRect.anchoredPosition.y);
    }
}
