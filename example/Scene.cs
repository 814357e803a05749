/*
 * Builds in code a scene that the scripts can run in, then drives it from text commands. The
 * objects dictionary is the registry: Script, Ui and Joystick fill it, and Wire, Run and Build's
 * own lookups read it, so the UI must exist before anything is wired. Run turns one line into a
 * reflective method call, a pointer event, text in the name field, a key press or a number of
 * frames. Screen then prints the canvas's active panels, what is active under each of them, and
 * the live player. Build has to come first, because Run and Screen read what it creates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The example host's scene: builds in code what Unity would load (the scripts, their prefabs and the
/// UI, art as blank placeholders), runs its frames and takes a player's input, one command a line.
/// </summary>
public class Scene
{
    /// <summary>The scripts by class name, and the UI objects by the field names that use them.</summary>
    public readonly Dictionary<string, object> objects = new Dictionary<string, object>();
    /// <summary>
    /// Every object that Ui made, in the order it was made; Screen walks this list, so the printout
    /// follows the order of BuildUI.
    /// </summary>
    readonly List<GameObject> uiObjects = new List<GameObject>();
    /// <summary>
    /// The root of the UI, which is not in uiObjects itself; Screen treats each of its direct
    /// children as a panel.
    /// </summary>
    readonly GameObject canvas = new GameObject("Canvas");
    /// <summary>
    /// Describe prints "lit" for an Image whose color equals this one, so the progress pips' active
    /// color must stay this same value.
    /// </summary>
    readonly Color pipColor = new Color(1, 0.8f, 0);

    public static Scene Build()
    {
        Engine.Reset();
        Scene scene = new Scene();
        // The UI comes first: Wire and the leaderboard and pip lookups below index objects by name
        // and would throw KeyNotFoundException without it.
        scene.BuildUI();
        // The rival prefab, which becomes GameManager.aiPrefab below.
        GameObject snake = Prefab("snake");
        snake.AddComponent<EnemyDebugger>();
        // The name label prefab; its Text becomes nameTxtPrefab.
        GameObject label = new GameObject("nameLabel");
        label.AddComponent<Text>();

        // Added in the order that their Awake and Start need one another's instances.
        poolManager pool = scene.Script<poolManager>();
        pool.eatablePrefab = Prefab("food");
        pool.ejectedMassPrefab = Prefab("ejectedMass");
        scene.Script<CollisionSystem>();
        BoosterManager boosters = scene.Script<BoosterManager>();
        boosters.grow2XPrefab = Prefab("grow2xBooster");
        boosters.ghostPrefab = Prefab("ghostBooster");
        boosters.magnetPrefab = Prefab("magnetBooster");
        SkinManager skins = scene.Script<SkinManager>();
        skins.useSkinManager = true;
        // Twenty skins named by level: i = 1 gives "veteran5 head" and i = 20 gives "veteran100
        // body", one for each fifth level up to 100.
        skins.skinsVeteran = Enumerable.Range(1, 20).Select(i => new Skin { Kafa = Blank("veteran" + i * 5 + " head"), Govde = Blank("veteran" + i * 5 + " body") }).ToList();
        scene.Script<XpManager>();
        scene.Script<adController>();
        nameScript names = scene.Script<nameScript>();
        scene.Wire(names);
        LeaderboardManager leaderboard = scene.Script<LeaderboardManager>();
        // leaderboard1 to leaderboard10 in order, so texts[0] holds the first rank.
        leaderboard.texts = Enumerable.Range(1, 10).Select(i => (Text)scene.objects["leaderboard" + i]).ToList();
        GUiManager gui = scene.Script<GUiManager>();
        scene.Wire(gui);
        // The five pips newSkinProgresImage1 to newSkinProgresImage5, in order.
        gui.newSkinProgresImages = Enumerable.Range(1, 5).Select(i => (Image)scene.objects["newSkinProgresImage" + i]).ToList();
        gui.newSkinProgresActiveColor = scene.pipColor;
        gui.newSkinProgresPassiveColor = new Color(0.3f, 0.3f, 0.3f);
        gui.eatAudio = new GameObject("eatAudio").AddComponent<AudioSource>();

        // Its fields are set after the component is added but before the Engine.Frame at the end
        // of Build.
        GameManager game = scene.Script<GameManager>();
        game.myCamera = new GameObject("Main Camera").AddComponent<Camera>();
        // At z = -10 the camera faces the plane z = 0, where the map lies.
        game.myCamera.transform.position = new Vector3(0, 0, -10);
        game.nameCanvas = new GameObject("nameCanvas").transform;
        game.nameTxtPrefab = label;
        game.aiPrefab = snake;
        game.names = names;
        game.leaderboard = leaderboard;
        game.guiManager = gui;

        scene.Wire(scene.Script<CheckInternet>());
        MyADS ads = scene.Script<MyADS>();
        string icon = Path.Combine(AppContext.BaseDirectory, "images", "icon.png");
        // Four icons share one file and the fifth entry is the banner. The entries pair by index
        // with the sprite array below, so the two arrays must keep the same order and length.
        ads.wwwIcon = new[] { icon, icon, icon, icon, Path.Combine(AppContext.BaseDirectory, "images", "banner.png") };
        ads.sprite = new[] { "adIcon1", "adIcon2", "adIcon3", "adIcon4", "adBanner" }.Select(n => (Image)scene.objects[n]).ToArray();

        // Both joysticks sit under InGameMenuPanel, so Pointer refuses touches while that panel is
        // hidden.
        FireJoystick fire = scene.Joystick<FireJoystick>("fire", new Vector3(1700, 200));
        fire.buttonBack = (RectTransform)fire.transform;
        // The knob is a UI child of the fire joystick's own object.
        fire.buttonKnob = (RectTransform)scene.Ui<Component>("fireKnob", fire.gameObject).transform;
        fire.movementRange = 100;
        fire.isJusrPress = true;
        MoveJoystick move = scene.Joystick<MoveJoystick>("move", new Vector3(200, 200));
        move.buttonBack = (RectTransform)move.transform;
        // One frame runs before returning, so the first Screen shows the state after that frame.
        Engine.Frame();
        return scene;
    }

    /// <summary>
    /// Panels go directly under the canvas and their contents under them. Each name must match the
    /// public field that uses it, because Wire matches by name.
    /// </summary>
    void BuildUI()
    {
        Ui<Component>("loadingPanel", canvas);
        GameObject menu = Ui<Component>("mainMenuPanel", canvas);
        Ui<InputField>("nameField", menu);
        Ui<Text>("higheScoreEndGameTxt", menu);
        Ui<Text>("yourScore", menu);
        Ui<Component>("videoButton", menu);
        Ui<Component>("growBuyBtn", menu);
        Ui<Component>("ghostBuyBtn", menu);
        GameObject skin = Ui<Component>("skinButton", menu);
        Ui<Image>("kafaUI", skin);
        Ui<Image>("govdeUI", skin);
        Ui<Image>("kuyrukUI", skin);
        GameObject xpBar = Ui<Component>("xpBar", menu);
        xpBar.transform.position = new Vector3(960, 900);
        Ui<Text>("currentXpLevelText", xpBar);
        Ui<Text>("nextXpLevelText", xpBar);
        Ui<Text>("currentInterXpText", xpBar);
        Ui<Image>("currentInterXpProgresImage", xpBar);
        GameObject moreGames = Ui<Component>("moregames1", menu);
        foreach (string name in new[] { "adIcon1", "adIcon2", "adIcon3", "adIcon4", "adBanner" })
            Ui<Image>(name, moreGames);
        // The inner call makes coinInterface first, and coinCountTxt goes under it.
        Ui<Text>("coinCountTxt", Ui<Component>("coinInterface", canvas));

        GameObject inGame = Ui<Component>("InGameMenuPanel", canvas);
        Ui<Text>("scoreInGameTxt", inGame);
        Ui<Text>("maxScoreInGameTxt", inGame);
        GameObject board = Ui<Component>("leaderboard", inGame);
        for (int i = 1; i <= 10; i++)
            Ui<Text>("leaderboard" + i, board);
        foreach (string booster in new[] { "ghostBoosterTime", "growBoosterTime", "magnetBoosterTime" })
            Ui<Image>(booster + "Image", Ui<Component>(booster, inGame));

        Ui<ParticleSystem>("coinParticleEarndVideo", Ui<Component>("earndCoinPopUp", canvas));
        // Hidden at the start, so Screen skips it and everything under it.
        Ui<Component>("coinBuyPanel", canvas).SetActive(false);
        Ui<Component>("noCoin", canvas).SetActive(false);
        GameObject statistics = Ui<Component>("statisticsPopUp", canvas);
        Ui<Text>("eatenMass", statistics);
        Ui<Text>("eatenEnemy", statistics);
        Ui<Text>("survivalTime", statistics);
        GameObject doubleXp = Ui<Component>("doubleXpPopup", canvas);
        Ui<Text>("earnedXPTxtOnDoublePopup", doubleXp);
        Ui<Text>("yesDoubleXpTxt", doubleXp);
        Ui<Text>("noDoubleXpTxt", doubleXp);
        GameObject earnedXpAnim = Ui<Component>("earnedXpAnimGo", canvas);
        // Its child is still made and registered while the object is hidden.
        earnedXpAnim.SetActive(false);
        Ui<Text>("earnedXpAnimText", earnedXpAnim);

        GameObject levelUp = Ui<Component>("popUpxpLevelReached", canvas);
        levelUp.SetActive(false);
        Ui<Component>("xpLevelStarImage", levelUp);
        Ui<Image>("earnedSkinImage", levelUp);
        Ui<Image>("newxtXpSkinImage", levelUp);
        Ui<Text>("reachedXpLevelText", levelUp);
        Ui<Text>("rewordForNewXpLevelText", levelUp);
        GameObject nextSkin = Ui<Component>("nextSkinGos", levelUp);
        Ui<Text>("nextXPSkinText", nextSkin);
        for (int i = 1; i <= 5; i++)
            Ui<Image>("newSkinProgresImage" + i, nextSkin);
        Ui<Component>("closeBtnLevelReached", levelUp);
        Ui<ParticleSystem>("coinParticleNewXpLevel", levelUp);
    }

    /// <summary>
    /// A bare GameObject with a SpriteRenderer stands in for each prefab.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.AddComponent<SpriteRenderer>();
        return prefab;
    }

    /// <summary>
    /// A 64 by 64 texture with its pivot at the corner; the name is what Describe prints.
    /// </summary>
    static Sprite Blank(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// One object per script, named and keyed by its class name; a second Script of the same type
    /// would replace the entry.
    /// </summary>
    T Script<T>() where T : Component, new()
    {
        T script = new GameObject(typeof(T).Name).AddComponent<T>();
        objects[typeof(T).Name] = script;
        return script;
    }

    /// <summary>A UI object under parent, with a T component unless T is Component.</summary>
    GameObject Ui<T>(string name, GameObject parent) where T : Component, new()
    {
        GameObject ui = new GameObject(name);
        ui.transform.SetParent(parent.transform);
        // For example, Ui<Text>("yourScore", menu) stores the Text component, while
        // Ui<Component>("videoButton", menu) stores the GameObject itself.
        objects[name] = typeof(T) == typeof(Component) ? ui : (object)ui.AddComponent<T>();
        uiObjects.Add(ui);
        return ui;
    }

    T Joystick<T>(string name, Vector3 position) where T : Component, new()
    {
        // InGameMenuPanel must already be registered, so this only works after BuildUI.
        GameObject joystick = Ui<Component>(name, (GameObject)objects["InGameMenuPanel"]);
        joystick.transform.position = position;
        T script = joystick.AddComponent<T>();
        // This replaces the GameObject that Ui stored with the script, so the (Component) cast in
        // Run works for "fire" and "move".
        objects[name] = script;
        return script;
    }

    /// <summary>Sets each public field of the script that names a scene object, as Unity's serializer would.</summary>
    void Wire(object script)
    {
        // Type.GetFields() returns public static fields as well as public instance fields, so a
        // static field that matches a name gets set too.
        foreach (FieldInfo field in script.GetType().GetFields())
        {
            object value;
            if (!objects.TryGetValue(field.Name, out value))
                continue;
            // A field of type GameObject that names a registered component gets that component's
            // GameObject.
            if (field.FieldType == typeof(GameObject) && value is Component)
                value = ((Component)value).gameObject;
            // A value of the wrong type leaves the field as it is, without any message.
            if (field.FieldType.IsInstanceOfType(value))
                field.SetValue(script, value);
        }
    }

    /// <summary>
    /// Runs one command: tap OBJECT METHOD [ARG], press|drag|release fire|move X Y, type TEXT, key KEY
    /// or wait SECONDS.
    /// </summary>
    public void Run(string command)
    {
        // The command is split on single spaces, so two spaces in a row make an empty word.
        string[] words = command.Trim().Split(' ');
        switch (words[0])
        {
            case "tap":
                // Words after the third are joined back into one argument. An unknown object name
                // throws KeyNotFoundException, and nothing here catches it.
                Tap(objects[words[1]], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                break;
            case "press":
            case "drag":
            case "release":
                // The coordinates use invariant culture, so the decimal point is a dot in any
                // locale.
                Pointer(words[0], (Component)objects[words[1]], new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture)));
                break;
            // Drops "type" and trims, keeping inner spaces: "type  Blue Snake" sets the field to
            // "Blue Snake".
            case "type":
                ((InputField)objects["nameField"]).text = command.Trim().Substring(4).Trim();
                break;
            case "key":
                // Enum.Parse is case-sensitive here, as in "key Space"; one frame follows the key
                // press.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Engine.Frame();
                break;
            case "wait":
                // Counts 60 frames per second, so "wait 1.5" runs 90 frames; 0 or a negative
                // number runs none.
                for (int frames = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 60); frames > 0; frames--)
                    Engine.Frame();
                break;
            default:
                Console.WriteLine("unknown command: " + command);
                break;
        }
    }

    /// <summary>Calls a public method by name with at most one argument, as a Unity Button does.</summary>
    static void Tap(object target, string methodName, string argument)
    {
        // The first method with that name and the right number of parameters wins; if none
        // matches, First throws InvalidOperationException.
        MethodInfo method = target.GetType().GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
        // The argument text is converted to the parameter's type, so "tap XpManager AddEarnedXP
        // true" passes the bool true.
        object[] arguments = argument == null ? null : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        // Exceptions from the method arrive wrapped in TargetInvocationException.
        method.Invoke(target, arguments);
    }

    /// <summary>A touch reaches the joystick's pointer handlers only while it is on screen.</summary>
    static void Pointer(string action, Component joystick, Vector2 position)
    {
        // This is false when the joystick or any of its ancestors, such as InGameMenuPanel, is
        // inactive.
        if (!joystick.gameObject.activeInHierarchy)
        {
            Console.WriteLine(joystick.gameObject.name + " is not on screen");
            return;
        }
        // Only the position is filled in.
        PointerEventData data = new PointerEventData { position = position };
        // An action whose handler the joystick lacks does nothing; MoveJoystick has no
        // IPointerUpHandler, so "release move" is ignored.
        if (action == "press" && joystick is IPointerDownHandler down)
            down.OnPointerDown(data);
        if (action == "drag" && joystick is IDragHandler drag)
            drag.OnDrag(data);
        if (action == "release" && joystick is IPointerUpHandler up)
            up.OnPointerUp(data);
    }

    /// <summary>What a player sees: the active panels and pop-ups with what they hold, and the snake.</summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder();
        // The header gives the time to two decimals and the game state.
        screen.AppendLine("--- " + Engine.time.ToString("0.00", CultureInfo.InvariantCulture) + " s, " + GameManager.instance.gameState);
        // The panels are the active direct children of the canvas, in the order they were made.
        foreach (GameObject panel in uiObjects.Where(ui => ui.transform.parent == canvas.transform && ui.activeInHierarchy))
        {
            // Lists each active object at any depth under the panel, in uiObjects order, so a
            // holder comes before its children.
            IEnumerable<string> shown = uiObjects.Where(ui => ui != panel && ui.activeInHierarchy && IsUnder(ui, panel)).Select(Describe);
            screen.AppendLine(panel.name + ": " + string.Join(" | ", shown));
        }
        Player player = GameManager.instance.myPlayer;
        // Printed only while a live player exists; the length does not count the head.
        if (player != null && !player.isDead)
            screen.AppendLine("player " + player.name + ": score " + player.score + ", best " + player.maxScore + ", length " + (player.bodyParts.Count - 1) + ", at " + (Vector2)player.Position);
        return screen.ToString();
    }

    /// <summary>
    /// Walks up from the parent, so this is true at any depth and false for the panel itself.
    /// </summary>
    static bool IsUnder(GameObject ui, GameObject panel)
    {
        for (Transform parent = ui.transform.parent; parent != null; parent = parent.parent)
        {
            if (parent.gameObject == panel)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only the first match counts, in the order Text, InputField, ParticleSystem, Image; objects
    /// with none of these print just their name.
    /// </summary>
    string Describe(GameObject ui)
    {
        Text text = ui.GetComponent<Text>();
        InputField field = ui.GetComponent<InputField>();
        Image image = ui.GetComponent<Image>();
        ParticleSystem particles = ui.GetComponent<ParticleSystem>();
        if (text != null)
            return ui.name + " \"" + text.text + "\"";
        if (field != null)
            return ui.name + " [" + field.text + "]";
        if (particles != null)
            return ui.name + (particles.isPlaying ? " playing" : "");
        if (image == null)
            return ui.name;
        // A Blank sprite prints its name, as in [veteran5 head]; an unnamed sprite prints its
        // texture size instead.
        string sprite = image.sprite == null ? "" : " [" + (image.sprite.name ?? image.sprite.texture.width + "x" + image.sprite.texture.height) + "]";
        // The percentage is truncated: a fill of 0.375 prints " 37%", and a full image prints
        // nothing.
        string fill = image.fillAmount < 1 ? " " + (int)(image.fillAmount * 100) + "%" : "";
        return ui.name + sprite + fill + (image.color.Equals(pipColor) ? " lit" : "");
    }
}
