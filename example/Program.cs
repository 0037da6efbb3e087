/*
 * The start: does the Unity player's part and no more. Scene builds the scene (objects, wired
 * fields, prefabs, blank placeholder sprites and clips); Main runs frames, reads the player's
 * commands from standard input and prints the screen after each. GAME_DATA names the data folder.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    // The board's cell (0, 0) and its step, from GamePlayController and CellsManager.
    public static readonly Vector2 boardOrigin = new Vector2(-2.1f, 2.7f);
    public const float step = 0.47f;

    /// <summary>
    /// Kept so that Main's type command can write straight into the change-name field.
    /// </summary>
    public static InputField input;

    // Each piece's cells as board index offsets from its anchor, child 0 (isCanPutBlock's shapes).
    static readonly int[][] shapes = {
        new[] { 0 }, new[] { 0, 10 }, new[] { 0, 10, 1 }, new[] { 0, 1, 2 }, new[] { 0, 10, 1, 11 },
        new[] { 0, -9, 1, 2 }, new[] { 0, 10, 20, 30 }, new[] { 0, 10, 11, 12 }, new[] { 0, 1, 2, 3, 4 },
        new[] { 0, 1, 2, 12, 22 }, new[] { 0, 1, 2, 10, 11, 12, 20, 21, 22 },
    };

    /// <summary>
    /// Positions are local: each object sits at (x, y, z) relative to its parent, so a child's
    /// world z is its parent's z plus its own.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    // A blank placeholder; the screen draws one whose name is one character.
    static Sprite Art(string name)
    {
        return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);
    }

    static TextMesh Text(string name, Transform parent, float x, float y, string text = "")
    {
        var t = Make(name, parent, x, y, -0.05f).AddComponent<TextMesh>();
        t.text = text;
        return t;
    }

    static BoxCollider2D Collider(GameObject g, float width, float height)
    {
        var c = g.AddComponent<BoxCollider2D>();
        c.size = new Vector2(width, height);
        return c;
    }

    static GameObject Button(string name, int id, Transform parent, float x, float y)
    {
        // The name carries the id so that the screen's tap lines show it. Local z −0.1 puts a
        // button just in front of its parent, e.g. −1.1 on a panel at −1, and Hit takes the
        // smallest z.
        var g = Make("button " + id + " " + name, parent, x, y, -0.1f);
        g.AddComponent<SpriteRenderer>().sprite = Art("button");
        Collider(g, 0.6f, 0.5f);
        g.AddComponent<ButtonScript>()._idButton = id;
        return g;
    }

    // A hidden panel that takes the taps on what lies behind it.
    static GameObject Panel(string name, Transform parent, float z)
    {
        // The 4.8 by 8 collider covers the whole board, and the z passed in, −1 for most panels,
        // puts it in front of the board at 1 and the top-row buttons at −0.1.
        var g = Make(name, parent, 0, 0, z);
        g.SetActive(false);
        Collider(g, 4.8f, 8);
        Text("title", g.transform, 0, 3.2f, name.ToUpper());
        return g;
    }

    static GameObject Root(string name)
    {
        // Created inactive so that components can be added and their fields wired before Awake
        // runs when the object is activated.
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    static GameObject Prefab(string path)
    {
        var g = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        Resources.Register(path, g);
        return g;
    }

    static void Prefabs()
    {
        Resources.Register("Image/Blocks/0", Art("+"));
        for (int i = 1; i <= 6; i++) Resources.Register("Image/Blocks/" + i, Art(i.ToString()));
        for (int id = 0; id < shapes.Length; id++)
        {
            var block = Prefab("Prefabs/Blocks/Block" + id);
            float minX = 0, maxX = 0, minY = 0, maxY = 0;
            foreach (int d in shapes[id])
            {
                // Splits an offset into row and column, taking the row whose anchor is nearest: d
                // = 12 gives dy = floor(1.7) = 1, dx = 2; d = −9 gives dy = floor(−0.4) = −1, dx =
                // 1, one column right and one row up.
                int dy = (int)Math.Floor((d + 5) / 10.0), dx = d - 10 * dy;
                Make("cell", block.transform, dx * step, -dy * step).AddComponent<SpriteRenderer>();
                minX = Math.Min(minX, dx * step); maxX = Math.Max(maxX, dx * step);
                minY = Math.Min(minY, -dy * step); maxY = Math.Max(maxY, -dy * step);
            }
            // The collider is the cells' bounding box plus half a cell on each side: for shape 9,
            // {0, 1, 2, 12, 22}, x runs 0 to 0.94 and y 0 to −0.94, giving a 1.41 square with
            // offset (0.47, −0.47).
            Collider(block, maxX - minX + step, maxY - minY + step).offset = new Vector2((minX + maxX) / 2, (minY + maxY) / 2);
            block.AddComponent<BlockScript>();
        }
        var cell = Prefab("Prefabs/Cell");
        cell.AddComponent<SpriteRenderer>();
        cell.AddComponent<CellScript>();
        Prefab("Prefabs/skillAttack").AddComponent<ParticleSystem>();
        var item = Prefab("Prefabs/ItemRank").AddComponent<ItemRank>();
        item._mySTT = Text("rank", item.transform, -1.8f, 0);
        item._myName = Text("name", item.transform, -0.6f, 0);
        item._myScore = Text("score", item.transform, 1.6f, 0);
    }

    /// <summary>
    /// Prefabs and block images are registered before the scene objects are made, and the roots are
    /// activated only at the end, after all fields are wired.
    /// </summary>
    public static void Build()
    {
        Prefabs();
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.transform.localPosition = new Vector3(0, 0, -10);

        var sound = Root("Sound");
        // The clip order matters: index 4 is the music, which SoundController loops.
        sound.AddComponent<SoundController>()._clips = new[] { "pick", "drop", "clear", "game over", "music" }
            .Select(n => AudioClip.Create(n, 1, 1, 44100, false)).ToArray();
        var ads = Root("Ads");
        ads.AddComponent<AdModController>();
        ads.AddComponent<AdBuddizController>();
        var fps = Root("FPS");
        fps.AddComponent<FPSDisplayScript>().textStyle = new GUIStyle();

        var game = Root("Game").transform;
        var back = Make("board", game, 0, 0, 1).transform;
        // Board index i lies at column i % 10 and row i / 10: i = 23 is at (−2.1 + 3·0.47, 2.7 −
        // 2·0.47) = (−0.69, 1.76). At z 1 a dot loses its grid square to anything at a smaller z.
        for (int i = 0; i < 100; i++) Make(".", back, boardOrigin.x + i % 10 * step, boardOrigin.y - i / 10 * step).AddComponent<SpriteRenderer>().sprite = Art(".");
        Make("cells", game).AddComponent<CellsManager>();
        var over = Panel("game over", game, -1);
        var setting = Panel("settings", game, -1);
        // Game over and settings get the same script and the same three buttons, ids 6, 7 and 9;
        // only their names differ.
        foreach (var panel in new[] { over, setting })
        {
            var script = panel.AddComponent<GameOverScript>();
            script._txtScore = Text("score", panel.transform, 0, 1.5f);
            script._txtBest = Text("best", panel.transform, 0, 0.8f);
            Button("replay", 6, panel.transform, -1.2f, -1);
            Button("rate", 7, panel.transform, 0, -1);
            Button("share", 9, panel.transform, 1.2f, -1);
        }

        var rank = Panel("leaderboard", game, -1);
        var board = rank.AddComponent<LeaderBoardController>();
        board._loadingText = Text("status", rank.transform, 0, 0);
        board._myRank = Text("my rank", rank.transform, -1.8f, -2.4f);
        board._myName = Text("my name", rank.transform, -0.6f, -2.4f);
        board._myScore = Text("my score", rank.transform, 1, -2.4f);
        board._btnEdit = Button("edit name", 11, rank.transform, 1.9f, -2.4f);
        Button("close", 10, rank.transform, 1.9f, 3.4f);
        // Nested at local z −1 inside the leaderboard, the change-name panel sits at −2, in front
        // of the leaderboard's own collider.
        board._changeName = Panel("change name", rank.transform, -1);
        input = board._changeName.transform.gameObject.AddComponent<InputField>();
        board._myInput = input;
        Button("confirm", 12, board._changeName.transform, 0, -1);

        // At z −5 the loading panel lies in front of every other panel, so while it shows it takes
        // all taps on the board area.
        var loading = Panel("loading", game, -5);
        var animation = Make("animation", loading.transform);
        var loadingScript = animation.AddComponent<Loading>();
        loadingScript._mySetting = setting;
        loadingScript._myOver = over;
        animation.AddComponent<Animator>().events = new[] {
            new AnimationEvent { time = 0.1f, functionName = "ShowAds" }, new AnimationEvent { time = 1, functionName = "EndAnimate" } };

        var play = game.gameObject.AddComponent<GamePlayController>();
        play._myMain = game;
        play._myBlockParent = Make("pieces", game).transform;
        play.MagicBlock = Make("preview", game).transform;
        play.MagicBlock.gameObject.SetActive(false);
        play._overPanel = over;
        play._settingPanel = setting;
        play._rankPanel = rank;
        play._changeNamePanel = board._changeName;
        play._loading = loading;
        play._BGColor = camera;
        play._txtScore = Text("score", game, -0.4f, 3.6f);
        play._txtBest = Text("best", game, 0.9f, 3.6f);
        Button("settings", 0, game, -2, 3.6f);
        play._BtnMode0 = Button("night", 1, game, -1.4f, 3.6f);
        play._BtnMode1 = Button("day", 1, game, -1.4f, 3.6f);
        Button("leaderboard", 8, game, 2, 3.6f);

        var guide = Make("guide", game).AddComponent<GuideController>();
        guide._marker = Make("marker", guide.transform).transform;
        // GuideController moves the marker to x −1.6, 0 or 1.6 at y −1.9; the middle spot lands on
        // grid column round(2.1 / 0.47) = 4, row round(4.6 / 0.47) = 10.
        guide._marker.gameObject.AddComponent<SpriteRenderer>().sprite = Art("v");

        var first = Root("start-up").AddComponent<FirstAdsScript>();
        first._mainCamera = camera;
        first.gamePlay = game.gameObject;
        first.mynumber = Text("countdown", first.transform, 0, 3.5f);
        first.myAds = Make("own ad", first.transform);
        first.myAds.SetActive(false);
        var banner = Make("banner", first.myAds.transform, 0, 0, -0.1f);
        banner.AddComponent<SpriteRenderer>();
        Collider(banner, 4, 5);
        banner.AddComponent<LoadMyAds>();
        first.controlelr = Make("close ad", first.myAds.transform, 2, 3.4f, -0.2f);
        Collider(first.controlelr, 0.5f, 0.5f);
        first.controlelr.AddComponent<LoadMyAds>().idElement = 1;
        first.adsTaldarix = Make("second ad", first.transform);
        first.adsTaldarix.SetActive(false);
        Text("text", first.adsTaldarix.transform, 0, 0, "AD");

        // Activating runs Awake in this order, sound first; the Game root is not among these, so
        // its scripts get no Awake here.
        foreach (var root in new[] { sound, ads, fps, first.gameObject }) root.SetActive(true);
    }

    public static string Screen()
    {
        // Passing the board's origin and step makes the grid column and row equal a board index's
        // i % 10 and i / 10.
        return Player.Render(boardOrigin, step);
    }
}

public static class Program
{
    static void Frames(int count)
    {
        // Stops early once the application quits, so no frame runs after quitting.
        for (int i = 0; i < count && !Player.isQuitting; i++) Player.Frame();
    }

    public static void Main()
    {
        Scene.Build();
        // Ten frames let every script's Start and first Updates run before the first screen is
        // printed.
        Frames(10);
        Console.WriteLine(Scene.Screen());
        string line;
        while (!Player.isQuitting && (line = Console.ReadLine()) != null)
        {
            // Words are split on single spaces, so 'tap  100 200' gives the numbers 0, 100, 200
            // and taps at (0, 100). An empty line falls through to the help text.
            var words = line.Trim().Split(' ');
            var n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0).ToArray();
            switch (words[0])
            {
                case "wait":
                    // Thirty frames per second of wait, truncated: 'wait 0.5' runs 15 frames and
                    // 'wait 0.02' none.
                    Frames((int)(n[0] * 30));
                    break;
                case "tap":
                    // Held for one frame and released the next: the first frame sends OnMouseDown,
                    // the second OnMouseUp, to the object hit, if any.
                    Player.Pointer(n[0], n[1], true);
                    Frames(1);
                    Player.Pointer(n[0], n[1], false);
                    Frames(1);
                    break;
                case "drag":
                    // Eleven held frames, each a tenth further along: 'drag 100 200 300 200'
                    // visits x 100, 120, … 300. The first frame sends OnMouseDown, the rest
                    // OnMouseDrag, and the release OnMouseUp.
                    for (int i = 0; i <= 10; i++)
                    {
                        Player.Pointer(n[0] + (n[2] - n[0]) * i / 10, n[1] + (n[3] - n[1]) * i / 10, true);
                        Frames(1);
                    }
                    Player.Pointer(n[2], n[3], false);
                    Frames(1);
                    break;
                case "key":
                    // The key name matches a KeyCode case-insensitively; an unknown name sets no
                    // key, but the frame still runs.
                    if (Enum.TryParse<KeyCode>(words[1], true, out var key)) Player.Key(key);
                    Frames(1);
                    break;
                case "type":
                    // Everything after 'type ' is taken, spaces included; nothing is written while
                    // the change-name panel is hidden.
                    if (Scene.input.isActiveAndEnabled) Scene.input.text = line.Length > 5 ? line.Substring(5) : "";
                    Frames(1);
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine("commands: wait S, tap X Y, drag X1 Y1 X2 Y2, key NAME, type TEXT, quit");
                    continue;
            }
            Console.WriteLine(Scene.Screen());
        }
        if (Player.isQuitting) Console.WriteLine("application quit");
    }
}
