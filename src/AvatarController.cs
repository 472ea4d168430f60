/*
 * Looks up avatar data by id text, using the avatarList entries set in the Inspector. Awake sets
 * the static instance and rebuilds two parallel lists, names and avatars, from avatarList, so one
 * index points to the same avatar in all three lists. Every getter turns the name into that index
 * and then reads either the AvatarStruct fields or the Avatar component on the prefab. This means
 * Awake must run before any lookup. Ownership and unlock checks also read scores and inventories
 * from GameManager.instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarController : MonoBehaviour {

	public static AvatarController instance;

	/// <summary>
	/// Private and never assigned in this class, so it keeps its type's default value; IsAvailable
	/// and IsCurrentEvent compare against it.
	/// </summary>
	SpecialEvent currentEvent;

	public GameObject colorCubePrefab;

	public List<GameObject> avatars = new List<GameObject>();
	public List<string> names = new List<string>();
	public List<AvatarStruct> avatarList = new List<AvatarStruct>();

	void Awake()
	{
		instance = this;
		// The lists are rebuilt, not appended to, so values serialized into names or avatars are
		// discarded and only avatarList matters.
		names = new List<string>();
		avatars = new List<GameObject>();
		foreach (AvatarStruct a in avatarList) {
			names.Add (a.idText);
			avatars.Add (a.prefab);
		}
	}

	/// <summary>
	/// Returns the first match if an id appears twice, and -1 if it is missing. Every getter below
	/// then indexes a List with -1, which throws ArgumentOutOfRangeException.
	/// </summary>
	public int GetIndexForName(string name)
	{
		return names.IndexOf (name);
	}

	public string GetName(string name)
	{
		return avatarList [GetIndexForName (name)].name;
	}

	public int GetPrice(string name)
	{
		return avatarList [GetIndexForName (name)].price;
	}

	public bool GetIsXmasSpecial(string name)
	{
		return avatarList [GetIndexForName (name)].specialEvent == SpecialEvent.Christmas;
	}
	public bool GetIsEventSpecial(string name)
	{
		return avatarList [GetIndexForName (name)].specialEvent != SpecialEvent.None;
	}

	public bool GetIsUnlockableByScore(string name)
	{
		return avatarList [GetIndexForName (name)].unlockableByScore;
	}

	public int GetUnlockScore(string name)
	{
		return avatarList [GetIndexForName (name)].percentageToUnlock;
	}

	public Sprite GetTail(string name)
	{
		return avatars [GetIndexForName (name)].GetComponent<Avatar> ().tail;
	}

    public Sprite GetTailTurn(string name)
    {
        return avatars[GetIndexForName(name)].GetComponent<Avatar>().tailTurn;
    }

    public Sprite GetTile(string name)
	{
		return avatars [GetIndexForName (name)].GetComponent<Avatar> ().zone;
	}
		
	public Sprite GetTileBordure(string name)
	{
		return avatars [GetIndexForName (name)].GetComponent<Avatar> ().bordure;
	}

	/// <summary>
	/// Reads the Animator on the prefab root; GetComponent returns null if the prefab has none.
	/// </summary>
	public Animator GetAnimator(string name)
	{
		return avatars [GetIndexForName (name)].GetComponent<Animator> ();
	}

	public GameObject GetBornAnimation(string name)
	{
		return avatars [GetIndexForName (name)].GetComponent<Avatar> ().bornAnimation;
	}

	public GameObject GetInventoryPrefab(string name)
	{
		return avatars [GetIndexForName (name)].GetComponent<Avatar> ().InventoryPrefab;
	}

	public Color GetColor(string name)
	{
		return avatars [GetIndexForName (name)].GetComponent<Avatar> ().color;
	}

    public Sprite GetBarreScore(string name)
    {
        return avatars[GetIndexForName(name)].GetComponent<Avatar>().barreScore;
    }

    public Sprite GetBarreHighScore(string name)
    {
        return avatars[GetIndexForName(name)].GetComponent<Avatar>().barreHighScore;
    }

    public float GetPseudoOffset(string name) {
        return avatars[GetIndexForName(name)].GetComponent<Avatar>().pseudoOffset;
    }

    public GameObject GetExplosion(string name)
    {
        return avatars[GetIndexForName(name)].GetComponent<Avatar>().explosion;
    }

    /// <summary>
    /// There is no random choice here: every call returns the same assigned colorCubePrefab.
    /// </summary>
    public GameObject GetRandomColorPrefab()
    {
        return colorCubePrefab;
    }

	/// <summary>
	/// If either inventory is null, this returns false before the score check, even for avatars
	/// unlockable by score. Otherwise the avatar counts as owned if it is bought, in the default
	/// inventory, or flagged as unlockable by score, whatever the score is.
	/// </summary>
	public bool PlayerHasAvatar(string name)
	{
		if (GameManager.instance.inventaire == null || GameManager.instance.defaultInventaire == null)
			return false;

		return GameManager.instance.inventaire.Contains (name) || GameManager.instance.defaultInventaire.Contains (name) || GetIsUnlockableByScore(name);
	}

    public bool IsUnlockedAvatar(string name) {
        // The unlock threshold is 64 times the avatar's percentageToUnlock; e.g. a value of 50
        // needs a bestScore of at least 3200.
        return GetIsUnlockableByScore(name) && 64 * GetUnlockScore(name) <= GameManager.instance.bestScore;
    }

	public bool IsAvailable(string name)
	{
		// Avatars with no event are always available. Event avatars are available only while
		// currentEvent equals their event.
		return avatarList [GetIndexForName (name)].specialEvent == SpecialEvent.None || avatarList [GetIndexForName (name)].specialEvent == currentEvent;
	}

	public bool IsCurrentEvent(SpecialEvent specialEvent)
	{
		return currentEvent == specialEvent;
	}
}
