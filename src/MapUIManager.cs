/*
 * Shows and hides the map overlay panels: a found-item notice and a too-far panel offering to
 * summon a monster spawn. Each Show method hides both panels first, so at most one is up, and
 * IsWindowUp reports whether either is. TrySummon spends one Summon item from the MonsterManager
 * bag, saves the bag, removes the remembered spawn and hands off to the AR scene through the
 * MapController on this object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Controls the panels in the overlay of the map page.
/// </summary>
public class MapUIManager : MonoBehaviour {

    [SerializeField]
    private GameObject panelFoundItem;

    [SerializeField]
    private GameObject panelTooFar;

    [SerializeField]
    private TextMeshProUGUI labelFoundItem;

    [SerializeField]
    private TextMeshProUGUI labelSummonButton;

    private MonsterManager monsterManager;
    private MonsterSpawn tooFarSpawn;

    private void Start() {
        // An object named "Monster Manager" must exist when this scene starts.
        monsterManager = GameObject.Find("Monster Manager").GetComponent<MonsterManager>();
		HideAll();
    }

    public bool IsWindowUp {
        get {
            return panelFoundItem.activeSelf || panelTooFar.activeSelf;
        }

	}

    public void HideAll() {
        panelFoundItem.SetActive(false);
        panelTooFar.SetActive(false);
    }

    public void ShowPanelFoundItem(string itemName) {
        HideAll();
        panelFoundItem.SetActive(true);
        labelFoundItem.text = "Found: " + itemName;
        GameObject.Find( "Sound - Item" ).GetComponent<AudioSource>().Play();
    }

    public void ShowTooFarPanel(MonsterSpawn spawn) {
        HideAll();
        panelTooFar.SetActive(true);
        // Kept so TrySummon, pressed later, knows which spawn to remove.
        tooFarSpawn = spawn;
        int itemCount = monsterManager.GetItemCount(ItemRef.Summon);
        labelSummonButton.text = string.Format("Summon ({0})", itemCount);
    }

    public void TrySummon() {
        int itemCount = monsterManager.GetItemCount(ItemRef.Summon);
        // With no Summon items nothing happens and the panel stays up.
        if (itemCount > 0) {    //if more than zero
            monsterManager.RemoveItemFromBag(ItemRef.Summon);
            monsterManager.SaveItems();
            monsterManager.Spawns.Remove(tooFarSpawn);
            gameObject.GetComponent<MapController>().GoToARScene();
        }
    }

    public void GoToList() {
        Application.LoadLevel("Monster List");
    }

    public void GoToOptions() {
        Application.LoadLevel("Options");
    }

    public void RemoveAds() {
        GameObject.Find("Store Manager").GetComponent<StoreManager>().RemoveAds();
    }

    //===================================================
}
