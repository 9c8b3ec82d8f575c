using UnityEngine;

[ExecuteInEditMode]
public class SunCorona : MonoBehaviour {

	Transform parent;

	// Use this for initialization
	void Start () {
		parent = transform.parent;
	}
	
	// Update is called once per frame
	void Update () {
		MeshRenderer renderer = GetComponent<MeshRenderer>();
		// This also runs in edit mode. sharedMaterial makes the value reach every renderer using
		// that material.
		renderer.sharedMaterial.SetVector("coronaPosition", new Vector4(parent.position.x,parent.position.y,parent.position.z,0));
	}
}
