/*
 * Keeps the vibration mute icon in step with SaveDataDirector's vibration mute flag, the same flag
 * BlocksDirector reads before haptics. OnEnable tints it, and ToggleVibrationMute flips the flag
 * and retints.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMuteVibration : MonoBehaviour
{

    public SaveDataDirector saveDataDirector;

    public Color normalColor;
    public Color disabledColor;
    public Image symbolImage;

    void OnEnable()
    {

        ChangeStance();

    }


    void ChangeStance()
    {

        // Muted shows disabledColor; unmuted shows normalColor.
        if (saveDataDirector.GetVibrationMute() == true)
        {
            symbolImage.color = disabledColor;
        }
        else
        {
            symbolImage.color = normalColor;
        }

    }


    public void ToggleVibrationMute()
    {

        if (saveDataDirector.GetVibrationMute() == true)
        {
            saveDataDirector.SetVibrationMute(false);
        }
        else
        {
            saveDataDirector.SetVibrationMute(true);
        }

        ChangeStance();
    }


}
