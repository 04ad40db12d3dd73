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
        if (hud != null)
        {
            hud.SetActive(false);
        }
    }

    public void EnableHud()
    {
        if (hud != null)
        {
            hud.SetActive(true);
        }
    }

    public void DestroyHud()
    {
        if (hud != null)
        {
            Destroy(hud);
        }
        hud = null;
    }

    public void EnableBackground()
    {
        if (background != null)
        {
            background.SetActive(true);
        }
    }

    public void DisableBackground()
    {
        if (background != null)
        {
            background.SetActive(false);
        }
    }
}
