/// <summary>
/// Cycles through the cinematic scenes for manual testing. Update sees when the public cinematic
/// field differs from the last loaded value and loads the dialog level named after that enum value,
/// with this object as its handler. Each completion or back handler destroys the current dialog and
/// steps to the next enum value, wrapping from outro back to intro, and the next Update loads it.
/// OnIntroPvpComplete clears the reference first, so OnBack does not destroy that dialog.
/// </summary>
public class CamerAnimationUnitTest : ControlDialog {

    ControlDialog dialog;

    public Cinematics cinematic = Cinematics.cutScene1;
    Cinematics oldValue = Cinematics.none;
    public enum Cinematics { intro, cutScene0, cutScene1, cutScene2, cutScene3, cutScene4, cutScene5, introPvp, outro, none };

    void LoadAnimationScene()
    {
        if (dialog != null) {
            UnityEngine.Object.DestroyImmediate(dialog.gameObject);
            dialog = null;
        }
        LoadDialogLevel(cinematic.ToString(), (d)=>{
            dialog = d;
            dialog.handler = gameObject;
        }, false);
    }

    void Update()
    {
        if (oldValue != cinematic) {
            oldValue = cinematic;
            LoadAnimationScene();
        }

    }

    void OnBack()
    {
        if (dialog != null) {
            UnityEngine.Object.DestroyImmediate(dialog.gameObject);
            dialog = null;
        }
        int val = (int)cinematic + 1;
        if (val == (int)Cinematics.none) {
            val = (int)Cinematics.intro;
        }
        cinematic = (Cinematics)(val);
    }

    void OnReturn()
    {
        OnBack();
    }

    void OnIntroComplete() {
        OnBack();
    }

    void OnIntroPvpComplete()
    {
        dialog = null;
        OnBack();
    }

}
