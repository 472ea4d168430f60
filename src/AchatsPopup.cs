/*
 * Fills one shop popup from the IAPManager entry at a given index, showing its coin amount and
 * image, and closes the popup with the Close animation trigger and a closing sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchatsPopup : MonoBehaviour
{
    public Image image;
    public Text nbCoins;
    public Image coinImg;

    // Use this for initialization
    void Start()
    {

    }

    public void UpdateDatas(int index)
    {
        nbCoins.text = IAPManager.instance.GetCoinsForIndex(index).ToString();
        image.sprite = IAPManager.instance.GetImageForIndex(index);
        // Without coins => Carte Or
        if (IAPManager.instance.GetCoinsForIndex(index) <= 0)
        {
            nbCoins.text = IAPManager.instance.GetNameForIndex(index);
            // An entry worth zero or fewer coins shows its name instead of a number. The text
            // box's right anchor moves to 0.8, the text is centred and the coin icon is hidden.
            nbCoins.gameObject.GetComponent<RectTransform>().anchorMax = new Vector2(0.8f, nbCoins.gameObject.GetComponent<RectTransform>().anchorMax.y);
            nbCoins.alignment = TextAnchor.MiddleCenter;

            coinImg.gameObject.SetActive(false);
        }
    }

    public void Dismissed()
    {
        GetComponent<Animator>().SetTrigger("Close");
        SoundManager.Instance.Play(PaperSoundsEnum.interface_closemenu);
    }
}
