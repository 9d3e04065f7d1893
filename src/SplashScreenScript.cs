using UnityEngine;

/// <summary>
/// Shows the splash screen, then loads a random ad scene, or the skip scene when ads are removed.
/// </summary>
public class SplashScreenScript : MonoBehaviour {

    public string[] AdScenes;
    public string SkipScene = "Main Menu";
    public int WaitTime = 6;

    [SerializeField]
    private bool skip;

    void Start () {
        Invoke("NextScene", WaitTime);
    }

    public void NextScene() {
        // AdScenes must be non-empty even when skipping, because the index is drawn first.
        string next = AdScenes[Random.Range(0, AdScenes.Length)];
        // NoAds is set to 1 by StoreManager after a remove-ads purchase.
        if (PlayerPrefs.GetInt("NoAds") == 1 || skip) {
            next = SkipScene;
        }
        Application.LoadLevel(next);
    }
}
