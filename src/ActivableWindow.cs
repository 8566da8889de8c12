/*
 * Shows an IActivatable's progress as an Image fill, refreshed on enable and every frame while
 * Activatable is set; the check button starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;
public class ActivableWindow : Window
{
    public GameObject CheckButton;
    public Image LoadImage;
    public IActivatable Activatable { get; set; }
    private Validate validate;

    void Awake()
    {
        CheckButton.SetActive(false);
    }

    void OnEnable()
    {
        if (Activatable != null)
        {
            Loading(Activatable.Percent);
        }
    }

    void Update()
    {
        if(Activatable != null)
        {
            Loading(Activatable.Percent);
        }
    }

    /// <summary>
    /// fillAmount is clamped to 0–1, so Percent must be a fraction: 0.5 fills half the image, while
    /// 50 fills it completely.
    /// </summary>
    public void Loading(float percent)
    {
        LoadImage.fillAmount = percent;
    }
}
