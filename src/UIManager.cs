/*
 * Drives the AR scene's result overlay: Start hides all three panels and fills the potion label,
 * and each Show method hides the others first so at most one panel is visible, then sets Finished
 * and writes its text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Controls the panels and health bars in the overlay of the AR scene.
/// </summary>
public class UIManager : MonoBehaviour {

    public Slider SliderHealthOpponent;
    public Slider SliderHealthMine;
    /// <summary>
    /// Set by every Show method and never cleared in this class.
    /// </summary>
    public bool Finished;

    [SerializeField]
    private GameObject panelSuccess;

    [SerializeField]
    private GameObject panelTamed;

    [SerializeField]
    private GameObject panelGameOver;

    [SerializeField]
    private TextMeshProUGUI labelSuccess;

    [SerializeField]
    private TextMeshProUGUI labelTamed;

    [SerializeField]
    private TextMeshProUGUI labelPotions;

    [SerializeField]
    private ARCameraController arCamera;

    private void Start() {
        HideAll();
        UpdatePotions();
    }

    public void HideAll() {
        panelSuccess.SetActive(false);
        panelTamed.SetActive(false);
        panelGameOver.SetActive(false);
    }

    public void ShowPanelSuccess(int level, int expEarned, int exp, int expNextLevel, bool leveled) {
        HideAll();
        Finished = true;
        panelSuccess.SetActive(true);
        // Example: level 3, 20 earned, 50 of 100 gives "Victory! EXP +20 (50/100)" then "Level 3"
        // on the next line, plus " - Level up!" when leveled.
        labelSuccess.text = string.Format("Victory! EXP +{0} ({1}/{2})\nLevel {3}", expEarned, exp, expNextLevel, level);
        if (leveled) {
            labelSuccess.text += " - Level up!";
        }
    }

    public void ShowPanelTamed(string name, int level) {
        HideAll();
        Finished = true;
        panelTamed.SetActive(true);
        labelTamed.text = string.Format("{0} - Level {1} tamed!", name, level);
    }

    public void ShowPanelGameOver() {
        HideAll();
        Finished = true;
        panelGameOver.SetActive(true);
    }

    public void UpdatePotions() {
        GameObject monsterManager = GameObject.Find("Monster Manager");
        // Without an object named Monster Manager the label keeps its text.
        if (monsterManager) {
            labelPotions.text = string.Format("Potion ({0})", monsterManager.GetComponent<MonsterManager>().GetItemCount(ItemRef.Potion));
        }
    }

    public void StopAR() {
        arCamera.StopCam();
    }
}
