/*
 * Fills one shop tile from IAPManager data for its index when it starts, and buys that product on
 * Buy. The tile's index must match an IAPManager product. The three badges are set on or off
 * explicitly, so each one shows only when its condition holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoutiqueItem : MonoBehaviour {

	public int index;

	public Text price;
	public Text coins;
	public Text ProductName;
	public Image image;
	public GameObject popular;
	public GameObject bestOffer;
	public GameObject adsFree;

	// Use this for initialization
	void Start () {
		price.text = IAPManager.instance.GetPriceForIndex (index);
		// The coin amount is shown through Dalmevan.Utils.IntToStringSpecial, not as a plain
		// number.
		coins.text = Dalmevan.Utils.IntToStringSpecial (IAPManager.instance.GetCoinsForIndex (index));
		ProductName.text = IAPManager.instance.GetNameForIndex (index);
		image.sprite = IAPManager.instance.GetImageForIndex (index);

		if (IAPManager.instance.GetPopularForIndex (index)) {
			popular.SetActive (true);
		} else {
			popular.SetActive (false);
		}

		if (IAPManager.instance.GetBestOfferForIndex (index)) {
			bestOffer.SetActive (true);
		} else {
			bestOffer.SetActive (false);
		}
	
		// The ads-free badge is hidden for players who already have noAds, even when the product
		// itself removes ads.
		if (IAPManager.instance.GetAdsFreeForIndex (index) && !GameManager.instance.noAds) {
			adsFree.SetActive (true);
		} else {
			adsFree.SetActive (false);
		}
	}

	/// <summary>
	/// Looks up the product id again on each click and passes it to IAPManager.
	/// </summary>
	public void Buy() {
		string productID = IAPManager.instance.GetProductIDForIndex (index);
		IAPManager.instance.BuyProductID (productID);
	}

}
