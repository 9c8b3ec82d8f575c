/*
 * Drives a solar-system scene end to end. The constructor fixes the frame time, routes console
 * output into a buffer, builds the scene and steps one frame; each test then feeds console
 * commands through Host.Execute and checks transforms, UI text, active flags and logged lines.
 * Static helpers look objects up by name, measure quaternion angles and step frames in real time
 * until a condition holds. The update tests run an HTTP server on a free loopback port and point
 * the About screen's UpdateManager at it. Parallel runs are off because Console.SetOut and
 * Time.deltaTime are process-wide.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the scene through the example's own code and drives it with console commands.
public class SceneTests {
    /// <summary>
    /// Collects every console line, including the scene's calls out to the activity such as
    /// currentActivity.onStateChanged(...) and installapk(...); tests search it for those lines and
    /// for "Exception".
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public SceneTests() {
        // A fixed frame time makes each "wait" cover a known number of frames; the flip theory
        // overrides it to show the results don't depend on frame rate.
        Time.deltaTime = 1 / 60f;
        // Synchronized because download threads may write to the console while a test reads the
        // buffer.
        Console.SetOut(TextWriter.Synchronized(log));
        Host.BuildScene();
        Engine.Step();
    }

    static void Run(params string[] commands) {
        foreach (string command in commands) Host.Execute(command);
    }

    static GameObject Find(string name) => Host.Find(name);
    static bool Exists(string name) => Engine.All().Any(g => g.name == name);
    static string Text(string name) => Find(name).GetComponent<Text>().text;
    // UIMain's own, as the About screen's back key; a message to About would reach UpdateManager's too.
    static void AboutBackPress() => Engine.Send(Find("About").GetComponent<UIMain>(), "OnBackPress");
    /// <summary>
    /// The rotation angle of a unit quaternion is 2·acos(|w|); Abs treats q and -q alike, and
    /// Min(1, …) stops rounding just above 1 from giving NaN. Example: a 36° turn has w = cos 18° ≈
    /// 0.951, which maps back to 36.
    /// </summary>
    static float Angle(Quaternion q) => 2 * Mathf.Rad2Deg * (float)Math.Acos(Math.Min(1, Math.Abs(q.w)));

    // Frames in real time, for work on other threads.
    static void RunUntil(Func<bool> done) {
        // Gives up after 1000 frames with 10 ms sleeps, roughly ten seconds plus frame time.
        for (int i = 0; i < 1000 && !done(); i++) {
            Engine.Step();
            Thread.Sleep(10);
        }
        // A timeout fails here instead of the test going on with the condition unmet.
        Assert.True(done());
    }

    [Fact]
    public void RemoteControlMovesTheCameraThroughTheViews() {
        // Planets must move during a second of the solar view.
        Vector3 mercury = Find("Mercury").transform.position;
        Run("wait 1");
        Assert.NotEqual(mercury, Find("Mercury").transform.position);
        // A click then a direction-2 flip leaves Venus raised to y 0.5 with its label shown and
        // Mercury back on the plane.
        Run("send Unity3DForAndroid AndroidClick x", "send Unity3DForAndroid AndroidFilpDiretion 2", "wait 1");
        Assert.Equal(CameraController.State.FOCUS_OPER, CameraController.mState);
        Assert.Equal(0.5f, Find("Venus").transform.position.y);
        Assert.Equal(0f, Find("Mercury").transform.position.y);
        Assert.True(Find("VenusLabel").activeSelf);
        Assert.False(Find("MercuryLabel").activeSelf);
        Vector3 venus = Find("Venus").transform.position;
        // While focused, Venus stays put and the field of view narrows to 45; the first back press
        // returns to SOLAR and 60 comes back over the next wait, and a second back press quits.
        Run("wait 4");
        Assert.Equal(venus, Find("Venus").transform.position);
        Assert.Equal(45, Find("MainCamera").camera.fieldOfView, 0);
        Run("send Unity3DForAndroid AndroidActionBack x");
        Assert.Equal(CameraController.State.SOLAR, CameraController.mState);
        Assert.False(Find("VenusLabel").activeSelf);
        Assert.Contains("currentActivity.onStateChanged(FOCUS_OPER)", log.ToString());
        Assert.Contains("currentActivity.onStateChanged(SOLAR)", log.ToString());
        Run("wait 4");
        Assert.Equal(60, Find("MainCamera").camera.fieldOfView, 0);
        Run("send Unity3DForAndroid AndroidActionBack x");
        Assert.True(Application.hasQuit);
    }

    [Theory]
    [InlineData(1 / 60f)]
    [InlineData(1 / 30f)]
    public void FlipsAndDragsInSolarTurnTheCameraByTheirTarget(float deltaTime) {
        Time.deltaTime = deltaTime;
        Transform camera = Find("MainCamera").transform;
        // yaw is the camera's heading about the vertical axis, measured from -z; fromUp is the
        // angle between world up and the camera's position seen from the origin.
        Func<float> yaw = () => (float)Math.Atan2(camera.position.x, -camera.position.z) * Mathf.Rad2Deg;
        Func<float> fromUp = () => Vector3.Angle(Vector3.up, camera.position);
        // The same expected angles at 1/60 and 1/30 s frames show each flip turns by a fixed
        // amount, not per frame.
        Run("send Unity3DForAndroid AndroidFilpDiretion 2", "wait 1");
        Assert.Equal(-32, yaw(), 1);
        Run("send Unity3DForAndroid AndroidFilpDiretion 4", "wait 1");
        Assert.Equal(56, fromUp(), 1);
        // The slow flip of 30#0 adds a further -10 degrees of yaw, from -32 to -42.
        Run("send Unity3DForAndroid AndroidSlowFlip 30#0");
        Assert.Equal(-42, yaw(), 1);
    }

    [Fact]
    public void PitchFlipsStopAtTheViewLimits() {
        // Twelve flips of 0.6 s in one direction overshoot the limit; the camera must stop 16 to
        // 20 degrees from up, and twenty the other way stop it 79 to 83 degrees from up.
        for (int i = 0; i < 12; i++) Run("send Unity3DForAndroid AndroidFilpDiretion 4", "wait 0.6");
        Assert.InRange(Vector3.Angle(Vector3.up, Find("MainCamera").transform.position), 16, 20);
        for (int i = 0; i < 20; i++) Run("send Unity3DForAndroid AndroidFilpDiretion 3", "wait 0.6");
        Assert.InRange(Vector3.Angle(Vector3.up, Find("MainCamera").transform.position), 79, 83);
    }

    [Fact]
    public void SelectionStopsAtTheFirstAndLastPlanet() {
        // An index below the range followed by flip 1 still raises Mercury; an index past the end
        // followed by flip 2 raises Pluto.
        Run("send Unity3DForAndroid setStarDetail -5", "send Unity3DForAndroid AndroidFilpDiretion 1");
        Assert.Equal(0.5f, Find("Mercury").transform.position.y);
        Run("send Unity3DForAndroid AndroidActionBack x", "send Unity3DForAndroid setStarDetail 20", "send Unity3DForAndroid AndroidFilpDiretion 2");
        Assert.Equal(0.5f, Find("Pluto").transform.position.y);
        Assert.True(Find("PlutoLabel").activeSelf);
    }

    [Fact]
    public void DetailShowsTheModelTurnsItAndOpensThePanelOnArrival() {
        // The camera arrives before the records have loaded; the panel opens once they have.
        Run("send Unity3DForAndroid setStarDetail 2", "send Unity3DForAndroid AndroidClick x");
        // Index 2 is Earth here: only its model is shown, and the solar view and toggle are
        // hidden.
        Assert.True(Find("EarthModel").activeSelf);
        Assert.False(Find("VenusModel").activeSelf);
        Assert.False(Find("Solar").activeSelf);
        Assert.False(Find("ShowHideToggle").activeSelf);
        Run("wait 3");
        Assert.True(Find("ShowHideToggle").activeSelf);
        Assert.DoesNotContain("Exception", log.ToString());
        Transform model = Find("EarthModel").transform;
        Run("send Unity3DForAndroid AndroidSlowFlip 30#0");
        // The slow flip turns the model 10 degrees; a direction-2 flip adds 90, making 100.
        Assert.Equal(10, Angle(model.rotation), 1);
        Run("send Unity3DForAndroid AndroidFilpDiretion 2", "wait 1");
        Assert.Equal(100, Angle(model.rotation), 1);
        Run("send Unity3DForAndroid AndroidActionBack x", "wait 1.5");
        // After the back press and 1.5 s the toggle is both unchecked and hidden.
        Assert.False(Find("ShowHideToggle").GetComponent<Toggle>().isOn);
        Assert.False(Find("ShowHideToggle").activeSelf);
    }

    [Fact]
    public void InfoPanelTypesTheStarsRecord() {
        // The first two seconds let the records load; five seconds after the click Venus's intro
        // is only partly typed, ending in a '_' cursor, and the shown part is a prefix of the
        // record.
        Run("wait 2", "send Unity3DForAndroid setStarDetail 1", "send Unity3DForAndroid AndroidClick x", "wait 5");
        string intro = UICtrl.Singleton.getData("金星").intro;
        Assert.StartsWith("金星", intro);
        Assert.EndsWith("_", Text("IntroText"));
        Assert.StartsWith(Text("IntroText").TrimEnd('_'), intro);
        // Ten more seconds finish the typing, so the cursor is gone and the whole intro is shown
        // with name, icon and panel placement.
        Run("wait 10");
        Assert.Equal("金星", Text("StarName1"));
        Assert.Equal("Venus", Text("StarName2"));
        Assert.Equal(intro, Text("IntroText"));
        Assert.Equal("金星", Find("StarIcon").GetComponent<Image>().sprite.name);
        Assert.Equal(1719.35f, Find("InfoPanel").transform.localPosition.z, 0);
        Assert.Equal(1, Find("InfoPanel").transform.localScale.x, 3);
        // The first click collapses TextPanel to zero scale and shows ToggleBg; the second
        // restores the text and leaves the checkmark turned 180 degrees.
        Run("click ShowHideToggle", "wait 0.3");
        Assert.Equal(Vector3.zero, Find("TextPanel").transform.localScale);
        Assert.Equal(Vector3.one, Find("ToggleBg").transform.localScale);
        Run("click ShowHideToggle", "wait 0.3");
        Assert.Equal(Vector3.one, Find("TextPanel").transform.localScale);
        Assert.Equal(180, Find("Checkmark").transform.localRotation.eulerAngles.z, 1);
    }

    [Fact]
    public void MainLandDetailTypesANewNameOnceAndUnknownNamesFindNothing() {
        // Before the records load, and for a name with no record, the panel is left as it is.
        Run("send InfoPanel showMainLandDetail 地球", "wait 2", "send InfoPanel showMainLandDetail 地球", "wait 5");
        Assert.Equal("地球", Text("StarName1"));
        Assert.Equal(UICtrl.Singleton.getData("地球").intro, Text("IntroText"));
        // Repeating the shown name, an unknown name, and enterIntro with that unknown name all
        // leave Earth shown without any exception.
        Run("send InfoPanel showMainLandDetail 地球", "send InfoPanel showMainLandDetail 月球", "send InfoPanel enterIntro 月球");
        Assert.Equal("地球", Text("StarName1"));
        Assert.Null(UICtrl.Singleton.getData("月球"));
        Assert.DoesNotContain("Exception", log.ToString());
        // A star shown by enterIntro in between: the first star can be shown again.
        Run("send InfoPanel enterIntro 金星", "wait 3");
        Assert.Equal("金星", Text("StarName1"));
        // Once Venus has been shown, Earth counts as new again and is typed.
        Run("send InfoPanel showMainLandDetail 地球", "wait 1");
        Assert.Equal("地球", Text("StarName1"));
    }

    [Fact]
    public void AboutScreenShowsTheVersionAndClosesByBackPress() {
        Animator animator = Find("About").GetComponent<Animator>();
        Assert.Equal("当前版本:V1.5.0.32", Text("CurrentVersion"));
        // The click alone doesn't open the suggestion panel; the animation-end message does.
        Run("click Suggest", "send About onSuggestButtonAnimEnd");
        Assert.True(Exists("SuggestPanel"));
        // Each back press undoes one level: the first removes the panel while About stays zoomed
        // in, the second clears enter_zoom_in, and dismiss then destroys About and shows its
        // label.
        AboutBackPress();
        Assert.False(Exists("SuggestPanel"));
        Assert.True(animator.GetBool("enter_zoom_in"));
        AboutBackPress();
        Assert.False(animator.GetBool("enter_zoom_in"));
        Run("send About dismiss");
        Assert.True(Find("AboutLabel").activeSelf);
        Assert.False(Exists("About"));
    }

    static int FreePort() {
        // Port 0 lets the system pick a free port; the listener is stopped so the server, or
        // nobody, can bind it.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Starts the update server stand-in on this machine; returns the url the scene asks.
    static string StartServer(string latest, bool sendLength = true) {
        int port = FreePort();
        // A background thread doesn't keep the test run alive; the package served is this test
        // assembly's own file.
        new Thread(() => UpdateServer.Serve(port, latest, typeof(UpdateServer).Assembly.Location, sendLength)) { IsBackground = true }.Start();
        // Up to 100 connection attempts 50 ms apart, about five seconds, until the server accepts.
        for (int i = 0; i < 100; i++) {
            try { new TcpClient("127.0.0.1", port).Dispose(); break; } catch (SocketException) { Thread.Sleep(50); }
        }
        return "http://127.0.0.1:" + port + "/upgrade/getupgrade?";
    }

    [Fact]
    public void UpdateCheckDownloadsANewerVersionAndInstallsIt() {
        string package = typeof(UpdateServer).Assembly.Location;
        string file = Application.persistentDataPath + "/com.pelbefen.phone.planet.apk";
        // Splitting on the install line gives n+1 pieces for n calls, so this counts installs.
        Func<int> installs = () => log.ToString().Split("currentActivity.installapk(" + file + ")").Length - 1;
        UpdateManager updater = Find("About").GetComponent<UpdateManager>();
        updater.UPDATE_URL = StartServer("1.6.0.0");
        Run("click CheckUpdate");
        RunUntil(() => Exists("UpdateWindow"));
        Assert.Contains("1.6.0.0", Text("UpdateMessage"));
        Run("click UpdateNow");
        RunUntil(() => installs() == 1);
        // The downloaded file has the served file's exact length.
        Assert.Equal(new FileInfo(package).Length, new FileInfo(file).Length);
        // Shown in steps; the last one may come after the install has closed the dialog.
        Assert.Matches("正在下载[1-9][0-9]*%", log.ToString());
        Assert.False(Exists("ProgressDialog"));
        // Half a second later the count is still 1, so the package is installed only once.
        Run("wait 0.5");
        Assert.Equal(1, installs());
        // Without a length the package is installed once, when it is whole.
        File.Delete(file);
        updater.UPDATE_URL = StartServer("1.6.0.0", sendLength: false);
        Run("click CheckUpdate");
        RunUntil(() => Exists("UpdateWindow"));
        Run("click UpdateNow");
        RunUntil(() => installs() == 2);
        Assert.Equal(new FileInfo(package).Length, new FileInfo(file).Length);
        Run("wait 0.5");
        Assert.Equal(2, installs());
        // Without a length no negative percentage is ever shown.
        Assert.DoesNotContain("正在下载-", log.ToString());
    }

    [Fact]
    public void UpdateCheckToastsTheLatestVersionAndShowsTheFailWindowWhenUnreachable() {
        UpdateManager updater = Find("About").GetComponent<UpdateManager>();
        // The server reports the version the About screen shows, so a toast appears instead of the
        // update window, and it is gone after 2.1 s.
        updater.UPDATE_URL = StartServer("1.5.0.32");
        Run("click CheckUpdate");
        RunUntil(() => Exists("Toast"));
        Assert.Equal("当前已为最新版本", Text("Toast"));
        Run("wait 2.1");
        Assert.False(Exists("Toast"));
        // A free port with nothing listening makes the check fail.
        updater.UPDATE_URL = "http://127.0.0.1:" + FreePort() + "/upgrade/getupgrade?";
        Run("click CheckUpdate");
        RunUntil(() => Exists("CheckUpdateFailWindow"));
        Run("wait 2.1");
        Assert.False(Exists("CheckUpdateFailWindow"));
        Run("click CheckUpdate");
        RunUntil(() => Exists("CheckUpdateFailWindow"));
        // A back press closes the fail window but leaves About zoomed in.
        AboutBackPress();
        Assert.False(Exists("CheckUpdateFailWindow"));
        Assert.True(Find("About").GetComponent<Animator>().GetBool("enter_zoom_in"));
    }

    [Fact]
    public void UpdateDialogShowsItsTextAndItsButtonsWork() {
        // Nothing listens on this port; the test only checks that DialogCheck opens the progress
        // dialog.
        Find("About").GetComponent<UpdateManager>().UPDATE_URL = "http://127.0.0.1:" + FreePort() + "/upgrade/getupgrade?";
        Run("send UpdateDialog setTitleAndMessage 发现新版本 更新内容");
        Assert.Equal("发现新版本", Text("Title"));
        Assert.Equal("更新内容", Text("Message"));
        Run("click DialogCancel");
        Assert.False(Find("UpdateDialog").activeSelf);
        Assert.False(Exists("ProgressDialog"));
        Find("UpdateDialog").SetActive(true);
        Run("click DialogCheck");
        Assert.False(Find("UpdateDialog").activeSelf);
        Assert.True(Exists("ProgressDialog"));
    }

    [Fact]
    public void AboutLabelIsPinnedTopRightAtTheZeroParallaxDepth() {
        Transform label = Find("AboutLabel").transform;
        label.gameObject.SetActive(true);
        Run("wait 0.1");
        // On a 1920×1080 screen the label sits at 96% across and 95% up, depth 56, scale 1.4,
        // which is depth/40.
        Vector3 screen = SuperDStereoCamera.MainSuperdCamera.WorldToScreenPoint(label.position);
        Assert.Equal(1920 * 0.96f, screen.x, 0);
        Assert.Equal(1080 * 0.95f, screen.y, 0);
        Assert.Equal(56, screen.z, 2);
        Assert.Equal(1.4f, label.localScale.x, 3);
        Run("send Unity3DForAndroid setStarDetail 0", "send Unity3DForAndroid AndroidClick x", "wait 3");
        // After focusing Mercury the depth becomes 28.2×0.78 ≈ 22.0 and the scale follows as
        // depth/40 ≈ 0.550.
        screen = SuperDStereoCamera.MainSuperdCamera.WorldToScreenPoint(label.position);
        Assert.Equal(28.2f * 0.78f, screen.z, 1);
        Assert.Equal(28.2f / 40 * 0.78f, label.localScale.x, 3);
    }

    [Fact]
    public void RingMeshIsRegeneratedFromItsButton() {
        CreatMesh ring = Find("Ring").GetComponent<CreatMesh>();
        Run("gui regenerate", "wait 0.1");
        // 960 triangle indices make 320 triangles; every even-indexed vertex lies 188 from the
        // mesh origin.
        Assert.Equal(340, ring.generatedMesh.vertices.Length);
        Assert.Equal(960, ring.generatedMesh.triangles.Length);
        Assert.All(ring.generatedMesh.vertices.Where((v, i) => i % 2 == 0), v => Assert.Equal(188, v.magnitude, 2));
    }

    [Fact]
    public void MaskSweepIsPartlyDrawnMidwayAndEndsWhite() {
        Run("wait 2");
        Texture2D mask = Find("MaskMaker").GetComponent<Image>().sprite.texture;
        // Counts white pixels of the 242×40 mask, index i mapping to x = i % 242, y = i / 242;
        // midway some but not all are white.
        Func<int> white = () => Enumerable.Range(0, 242 * 40).Count(i => mask.GetPixel(i % 242, i / 242).Equals(Color.white));
        Assert.InRange(white(), 1, 242 * 40 - 1);
        Run("wait 3");
        Assert.Equal(242 * 40, white());
    }

    [Fact]
    public void OrbitLineIsDrawnAroundItsAnchor() {
        LineRenderer line = Find("RoundLine").GetComponent<LineRenderer>();
        // 369 points, each 26 from the line's origin.
        Assert.Equal(369, line.positionCount);
        for (int i = 0; i < 369; i++) Assert.Equal(26, line.GetPosition(i).magnitude, 3);
    }

    [Fact]
    public void CoronaFollowsItsParent() {
        Find("Sun").transform.position = new Vector3(1, 2, 3);
        Run("wait 0.1");
        // The corona material's coronaPosition follows the Sun's position, with w 0.
        Vector4 corona = Find("Corona").GetComponent<MeshRenderer>().sharedMaterial.GetVector("coronaPosition");
        Assert.Equal(new Vector4(1, 2, 3, 0), corona);
    }

    [Fact]
    public void DragTurnsTheGlobeWithFollowThroughButAClickAddsNone() {
        Transform globe = Find("Globe").transform;
        // Pressing at x 900 and dragging 30 pixels right turns the globe 36 degrees, 1.2 per
        // pixel.
        Run("mouse 900 500", "wait 0.1", "down", "wait 0.1", "mouse 930 500", "wait 0.1");
        Assert.Equal(36, Angle(globe.rotation), 0);
        Quaternion dragged = globe.rotation;
        // After release the globe keeps turning; a press and release without movement adds no
        // turn.
        Run("up", "wait 1");
        Assert.NotEqual(dragged, globe.rotation);
        Quaternion turned = globe.rotation;
        Run("down", "up", "wait 1");
        Assert.Equal(turned, globe.rotation);
    }

    [Fact]
    public void TiltFollowsThePointer() {
        // The pointer at three quarters of the width, half the height tilts the panel 2.5 degrees
        // about y.
        Run("mouse 1440 540", "wait 3");
        Assert.Equal(2.5f, Find("TiltPanel").transform.localRotation.eulerAngles.y, 2);
    }

    [Fact]
    public void FrameAnimationPlaysLoopsStopsAndResets() {
        UIAnmi anim = Find("Loading").GetComponent<UIAnmi>();
        Image image = Find("Loading").GetComponent<Image>();
        Func<string> frame = () => image.sprite.name;
        // Frames change every 0.05 s over loading00 to loading02, so 0.15 s after play the loop is
        // back at 00; without looping it stops on 02, and deactivating resets it to 00.
        Run("send Loading PlayAnim");
        Assert.Equal("loading00", frame());
        Run("wait 0.05");
        Assert.Equal("loading01", frame());
        Run("wait 0.1");
        Assert.Equal("loading00", frame());
        anim.isLoop = false;
        Run("wait 0.5");
        Assert.Equal("loading02", frame());
        Find("Loading").SetActive(false);
        Assert.Equal("loading00", frame());
        // With a path that loads no frames, playing leaves the sprite null.
        anim.setAnimatorPath("none");
        image.sprite = null;
        Find("Loading").SetActive(true);
        Run("send Loading PlayAnim", "wait 0.1");
        Assert.Null(image.sprite);
    }

    [Fact]
    public void TapsOnTheQuartersPageTheGallery() {
        // page is the number of the first active Page1 to Page3; a tap at x 100 wraps from page 1
        // to 3, at 1800 wraps from 3 to 1, and at the centre changes nothing.
        Func<int> page = () => Enumerable.Range(1, 3).First(i => Find("Page" + i).activeSelf);
        Run("mouse 100 500", "down", "up", "wait 0.05");
        Assert.Equal(3, page());
        Run("mouse 1800 500", "down", "up", "wait 0.05");
        Assert.Equal(1, page());
        Run("mouse 960 500", "down", "up", "wait 0.05");
        Assert.Equal(1, page());
    }
}
