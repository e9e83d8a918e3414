// The start: does the engine's part and no more. It builds the editor's scene and prefabs in code, as
// the engine would load them, runs frames, and turns typed commands into a user's clicks, keys and mouse.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PrilaVo.Communication;
using PrilaVo.PrilaVoAnimator;

public static class Program
{
    /// <summary>
    /// Starts the image host and puts its address in WWW_PROXY before the scene exists, then passes
    /// each input line to Run until input ends or a line trims to quit, so " quit " stops but "quit
    /// now" reaches Run as an unknown command.
    /// </summary>
    public static void Main()
    {
        var host = new ImageHost();
        host.Start();
        Environment.SetEnvironmentVariable("WWW_PROXY", host.address);
        Load();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Run(line);
        // An upload that the last command started runs in the next frame: it finishes before the end.
        Step();
        PlayerPrefs.Save();
    }

    /// <summary>Builds the prefabs and the scene on an 800x600 screen, then runs the first frame.</summary>
    public static void Load()
    {
        // Clearing first lets Load run again on a fresh scene: earlier roots are destroyed,
        // prefabs and loaded PlayerPrefs are forgotten and time restarts at 0.
        Engine.Clear();
        Application.productName = "Comics";
        Application.bundleIdentifier = "com.example.comics";

        // Prefabs are registered under the resource paths the scripts load them by;
        // UINotification, for one, loads Animator/Prefabs/Notification.
        var dialog = Prefab<DialogWindow>("Animator/Prefabs/DialogWindow");
        dialog.gameObject.AddComponent<Canvas>();
        dialog.questionText = Add<Text>("Question", dialog.gameObject);
        dialog.acceptButton = Add<Button>("Yes", dialog.gameObject);
        dialog.discardButton = Add<Button>("No", dialog.gameObject);
        var notification = Prefab<UINotification>("Animator/Prefabs/Notification");
        // ShowNotification passes this Canvas to UIManager.SetToFront, which reads and sets its
        // sortingOrder and reparents it under the root, so the prefab needs one.
        notification.gameObject.AddComponent<Canvas>();
        notification.panel = Rect("Panel", notification.gameObject);
        notification.icon = Add<Image>("Icon", notification.panel.gameObject);
        notification.text = Add<Text>("Text", notification.panel.gameObject);
        var objectButton = Prefab<SceneObjectButton>("Animator/Prefabs/ObjectButton");
        objectButton.title = Add<Text>("Title", objectButton.gameObject);
        objectButton.image = Add<Image>("Image", objectButton.gameObject);
        objectButton.lockedImage = Add<Image>("Locked", objectButton.gameObject);
        var pageButton = Prefab<PageButton>("Animator/Prefabs/PageButton");
        pageButton.img = Add<Image>("Image", pageButton.gameObject);
        pageButton.lockedImage = Add<Image>("Locked", pageButton.gameObject);
        Page("Page1", false);
        Page("Page2", true);
        Item<SceneObject>("Characters/Hero", SceneObject.ItemType.CHARACTER, false);
        Item<SceneObject>("Characters/Villain", SceneObject.ItemType.CHARACTER, true);
        Item<SceneObject>("Items/Ball", SceneObject.ItemType.ITEM, false);
        Item<DialogCloud>("Items/Cloud", SceneObject.ItemType.ITEM, false);
        Item<SceneObject>("Items/Sword", SceneObject.ItemType.ITEM, true);
        Item<SceneObject>("Animals/Cat", SceneObject.ItemType.ANIMAL, false);
        Item<SceneObject>("Animals/Dog", SceneObject.ItemType.ANIMAL, true);

        var root = new GameObject("Canvas");
        // The root stays inactive while it is built, so no Awake or OnEnable runs against
        // half-wired fields; AddComponent wakes nothing under an inactive parent.
        root.SetActive(false);
        // (400, 300) is the centre of the 800x600 screen, and world positions here are screen
        // pixels, so children at (0, 0) sit mid-screen.
        root.transform.localPosition = new Vector3(400, 300);
        root.AddComponent<Canvas>();
        root.AddComponent<UIManager>();
        Add<ObjectsManager>("ObjectsManager", root);
        var ui = Add<UIController>("UIController", root);
        ui.editWindow = Rect("EditWindow", root);
        ui.editWindow.gameObject.AddComponent<ScrollRect>();
        ui.mainWindow = Rect("MainWindow", ui.editWindow.gameObject);
        var selector = ui.pageSelector = Add<PageSelector>("PageSelector", root);
        selector.buttonsContainer = Rect("Buttons", selector.gameObject);
        selector.buttonPrefab = pageButton;
        selector.pagesContainer = Rect("Pages", ui.mainWindow.gameObject);
        ui.objectButtonsContainer = Rect("Content", Add<ScrollRect>("ObjectList", root).gameObject);
        ui.objectButtonPrefab = objectButton;
        ui.zoomInputBlock = Node("ZoomBlock", root);
        ui.zoomText = Add<Text>("ZoomText", root);
        ui.editPanel = Node("EditPanel", root);
        Add<Backgrounds>("Backgrounds", root);
        Add<ImageSaver>("ImageSaver", root);
        Add<FacebookShare>("FacebookShare", root);
        Add<CaptureAndSave>("CaptureAndSave", root);
        Add<AdsManager>("AdsManager", root);
        var tutorial = Add<Tutorial>("Tutorial", root);
        tutorial.startPanel = Node("StartPanel", tutorial.gameObject);
        tutorial.selectScenePanel = Node("SelectScenePanel", tutorial.gameObject);
        tutorial.changeZoomPanel = Node("ChangeZoomPanel", tutorial.gameObject);
        tutorial.sharePanel = Node("SharePanel", tutorial.gameObject);
        tutorial.completePanel = Node("CompletePanel", tutorial.gameObject);
        Add<NotificationDebug>("NotificationDebug", root).icon = new Sprite { name = "Icon" };
        var shop = Add<ShopUI>("Shop", root);
        shop.gameObject.AddComponent<Shop>().useShop = true;
        shop.panel = Node("Panel", shop.gameObject);
        // Both panels start hidden; ShopUI.Show and GameMenu.OnMenu activate them, and until then
        // Dump leaves them out.
        shop.panel.SetActive(false);
        var menu = Add<GameMenu>("GameMenu", root);
        menu.panel = Node("Panel", menu.gameObject);
        menu.panel.SetActive(false);
        // Activating the root wakes components in component order, then child order, so
        // UIManager.Instance on the root is set before any child's Awake; the hidden panels are
        // skipped.
        root.SetActive(true);
        Step();
    }

