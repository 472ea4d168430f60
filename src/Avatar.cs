/*
 * Holds one avatar's sprites, prefabs, color and offset; AvatarController reads these through
 * GetComponent on the avatar prefab.
 */
using UnityEngine;

public class Avatar : MonoBehaviour {

	public Sprite tail;

    public Sprite tailTurn;

	public Sprite zone;
	public Sprite bordure;

	public GameObject bornAnimation;

	public GameObject InventoryPrefab;

	public Color color;

    public Sprite barreScore;
    public float pseudoOffset;

    public Sprite barreHighScore;
    public GameObject explosion;
}
