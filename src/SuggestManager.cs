using UnityEngine;

/// <summary>
/// The suggestion panel.
/// </summary>
public class SuggestManager : MonoBehaviour {

    public void onBackPress() {
        Destroy(gameObject);
    }
}
