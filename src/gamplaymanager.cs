using UnityEngine;

/// <summary>
/// Opens and closes the gameplay scene's menus. Every overlay menu is opened here, so this is
/// where the native ad is allowed to show.
/// </summary>
public class gamplaymanager : MonoBehaviour
{
    public void OtherMenuopen(Menu1 menu)
    {
        menu.gameObject.SetActive(true);
        NativeAds.isnativeshow = true;
    }

    public void OtherMenu(Menu1 menu)
    {
        menu.gameObject.SetActive(false);
    }
}
