/*
 * Keeps the music mute icon in step with SaveDataDirector's music mute flag. OnEnable tints it,
 * and ToggleMusicMute flips the stored flag and then retints at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMuteMusic : MonoBehaviour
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
        if (saveDataDirector.GetMusicMute() == true)
        {
            symbolImage.color = disabledColor;
        }
        else
        {
            symbolImage.color = normalColor;
        }

    }


    public void ToggleMusicMute()
    {

        if (saveDataDirector.GetMusicMute() == true)
        {
            saveDataDirector.SetMusicMute(false);
        }
        else
        {
            saveDataDirector.SetMusicMute(true);
        }

        ChangeStance();
    }


}
