// Stand-in for the Google Play Games services (achievements, cloud save) and the interstitial ads,
// which are not rebuilt here: each call only logs what it would have done. Showing an ad starts
// the ad counters again.
using UnityEngine;

public class GPGSMng : Singleton<GPGSMng> {
    public void ShowInterstitialAd() {
        Debug.Log("GPGSMng: would show an interstitial ad");
        DataBase.GetInstance.adTimeCount = 0;
        DataBase.GetInstance.adClearCount = 0;
    }

    public void PostAchievement(string id) {
        Debug.Log("GPGSMng: would post achievement " + id);
    }

    public void SaveToCloud() {
        Debug.Log("GPGSMng: would save progress to the cloud");
    }
}
