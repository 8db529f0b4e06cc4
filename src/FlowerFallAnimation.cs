/*
 * Drifts a UI image downward like a falling petal in a loop, randomising rotation, scale,
 * horizontal drift and duration on each pass. Start runs the first fall from the image's current
 * position, and AnimationStart runs every later fall from a respawn point near the origin. A pass
 * ends when the fade chain completes or when FixedUpdate sees the image below y -1370, whichever
 * comes first. Each restart kills running tweens first, so passes never overlap.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FlowerFallAnimation : MonoBehaviour
{
    private Image myImg;
    private RectTransform myRect;

    /// <summary>
    /// The first pass moves relative to where the image was placed, so petals start spread out
    /// instead of all at the respawn point.
    /// </summary>
    IEnumerator Start()
    {
        myImg = gameObject.GetComponent<Image>();
        myRect = gameObject.GetComponent<RectTransform>();
        myImg.color = new Color(1, 1, 1, 0.5f);
        float animationTime = Random.Range(30f, 42f);

        myRect.DOKill();
        myImg.DOKill();

        myRect.rotation = Quaternion.Euler(0, 0, Random.Range(-360f, 360f));
        float mySize = Random.Range(0.2f, 0.4f);
        myRect.localScale = new Vector3(mySize, mySize, mySize);

        // Example: a distance of -1400 at animationTime 35 moves the image down 40 units per
        // second.
        myRect.DOAnchorPosY(Random.Range(-1280f, -1480f), animationTime).SetEase(Ease.Linear).SetRelative();
        myRect.DOAnchorPosX(Random.Range(-400, 400), animationTime).SetEase(Ease.Linear).SetRelative();
        myRect.DORotate(new Vector3(0, 0, Random.Range(-360, 360)), animationTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetRelative();

        // Brightens to 0.8 alpha over 1s, waits animationTime - 2, then dims to 0.5 over 1s, so
        // the chain ends near animationTime (for 36: 1s, 35s, 36s) and starts a new pass.
        myImg.DOFade(0.8f, 1).SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                myImg.DOFade(0.5f, 1).SetDelay(animationTime - 2).OnComplete(() =>
                {
                    AnimationStart();
                });
            });

        yield return null;
    }

    private void FixedUpdate()
    {
        // Restarts early once the petal falls far enough; the respawn y of -30 to 30 keeps this
        // from firing again on the next step.
        if (myRect.anchoredPosition.y < -1370)
        {
            AnimationStart();
        }
    }

    private void AnimationStart()
    {
        float animationTime = Random.Range(30f, 42f);
        myRect.DOKill();
        myImg.DOKill();
        myImg.color = new Color(1, 1, 1, 0.5f);
        // Respawns within x -300 to 300 and near y 0, the point later passes fall from.
        myRect.anchoredPosition = new Vector2(Random.Range(-300f, 300f), Random.Range(-30f, 30f));

        myRect.rotation = Quaternion.Euler(0, 0, Random.Range(-360f, 360f));
        float mySize = Random.Range(0.2f, 0.4f);
        myRect.localScale = new Vector3(mySize, mySize, mySize);

        // Unlike Start, this move targets an absolute y, since the respawn point is known.
        myRect.DOAnchorPosY(Random.Range(-1280f, -1480f), animationTime).SetEase(Ease.Linear);
        myRect.DOAnchorPosX(Random.Range(-400, 400), animationTime).SetEase(Ease.Linear).SetRelative();
        myRect.DORotate(new Vector3(0, 0, Random.Range(-360, 360)), animationTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetRelative();

        myImg.DOFade(0.8f,1).SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                myImg.DOFade(0.5f, 1).SetDelay(animationTime - 2).OnComplete(() =>
                {
                    AnimationStart();
                });
            });
    }
}
