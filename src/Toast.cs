/*
 * Logs a message, spawns the prefabs/Toast resource on top with that text, and runs a coroutine on
 * the toast itself that destroys it after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message that removes itself after 2 s.
/// </summary>
public class Toast : MonoBehaviour {

    public static void showToast(string message) {
        Debug.Log(message);
        GameObject toast = Instantiate(Resources.Load("prefabs/Toast")) as GameObject;
        toast.transform.SetAsLastSibling();
        toast.GetComponent<Text>().text = message;
        toast.GetComponent<Toast>().StartCoroutine(DelayToInvoke.DelayToInvokeDo(() => {
            Destroy(toast);
        }, 2f));
    }
}
