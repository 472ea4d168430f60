using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "ads free" corner banner of the menu; it shows while visible is not 0.
/// </summary>
public class AdsFreeCornerBannerController : MonoBehaviour
{
    public int visible = 1;

    void Update()
    {
        GetComponent<Image>().enabled = visible != 0;
    }
}
