using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// This script controls what happens on selecting an option button in the Options menu
/// </summary>
public class OptionsManager : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI labelAudio;

    private void Start() {
        UpdateAudioLabel();
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            BackToMap();	//generic clickable method. auto runs when esc is pressed
        }
    }

    /// <summary>
    /// Restores a previous ad-removal purchase.
    /// </summary>
    public void Restore() {
        // Store Manager persists across scenes and must have been created earlier.
        GameObject.Find("Store Manager").GetComponent<StoreManager>().RestoreAds();
    }

    public void BackToMap() {
        Application.LoadLevel("Map");
    }

    public void ToggleAudio() {
        // 0, including a missing key, means audio is on. AudioListener.pause stops all audio
        // globally.
        int mute = PlayerPrefs.GetInt("MuteAudio");
        if (mute == 0) {
            PlayerPrefs.SetInt("MuteAudio", 1);
            AudioListener.pause = true;
        }
        else {
            PlayerPrefs.SetInt("MuteAudio", 0);
            AudioListener.pause = false;
        }
        UpdateAudioLabel();
    }

    /// <summary>
    /// The label reads the saved preference, not AudioListener.pause.
    /// </summary>
    private void UpdateAudioLabel() {
        if (PlayerPrefs.GetInt("MuteAudio") == 0) {
            labelAudio.text = "Audio: On";
        }
        else {
            labelAudio.text = "Audio: Off";
        }
    }
}
