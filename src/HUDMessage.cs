/*
 * Shows a TextMeshPro message at its original colour, holds it for waitTime seconds, then fades
 * its alpha out in a coroutine and clears it. ShowMessage cancels any pending or running fade by
 * name first, so each new message restarts the full display.
 */
using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// This script is used to tell the player what ever it is they need to know on the map, desync/sync/connecting
/// </summary>
public class HUDMessage : MonoBehaviour {

    private TextMeshProUGUI myText;
    private Color startColour;

    [SerializeField]
    private float speed = 2f;

    [SerializeField]
    private float waitTime = 1f;

    void Start () {
        myText = GetComponent<TextMeshProUGUI>();
        startColour = myText.color;
        myText.color = new Color(0,0,0,0);
    }

    public void ShowMessage(string message) {
        CancelInvoke("DoFadeOut");
        StopCoroutine("FadeOut");
        myText.color = startColour;
        myText.SetText(message);
        Invoke("DoFadeOut", waitTime);
    }

    void DoFadeOut() {
        StartCoroutine("FadeOut");
    }

    IEnumerator FadeOut() {
        float threshold = 0.05f;
        while (myText.color.a > threshold) {
            // Lerping a fraction of the remaining alpha eases out and never reaches zero, hence
            // the 0.05 threshold.
            float newA = Mathf.Lerp(myText.color.a, 0f, Time.deltaTime * speed);
            myText.color = new Color(startColour.r, startColour.g, startColour.b, newA);
            yield return null;
        }
        myText.color = new Color(0,0,0,0);
    }

}
