using UnityEngine;

public class RotateWithDevice : MonoBehaviour {
    private Vector3 angle = Vector3.zero;

    // Use this for initialization
    void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
        // Let's make sure this only pans horizontally
        // If it also panned vertically we would get sickness fast
        angle.y = Input.acceleration.x * 360 * -1;
        // Only yaw is driven by tilt; a full sideways tilt (x = 1) turns the view -360 degrees.
        transform.rotation = Quaternion.Euler(angle);
    }
}
