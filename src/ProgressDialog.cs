/*
 * Spawns the prefabs/ProgressDialog resource, moves it to the last sibling so it draws on top and
 * sets its text; updateMessage logs and replaces the text, and dismiss destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dialog view that shows a message while work goes on.
/// </summary>
public class ProgressDialog : MonoBehaviour {

    public static ProgressDialog showProgressDialog(string message) {
        GameObject dialog = Instantiate(Resources.Load("prefabs/ProgressDialog")) as GameObject;
        dialog.transform.SetAsLastSibling();
        ProgressDialog progressDialog = dialog.GetComponent<ProgressDialog>();
        progressDialog.updateMessage(message);
        return progressDialog;
    }

    public void updateMessage(string message) {
        Debug.Log(message);
        GetComponent<Text>().text = message;
    }

    public void dismiss() {
        Destroy(gameObject);
    }

    public bool isShowing() {
        return gameObject.activeInHierarchy;
    }
}
