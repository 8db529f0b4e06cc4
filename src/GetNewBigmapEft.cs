/*
 * Plays a one-shot flash over a newly cleared big map: a sound, an image fade in and out, and a
 * scale up to 15. It then calls getNewIllustEventOn and destroys itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GetNewBigmapEft : MonoBehaviour
{
    public delegate void GetNewIllustEventOn();
    public RectTransform myRect;
    public Image myImg;
    public GetNewIllustEventOn getNewIllustEventOn;
    
    private void OnEnable() {
        myImg.color = new Color(myImg.color.r, myImg.color.g, myImg.color.b, 0);
        myRect.localScale = Vector2.one;
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_List_ChangeIIlust);
        myImg.DOFade(1, 0.5f).SetEase(Ease.Linear).SetDelay(0.5f).OnComplete(() => {
            myImg.DOFade(0, 0.8f).SetEase(Ease.Linear).SetDelay(0.7f).OnStart(()=>{
            });
        });
            
        // The callback fires about 2.55 s after enabling, so it can be assigned right after
        // Instantiate.
        myRect.DOScale(1.1f, 0.8f).SetEase(Ease.InOutQuad).SetDelay(0.5f).OnComplete(()=> {
            myRect.DOScale(15f, 0.95f).SetEase(Ease.InOutQuad).SetDelay(0.3f).OnComplete(()=>{
                if(getNewIllustEventOn != null) {
                    getNewIllustEventOn();
                }
                Destroy(gameObject);
            });
        });
    }
}
