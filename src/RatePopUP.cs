/*
 * Shows a rating prompt that fades in step by step, adds one to a clear count in PlayerPrefs and
 * picks its text by the system language. PopupOn adds NextTimeBtn to the shared
 * doublePopUpDelegate, so that delegate can close the popup as well. Both buttons end in PopupOff,
 * which fades everything out and then destroys the object. The isPopupOn flag lets PopupOff run
 * its body once, so a later close request does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RatePopUP : MonoBehaviour , IPopupObject {
	public GameObject rateObj;
	[SerializeField] Image myImg;
	[SerializeField] Image bgImg;
	[SerializeField] Image rateBtnImage;
    [SerializeField] Image nextTimeBtnImage;
	RectTransform myTransform;

	bool isPopupOn = true;

	[SerializeField] string[] discText;
    [SerializeField] Text myText;
	
	public void PopupOn() {
		DataBase.GetInstance.doublePopUpDelegate += NextTimeBtn;

		// Every element starts fully transparent so the fades below start from a known point: the
		// background first, then the image and text after 1 second, the rate button after 2 and
		// the other button after 3.
		bgImg.color = new Color(0,0,0,0);
		myImg.color = new Color(1,1,1,0);
		myText.color = new Color(myText.color.r, myText.color.g, myText.color.b, 0);
		rateBtnImage.color = new Color(1,1,1,0);
		nextTimeBtnImage.color = new Color(1,1,1,0);
		bgImg.DOFade(0.8f,1);
		myImg.DOFade(1,1).SetEase(Ease.OutQuad).SetDelay(1f);
		myText.DOFade(1,1).SetEase(Ease.OutQuad).SetDelay(1f);
		rateBtnImage.DOFade(1,1).SetEase(Ease.OutQuad).SetDelay(2f);
        nextTimeBtnImage.DOFade(1, 1).SetEase(Ease.OutQuad).SetDelay(3f);

		// A missing ClearCount reads as 0, so the first call stores 1.
		int count = PlayerPrefs.GetInt("ClearCount");
		count++;
		PlayerPrefs.SetInt("ClearCount",count);
		PlayerPrefs.SetInt("RatePopupOn",1);

		// discText needs at least seven entries, because index 6 serves every language not listed.
		if(Application.systemLanguage == SystemLanguage.French){
			myText.text = discText[0];
		}
		else if(Application.systemLanguage == SystemLanguage.Spanish){
			myText.text = discText[1];
		}
		else if(Application.systemLanguage == SystemLanguage.German){
			myText.text = discText[2];
		}
		else if(Application.systemLanguage == SystemLanguage.Russian){
			myText.text = discText[3];
		}
		else if(Application.systemLanguage == SystemLanguage.Korean){
			myText.text = discText[4];
		}
		else if(Application.systemLanguage == SystemLanguage.Japanese){
			myText.text = discText[5];
		}
		else{
			myText.text = discText[6];
		}
	}

    public void GoRateBtn() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.alnodex.nonobot");
        PopupOff();
    }

    public void NextTimeBtn() {
        PopupOff();
    }

	public void PopupOff() {
		if(isPopupOn) {
			// Assigning null removes every handler on the delegate, not only NextTimeBtn.
			DataBase.GetInstance.doublePopUpDelegate = null;
			// Running tweens are killed first so a delayed fade-in cannot start after the fade-out
			// has begun.
			myText.DOKill();
			rateBtnImage.DOKill();
            nextTimeBtnImage.DOKill();
			bgImg.DOKill();
			myImg.DOKill();
			isPopupOn = false;
			myText.DOFade(0, 0.9f);
			rateBtnImage.DOFade(0, 0.9f);
            nextTimeBtnImage.DOFade(0, 0.9f);
			bgImg.DOFade(0,0.9f);
			// Only this fade destroys the object, and at 1 second it outlasts the 0.9-second
			// fades, so those finish first.
			myImg.DOFade(0,1).OnComplete(()=>Destroy(gameObject));
		}
		
	}
}
