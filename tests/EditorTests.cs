/*
 * Drives the comics editor end to end through text commands, on a fresh scene per test, and checks
 * the hierarchy, the captured console output, the saved PNG files and the uploads. The constructor
 * points persistent data and the gallery at a new temporary folder, redirects the console into
 * log, signs the Facebook stub out and loads the scene. One ImageHost serves the whole class, and
 * WWW_PROXY routes every WWW post to it. Parallel runs are disabled because the tests share
 * process-wide environment variables, the console and static Instance singletons.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using PrilaVo.PrilaVoAnimator;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the editor's scene afresh, with empty data and gallery folders, and drives it by commands.</summary>
public class EditorTests
{
    /// <summary>
    /// The first page under MainWindow; its children are the placed objects by sibling index, so
    /// Page + "0" is the first object placed.
    /// </summary>
    const string Page = "Canvas/EditWindow/MainWindow/Pages/0/";
    /// <summary>
    /// Started once for the class; StartHost also sets WWW_PROXY. Stored files pile up across
    /// tests, so tests compare against the count before their own upload.
    /// </summary>
    static readonly ImageHost host = StartHost();
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own empty temporary folder.
    /// </summary>
    readonly string data = Directory.CreateTempSubdirectory().FullName;

    public EditorTests()
    {
        // Set before Program.Load, because the engine stub reads PERSISTENT_DATA_PATH on every
        // access to persistentDataPath.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        Environment.SetEnvironmentVariable("GALLERY_PATH", Path.Combine(data, "gallery"));
        // Everything written through Console is captured here, including Debug.Log, the Facebook
        // stub's lines and ImageHost's lines. Tests search this text.
        Console.SetOut(log);
        // The stub's IsLoggedIn is static and survives between tests; only LogOut clears it.
        FB.LogOut();
        Program.Load();
    }

    static ImageHost StartHost()
    {
        var imageHost = new ImageHost();
        imageHost.Start();
        Environment.SetEnvironmentVariable("WWW_PROXY", imageHost.address);
        return imageHost;
    }

    static void Do(params string[] commands) { foreach (var c in commands) Program.Run(c); }
    /// <summary>
    /// Find("") yields the Canvas itself, since TrimEnd drops the trailing slash.
    /// </summary>
    static GameObject Find(string path) { return GameObject.Find(("Canvas/" + path).TrimEnd('/')); }
    static string[] Notes() { return Find("").transform.GetComponentsInChildren<UINotification>().Select(n => n.text.text).ToArray(); }
    static SceneObjectButton[] ObjectButtons() { return Find("ObjectList/Content").transform.GetComponentsInChildren<SceneObjectButton>(); }
    /// <summary>
    /// A missing folder gives an empty array instead of an exception.
    /// </summary>
    static string[] Screenshots(string folder) { return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.png") : new string[0]; }

    [Fact]
    public void Start_ShowsAdItemsPagesAndFirstTutorialStep()
    {
        // The start shows one interstitial; the menu test expects a second one.
        Assert.Contains("Ad: interstitial shown", log.ToString());
        Assert.Equal(new[] { "Ball", "Cloud", "Sword" }, ObjectButtons().Select(b => b.title.text));
        Assert.Equal(2, Find("PageSelector/Buttons").transform.GetComponentsInChildren<PageButton>().Length);
        Assert.Equal("Page1(Clone)", PageSelector.Instance.activePage.name);
        Assert.True(Find("Tutorial/StartPanel").activeSelf);
        Assert.Equal(new[] { "Welcome! Make your own comics page." }, Notes());
    }

    [Fact]
    public void Collections_ReuseCreateAndDestroyButtons_AndLockPaidOnes()
    {
        var first = ObjectButtons()[0];
        Do("send Canvas/UIController CharactersButton");
        var buttons = ObjectButtons();
        Assert.Equal(new[] { "Hero", "Villain" }, buttons.Select(b => b.title.text));
        // Reference equality: switching collection keeps the first button object and only changes
        // its contents.
        Assert.Same(first, buttons[0]);
        Assert.False(buttons[0].lockedImage.gameObject.activeSelf);
        Assert.True(buttons[1].lockedImage.gameObject.activeSelf);
        Do("send Canvas/UIController AnimalsButton", "send Canvas/UIController ItemsButton");
        Assert.Equal(new[] { "Ball", "Cloud", "Sword" }, ObjectButtons().Select(b => b.title.text));
    }

    [Fact]
    public void Place_FreeGoesSelectedOnPageCentre_PaidOpensShopUntilBought()
    {
        Do("tap Canvas/ObjectList/Content/0");
        var ball = FrameManager.Instance.sceneObjects.Single();
        Assert.Equal("Ball(Clone)", ball.name);
        Assert.Same(FrameManager.Instance.transform, ball.transform.parent);
        // The expected spot where a new object lands, with the object selected straight away.
        Assert.Equal(new Vector3(400, 300), ball.transform.position);
        Assert.True(ball.IsSelected);

        Do("tap Canvas/ObjectList/Content/2");
        Assert.True(Find("Shop/Panel").activeSelf);
        Assert.Single(FrameManager.Instance.sceneObjects);
        // The key name is used exactly as the game reads it. Setting it to 1 marks the item type
        // as bought, so the same tap now places the sword instead of opening the shop.
        PlayerPrefs.SetInt("ShopItemsBough_ITEM", 1);
        Do("tap Canvas/ObjectList/Content/2");
        Assert.Equal("Sword(Clone)", FrameManager.Instance.selectedObject.name);
    }

    [Fact]
    public void Edit_SelectShowsEditUiOnlyThere_DragFlipAndLayers()
    {
        // Ball then cloud are placed, so child 0 is the ball and child 1 the cloud.
        Do("tap Canvas/ObjectList/Content/0", "tap Canvas/ObjectList/Content/1", "send " + Page + "0 Select");
        Assert.True(Find("EditWindow/MainWindow/Pages/0/0/EditUI").activeSelf);
        Assert.False(Find("EditWindow/MainWindow/Pages/0/1/EditUI").activeSelf);
        var ball = FrameManager.Instance.selectedObject;

        // "mouse" sets the pointer; Drag moves the selected object to it, and Flip negates its
        // content's x scale.
        Do("mouse 500 350", "send " + Page + "0 Drag", "send " + Page + "0 Flip");
        Assert.Equal(new Vector3(500, 350), ball.transform.position);
        Assert.Equal(-1, ball.content.localScale.x);

        // false moves the ball below the cloud (index 0); true moves it back on top (index 1).
        Do("send " + Page + "0 ChangeSortingOrder false");
        Assert.Equal(0, ball.transform.GetSiblingIndex());
        Do("send " + Page + "0 ChangeSortingOrder true");
        Assert.Equal(1, ball.transform.GetSiblingIndex());
    }

    [Fact]
    public void Delete_AsksFirst_NoKeepsYesRemoves_DialogClosesEitherWay()
    {
        Do("tap Canvas/ObjectList/Content/0", "send " + Page + "0 Delete");
        Assert.Equal("Are you sure?", Find("DialogWindow(Clone)/Question").GetComponent<Text>().text);
        Do("tap Canvas/DialogWindow(Clone)/No");
        Assert.Null(Find("DialogWindow(Clone)"));
        Assert.Single(FrameManager.Instance.sceneObjects);

        Do("send " + Page + "0 Delete", "tap Canvas/DialogWindow(Clone)/Yes");
        Assert.Null(Find("DialogWindow(Clone)"));
        Assert.Empty(FrameManager.Instance.sceneObjects);
        // Deleting also removes the object's entry from the page's hierarchy.
        Assert.Null(Find("EditWindow/MainWindow/Pages/0/0"));
    }

    [Fact]
    public void SpeechCloud_ShowsTypedText()
    {
        // Everything after the target path, spaces included, is the typed text.
        Do("tap Canvas/ObjectList/Content/1", "type " + Page + "0 Hello there");
        Assert.Equal("Hello there", Find("EditWindow/MainWindow/Pages/0/0/Content/Text").GetComponent<Text>().text);
    }

    [Fact]
    public void Pages_PickReplacesPageAndObjects_PaidLockedUntilBought()
    {
        Do("tap Canvas/ObjectList/Content/0", "send Canvas/UIController PageButton_OnClick");
        var old = PageSelector.Instance.activePage;
        Do("tap Canvas/PageSelector/Buttons/1");
        Assert.True(Find("Shop/Panel").activeSelf);
        // The panel is closed and useShop switched off; the next tap must still leave the page
        // unchanged while the page stays unbought.
        Find("Shop/Panel").SetActive(false);
        Shop.Instance.useShop = false;
        Do("tap Canvas/PageSelector/Buttons/1");
        Assert.False(Find("Shop/Panel").activeSelf);
        Assert.Same(old, PageSelector.Instance.activePage);

        PlayerPrefs.SetInt("ShopItemsBough_PAGE", 1);
        Do("tap Canvas/PageSelector/Buttons/1", "send Canvas/PageSelector Close");
        Assert.Equal("Page2(Clone)", Find("EditWindow/MainWindow/Pages/0").name);
        // The page object picked before the swap now compares equal to null.
        Assert.True(old == null);
        Assert.Empty(FrameManager.Instance.sceneObjects);
        Assert.False(Find("PageSelector").activeSelf);

        // A copy of button 0 is added to the list; after reopening and picking, the list must hold
        // no destroyed (null) entries.
        PageSelector.Instance.buttons.Add(UnityEngine.Object.Instantiate(PageSelector.Instance.buttons[0]));
        Do("send Canvas/UIController PageButton_OnClick", "tap Canvas/PageSelector/Buttons/0");
        Assert.DoesNotContain(PageSelector.Instance.buttons, b => b == null);
    }

    [Fact]
    public void Zoom_StepsHeldWithinBounds_ResetOnSave()
    {
        Do("send Canvas/UIController ZoomButton_OnClick");
        Assert.True(Find("ZoomBlock").activeSelf);
        // From 1.0X, three presses up are expected to end at 2.0X and four presses down at 0.5X,
        // so the zoom stops at those bounds instead of passing them.
        Do("send Canvas/UIController IncZoomButton_OnClick", "send Canvas/UIController IncZoomButton_OnClick", "send Canvas/UIController IncZoomButton_OnClick");
        Assert.Equal("2.0X", Find("ZoomText").GetComponent<Text>().text);
        Assert.Equal(2, Find("EditWindow/MainWindow").transform.localScale.x);
        for (int i = 0; i < 4; i++)
            Do("send Canvas/UIController DecZoomButton_OnClick");
        Assert.Equal("0.5X", Find("ZoomText").GetComponent<Text>().text);
        // Saving is expected to put the zoom back to 1.0X.
        Do("send Canvas/UIController SaveButton_OnClick");
        Assert.Equal("1.0X", Find("ZoomText").GetComponent<Text>().text);
        Assert.Equal(1, Find("EditWindow/MainWindow").transform.localScale.x);
    }

    [Fact]
    public void Save_WritesPagePngToDataAndGallery_CountsAndKeepsCount()
    {
        Do("send Canvas/UIController SaveButton_OnClick");
        // The edit panel is hidden while the save dialog is open and comes back once it is
        // answered.
        Assert.False(Find("EditPanel").activeSelf);
        Do("tap Canvas/DialogWindow(Clone)/No");
        var png = File.ReadAllBytes(Screenshots(data).Single());
        // In a PNG, bytes 16–23 are the IHDR width and height, big-endian: 2*256+88 = 600 wide and
        // 1*256+144 = 400 high.
        Assert.Equal(new byte[] { 0, 0, 2, 88, 0, 0, 1, 144 }, png.Skip(16).Take(8));
        Assert.Equal(png, File.ReadAllBytes(Screenshots(Path.Combine(data, "gallery")).Single()));
        Assert.Contains("Image saved to gallery", Notes());
        Assert.True(Find("EditPanel").activeSelf);
        Assert.Equal(1, FrameManager.Instance.saveCount);

        Program.Load();
        Assert.Equal(1, FrameManager.Instance.saveCount);
    }

    [Fact]
    public void Save_FailedGalleryWriteSaysSaveFailed()
    {
        // A plain file named gallery stops the gallery folder from being created, so the gallery
        // write fails.
        File.WriteAllText(Path.Combine(data, "gallery"), "not a folder");
        Do("send Canvas/UIController SaveButton_OnClick", "tap Canvas/DialogWindow(Clone)/No");
        Assert.Contains("Save failed", Notes());
    }

    [Fact]
    public void Share_UploadsPageAndPostsItsUrl_ShareDuringUploadIgnored()
    {
        int before = host.files.Count;
        // The second share request arrives while the first upload is still running and must be
        // ignored, so only one file reaches the host.
        Do("send Canvas/UIController SaveButton_OnClick", "tap Canvas/DialogWindow(Clone)/Yes", "send Canvas/UIController ShareButton_OnClick");
        Assert.Equal(before + 1, host.files.Count);
        // ImageHost numbers ids by incrementing a counter, so the highest id is this test's
        // upload.
        var id = host.files.Keys.Max(k => int.Parse(k));
        Assert.Equal(File.ReadAllBytes(Screenshots(data)[0]), host.files[id.ToString()]);
        var post = log.ToString().Split('\n').Single(l => l.StartsWith("Facebook feed post"));
        Assert.Contains("https://play.google.com/store/apps/details?id=com.example.comics", post);
        // The host builds the URL from X-Forwarded-Host, which the WWW stub sets to the real URL's
        // host. The post shows that //host/id.png answer with https: in front.
        Assert.EndsWith("picture https://imgsafe.org/" + id + ".png", post.Trim());
        Assert.Equal(2, FrameManager.Instance.saveCount);
    }

    [Fact]
    public void Share_ButtonSignedOutOnlySignsIn()
    {
        Do("send Canvas/UIController ShareButton_OnClick");
        Assert.True(FB.IsLoggedIn);
        Assert.Empty(Screenshots(data));
    }

    [Fact]
    public void Share_AnswerWithNoUrlEndsUpload_ALaterShareStartsAgain()
    {
        var empty = Path.Combine(data, "empty.png");
        // ImageHost treats a zero-length upload as no file and answers without a url.
        File.WriteAllBytes(empty, new byte[0]);
        // Signs in directly through the stub, which ignores the null permissions, so Share goes
        // straight to the upload.
        FB.LogInWithReadPermissions(null);
        Do("send Canvas/FacebookShare Share " + empty);
        Assert.DoesNotContain("Facebook feed post", log.ToString());
        Do("send Canvas/UIController ShareButton_OnClick");
        // One more Program.Step is needed before the restarted share's post appears in the log.
        Program.Step();
        Assert.Contains("Facebook feed post", log.ToString());
    }

    [Fact]
    public void Share_SignedOutAfterUploadAsksToLogIn()
    {
        Do("send Canvas/UIController SaveButton_OnClick", "tap Canvas/DialogWindow(Clone)/Yes");
        // Signing out between the start of the upload and its answer must stop the post.
        FB.LogOut();
        Program.Step();
        Assert.Contains("Please, login to share image", Notes());
        Assert.DoesNotContain("Facebook feed post", log.ToString());
    }

    [Fact]
    public void Share_SubstringsTakesEveryMatchAndStopsAtALeftWithNoRight()
    {
        var share = Find("FacebookShare").GetComponent<FacebookShare>();
        // "[c" has no closing "]", so the scan stops after "a" and "b".
        Assert.Equal(new[] { "a", "b" }, share.Substrings("[a] [b] [c", "[", "]", 0));
        // Starting at index 3 skips "[a]" (characters 0–2), leaving only "b".
        Assert.Equal(new[] { "b" }, share.Substrings("[a] [b]", "[", "]", 3));
    }

    [Fact]
    public void Menu_ShowsAdAsksAndYesOpensMenu()
    {
        Do("send Canvas/UIController MenuButton_OnClick");
        // Splitting on the phrase gives one more part than it has matches: the start's ad plus the
        // menu's ad make 2.
        Assert.Equal(2, log.ToString().Split("Ad: interstitial shown").Length - 1);
        Assert.Equal("Are you sure?", Find("DialogWindow(Clone)/Question").GetComponent<Text>().text);
        Do("tap Canvas/DialogWindow(Clone)/Yes");
        Assert.True(Find("GameMenu/Panel").activeSelf);
    }

    [Fact]
    public void Tutorial_StepsOnEachKey_LastHidesItAndIsKeptAcrossRestart()
    {
        var steps = new[] {
            ("SelectScenePanel", "Tap Pages to choose a page layout."), ("ChangeZoomPanel", "Use the zoom buttons to look closer."),
            ("SharePanel", "Save your page and share it with your friends."), ("CompletePanel", "Well done! Your comics page is ready.") };
        foreach (var (panel, text) in steps)
        {
            Do("key");
            // The first entry is the Tutorial's own transform, so after Skip(1) only the current
            // step's panel is expected.
            Assert.Equal(new[] { panel }, Find("Tutorial").transform.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
            Assert.Equal(new[] { text }, Notes());
        }
        Do("key");
        Assert.False(Find("Tutorial").activeSelf);
        Assert.Empty(Notes());

        // Writes the prefs file, so the reload finds the tutorial already finished.
        PlayerPrefs.Save();
        Program.Load();
        Assert.False(Find("Tutorial").activeSelf);
        Assert.Empty(Notes());
    }

    [Fact]
    public void Notifications_SixLayouts_CloseOnClickOrAfterDuration_OpenShop()
    {
        foreach (var layout in new[] { "TopSmall", "TopBig", "MiddleSmall", "MiddleBig", "BottomSmall", "BottomBig" })
            Do("send Canvas/NotificationDebug " + layout);
        // The tutorial's notification first, which a click does not close, then the six.
        var notes = Find("").transform.GetComponentsInChildren<UINotification>();
        // The six layouts must give six different position and size pairs.
        Assert.Equal(6, notes.Skip(1).Select(n => n.panel.anchoredPosition + " " + n.panel.sizeDelta).Distinct().Count());
        Assert.All(notes.Skip(1), n => Assert.True(n.icon.gameObject.activeSelf));
        // Taps by sibling index under Canvas: the tutorial's note stays open, while the first of
        // the six closes.
        Do("tap Canvas/" + notes[0].transform.GetSiblingIndex(), "tap Canvas/" + notes[1].transform.GetSiblingIndex());
        Assert.True(notes[0] != null && notes[1] == null);

        // Shown for 1 second: it is still there at 0.5 s and gone after another second.
        UINotification.ShowNotification(null, "Soon gone", 1, false, null, UINotificationParameters.TopSmall);
        Do("wait 0.5");
        Assert.Contains("Soon gone", Notes());
        Do("wait 1");
        Assert.DoesNotContain("Soon gone", Notes());

        Do("send Canvas/NotificationDebug OpenShop");
        Assert.True(Find("Shop/Panel").activeSelf);
    }

    [Fact]
    public void Backgrounds_LoadedFromResources_NextWrapsAfterLast()
    {
        var backgrounds = Backgrounds.Instance;
        // The names come from files under the output's Resources folder; the stub lists them in
        // ordinal order.
        Assert.Equal(new[] { "Background1", "Background2", "Background3" }, backgrounds.images.Select(i => i.name));
        Assert.Equal("Background2", backgrounds.GetCurrentBackGround(1).name);
        int current = 1;
        Assert.Equal("Background3", backgrounds.GetNextBackground(ref current).name);
        // The step after the last background wraps to the first one and sets current to 0.
        Assert.Equal("Background1", backgrounds.GetNextBackground(ref current).name);
        Assert.Equal(0, current);
    }
}
