/*
 * Main menu: enabling it calls cameraMoving.SetPosition(2), and the mode buttons set
 * PersonWindow's ManiacMod before showing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainWindow : Window
{
    public Button SurvivalButton, HuntingButton;
    public Button SettingButton;
    public Button ExitButton;
    [SerializeField] CameraMoving cameraMoving;
    public ClientWindow clientWindow;
    void OnEnable()
    {
        cameraMoving.SetPosition(2);
    }

    /// <summary>
    /// The flag is set before Show, so PersonWindow already has the mode when it appears; with no
    /// registered PersonWindow, GetWindow returns null and this line throws.
    /// </summary>
    public void Survival()
    {
        GetWindow<PersonWindow>().ManiacMod = false;
        Show<PersonWindow>();
        Hide();
    }

    public void Hunting()
    {
        GetWindow<PersonWindow>().ManiacMod = true;
        Show<PersonWindow>();
        Hide();
    }

    public void Setting()
    {
    }

    public void Exit()
    {
        Application.Quit();
    }
}
