/*
 * Stores audio, music and vibration mute flags through PlayerPrefsX, and applies the audio and
 * music flags to two exposed AudioMixer parameters. Start brings both mixer levels back from
 * storage, because mixer values are not saved between sessions.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SaveDataDirector : MonoBehaviour {
    public AudioMixer masterMixer;

    private void Start()
    {
        // With no stored flag, calling the setter with false also writes the key, so later Get
        // calls find it.
        if (!PlayerPrefs.HasKey("AudioMute"))
        {
            SetAudioMute(false);
        }else
            SetAudioMute(PlayerPrefsX.GetBool("AudioMute"));

        if (!PlayerPrefs.HasKey("MusicMute"))
        {
            SetMusicMute(false);
        }else
            SetMusicMute(PlayerPrefsX.GetBool("MusicMute"));
    }
    public void SetAudioMute(bool mute)
    {
        // -80 dB is the lowest level an AudioMixer parameter accepts, so this silences the group;
        // 0 dB leaves it unchanged.
        if (mute)
            masterMixer.SetFloat("AudioVolume", -80);
        else
            masterMixer.SetFloat("AudioVolume", 0);
        PlayerPrefsX.SetBool("AudioMute", mute);
    }

    public bool GetAudioMute()
    {
        return PlayerPrefsX.GetBool("AudioMute");
    }

    public void SetMusicMute(bool mute)
    {
        if (mute)
            masterMixer.SetFloat("MusicVolume", -80);
        else
            masterMixer.SetFloat("MusicVolume", 0);
        PlayerPrefsX.SetBool("MusicMute", mute);
    }

    public bool GetMusicMute()
    {
        return PlayerPrefsX.GetBool("MusicMute");
    }

    public void SetVibrationMute(bool mute)
    {
        PlayerPrefsX.SetBool("VibrationMute", mute);
    }

    public bool GetVibrationMute()
    {
        return PlayerPrefsX.GetBool("VibrationMute");
    }
}
