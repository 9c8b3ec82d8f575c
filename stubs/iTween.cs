// Small working replacement of the iTween animation script (not served by any registry), with only
// the members the scripts call: ValueTo sends the eased value to the onupdate method every frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
    public enum EaseType { linear, easeOutExpo }

    float from, to, time, elapsed;
    string onupdate;
    GameObject onupdatetarget;
    EaseType easetype;

    public static Hashtable Hash(params object[] args) {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) {
        iTween tween = target.AddComponent<iTween>();
        tween.from = Convert.ToSingle(args["from"]);
        tween.to = Convert.ToSingle(args["to"]);
        tween.time = Convert.ToSingle(args["time"]);
        tween.onupdate = (string)args["onupdate"];
        tween.onupdatetarget = (GameObject)(args["onupdatetarget"] ?? target);
        tween.easetype = (EaseType)args["easetype"];
    }

    void Update() {
        elapsed += Time.deltaTime;
        float p = Mathf.Clamp01(elapsed / time);
        if (easetype == EaseType.easeOutExpo && p < 1) p = 1 - Mathf.Pow(2, -10 * p);
        onupdatetarget.SendMessage(onupdate, from + (to - from) * p);
        if (p >= 1) Destroy(this);
    }
}
