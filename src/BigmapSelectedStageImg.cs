/*
 * Keeps a face marker 45 units above a chapter button, picking its sprite by whether the level is
 * Easy, and moves it between chapters when one is cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BigmapSelectedStageImg : MonoBehaviour
{
	[Header("각 쳅터별로 얼굴을 버꾸기 위함")]
	[SerializeField]
	Sprite[] characterFaceSprSet;
	
	void Start ()
	{
		SelectFaceSprite();
	}

	private void SelectFaceSprite()
	{
		if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Easy)
		{
			gameObject.GetComponent<Image>().sprite = characterFaceSprSet[0];
		}
		else
		{
			gameObject.GetComponent<Image>().sprite = characterFaceSprSet[1];
		}
		gameObject.GetComponent<Image>().SetNativeSize();
	}

	public void BlinkCurrentChaterPosition(Vector2 nextPosition)
	{
		gameObject.GetComponent<RectTransform>().anchoredPosition = nextPosition + new Vector2(0,45);
	}

	public void MoveNextChapterPosition(Vector2 startPosition, Vector2 nextPosition)
	{
		RectTransform markerRect = gameObject.GetComponent<RectTransform>();
		// Stopping any running tween lets a new move restart cleanly from the start position.
		markerRect.DOKill();

		markerRect.anchoredPosition = startPosition + new Vector2(0,45);

		// After a 2 s delay the marker makes one jump, 100 units high, over 0.7 s to the next
		// chapter.
		markerRect.DOLocalJump(nextPosition + new Vector2(0,45), 100, 1, 0.7f).SetDelay(2f);
	}
}
