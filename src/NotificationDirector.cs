/*
 * Shows the game-over notification: one random entry of gameOverTexts fills both text fields, then
 * the animation and sound play.
 */
using System;
using UnityEngine;
using TMPro;

public class NotificationDirector : MonoBehaviour {

    public Animation GameOverNotificationAnimation;
    public AudioSource notificationDirectorAudioSource;
    public TMP_Text gameOverText1;
    public TMP_Text gameOverText2;
    public string[] gameOverTexts;

    public void ShowGameOverNotification()
    {
        // Integer Range excludes the maximum, so the index runs from 0 to Length minus 1.
        gameOverText1.text = gameOverTexts[UnityEngine.Random.Range(0, gameOverTexts.Length)];
        gameOverText2.text = gameOverText1.text;

        GameOverNotificationAnimation.Play();

        notificationDirectorAudioSource.Play();
    }
}
