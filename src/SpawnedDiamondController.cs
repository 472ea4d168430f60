/*
 * When the animation completes, spawns a diamond in targetCell and destroys the parent object.
 */
using UnityEngine;

public class SpawnedDiamondController : MonoBehaviour
{
    public GameObject DiamondPrefab;
    public Cell targetCell;

    public void AnimationDidComplete()
    {
        targetCell.SpawnDiamond();
        Destroy(transform.parent.gameObject);
    }
  
}
