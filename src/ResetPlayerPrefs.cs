using UnityEngine;

/// <summary>
/// This is just a temporary script for the Dev team to be able to run a blanked save file, mostly for Debugging
/// </summary>
public class ResetPlayerPrefs : MonoBehaviour {
    void Start () {
        // Clears every preference, including StartDone and NoAds. Save files on disk are left in
        // place.
        PlayerPrefs.DeleteAll();
        print("Done.");
        Application.LoadLevel("Splash");
    }
	
    void Update () {
		
    }
}
