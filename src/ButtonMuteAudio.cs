/*
 * Keeps the audio mute icon in step with SaveDataDirector's audio mute flag. OnEnable tints it,
 * and ToggleAudioMute flips the stored flag and then retints at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMuteAudio : MonoBehaviour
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
        if (saveDataDirector.GetAudioMute() == true)
        {
            symbolImage.color = disabledColor;
        }
        else
        {
            symbolImage.color = normalColor;
        }

    }


    public void ToggleAudioMute()
    {

        if (saveDataDirector.GetAudioMute() == true)
        {
            saveDataDirector.SetAudioMute(false);
        }
        else
        {
            saveDataDirector.SetAudioMute(true);
        }

        ChangeStance();
    }


}
