/*
 * Slides a panel in from the right while fading an image in, then starts the next intro step. The
 * background fades in since chapterNum is 2. Start records the panel's placed position as the
 * target before reset offsets x to 580. Only the slide's completion calls AnimationEnd, while the
 * fade runs alongside it on the same timing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroScene2_3 : IIntroAnimation
{
    [Header("애니메이션 Rect 세트")]
    [SerializeField] private RectTransform animationRect;
    [SerializeField] private Image animationImg;

    [Header("두번째 백그라운드 이미지")]
    [SerializeField] private Image chapter2BgImg;
    private Vector2 animationEndPos;
    private int chapterNum = 2;

    private void Start()
    {
        // For example, a panel placed at (0, -50) starts at (580, -50) and slides back to (0,
        // -50).
        animationEndPos = animationRect.anchoredPosition;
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

        // Uses the same 2s delay and 2s length as the slide, so both finish together at about 4s.
        // It has no callback of its own.
        animationImg.DOFade(1, 2).SetDelay(2f);

        // Ease.OutQuad slows the panel as it nears the target.
        animationRect.DOAnchorPos(animationEndPos, 2f).SetDelay(2f).SetEase(Ease.OutQuad)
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

        // The fade is stopped and set to its end state here as well, since it has no completion
        // handling of its own.
        animationImg.DOKill();
        animationImg.color = Color.white;

        if (NextAnimation != null)
        {
            NextAnimation.AnimationStart();
        }
    }

    public override void AnimationReset()
    {
        animationEnd = false;

        // Both tweens are killed before values are set, or a running tween would overwrite those
        // values on its next update.
        animationRect.DOKill();
        animationImg.DOKill();

        animationRect.anchoredPosition = new Vector2(580, animationRect.anchoredPosition.y);
        animationImg.color = new Color(1, 1, 1, 0);
    }
}
