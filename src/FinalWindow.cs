/*
 * Sets RoleController.Finish, disconnects from Photon and loads the Main scene.
 */
using UnityEngine;

public class FinalWindow : Window
{
    public void ExitButtonFunction()
    {
        RoleController.Finish = true;
        PhotonNetwork.Disconnect();

        PhotonLoader.LoadLevelPhoton("Main");
    }
}
