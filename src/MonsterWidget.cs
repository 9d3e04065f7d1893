/*
 * Shows one tamed monster as a list row. InitWithTamedMonster fills the name, level, health and
 * icon, and Start later finds the scene object named Monster Manager, hides the potion button when
 * the bag holds no potion and sets the team star. The button handlers act through that manager:
 * viewing records the monster and loads another scene, a potion heals and saves, and toggling
 * flips team membership. Init should run before Start so that myMonster is set when the star is
 * first drawn.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// This is the prefab that is cloned to allow for every monster in the list.
/// </summary>
public class MonsterWidget : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI labelName;

    [SerializeField]
    private TextMeshProUGUI labelLevel;

    [SerializeField]
    private TextMeshProUGUI labelHP;

    [SerializeField]
    private Image starImage;

    [SerializeField]
    private Sprite spriteOnTeam;

    [SerializeField]
    private Sprite spriteOffTeam;

    [SerializeField]
    private GameObject buttonPotion;

    [SerializeField]
    private Image mobIcon;

    private TamedMonster myMonster;

    private MonsterManager monsterManager;

    private void Start() {
        // The lookup is by the exact object name, so renaming that object in the scene leaves
        // monsterManager unset.
        monsterManager = GameObject.Find("Monster Manager").GetComponent<MonsterManager>();

        if (!monsterManager.ItemBag.Contains(ItemRef.Potion)) {
            buttonPotion.SetActive(false);
        }
        UpdateStar();
    }

    private void Update() {

    }

    /// <summary>
    /// Fills the widget's labels and icon from the given monster.
    /// </summary>
    public void InitWithTamedMonster(TamedMonster mob) {
        myMonster = mob;
        labelName.text = mob.Nickname;
        labelLevel.text = string.Format("LVL {0}", mob.Level);
        labelHP.text = string.Format("HP {0}", Mathf.FloorToInt(mob.Health));

        var tex = Resources.Load("Markers/Mobs/Marker_" + Monster.GetMonsterByRef(mob.Monster).Name) as Texture2D;
        if (tex == null) { // no monster mage icon so use default
            tex = Resources.Load("Markers/Mobs/Marker_Question") as Texture2D;
        }
        // The sprite spans the whole texture with a centred pivot, and a new one is created on
        // every call, including each refresh after a potion.
        Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        mobIcon.sprite = sprite;

        // monsterManager is still null when this runs before Start, and Start then repeats the
        // same potion check.
        if (monsterManager != null && !monsterManager.ItemBag.Contains(ItemRef.Potion)) {
            buttonPotion.SetActive(false);
        }
    }

    public void ViewClicked() {
        monsterManager.ViewMonster = myMonster; // when you check details on a monster, its known to the manager
        Application.LoadLevel("View Monster");  
    }

    /// <summary>
    /// This uses a potion to restore some of the monster's health, capped at its maximum.
    /// </summary>
    public void PotionClicked() {
        if (monsterManager.ItemBag.Contains(ItemRef.Potion)) {
            Item potion = Item.GetItemByRef(ItemRef.Potion); // get potion stats
            monsterManager.RemoveItemFromBag(ItemRef.Potion); // remove pot
            // now add to monster
            Monster mobNoLevelStats = Monster.GetMonsterByRef(myMonster.Monster);
            // For example, base health 100 at level 3 gives 100 / 100 * 20 * 3 - 1 = 59, so
            // maxHealth is 159.
            float levelBonus = (mobNoLevelStats.BaseHealth / 100f * 20f * myMonster.Level) - 1;
            float maxHealth = mobNoLevelStats.BaseHealth + levelBonus;

            // Health is raised first and clamped afterwards, so the cap applies to the sum.
            myMonster.Health += potion.Power; // add the potion's power

            GameObject.Find( "Sound - Heal" ).GetComponent<AudioSource>().Play();

            if (myMonster.Health > maxHealth) { // cant exceed max health
                myMonster.Health = maxHealth;
            }

            // Saving comes after the clamp, so the stored health never exceeds maxHealth.
            monsterManager.SaveMobs();
            InitWithTamedMonster(myMonster); // refresh the display
        }
        else {
            print ("Out of potions");
        }
    }

    public void ToggleTeam() {
        // The current membership picks the action, and UpdateStar reads the team again afterwards,
        // so the star shows whatever the manager actually did.
        bool inTeam = monsterManager.Team.Contains(myMonster);
        if (inTeam) {
            monsterManager.RemoveFromTeam(myMonster);
        }
        else {
            monsterManager.AddToTeam(myMonster);
        }
        UpdateStar();
    }

    private void UpdateStar() {
        bool inTeam = monsterManager.Team.Contains(myMonster);
        if (inTeam) {
            starImage.sprite = spriteOnTeam;
        }
        else {
            starImage.sprite = spriteOffTeam;
        }
    }
}
