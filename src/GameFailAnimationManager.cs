/*
 * Plays a staged fail-screen animation each time the object is enabled: it hides every animated
 * element, then uses DOTween tweens and coroutine waits to fade in the panel, slide in the fail
 * text, pop in both buttons and bubbles, and finally cycle the unhappy sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameFailAnimationManager : MonoBehaviour {
	public GameObject listBtn;
	public GameObject retryBtn;
	public CanvasGroup myGroup;
	public RectTransform failTextRect;
	public Image failTextImg;
	public RectTransform annBubbleRect;
	public RectTransform nickBubbleRect;
	public Image annUnhappyImg;
	public Image nickWaterBubbleImg;
	public Sprite[] annUnhappySprSet;

	/// <summary>
	/// Runs on every enable, so the reset steps in FailAniStart are what let a replayed screen
	/// start hidden again.
	/// </summary>
	void OnEnable () {
		StartCoroutine (FailAniStart ());
	}

	IEnumerator FailAniStart () {
		myGroup.alpha = 0.0f;
		failTextImg.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
		listBtn.transform.localScale = Vector2.zero;
		retryBtn.transform.localScale = Vector2.zero;
		annBubbleRect.localScale = Vector2.zero;
		nickBubbleRect.localScale = Vector2.zero;
		nickWaterBubbleImg.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
		// Starts 40 units above its target of 20, so the bubble drifts down while fading in.
		nickWaterBubbleImg.rectTransform.anchoredPosition = new Vector2 (0.0f, 60.0f);

		failTextRect.anchoredPosition = new Vector2 (100.0f, 250.0f);

		myGroup.DOFade (1.0f, 1.0f);

		yield return new WaitForSeconds (1.0f);

		// Because of the 0.5 s delay, the text stays transparent for the first third of its 1.5 s
		// slide.
		failTextImg.DOFade (1.0f, 1.5f).SetEase (Ease.Linear).SetDelay (0.5f);
		failTextRect.DOAnchorPosX (0.0f, 1.5f).SetEase (Ease.OutSine);

		yield return new WaitForSeconds (1.0f);

		listBtn.transform.DOScale (1.0f, 0.5f).SetEase (Ease.OutBack);
		retryBtn.transform.DOScale (1.0f, 0.5f).SetEase (Ease.OutBack).SetDelay (0.2f);

		yield return new WaitForSeconds (1.0f);

		nickBubbleRect.DOScale (1.0f, 0.5f).SetEase (Ease.OutBack).SetDelay (0.5f).OnComplete (() => {
			nickWaterBubbleImg.DOFade (1.0f, 1.0f);
			nickWaterBubbleImg.rectTransform.DOAnchorPosY (20.0f, 1.0f).SetEase (Ease.Linear);
		});
		annBubbleRect.DOScale (1.0f, 0.5f).SetEase (Ease.OutBack);

		// annUnhappySprSet needs at least one sprite, because only the inner loop yields; the loop
		// ends only when the coroutine stops.
		while (true) {
			for (int i = 0; i < annUnhappySprSet.Length; i++) {
				annUnhappyImg.sprite = annUnhappySprSet [i];
				// At 0.1 s per sprite, a set of 4 sprites repeats every 0.4 s.
				yield return new WaitForSeconds (0.1f);
			}
		}
	}
}
