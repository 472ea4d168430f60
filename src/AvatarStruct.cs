using System;
using UnityEngine;

/// <summary>
/// One entry of AvatarController.avatarList, set in the inspector.
/// </summary>
[Serializable]
public class AvatarStruct
{
    public string idText;
    public string name;
    public int price;
    public SpecialEvent specialEvent;
    public bool unlockableByScore;
    public int percentageToUnlock;
    public GameObject prefab;
}
