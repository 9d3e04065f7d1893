using UnityEngine;
using TMPro;

/// <summary>
/// Creates a pokedex like list of all the monsters, and displays the monster name, level, HP, icon, and allows
/// for a potion heal, and a team selector star
/// </summary>
public class MonsterList : MonoBehaviour {


    [SerializeField]
    private GameObject monsterWidget;

    [SerializeField]
    private Transform contentArea;

    private MonsterManager monsterManager;

    private void Start() {
        // Without the persistent Monster Manager there is nothing to list, so this goes to the Map
        // scene instead.
        if (!GameObject.Find("Monster Manager")) { // if this scene is loaded first
            Application.LoadLevel("Map");
            return;
        }

        monsterManager = GameObject.Find("Monster Manager").GetComponent<MonsterManager>();
        SetupWidgets();
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) { //alows to go back from monster list page, back to the map page
            Back();
        }
    }

    private void SetupWidgets() {
        // One widget per tamed monster, in list order.
        foreach (TamedMonster mob in monsterManager.TamedMonsters) {
            AddWidget(mob);
        }
    }

    private void AddWidget(TamedMonster mob) {
        var go = Instantiate(monsterWidget);
        go.transform.localScale = new Vector3(1, 1, 1);
        // worldPositionStays false keeps the prefab's local layout under the content area.
        go.transform.SetParent(contentArea, false);
        // This runs before the widget's Start, so the widget has not yet found the manager.
        go.GetComponent<MonsterWidget>().InitWithTamedMonster(mob);
    }

    public void Back() {
        Application.LoadLevel("Map");
    }

}
