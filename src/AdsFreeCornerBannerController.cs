using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "ads free" corner banner of the menu; it shows while visible is not 0, which a player
/// who bought the ads-free bundle never sees again.
/// </summary>
public class AdsFreeCornerBannerController : MonoBehaviour
{
    public int visible = 1;

    void Update()
    {
        if (GameManager.instance.noAds) visible = 0;
        GetComponent<Image>().enabled = visible != 0;
    }
}
