using UnityEngine;

/// <summary>
/// Gameplay scene helper for the popups: it holds the HUD that registered itself with SetHud and
/// hides, shows or removes it while a popup is up, and shows the popups' backdrop.
/// </summary>
public class SubMenusManager : SingeltonBase<SubMenusManager>
{
    public GameObject background;

    private GameObject hud;

    public void SetHud(GameObject hudObject)
    {
        hud = hudObject;
    }

    public void DisableHud()
    {
        hud.SetActive(false);
    }

    public void EnableHud()
    {
        hud.SetActive(true);
    }

    public void DestroyHud()
    {
        Destroy(hud);
    }

    public void EnableBackground()
    {
        background.SetActive(true);
    }
}
