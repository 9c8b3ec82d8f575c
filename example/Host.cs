// The host's part: builds the one scene in code (the objects, components, public fields and button
// wiring that the Unity scene would hold), then runs the console on standard input, 60 frames a
// second, printing Debug.Log lines as they come.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a small solar-system scene in code and drives it from console commands. Main turns on
/// real-time pacing, builds the scene and plays one frame so the active scripts get Start. It then
/// feeds each input line to Execute until input ends, a quit command comes or Application.Quit has
/// run. BuildScene resets the engine, creates objects through Make and UI, and fills the public
/// fields that link scripts to each other before the first frame. Find and Show look objects up by
/// name across the hierarchy and print them by reflection.
/// </summary>
public static class Host {
    /// <summary>
    /// Index i ties three objects together: the loop in BuildScene adds the planet, its detail
    /// model and its label as the i-th child of Solar, StarDetail and StarNames, so selecting by
    /// index finds matching children. Reordering names shifts all three at once.
    /// </summary>
    public static readonly string[] Planets = { "Mercury", "Venus", "Earth", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Pluto" };

    static void Main() {
        Engine.realTime = true;
        BuildScene();
        Engine.Step();
        string line;
        // hasQuit is tested first, so no line is read once a script has quit; a null line means
        // input ended, and Execute gives false only for quit.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null && Execute(line)) { }
    }

    /// <summary>
    /// The object is parented before its local position is set, so the position is measured from
    /// the parent; with a null parent it stays at the root.
    /// </summary>
    static GameObject Make(string name, GameObject parent, Vector3 localPosition, params Type[] components) {
        GameObject g = new GameObject(name, components);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = localPosition;
        g.transform.localRotation = Quaternion.identity;
        return g;
    }

    static GameObject UI(string name, GameObject parent, params Type[] components) =>
        Make(name, parent, Vector3.zero, new[] { typeof(RectTransform) }.Concat(components).ToArray());

    static RectTransform Rect(GameObject g) => (RectTransform)g.transform;

    static void OnClick(GameObject parent, string name, UnityEngine.Events.UnityAction action) =>
        UI(name, parent, typeof(Button)).GetComponent<Button>().onClick.AddListener(action);

    public static void BuildScene() {
        Engine.Reset();
        // The camera is 100 units from the origin and pitched down 30 degrees, so it looks at the
        // Sun: 50 / 86.6 is about 0.577, tan 30°.
        GameObject camera = Make("MainCamera", null, new Vector3(0, 50, -86.6f), typeof(Camera), typeof(SuperDStereoCamera));
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(30, 0, 0);
        GameObject focusOper = Make("CameraFocusOper", null, new Vector3(0, 25, -70), typeof(Camera));
        focusOper.transform.rotation = Quaternion.Euler(20, 0, 0);
        focusOper.camera.fieldOfView = 45;

        GameObject solar = Make("Solar", null, Vector3.zero);
        GameObject detail = Make("StarDetail", null, new Vector3(0, 0, 2510), typeof(StarDetailControl));
        GameObject names = Make("StarNames", null, Vector3.zero, typeof(Canvas), typeof(ShowStarName));
        for (int i = 0; i < Planets.Length; i++) {
            // Radius grows by 8 and speed falls with index: Mercury (i 0) starts at x 10 at 40
            // degrees a second, Earth (i 2) at x 26 at about 13.3, Pluto (i 8) at x 74 at about
            // 4.4.
            Make(Planets[i], solar, new Vector3(10 + 8 * i, 0, 0), typeof(Planet)).GetComponent<Planet>().speed = 40f / (i + 1);
            Make(Planets[i] + "Model", detail, Vector3.zero);
            UI(Planets[i] + "Label", names, typeof(Text)).GetComponent<Text>().text = Planets[i];
        }
        GameObject sun = Make("Sun", null, Vector3.zero);
        Make("Corona", sun, Vector3.zero, typeof(MeshRenderer), typeof(SunCorona)).GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Custom/Corona"));
        GameObject sunLight = Make("SunLight", null, Vector3.zero);
        // x 26 is Earth's starting x from the loop above.
        GameObject orbit = Make("Orbit", null, new Vector3(26, 0, 0), typeof(RoundLineCreate));
        orbit.GetComponent<RoundLineCreate>().anchorPlanet = sun.transform;

        CameraController controller = camera.AddComponent<CameraController>();
        controller.Solar = solar;
        controller.RoundLine = orbit;
        controller.starDetail = detail;
        controller.mStarList = names;
        controller.mDrawStarName = names.GetComponent<Canvas>();
        controller.sunLight = sunLight;
        CameraManager manager = camera.AddComponent<CameraManager>();
        manager.starDetail = detail.transform;

        GameObject panel = UI("InfoPanel", camera, typeof(UICtrl));
        UICtrl ui = panel.GetComponent<UICtrl>();
        ui.dataText = Resources.Load<TextAsset>("stars");
        GameObject textPanel = UI("TextPanel", panel);
        GameObject scrollView = UI("ScrollView", textPanel, typeof(ScrollRect));
        ui.textPanel = Rect(textPanel);
        ui.sRect = scrollView.GetComponent<ScrollRect>();
        ui.introText = UI("IntroText", scrollView, typeof(Text)).GetComponent<Text>();
        ui.maskImage = UI("Mask", panel, typeof(Image)).GetComponent<Image>();
        GameObject icon = UI("StarIcon", panel, typeof(Image));
        ui.startIconRt = Rect(icon);
        ui.iconImage = icon.GetComponent<Image>();
        GameObject bg2 = UI("StarInfoBg2", panel, typeof(Image));
        ui.starInfoBg2 = Rect(bg2);
        ui.starNameText1 = UI("StarName1", bg2, typeof(Text)).GetComponent<Text>();
        ui.starNameText2 = UI("StarName2", bg2, typeof(Text)).GetComponent<Text>();
        GameObject toggle = UI("ShowHideToggle", panel, typeof(Toggle));
        GameObject toggleBg = UI("ToggleBg", toggle, typeof(Image));
        ui.showHideToggle = toggle.GetComponent<Toggle>();
        // In Unity, setting a Toggle's isOn raises onValueChanged, so the click command on
        // ShowHideToggle reaches showHideIntroPanel.
        ui.showHideToggle.onValueChanged.AddListener(ui.showHideIntroPanel);
        ui.toggleBgRt = Rect(toggleBg);
        ui.checkmarkRt = Rect(UI("Checkmark", toggleBg, typeof(Image)));

        GameObject about = UI("About", null, typeof(Animator), typeof(UpdateManager), typeof(UIMain));
        UpdateManager updater = about.GetComponent<UpdateManager>();
        // A non-empty UPDATE_URL environment variable replaces the updater's URL; otherwise the
        // field keeps the component's own value.
        string url = Environment.GetEnvironmentVariable("UPDATE_URL");
        if (!string.IsNullOrEmpty(url)) updater.UPDATE_URL = url;
        UI("CurrentVersion", about, typeof(Text));
        OnClick(about, "Suggest", about.GetComponent<UIMain>().OnSuggestClick);
        OnClick(about, "CheckUpdate", updater.CheckUpdate);
        // The About screen is open, so its label waits for OnCloseAbout.
        GameObject aboutLabel = Make("AboutLabel", null, Vector3.zero, typeof(AboutPosition));
        aboutLabel.GetComponent<AboutPosition>().superDCamera = camera.GetComponent<SuperDStereoCamera>();
        aboutLabel.SetActive(false);
        manager.aboutLabel = aboutLabel;

        GameObject dialog = UI("UpdateDialog", null, typeof(UpdateDialogMessage));
        UpdateDialogMessage dialogMessage = dialog.GetComponent<UpdateDialogMessage>();
        dialogMessage.mTitleObject = UI("Title", dialog, typeof(Text));
        dialogMessage.mMessageObject = UI("Message", dialog, typeof(Text));
        dialogMessage.mUpdateManager = updater;
        OnClick(dialog, "DialogCancel", dialogMessage.onCancel);
        OnClick(dialog, "DialogCheck", dialogMessage.onCheckUpdate);

        Make("Unity3DForAndroid", null, Vector3.zero, typeof(Unity3DForAndroid)).GetComponent<Unity3DForAndroid>().mMainCamera = camera;
        Make("Ring", null, Vector3.zero, typeof(CreatMesh));
        GameObject maskMaker = UI("MaskMaker", null, typeof(Image), typeof(MaskImageMaker));
        maskMaker.GetComponent<MaskImageMaker>().maskImage = maskMaker.GetComponent<Image>();
        Make("Globe", null, new Vector3(0, 0, 50), typeof(TestRotate));
        UI("TiltPanel", null, typeof(TiltWindow));
        UIAnmi loading = UI("Loading", null, typeof(Image), typeof(UIAnmi)).GetComponent<UIAnmi>();
        loading.animaionsPath = "loading";
        loading.isLoop = true;
        GameObject gallery = UI("Gallery", null, typeof(changeImages));
        // Only Page1 starts active, as i == 1 holds for the first page alone.
        for (int i = 1; i <= 3; i++) UI("Page" + i, gallery, typeof(Image)).SetActive(i == 1);
    }

    // One console command; false ends the run.
    public static bool Execute(string line) {
        // A null separator splits on any whitespace and RemoveEmptyEntries drops the gaps, so a
        // blank line gives no words and reaches case "".
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try {
            // A command with too few words fails on its first missing index; the catch below
            // prints that and the run goes on.
            switch (a.Length == 0 ? "" : a[0]) {
                case "": break;
                case "send": Find(a[1]).SendMessage(a[2], a.Skip(3).ToArray()); break;
                // Invariant culture makes 0.5 parse the same on every locale; wait 1 plays 60
                // frames at the 1/60 s step.
                case "wait": Engine.Run(float.Parse(a[1], CultureInfo.InvariantCulture)); break;
                case "click":
                    GameObject g = Find(a[1]);
                    g.GetComponent<Button>()?.onClick.Invoke();
                    Toggle toggle = g.GetComponent<Toggle>();
                    if (toggle != null) toggle.isOn = !toggle.isOn;
                    break;
                case "gui": GUILayout.Press(string.Join(" ", a.Skip(1))); break;
                case "mouse": Input.mousePosition = new Vector3(float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture), 0); break;
                // The down and up flags are read during the next played frame and cleared at its
                // end, so scripts see them only after a wait.
                case "down": Input.SetMouseButton(true); break;
                case "up": Input.SetMouseButton(false); break;
                case "show": Show(Find(a[1])); break;
                case "quit": return false;
                default: Console.WriteLine("unknown command: " + a[0]); break;
            }
        } catch (Exception e) {
            Console.WriteLine("error: " + e.Message);
        }
        return true;
    }

