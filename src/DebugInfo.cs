/*
 * Shows the member number, an averaged frame rate and the connect host, refreshed every half
 * second from Update; ShowDebugInfo toggles the panel.
 */
using UnityEngine;

public class DebugInfo : MonoBehaviour
{
    public SpriteText label;
    public PDAnchor anchor;
    
    float accum = 0;
    float frames = 0;
    string fps = string.Empty;
    float timeleft = 0.5f;
    float updateInterval = 0.5f;

    void SetLabelText()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds timeScale divided by deltaTime; when 0.5 s has run out the sum is
        // divided by the frame count, so 30 samples of 60 show "60", and the counters reset.
        accum += Time.timeScale/Time.deltaTime;

        frames ++;

        if (timeleft <= 0.0)
        {
            fps = string.Empty + (accum / frames).ToString("f0");
            label.Text = "MemberNo: " + CD.core.memberNo + "\nFPS: " + fps + "\n" + DalroLiaLauncher.CONNECT_DOMAIN.Split(":"[0])[0];

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0.0f;
        }
    }
    
    void ShowDebugInfo()
    {
        anchor.gameObject.SetActive(!anchor.gameObject.activeSelf);
    }
    
    void Update()
    {
        SetLabelText();
    }
}