    /// <summary>
    /// The object is named after the last path segment, so Animator/Prefabs/DialogWindow gives
    /// DialogWindow, and registered under the full path; the returned component is what the caller
    /// wires up.
    /// </summary>
    static T Prefab<T>(string path) where T : Component
    {
        var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        Resources.Register(path, go);
        return go.AddComponent<T>();
    }

    static void Page(string name, bool paid)
    {
        var page = Prefab<FrameManager>("Animator/Pages/" + name);
        page.paid = paid;
        page.gameObject.AddComponent<Image>().sprite = new Sprite { name = name };
        ((RectTransform)page.transform).sizeDelta = new Vector2(600, 400);
    }

    static void Item<T>(string path, SceneObject.ItemType type, bool paid) where T : SceneObject
    {
        // Characters/Hero becomes the resource Animator/Characters/Hero on an object named Hero,
        // and Component.name reads that object name, so the sprite below is named Hero too.
        var item = Prefab<T>("Animator/" + path);
        item.type = type;
        item.paid = paid;
        item.content = Rect("Content", item.gameObject);
        item.image = item.content.gameObject.AddComponent<Image>();
        item.image.sprite = new Sprite { name = item.name };
        item.editUI = Node("EditUI", item.gameObject);
        var cloud = item as DialogCloud;
        if (cloud != null)
        {
            cloud.showTextField = Add<Text>("Text", cloud.content.gameObject);
            cloud.inputField = Add<InputField>("Input", cloud.editUI);
        }
    }

