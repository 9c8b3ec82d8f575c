/*
 * Cycles which child is visible: a click in the left quarter of the screen steps back, one in the
 * right quarter steps forward, wrapping at the ends.
 */
using UnityEngine;

public class changeImages : MonoBehaviour {

	// Use this for initialization
	private int current;
	private int count;
	void Start () {
	    count = transform.childCount;
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			if(Input.mousePosition.x<Screen.width/4){
				current--;
				// Adding count keeps the index non-negative: with 3 children, stepping back from 0
				// gives (-1+3)%3 = 2.
				current=(current+count)%count;
				Debug.Log(current);
				showCurrent();
			}
			 if(Input.mousePosition.x>Screen.width*3/4){
			 	current++;
				current=(current+count)%count;
				Debug.Log(current);
				showCurrent();
				}
		}
	
	}
	private void showCurrent(){
		for(int i=0;i<count;i++){
			transform.GetChild(i).gameObject.SetActive(i==current);
		}
	}
}
