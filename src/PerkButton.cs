/*
 * UI button bound to one Perk. Assigning Perk shows or hides the button, sets its images and, for
 * activable perks, wires the click to Perk.Activate. Update then shows the cooldown fill and
 * whether activation is possible right now.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerkButton : MonoBehaviour {

    [SerializeField]
    private Sprite SpriteNotAvailable;
    [SerializeField]
    private Sprite SpriteAvailable;
    [SerializeField]
    private Sprite SpriteActivatable;
    private Button button;

    [SerializeField]
    private Perk _perk;
    public Perk Perk
    {
        get { return _perk; }
        set {
            _perk = value;
            if (value != null)
            {
                gameObject.SetActive(true);

                // Listeners are cleared first so reassigning a perk does not leave the previous
                // perk's Activate attached; GetComponent is called here, so the setter does not
                // depend on Awake having cached button.
                GetComponent<Button>().onClick.RemoveAllListeners();
                PerkImage.sprite = value.SpriteNotAvailable;

                if (value.IsActivable)
                {
                    GetComponent<Button>().onClick.AddListener(value.Activate);
                    StateImage.sprite = SpriteAvailable;

                }
                else
                    StateImage.sprite = SpriteNotAvailable;

            }
            else
                gameObject.SetActive(false);
        }
    }

    public Image StateImage;
    public Image PerkImage;

    private void Awake()
    {
        button = GetComponent<Button>();
        button.image.sprite = SpriteNotAvailable;
    }

    private void Update()
    {
        // Passive perks get no per-frame refresh; their images stay as the Perk setter left them.
        if (Perk != null && Perk.IsActivable)
        {
            StateImage.fillAmount = Perk.ActiveCooldownPercent;
            if (Perk.CanActivate)
            {
                StateImage.sprite = SpriteActivatable;
                PerkImage.sprite = Perk.SpriteAvailable;
                button.interactable = true;
            }
            else
            {
                StateImage.sprite = SpriteAvailable;
                PerkImage.sprite = Perk.SpriteNotAvailable;
                button.interactable = false;
            }
        }
    }
}
