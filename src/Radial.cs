/*
 * While IsActivated stays true, fills this object's Image over TimeToActivate seconds, then calls
 * GameManager.RadialFinished and resets; clearing IsActivated resets the fill on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills a radial image over time and notifies the game manager when it is complete.
/// </summary>
public class Radial : MonoBehaviour {

    public bool IsActivated;
    public float TimeToActivate = 1f;
    private float time;
    private GameManager gameManager;
	
    void Start() {
        gameManager = GameObject.Find("Game Manager").GetComponent<GameManager>();
    }

    void Update() {
        if (IsActivated) {
            time += Time.deltaTime;
            if (time <= TimeToActivate) {
                // E.g. 0.5 seconds into a 1 second activation the fill is 0.5.
                float fillAmount = time / TimeToActivate;
                gameObject.GetComponent<Image>().fillAmount = fillAmount;
            }
            else {
                Finish();
                ResetTimer();
            }
        }
        else {
            ResetTimer();
        }
    }

    public void ResetTimer() {
        IsActivated = false;
        time = 0;
        gameObject.GetComponent<Image>().fillAmount = 0;
    }

    private void Finish() {
        gameManager.RadialFinished();
    }
}
