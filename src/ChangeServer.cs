/*
 * Lets a tester choose which server to log in to, either one of three preset addresses or text
 * typed into a field. Each path clears the stored domain name, sets
 * DalroLiaLauncher.CONNECT_DOMAIN and then logs in, normally or silently. Typed text may carry a
 * member number, which is written both to CD.core.memberNo and to the launcher before a silent
 * login.
 */
using UnityEngine;

public class ChangeServer : MonoBehaviour 
{
    public SpriteText realButtonLabel;
    public SpriteText debugButtonLabel;
    public SpriteText testButtonLabel;
    public GameObject IPChangeDialog;
    public UITextField textField;
    public UIButtonCustom buttonOk;
    
    Preferences prefs;

    void ShowIPChangeDialog()
    {
        // Toggles the dialog and refreshes the preset labels on every call.
        IPChangeDialog.SetActive(!IPChangeDialog.activeSelf);
        
        SetButtonLabels();
    }

    void SetButtonLabels()
    {
        // Splitting on ':' keeps only the host, so "host:10006" shows as "real: host".
        realButtonLabel.Text = "real: " + DalroLiaLauncher.REAL_DOMAIN.Split(":"[0])[0];
        debugButtonLabel.Text = "debug: " + DalroLiaLauncher.DEBUG_DOMAIN.Split(":"[0])[0];
        testButtonLabel.Text = "test: " + DalroLiaLauncher.TEST_DOMAIN.Split(":"[0])[0];
    }
    
    void PickOwnServerOrMemberNo()
    {
        // "host/123" connects to "host:10006" as member 123; only the first two slash-separated
        // parts are read, and Convert.ToInt64 throws FormatException if the second is not a
        // number.
        if (textField.Text.Contains("/"))
        {
            ServerGameSettings.SetDomainName(null);
            DalroLiaLauncher.CONNECT_DOMAIN = textField.Text.Split("/"[0])[0] + ":10006";

            string memberNo = textField.Text.Split("/"[0])[1];

            CD.core.memberNo = System.Convert.ToInt64(memberNo);
            DalroLiaLauncher.Get.memberNo = memberNo;

            CD.Get.SSLoginSilence();

            Debug.LogError("fdf");
        }
        else if (IsDigitsOnly(textField.Text))
        {
            // Digits-only input such as "1234" is a member number for the current address.
            ServerGameSettings.SetDomainName(null);
            CD.core.memberNo = System.Convert.ToInt64(textField.Text);
            DalroLiaLauncher.Get.memberNo = textField.Text;
            
            CD.Get.SSLoginSilence();
        }
        else
        {
            ServerGameSettings.SetDomainName(null);
            Debug.LogError(textField.Text);
            // An address without a port gets the default port 10006 appended.
            if (textField.Text.Contains(":"))
            {
                DalroLiaLauncher.CONNECT_DOMAIN = textField.Text;
            }
            else
            {
                DalroLiaLauncher.CONNECT_DOMAIN = textField.Text + ":10006";
            }

            
            CD.Get.SSLogin();
        }
    }

    /// <summary>
    /// Accepts only ASCII '0' to '9'; an empty string returns true because the loop never runs.
    /// </summary>
    bool IsDigitsOnly(string str)
    {
        foreach (char c in str)
        {
            if (c < '0' || c > '9')
                return false;
        }
       
     return true;
    }

    void PickRealServer()
    {
        ServerGameSettings.SetDomainName(null);
        DalroLiaLauncher.CONNECT_DOMAIN = DalroLiaLauncher.REAL_DOMAIN;
        
        CD.Get.SSLogin();
    }

    void PickDebugServer()
    {
        ServerGameSettings.SetDomainName(null);
        DalroLiaLauncher.CONNECT_DOMAIN = DalroLiaLauncher.DEBUG_DOMAIN;
        
        CD.Get.SSLogin();
    }

    void PickTestServer() 
    {
        ServerGameSettings.SetDomainName(null);
        DalroLiaLauncher.CONNECT_DOMAIN = DalroLiaLauncher.TEST_DOMAIN;
        
        CD.Get.SSLogin();
    }
}
