/*
 * Draws a full-screen single-colour overlay through OnGUI and animates its alpha to fade the scene
 * in from FillColour or out to it. Awake builds a one-pixel texture that serves as the GUI style
 * background, and every colour change goes through SetScreenOverlayColor, which rewrites that
 * pixel. StartFade records a target and a per-second colour delta; OnGUI steps the current colour
 * toward the target, snaps to it when close, and draws only while alpha is above zero. Start picks
 * the direction from In, with FadeOut delayed by FadeOutWait seconds.
 */
using UnityEngine;
 
public class CameraFade : MonoBehaviour {  

    public bool In = true;
    public int FadeInDuration = 20;
    public int FadeOutDuration = 5;
    public int FadeOutWait = 2;
    public Color FillColour;
    public bool MatchCameraColour;
    Texture2D m_FadeTexture;
    GUIStyle m_BackgroundStyle = new GUIStyle();  
    Color m_CurrentScreenOverlayColor = new Color(0, 0, 0, 0);
    Color m_TargetScreenOverlayColor = new Color(0, 0, 0, 0);  
    Color m_DeltaColor = new Color(0, 0, 0, 0);
    int m_FadeGUIDepth = -1000;
 
    void Awake()
    {  
        // The fade advances by Time.deltaTime, which is scaled by timeScale, so a timeScale of
        // zero left from an earlier scene would freeze the overlay.
        Time.timeScale = 1f;

        m_CurrentScreenOverlayColor = new Color(0, 0, 0, 0);
        m_TargetScreenOverlayColor = new Color(0, 0, 0, 0);  
        m_DeltaColor = new Color(0, 0, 0, 0);
        m_FadeGUIDepth = -1000;
 
        m_FadeTexture = new Texture2D(1, 1);
        m_BackgroundStyle.normal.background = m_FadeTexture;
        SetScreenOverlayColor(m_CurrentScreenOverlayColor);
    }
 
	void Start () {
            
    	if (MatchCameraColour) {
            FillColour = Camera.main.backgroundColor;
    	}

        if (In) {
            FadeIn();  
        } else {
            Invoke("FadeOut", FadeOutWait);
        } 
	}
 
    public void FadeIn() {  
        SetScreenOverlayColor(FillColour);
        StartFade(new Color(FillColour.r, FillColour.g, FillColour.b, 0f), FadeInDuration);
    }  
 
    public void FadeOut() {
        SetScreenOverlayColor(new Color(FillColour.r, FillColour.g, FillColour.b, 0f));
        StartFade(FillColour, FadeOutDuration);
    }
 
    void OnGUI () {  
        if (m_CurrentScreenOverlayColor != m_TargetScreenOverlayColor) {  
            // Snaps when the remaining alpha gap is smaller than this frame's step; e.g. fading
            // alpha 1 to 0 over 20 seconds gives a delta of -0.05 per second.
            if (Mathf.Abs(m_CurrentScreenOverlayColor.a - m_TargetScreenOverlayColor.a) < Mathf.Abs(m_DeltaColor.a) * Time.deltaTime) { 
                m_CurrentScreenOverlayColor = m_TargetScreenOverlayColor;  
                SetScreenOverlayColor(m_CurrentScreenOverlayColor);  
                m_DeltaColor = new Color(0, 0, 0, 0);  
            } else {  
                SetScreenOverlayColor(m_CurrentScreenOverlayColor + m_DeltaColor * Time.deltaTime);  
            }  
        }  
 
        if (m_CurrentScreenOverlayColor.a > 0) {
            // Lower GUI.depth values draw on top, so -1000 keeps the overlay above other OnGUI
            // content.
            GUI.depth = m_FadeGUIDepth;
            GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), m_FadeTexture, m_BackgroundStyle);
        }  
    }
 
    public void SetScreenOverlayColor(Color newScreenOverlayColor) {
        m_CurrentScreenOverlayColor = newScreenOverlayColor;  
        m_FadeTexture.SetPixel(0, 0, m_CurrentScreenOverlayColor);  
        m_FadeTexture.Apply();      
    }  
 
    public void StartFade(Color newScreenOverlayColor, float fadeDuration) {  
        if (fadeDuration <= 0.0f) {
            SetScreenOverlayColor(newScreenOverlayColor);
        } else {
            m_TargetScreenOverlayColor = newScreenOverlayColor;  
            // The delta is per second because OnGUI multiplies it by Time.deltaTime, so
            // fadeDuration is in seconds.
            m_DeltaColor = (m_TargetScreenOverlayColor - m_CurrentScreenOverlayColor) / fadeDuration;  
        }
    }  

}
