/*
 * Spawns unrotated copies of explosionPrefab at given positions through a static instance set in
 * Start.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

    public static Explosion instance;
	public GameObject explosionPrefab;

	void Start () {
        instance = this;
	}

	public void SpawnExplosionAt(Vector3 position){
		Instantiate(explosionPrefab, position, Quaternion.identity);
	}

}
