/*
 * Wraps Unity Ads. Awake initializes the service and keeps the object across scene loads, and
 * destroys this object if a different one named Unity Ad Manager already exists. ShowAd and
 * ShowRewardAd do nothing when NoAds is 1. A finished rewarded video calls GiveReward, which in
 * the AR Scene calls GameManager.Retry to restore the team's health.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class UnityAdManager : MonoBehaviour {
    [SerializeField]
    string GameID = "YOUR_GAME_ID";

    private void Awake() {
        // Find can return this very object, hence the comparison before destroying.
        if (GameObject.Find("Unity Ad Manager") && GameObject.Find("Unity Ad Manager") != this.gameObject) {
            Destroy(this.gameObject);
        }

        Advertisement.Initialize(this.GameID, false);
        DontDestroyOnLoad(this);
    }
    
    public void ShowAd() {
        if (PlayerPrefs.GetInt("NoAds") == 1) {
            return;
        }

        Debug.Log("ShowAd: " + Advertisement.IsReady());

        if (Advertisement.IsReady()) {
            Advertisement.Show();
        }
    }

    public void ShowRewardAd() {
        if (PlayerPrefs.GetInt("NoAds") == 1) {
            return;
        }

        Debug.Log(Advertisement.IsReady("rewardedVideoZone"));

        var options = new ShowOptions { resultCallback = this.AdCallbackHandler };

        if (Advertisement.IsReady("rewardedVideo")) {
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void AdCallbackHandler(ShowResult result) {
        switch (result) {
            case ShowResult.Failed:
                Debug.Log("Reward failed");
                break;
            case ShowResult.Finished:
                Debug.Log("Reward finished");
                this.GiveReward();
                break;
        }
    }

    /// <summary>
    /// Checks once per frame until an ad is ready, then shows it.
    /// </summary>
    IEnumerator ShowAdWhenReady() {
        while (!Advertisement.IsReady()) {
            yield return null;
        }

        Advertisement.Show();
    }

    public void GiveReward() {
        if (Application.loadedLevelName == "AR Scene") {
            GameObject.Find("Game Manager").GetComponent<GameManager>().Retry();
        }
    }
}
