/*
 * Streams the device's default camera into a WebCamTexture and shows it as the main texture of the
 * object tagged Player. StopCam halts the stream if one was created.
 */
using UnityEngine;

public class ARCameraController : MonoBehaviour {
    public WebCamTexture mCamera;
    public GameObject plane;

    void Start() {
        Debug.Log("Script has been started");
        plane = GameObject.FindWithTag("Player");
        mCamera = new WebCamTexture();
        plane.GetComponent<Renderer>().material.mainTexture = mCamera;
        mCamera.Play();
    }

    public void StopCam() {
        if (this.mCamera != null) {
            this.mCamera.Stop();
        }
    }

    // Update is called once per frame
    void Update() {

    }
}
