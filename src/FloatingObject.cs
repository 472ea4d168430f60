using UnityEngine;

public class FloatingObject : MonoBehaviour {
	private float startTime;
	int lifeTime;
	float dieAt;
	public float speed = 1f;
	public float amplitude = 0.1f;

	// Use this for initialization
	void Start () {
		startTime = Time.time;
		// The integer overload gives 2 to 9 seconds.
		lifeTime = Random.Range (2, 10);
		dieAt = startTime + lifeTime;
	}
	
	// Update is called once per frame
	void Update () {
		
		float toUp = this.transform.position.y;
		float toSide = this.transform.position.x;

		// Each frame adds a sine offset to the current height, so the object drifts rather than
		// oscillating about a fixed point.
		this.transform.position = new Vector3(transform.position.x, toUp + amplitude * Mathf.Sin (speed * Time.time), transform.position.z);
	}
}
