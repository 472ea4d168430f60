using System;
using UnityEngine;

/// <summary>
/// One coin bundle of the shop, set in the inspector of IAPManager.
/// </summary>
[Serializable]
public class IAPsBundle
{
    public string bundleId;
    public int nbCoins;
    public float dollarPrice;
    public bool isPopular;
    public bool isBestOffer;
    public bool isAdsFree;
    public Sprite image;
}
