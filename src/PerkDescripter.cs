/*
 * Draws one perk cell of the perk tree: a back image, the perk icon and up to two branch lines.
 * Setting State, Tree or PerkSprite raises needUpdate, and LateUpdate redraws at most once per
 * frame, after that frame's changes. The state picks the back sprite and colours, and the colour
 * chosen for the perk is reused for the lit branch lines while unlit ones turn grey. Slot cells
 * differ from tree cells only in back colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerkDescripter : MonoBehaviour {

    public enum StatePerk { blocked, sold, available, selected, allotted }
    public enum StateTree { none, left, rigth, both}

    /// <summary>
    /// Marks a slot cell, which changes the back colour for the sold, available, selected and
    /// allotted states.
    /// </summary>
    public bool slot;
    //Состояние перка
    private StatePerk _state;
    /// <summary>
    /// Uses |= so setting an unchanged value never clears a redraw that is already pending.
    /// </summary>
    public StatePerk State { get { return _state; } set { needUpdate |= _state != value; _state = value; } }
    //Налиние древа перков
    public StateTree _tree = StateTree.both;
    public StateTree Tree { get { return _tree; } set { needUpdate |= _tree != value; _tree = value; } }
    //Изображения ассета перка
    [SerializeField]
    private Image TreeLeftImage;
    [SerializeField]
    private Image TreeRightImage;
    [SerializeField]
    private Image BackImage;
    [SerializeField]
    private Image PerkImage;

    [SerializeField]
    private Sprite IdleBackSprite;
    [SerializeField]
    private Sprite SelectBackSprite;
    //Изображение перка
    private Sprite _perkSprite;
    /// <summary>
    /// Always requests a redraw, even when the same sprite is assigned again.
    /// </summary>
    public Sprite PerkSprite { get { return _perkSprite; } set { _perkSprite = value; needUpdate = true; } }
    private Color BlockColor = Color.grey;
    private Color SoldColor = Color.red;
    private Color AvailableColor = Color.white;

    //Нужно ли обновить
    private bool needUpdate;

    private void LateUpdate()
    {
        if (needUpdate)
            UpdateDescripter();
    }

    public void UpdateDescripter()
    {
        //Перк
        if (PerkSprite != null)
        {
            PerkImage.enabled = true;
            PerkImage.sprite = PerkSprite;
        }
        else
            PerkImage.enabled = false;

        // Black stays the colour for any state not handled below and then feeds the branch lines.
        Color color = Color.black;
        //Фон перка
        switch (State)
        {
            case StatePerk.blocked:
                BackImage.sprite = IdleBackSprite;
                color = BlockColor;
                // A blocked perk shows a grey icon on a black back in both slot and tree cells.
                BackImage.color = Color.black;
                PerkImage.color = color;
                break;
            case StatePerk.sold:
                BackImage.sprite = IdleBackSprite;
                color = SoldColor;
                if (slot)
                    BackImage.color = SoldColor;
                else
                    BackImage.color = Color.black;
                PerkImage.color = color;
                break;
            case StatePerk.available:
                BackImage.sprite = IdleBackSprite;
                color = AvailableColor;
                if (slot)
                    BackImage.color = Color.white;
                else
                    BackImage.color = Color.black;
                PerkImage.color = color;
                break;
            case StatePerk.selected:
                BackImage.sprite = SelectBackSprite;
                color = AvailableColor;
                if (slot)
                    BackImage.color = Color.white;
                else
                    BackImage.color = Color.red;
                PerkImage.color = color;
                break;
            case StatePerk.allotted:
                // Allotted leaves the PerkImage colour as it was and ends with a white back.
                if (slot)
                    BackImage.color = Color.white;
                else
                    BackImage.sprite = IdleBackSprite;
                color = Color.white;
                BackImage.color = color;
                break;
            default:
                break;
        }

        // Branch images are optional; lit branches take the state colour, for example red for a
        // sold perk, and unlit ones BlockColor grey.
        switch (Tree)
        {
            case StateTree.none:
                if (TreeLeftImage!=null)
                    TreeLeftImage.color = BlockColor;
                if (TreeRightImage!=null)
                    TreeRightImage.color = BlockColor;
                break;
            case StateTree.left:
                if (TreeLeftImage != null)
                    TreeLeftImage.color = color;
                if (TreeRightImage != null)
                    TreeRightImage.color = BlockColor;
                break;
            case StateTree.rigth:
                if (TreeLeftImage != null)
                    TreeLeftImage.color = BlockColor;
                if (TreeRightImage != null)
                    TreeRightImage.color = color;
                break;
            case StateTree.both:
                if (TreeLeftImage != null)
                    TreeLeftImage.color = color;
                if (TreeRightImage != null)
                    TreeRightImage.color = color;
                break;
            default:
                break;
        }

        // Cleared last, so LateUpdate skips redrawing until a setter marks the cell again; calling
        // UpdateDescripter directly forces an immediate redraw.
        needUpdate = false;
    }

}
