using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a Text reference set in the Inspector. It has no behaviour of its own.
/// </summary>
public class UIManager : MonoBehaviour {
	public Text text;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
