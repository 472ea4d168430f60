/*
 * Tints the mesh with a two-color gradient by giving its four vertices alternating bottom and top
 * colors.
 */
using UnityEngine;

public class Background : MonoBehaviour {

	// Use this for initialization
	void Start () {

		Color top;
		ColorUtility.TryParseHtmlString("#ABF8E3", out top);

		Color bottom;
		ColorUtility.TryParseHtmlString("#FFFBDB", out bottom);

		Color[] c = new Color[] {bottom, top, bottom, top};
		this.GetComponent<MeshFilter> ().mesh.colors = c;
	}
}
