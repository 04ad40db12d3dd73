using System.Collections;
using UnityEngine;

/// <summary>
/// Takes the player from the menus into the gameplay scene: after the delay it hides the menus,
/// which are kept across scene loads, and loads the gameplay scene. isVehicleMenuPresent says the
/// garage is in use, so finished levels go back to it through the menu scene.
/// </summary>
public class MenuManager : SingeltonBase<MenuManager>
{
    private const string GameplaySceneName = "Gameplay";

    public bool isVehicleMenuPresent = true;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public IEnumerator LoadScene(float delay)
    {
        yield return new WaitForSeconds(delay);

        MenuHandler menuHandler = SingeltonBase<MenuHandler>.Instance;
        menuHandler.deactivateMenusPanel();
        menuHandler.loadingScreen.SetActive(false);
        menuHandler.GetComponent<Canvas>().enabled = false;

        Application.LoadLevel(GameplaySceneName);
    }
}
