using UnityEngine;

/// <summary>
/// The names canvas: one label a planet, its children in Solar's order.
/// </summary>
public class ShowStarName : MonoBehaviour {

    public void changeSelectPosition(int position) {
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.SetActive(i == position);
        }
    }

    public void clearSelection() {
        changeSelectPosition(-1);
    }
}