    static GameObject Node(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static RectTransform Rect(string name, GameObject parent) { return (RectTransform)Node(name, parent).transform; }

    static T Add<T>(string name, GameObject parent) where T : Component { return Node(name, parent).AddComponent<T>(); }

    /// <summary>One frame, and more while a web request is pending.</summary>
    public static void Step()
    {
        Engine.Frame();
        // Sleeping 0.1 s of real time between frames gives a pending web request time to finish;
        // each of these frames still advances game time by 0.1.
        while (Engine.waiting)
        {
            Thread.Sleep((int)(Engine.step * 1000));
            Engine.Frame();
        }
    }

    /// <summary>Runs one command, then a frame.</summary>
    public static void Run(string line)
    {
        // Empty entries are dropped, so runs of spaces separate words like one space, and a blank
        // line returns before any frame.
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
            return;
        try
        {
            switch (a[0])
            {
                case "send":
                    // The optional fourth word is converted to the receiving method's parameter
                    // type; without it only parameterless methods qualify, as in "send Canvas/Shop
                    // Show", which reaches ShopUI.Show.
                    GameObject.Find(a[1]).SendMessage(a[2], a.Length > 3 ? a[3] : null);
                    break;
                case "tap":
                    // A missing object, or one with neither a Button nor a click handler, throws a
                    // NullReferenceException that the catch below prints.
                    var go = GameObject.Find(a[1]);
                    var button = go.GetComponent<Button>();
                    if (button != null)
                        button.onClick.Invoke();
                    else
                        go.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData());
                    break;
                case "key":
                    // The key counts as pressed for the one frame that Run steps, then is released
                    // at the end.
                    Input.anyKeyDown = true;
                    break;
                case "mouse":
                    // Invariant culture makes 12.5 parse the same on any locale; the position
                    // stays until the next mouse command.
                    Input.mousePosition = new Vector3(float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture));
                    break;
                case "type":
                    // Only active input fields are found, so the first active one is used and none
                    // makes [0] throw; the remaining words are rejoined with single spaces and
                    // handed straight to the enclosing DialogCloud.
                    var field = GameObject.Find(a[1]).transform.GetComponentsInChildren<InputField>()[0];
                    field.text = string.Join(" ", a.Skip(2));
                    field.GetComponentInParent<DialogCloud>().ChangeText(field.text);
                    break;
                case "wait":
                    // Runs frames without sleeping until game time passes the mark; "wait 1" from
                    // time 0 runs about 10 frames of 0.1, then Run steps once more.
                    for (float end = Engine.time + float.Parse(a[1], CultureInfo.InvariantCulture); Engine.time < end; )
                        Engine.Frame();
                    break;
                case "dump":
                    Dump(GameObject.Find(a.Length > 1 ? a[1] : "Canvas").transform, "");
                    break;
                default:
                    Console.WriteLine("Unknown command: " + a[0]);
                    return;
            }
        }
        catch (Exception e)
        {
            // SendMessage calls through reflection, which wraps the handler's exception; the inner
            // one carries the message worth printing.
            Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
        }
        Step();
        Input.anyKeyDown = false;
    }

    static void Dump(Transform t, string indent)
    {
        // Inactive objects and their whole subtrees are left out, such as the hidden shop and menu
        // panels.
        if (!t.gameObject.activeInHierarchy)
            return;
        var line = indent + t.name;
        // Position and scale print only when x or y differ from the defaults; a text is quoted and
        // an image shows its sprite's name in brackets, empty when it has none.
        if (t.localPosition.x != 0 || t.localPosition.y != 0)
            line += " at " + (Vector2)t.localPosition;
        if (t.localScale.x != 1 || t.localScale.y != 1)
            line += " scale " + (Vector2)t.localScale;
        var text = t.GetComponent<Text>();
        if (text != null)
            line += " \"" + text.text + "\"";
        var image = t.GetComponent<Image>();
        if (image != null)
            line += " [" + (image.sprite ? image.sprite.name : "") + "]";
        Console.WriteLine(line);
        foreach (Transform child in t)
            Dump(child, indent + "  ");
    }
}
