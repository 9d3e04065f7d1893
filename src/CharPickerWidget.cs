/*
 * Lets the player cycle through the names in Avatars and shows the matching texture from Resources
 * under Markers/Player as the avatar sprite. The choice is stored in PlayerPrefs under the player
 * name plus "_PlayerIcon", using "Player1" when no name is saved. Start reads it back, falls back
 * to "player", and uses index 0 when the saved name is not in Avatars.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This sprite shows your avatar that will be displayed on the map.
/// </summary>
public class CharPickerWidget : MonoBehaviour {

    public string[] Avatars;
    private int currentSelectedAvatar = 0;

    [SerializeField]
    private Image avatarIcon;

    private void Start() {
        EstablishCurrentAvatar();
        SetIcon();
    }

    private void EstablishCurrentAvatar() {
        string savedImage = PlayerPrefs.GetString(GetPlayerName() + "_PlayerIcon");
        if (savedImage == string.Empty) {
            savedImage = "player";
        }
        int index = 0;
        for (int i = 0; i < Avatars.Length; i++) {
            if (savedImage == Avatars[i]) {
                index = i;
                break;
            }
        }
        currentSelectedAvatar = index;
    }

    /// <summary>
    /// Using the arrows, cycle thought the avatars then save as the image for your avatar.
    /// </summary>
    public void SwitchAvatar(int direction) {
        // Out-of-range values reset to the first or last entry instead of taking a modulo; e.g.
        // with 4 avatars, 3+1 becomes 0 and 0-1 becomes 3.
        currentSelectedAvatar += direction;

        if (currentSelectedAvatar >= Avatars.Length) {
            currentSelectedAvatar = 0;
        }

        if (currentSelectedAvatar < 0) {
            currentSelectedAvatar = Avatars.Length - 1;
        }

        SetIcon();
        PlayerPrefs.SetString(GetPlayerName() + "_PlayerIcon", Avatars[currentSelectedAvatar]);
    }

    private string GetPlayerName() {
        string playername = PlayerPrefs.GetString("Playername");
        if (playername == string.Empty){
            playername = "Player1";
        }
        return playername;
    }

    private void SetIcon () {
        var tex = Resources.Load("Markers/Player/" + Avatars[currentSelectedAvatar]) as Texture2D;
        Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        avatarIcon.sprite = sprite;
    }
}
