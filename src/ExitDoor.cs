/*
 * Ends the match as a win for the local survivor who enters the exit trigger.
 */
using UnityEngine;

public class ExitDoor : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        var survivor = other.GetComponent<Survivor>();

        // Only the survivor owned by this client reacts, so each player handles their own exit. It
        // adds a prize of 25 SS and 10 SE before loading the "Final" scene.
        if(survivor != null && survivor.ID == PhotonNetwork.player.ID)
        {
            CoinSystem.AddPrize(25, 10);
            survivor.State = SurvivorState.Free;
            RoleController.Win = true;
            PhotonLoader.LoadLevelPhoton("Final");
        }
    }
}
