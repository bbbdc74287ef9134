// The start: does the engine's part for the game's scripts. It builds the three scenes in code, as
// Unity would load them, and runs frames, taps and touches from the lines typed on standard input.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One simulated frame lasts a sixtieth of a second. Every Time.Step here advances game time by
    /// this amount, so "wait 1" runs Math.Round(1 / Frame) = 60 frames.
    /// </summary>
    const float Frame = 1f / 60;
    /// <summary>
    /// Holds every object Make creates, keyed by name; a later Make with the same name replaces the
    /// entry. Show falls back to it, so inactive objects, which GameObject.Find skips, can still be
    /// printed.
    /// </summary>
    static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

    public static void Main(string[] args)
    {
        // Setup has to come before Load, because Load can only build scenes that Setup registered.
        // An unregistered name only clears the old scene and builds nothing.
        Setup(args.Contains("--log"));
        // The first argument that does not start with "--" names the scene to open; with no such
        // argument the selection scene opens.
        Load(args.FirstOrDefault(a => !a.StartsWith("--")) ?? "NORDEMEXScene2");
        string line;
        // Reads until standard input ends. Only wait, drag and object messages advance frames;
        // show and ignored lines leave game time as it is.
        while ((line = System.Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>
    /// Once: what lives across scenes, the Resources assets and the scenes.
    /// </summary>
    public static void Setup(bool log)
    {
        // GameManager's Awake sets Instance, and AddComponent runs Awake at once because Setup
        // runs outside a scene build. A second call therefore returns here and makes no duplicate
        // managers, unless that manager has been destroyed.
        if (GameManager.Instance)
        {
            return;
        }
        new GameObject("GameManager").AddComponent<GameManager>().islog = log;
        var sound = new GameObject("SoundManager");
        // Source is assigned after AddComponent, so SoundManager's Awake has already run. PlaySfx
        // and PlaySfxClip only read Source later, when a sound plays.
        sound.AddComponent<SoundManager>().Source = sound.AddComponent<AudioSource>();
        new GameObject("AdsHandler").AddComponent<AdsHandler>();
        var dialog = new GameObject("GoldDailouge");
        // AddAsset comes before AddComponent. It takes the dialog out of the live object list, so
        // the CoinDailouge added next gets no Awake or OnEnable, and frames never update it.
        // Resources.Load("GoldDailouge") returns this object.
        Resources.AddAsset(dialog, "GoldDailouge");
        dialog.AddComponent<CoinDailouge>().Box = dialog;
        // Registered under "Coin2" so that SoundManager.PlaySfx("Coin2", volume) can load it by
        // name.
        Resources.AddAsset(new AudioClip { name = "Coin2" }, "Coin2");
        SceneManager.Register("NORDEMEXScene2", Selection);
        SceneManager.Register("NORDEMEXScene5Press", Press);
        SceneManager.Register("NORDEMEXScene6Squish", Squish);
    }

    /// <summary>
    /// Loads a scene and runs its first frame.
    /// </summary>
    public static void Load(string scene)
    {
        // Destroys root objects not marked DontDestroyOnLoad, so the managers from Setup survive.
        // It then runs the scene's builder and wakes the new behaviours; the frame that follows
        // runs their Start and first Update.
        SceneManager.LoadScene(scene);
        Time.Step(Frame);
    }

    /// <summary>
    /// One typed line: OBJECT MESSAGE [number], wait SECONDS, drag X0 Y0 X1 Y1 or show OBJECT.
    /// </summary>
    public static void Run(string line)
    {
        var w = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        // Parses word i in the invariant culture, so "0.5" reads the same in every locale. A
        // malformed number throws, and Main does not catch it.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        // Lines with fewer than two words, empty ones included, are skipped, so a bare object name
        // does nothing.
        if (w.Length < 2)
        {
            return;
        }
        if (w[0] == "wait")
        {
            // Rounds to whole frames: "wait 0.1" gives 6 frames and "wait 0.01" gives round(0.6) =
            // 1. A zero or negative time runs none.
            for (int i = (int)System.Math.Round(F(1) / Frame); i > 0; i--)
            {
                Time.Step(Frame);
            }
        }
        else if (w[0] == "drag")
        {
            Drag(new Vector2(F(1), F(2)), new Vector2(F(3), F(4)));
        }
        else if (w[0] == "show")
        {
            Show(w[1]);
        }
        else if (GameObject.Find(w[0]) is GameObject target)
        {
            // Calls method w[1] on every behaviour of the first active object with that name, e.g.
            // "Press HydrolicPress". A third word is parsed as an int and reaches only methods
            // that take a parameter. One frame then runs so that Update and coroutines react.
            target.SendMessage(w[1], w.Length > 2 ? int.Parse(w[2]) : null);
            Time.Step(Frame);
        }
        else
        {
            System.Console.WriteLine("no active object " + w[0]);
        }
    }

    /// <summary>
    /// A first finger holds still on the ball while a second one touches, moves and lifts.
    /// </summary>
    static void Drag(Vector2 from, Vector2 to)
    {
        var ball = GameObject.Find("Ball1");
        // The holding finger sits on Ball1, or at the origin when no Ball1 is active. It is always
        // touches[0]; the dragging finger is touches[1].
        var hold = new Touch { position = ball ? ball.transform.position : Vector3.zero, phase = TouchPhase.Stationary };
        float dx = to.x - from.x, dy = to.y - from.y;
        // Splits the drag into moves of at most 0.2 units: a 0.5-unit drag gives ceil(2.5) = 3
        // moves of about 0.167. A zero-length drag gives no moves, only Began and Ended.
        int steps = (int)System.Math.Ceiling(System.MathF.Sqrt(dx * dx + dy * dy) / 0.2f);
        Finger(hold, from, TouchPhase.Began);
        for (int i = 1; i <= steps; i++)
        {
            // At i = steps the point equals to, so the last Moved frame and the Ended frame share
            // a position.
            Finger(hold, new Vector2(from.x + dx * i / steps, from.y + dy * i / steps), TouchPhase.Moved);
        }
        Finger(hold, to, TouchPhase.Ended);
        // Clears the fingers after the Ended frame has already run, so later frames see no
        // touches.
        Input.touches = new Touch[0];
    }

    static void Finger(Touch hold, Vector2 position, TouchPhase phase)
    {
        // Each call sets both fingers for exactly one frame. The hold touch keeps its Stationary
        // phase in every frame.
        Input.touches = new[] { hold, new Touch { position = position, phase = phase } };
        Time.Step(Frame);
    }

    static void Show(string name)
    {
        // Tries active objects first, then the built map. The "&& b" check uses Object's bool
        // conversion, so a destroyed entry counts as missing.
        var g = GameObject.Find(name) ?? (built.TryGetValue(name, out var b) && b ? b : null);
        if (!g)
        {
            System.Console.WriteLine("no object " + name);
            return;
        }
        // Prints localPosition, which is relative to the parent; Item's price and buy objects show
        // (0,-1) and (0,-2).
        var line = $"{name} active={g.activeInHierarchy} pos={g.transform.localPosition} scale={g.transform.localScale}";
        if (g.GetComponent<SpriteRenderer>() is SpriteRenderer r)
        {
            line += $" sprite={r.sprite?.name} alpha={r.color.a.ToString("0.00", CultureInfo.InvariantCulture)}";
        }
        if (g.GetComponent<Image>() is Image image)
        {
            line += $" sprite={image.sprite?.name}";
        }
        // If an object has both a TextMesh and a UI Text, only the TextMesh text is printed.
        line += g.GetComponent<TextMesh>() is TextMesh mesh ? " text=" + mesh.text : g.GetComponent<Text>() is Text text ? " text=" + text.text : "";
        System.Console.WriteLine(line);
    }

    static GameObject Make(string name, float x, float y, Transform parent = null)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y);
        built[name] = g;
        return g;
    }

    /// <summary>
    /// Blank placeholders named after their use, numbered from first.
    /// </summary>
    static T[] Assets<T>(string name, int first, int count) where T : Object, new()
    {
        // Assets<Sprite>("Ball", 1, 3) gives sprites named Ball1, Ball2 and Ball3.
        return Enumerable.Range(first, count).Select(i => new T { name = name + i }).ToArray();
    }

    static T Button<T>(GameObject g, GameObject receiver, string method) where T : MonoBehaviour, new()
    {
        var button = g.AddComponent<T>();
        // Looks up public instance fields by name, so this works only for types that declare
        // public fields named Receiver and MethodName.
        typeof(T).GetField("Receiver").SetValue(button, receiver);
        typeof(T).GetField("MethodName").SetValue(button, method);
        return button;
    }

    /// <summary>
    /// The selection scene with the coin counter and two shop items.
    /// </summary>
    public static void Selection()
    {
        var coins = Make("CoinText", 0, 4);
        coins.AddComponent<TextMesh>();
        coins.AddComponent<CoinDisplay>();
        Make("CoinDrop", 0, 4).AddComponent<ParticleSystem>();
        // Item returns the price object. Item1's price gets a TextMesh and Item2's a UI Text.
        Item("Item1", 100, -3).AddComponent<TextMesh>();
        Item("Item2", 500, 3).AddComponent<Text>();
    }

    static GameObject Item(string name, int price, float x)
    {
        var buyer = Make(name, x, 0).AddComponent<CoinBuyer>();
        buyer.itemName = name;
        buyer.BuyingAmount = price;
        var priceObject = Make(name + "Price", 0, -1, buyer.transform);
        var fields = BindingFlags.Instance | BindingFlags.NonPublic;
        // Private fields are set by reflection while the scene is still being built. CoinBuyer's
        // Awake, OnEnable and Start therefore run only after these references are in place.
        typeof(CoinBuyer).GetField("TextObject", fields).SetValue(buyer, priceObject);
        typeof(CoinBuyer).GetField("CoinBuyingUI", fields).SetValue(buyer, Make(name + "Buy", 0, -2, buyer.transform));
        return priceObject;
    }

    /// <summary>
    /// What both rounds have: the bar and its button, Back, Replay, the counter and a coin prefab
    /// flying to it.
    /// </summary>
    static void Round(GameObject controller, out GameObject panelBtn, out GameObject coin)
    {
        panelBtn = Make("PanelBtn", -7, 4);
        panelBtn.AddComponent<Image>();
        var bar = Make("Bar", -9, 0);
        // Puts two tween components on one bar, id Bar1 ending at x = -9 and Bar2 at x = -7.
        // DOPlayById plays only the one whose id matches.
        foreach (var (id, x) in new[] { ("Bar1", -9f), ("Bar2", -7f) })
        {
            var move = bar.AddComponent<DOTweenAnimation>();
            move.id = id;
            move.endValue = new Vector3(x, 0);
            move.duration = 0.5f;
        }
        // Back and Replay send their method names to the scene's controller object.
        Button<AnimationComplete>(Make("Back", -3, -7), controller, "BackToSelection");
        Button<AnimationComplete>(Make("Replay", 3, -7), controller, "ReplayTheGame");
        var coinSet = Make("CoinSet", 0, -1);
        var counter = Make("CoinText", 5, 4.5f);
        counter.AddComponent<TextMesh>();
        counter.AddComponent<CoinDisplay>();
        coin = new GameObject("Coin");
        // Removed from the live list before its components are added, so the prefab itself never
        // wakes or updates. Only copies made by Instantiate do.
        Resources.AddAsset(coin);
        coin.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Coin" };
        // An offset from CoinSet to the counter; both are root objects, so it is (5, 4.5, 0) - (0,
        // -1, 0) = (5, 5.5, 0).
        coin.AddComponent<CoinMove>().MovePosition = counter.transform.position - coinSet.transform.position;
    }

    /// <summary>
    /// The hydraulic press scene.
    /// </summary>
    public static void Press()
    {
        var press = Make("Press", 0, 0);
        var c = press.AddComponent<NORDEMEXScene5Press>();
        // The controller's fields are passed as out arguments, so Round fills PanelBtn and
        // CoinPreFab directly.
        Round(press, out c.PanelBtn, out c.CoinPreFab);
        c.PowerBtn = Assets<Sprite>("PowerBtn", 0, 2);
        c.PaneBarBtnImage = Assets<Sprite>("PanelBtn", 0, 2);
        c.PressItemImages = Assets<Sprite>("PressItem", 1, 3);
        c.PressItemBreakImages = Assets<Sprite>("PressItemBroken", 1, 3);
        // Three clips, PressClip0 to PressClip2.
        c.mySceneSoundClip = Assets<AudioClip>("PressClip", 0, 3);
        var power = Make("PowerBtn", 6, -3);
        power.AddComponent<SpriteRenderer>().sprite = c.PowerBtn[0];
        Button<cs2dButton>(power, press, "HydrolicPress");
        Make("Hydrolic", 0, 3.67f).AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Hydrolic" };
        Make("PressItem", 9, -1).AddComponent<SpriteRenderer>();
    }

    /// <summary>
    /// The squishy ball and scissors scene.
    /// </summary>
    public static void Squish()
    {
        var squish = Make("Squish", 0, 0);
        var c = squish.AddComponent<NORDEMEXScene6Squish>();
        Round(squish, out c.PanelBtn, out c.CoinPreFab);
        c.ballsImage = new ImageSet { Images = Assets<Sprite>("Ball", 1, 3) };
        c.ballSquishImage = new ImageSet { Images = Assets<Sprite>("BallSquish", 1, 3) };
        c.ballCutSquishImage = new ImageSet { Images = Assets<Sprite>("BallCut", 1, 3) };
        c.ScissorImages = Assets<Sprite>("Scissor", 0, 2);
        c.PaneBarBtnImage = Assets<Sprite>("PanelBtn", 0, 2);
        // The clip order fixes the indexes: 0 SquishAud, 1 ColorChangeFinision, 2 CutAud3, 3
        // CutAud1.
        c.mySceneSoundClip = new[] { "SquishAud", "ColorChangeFinision", "CutAud3", "CutAud1" }.Select(n => new AudioClip { name = n }).ToArray();
        var ball = Make("Ball1", 0, -6);
        ball.AddComponent<SpriteRenderer>();
        // Pressing Ball1 sends SquishBallDown to the controller and releasing it sends
        // SquishBallUp.
        Button<cs2dButton>(ball, squish, "SquishBallDown").UpMethodName = "SquishBallUp";
        // This assignment works because color is a public field, not a property; Ball2 starts
        // fully transparent.
        Make("Ball2", 0, 0).AddComponent<SpriteRenderer>().color.a = 0;
        var spot = Make("Spot", 0, 0);
        spot.AddComponent<SpriteRenderer>();
        // Spot starts at scale zero.
        spot.transform.localScale = Vector3.zero;
        var scissor = Make("Scissor", -10, 3);
        scissor.AddComponent<SpriteRenderer>().sprite = c.ScissorImages[0];
        // The collider lets Physics.Raycast hit the scissor, as a box of default size 1 times the
        // object's scale.
        scissor.AddComponent<BoxCollider>();
        Button<cs2dButton>(Make("NextActive", 11, 2.5f), squish, "ScissorCalling");
        Make("Hint", 12, 0);
    }
}
