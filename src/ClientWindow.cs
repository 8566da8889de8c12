/*
 * Shows matchmaking progress. Enabling the window calls cameraMoving.SetPosition(1), starts the
 * loading ring and calls Client.Connect. Each frame, Update shows the Photon connection state and region and picks a
 * translated status message. Break abandons matchmaking and returns to PersonWindow.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ClientWindow : Window
{

    /// <summary>
    /// English keys passed to Translator.Translate.
    /// </summary>
    private const string FindingMatch = "Finding match";
    private const string MatchStart = "The match will begin in";
    private const string WaitPlayers = "Waiting for players";
    private const string ConnectServer = "Connecting to Server";

    public Text TickText;
    public Image loading;
    public Text InfoText;
    public Text stateText;

    [SerializeField] CameraMoving cameraMoving;

    PhotonPlayer[] players;
    float totalTime = 5;
    float koef = 1;

    void OnEnable()
    {        
        cameraMoving.SetPosition(1);
        TickText.gameObject.SetActive(false);
        StartCoroutine("Connection");
        Client.Connect();
    }

    void OnDisable()
    {
    }

    void Update()
    {

        if (stateText != null)
        {
            stateText.text = PhotonNetwork.connectionState + " " + PhotonNetwork.CloudRegion;
        }

        if (PhotonNetwork.connectionState == ConnectionState.Connected && PhotonNetwork.inRoom)
        {
            if (Client.StartTick)
            {
                InfoText.text = Translator.Translate(MatchStart);
                // Counts down from five; e.g. a TickCount of 1.2 gives Ceil(3.8) = 4.
                TickText.text = ((int)Mathf.Ceil(Client.TickTime - Client.TickCount)).ToString();
            }
            else
            {
                InfoText.text = Translator.Translate(WaitPlayers);
            }
        }
        else
            if (PhotonNetwork.connected)
        {
            // Reached when connected to Photon but not in a room.
            InfoText.text = Translator.Translate(FindingMatch);
        }
        else
        {
            InfoText.text = Translator.Translate(ConnectServer);
        }



        if (Client.StartTick)
        {
            TickText.gameObject.SetActive(true);
        }
        else
        {
            TickText.gameObject.SetActive(false);
        }
    }

    public void Break()
    {
        PhotonSingleton<Client>.Instance.StopAllCoroutines();
        PhotonNetwork.Disconnect();
        Hide();
        Window.Show<PersonWindow>();
    }

    /// <summary>
    /// Animates the loading ring while not in a room: time moves by koef per second, and when it
    /// passes totalTime or drops below zero, both the direction and fillClockwise flip. With
    /// totalTime 5, the fill rises over five seconds and then falls. In a room the fill stays full.
    /// </summary>
    IEnumerator Connection()
    {
        while (true)
        {
            float time = 0;
            while (PhotonNetwork.connectionState != ConnectionState.Connected || !PhotonNetwork.inRoom)
            {
                time += koef * Time.deltaTime;
                if (time > totalTime || time < 0)
                {
                    loading.fillClockwise = !loading.fillClockwise;
                    koef *= -1;
                }
                loading.fillAmount = time / totalTime;
                yield return new WaitForEndOfFrame();
            }
            loading.fillAmount = 1;
            yield return new WaitForEndOfFrame();
        }
    }

}
