/*
 * On the first Start, keeps the screen awake and initializes ads; on later Starts, leaves any
 * room, calls PhotonLoader.OffWindow, hides itself and opens MainWindow.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class HelloWindow : Window
{
    /// <summary>
    /// Static, so it stays false after the first Start while the application runs.
    /// </summary>
    static bool hello = true;

    private void Start()
    {
        if (hello)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            if (Advertisement.isSupported)
            {
                // The second argument is Unity Ads' test-mode flag.
                Advertisement.Initialize(Setting.GameID, true);
            }

            hello = false;
        }
        else
        {
            if (PhotonNetwork.inRoom)
            {
                PhotonNetwork.Disconnect();
            }
            PhotonLoader.OffWindow();
            gameObject.SetActive(false);

            Show<MainWindow>();

            // Gives about a one-in-three chance of showing an ad on each later Start.
            if (UnityEngine.Random.Range(0f, 1f) < 0.33f)
            {
                Advertisement.Show();
            }

        }
    }

    public void Next()
    {
        Hide();
        Show<MainWindow>();
    }
}
