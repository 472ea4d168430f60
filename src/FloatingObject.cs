using UnityEngine;

public class FloatingObject : MonoBehaviour {
	private float startTime;
	private float startY;
	int lifeTime;
	float dieAt;
	public float speed = 1f;
	public float amplitude = 0.1f;

	// Use this for initialization
	void Start () {
		startTime = Time.time;
		startY = transform.position.y;
		// The integer overload gives 2 to 9 seconds.
		lifeTime = Random.Range (2, 10);
		dieAt = startTime + lifeTime;
	}
	
	// Update is called once per frame
	void Update () {
		

		// A sine offset about the height the object started at.
		this.transform.position = new Vector3(transform.position.x, startY + amplitude * Mathf.Sin (speed * Time.time), transform.position.z);
	}
}
