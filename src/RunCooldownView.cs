/*
 * Shows sprint stamina as an Image fill for a local user who is a Maniac; for anyone else, Start
 * turns off both the image and this component.
 */
using UnityEngine;

public class RunCooldownView : MonoBehaviour {
    UnityEngine.UI.Image image;
    RunCooldownController controller;

    // Use this for initialization
    void Start () {
        image = GetComponent<UnityEngine.UI.Image>();
        if (User.Mine is Maniac)
        {
            controller = User.Mine.GetComponent<RunCooldownController>();
            image.fillAmount = 0;
        }
        else
        {
            enabled = false;
            image.enabled = false;
        }
    }
	
	// Update is called once per frame
	void Update () {
	    if (controller != null)
	    {
	        // The fill follows RunCooldown's 0 to 1 fraction every frame.
	        image.fillAmount = controller.RunCooldown;
	    }
	}
}
