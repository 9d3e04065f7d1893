using UnityEngine;

public class RotateViaProxy : MonoBehaviour {
    public GameObject rotateTarget; // The target that emmulates the gyro
    public float matchSpeed = 1.0F; // How quickly to follow the targets rotation

    // Update is called once per frame
    void Update() {
        // Eases toward the target's rotation each frame; a higher matchSpeed follows faster.
        transform.rotation = Quaternion.Lerp(transform.rotation, rotateTarget.transform.rotation, Time.deltaTime * matchSpeed);
    }
}
