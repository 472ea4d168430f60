/*
 * Button handlers for the shop that close it through UIManager or restore purchases through
 * IAPManager.
 */
using UnityEngine;
using Dalmevan;
using UnityEngine.UI;

public class BoutiqueManager : MonoBehaviour {

	public void Dismissed()
	{
		UIManager.instance.HideBoutique ();
	}

	public void Restore()
	{
		IAPManager.instance.RestorePurchases ();
	}
}
