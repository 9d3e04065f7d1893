using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is the script that runs during PreGame. 
/// It controls the prefabs' that show on there, and the selection of the initial monster, and avatar
/// </summary>
public class PreGameManager : MonoBehaviour {

    [SerializeField]
    private GameObject buttonStart;
    private bool monsterChosen = false;
    /// <summary>
    /// Starts true, so only the monster choice gates the start button.
    /// </summary>
    private bool avatarChosen = true;

    private void Start() {

        // StartDone is set only by StartButtonClicked, so returning players skip the intro.
        if (PlayerPrefs.GetInt("StartDone") == 1) {
            Application.LoadLevel("Map");
        }

        buttonStart.SetActive(false);
    }

    private void Update() {
        // Once shown, the button is never hidden again.
        if ( monsterChosen && avatarChosen) {
            buttonStart.SetActive(true);
        }
    }

    /// <summary>
    /// This is the only way to change the initial monster, when the proper button is pressed.
    /// </summary>
    public void ChooseMonster(int monsterRef) {
        // MonsterManager casts this int to MonsterRef on first play.
        PlayerPrefs.SetInt("StartingMonster", monsterRef); // save for later reference
        monsterChosen = true;
        GameObject.Find("Audio - Select").GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Moves from Intro to the real game.
    /// </summary>
    public void StartButtonClicked() {
        // Playername forms part of the save file names and the avatar key.
        PlayerPrefs.SetString("Playername", "Player1");			//always player1  /other saves
        PlayerPrefs.SetInt("StartDone", 1);
        Application.LoadLevel("Map");
    }

}