    // Inactive objects too.
    public static GameObject Find(string name) => Engine.All().FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no object " + name);

    // As an inspector would: the active flag and transform, then each component's public members.
    static void Show(GameObject g) {
        Transform t = g.transform;
        Console.WriteLine($"{g.name} active={g.activeSelf} position={t.position} rotation={t.rotation} localScale={t.localScale}");
        foreach (Component c in g.GetComponents<Component>().Where(c => !(c is Transform))) {
            Console.WriteLine("  " + c.GetType().Name);
            // DeclaredOnly leaves out members inherited from base classes, so only the script's
            // own fields and properties print.
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            foreach (FieldInfo f in c.GetType().GetFields(flags)) Console.WriteLine($"    {f.Name} = {Format(f.GetValue(c))}");
            // Indexers are skipped because GetValue without index arguments would throw.
            foreach (PropertyInfo p in c.GetType().GetProperties(flags).Where(p => p.CanRead && p.GetIndexParameters().Length == 0)) Console.WriteLine($"    {p.Name} = {Format(p.GetValue(c))}");
        }
    }

    /// <summary>
    /// A Unity object equal to null prints as null; a collection other than a string prints its
    /// items in brackets, each formatted the same way; anything else uses ToString.
    /// </summary>
    static string Format(object v) => v is UnityEngine.Object o && o == null ? "null"
        : v is System.Collections.IEnumerable e && !(v is string) ? "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]"
        : v?.ToString() ?? "null";
}
