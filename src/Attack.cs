using UnityEngine;

/// <summary>
/// Plain class, not a MonoBehaviour, so Start and Update are never called by Unity.
/// </summary>
public class Attack {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
