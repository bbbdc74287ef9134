/*
 * Exercises a coin-and-shop game by loading its scenes, feeding command lines to Program.Run and
 * then reading back scene objects, PlayerPrefs and lines printed to the console. Commands take
 * three forms: "wait" with seconds, an object name followed by a method name and an optional
 * argument, or "drag" with four numbers. Coin balances and purchases live in PlayerPrefs, so tests
 * that need money set "TotalCoin" before loading a scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The rounds and the shop, run through the example's own scenes and typed lines. The engine's
/// state is static, so the tests run one at a time, each from cleared PlayerPrefs.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything written to Console during one test, because xUnit builds a fresh
    /// GameTests instance for each test.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Program.Setup(false);
        // Clearing comes after Setup, so every test starts with no coins and no purchased items.
        PlayerPrefs.DeleteAll();
        System.Console.SetOut(output);
    }

    /// <summary>
    /// Lines run in the given order, so a "wait" only advances time for the commands placed before
    /// it.
    /// </summary>
    static void Run(params string[] lines) => lines.ToList().ForEach(Program.Run);
    /// <summary>
    /// Splits on '\n' and trims trailing whitespace so that "\r\n" endings still match, then counts
    /// exact matches. A line that was never printed gives 0.
    /// </summary>
    int Printed(string line) => output.ToString().Split('\n').Count(l => l.TrimEnd() == line);
    /// <summary>
    /// GameObject.Find returns null for absent or inactive objects, so these helpers throw when the
    /// name is missing.
    /// </summary>
    static Transform Of(string name) => GameObject.Find(name).transform;
    static SpriteRenderer RendererOf(string name) => GameObject.Find(name).GetComponent<SpriteRenderer>();
    static string TextOf(string name) => GameObject.Find(name).GetComponent<TextMesh>().text;

    [Fact]
    public void WalletAddsAndSpendsOnlyWhatItHolds()
    {
        Program.Load("NORDEMEXScene2");
        int increased = 0, decreased = 0;
        // CoinSystem's events are static, so the handlers are removed at the end to keep later
        // tests from bumping these counters.
        CoinSystem.AmountIncreaseEvent up = () => increased++;
        CoinSystem.AmountDecreaseEvent down = () => decreased++;
        CoinSystem.OnIncreaseAmount += up;
        CoinSystem.OnDecreaseAmount += down;
        CoinSystem.IncreaseCoin(150);
        Assert.Equal((150, 1), (CoinSystem.GetCoin(), increased));
        // 200 is more than the 150 held, so the balance stays the same, no event fires and "Hat"
        // stays unset, reading back as the default "none".
        CoinSystem.DecreaseInAmount(200, "Hat");
        Assert.Equal((150, 0, "none"), (PlayerPrefs.GetInt("TotalCoin"), decreased, PlayerPrefs.GetString("Hat", "none")));
        // 150 - 100 = 50 is charged, one decrease event fires and the item key is recorded as
        // "Purchased".
        CoinSystem.DecreaseInAmount(100, "Hat");
        Assert.Equal((50, 1, "Purchased"), (PlayerPrefs.GetInt("TotalCoin"), decreased, PlayerPrefs.GetString("Hat")));
        CoinSystem.OnIncreaseAmount -= up;
        CoinSystem.OnDecreaseAmount -= down;
    }

    [Fact]
    public void CounterShowsTheTotalAndCountsUpToIt()
    {
        PlayerPrefs.SetInt("TotalCoin", 500);
        Program.Load("NORDEMEXScene2");
        Assert.Equal("500", TextOf("CoinText"));
        CoinSystem.IncreaseCoin(100);
        // After 0.1 s the text sits strictly between 500 and 600, which shows that the counter
        // counts up rather than jumping to the total.
        Run("wait 0.1");
        Assert.InRange(int.Parse(TextOf("CoinText")), 501, 599);
        Run("wait 2");
        Assert.Equal("600", TextOf("CoinText"));
    }

    [Fact]
    public void ShopItemSellsAndStaysSold()
    {
        PlayerPrefs.SetInt("TotalCoin", 550);
        Program.Load("NORDEMEXScene2");
        Assert.Equal("100", TextOf("Item1Price"));
        // Item2's price is a UI Text, while Item1's price is a TextMesh.
        Assert.Equal("500", GameObject.Find("Item2Price").GetComponent<UnityEngine.UI.Text>().text);
        Run("Item1 BuyingItemClick");
        // 550 - 100 = 450 is stored in PlayerPrefs and also shown on the counter.
        Assert.Equal((450, "Purchased", "450"), (PlayerPrefs.GetInt("TotalCoin"), PlayerPrefs.GetString("Item1"), TextOf("CoinText")));
        Assert.Equal(1, Printed("[particles] CoinDrop"));
        Assert.Null(GameObject.Find("Item1Buy"));
        // Reloading the scene checks that the sale persists through PlayerPrefs rather than
        // through scene state.
        Program.Load("NORDEMEXScene2");
        Assert.Null(GameObject.Find("Item1Buy"));
        Assert.NotNull(GameObject.Find("Item2Buy"));
    }

    [Fact]
    public void ShortOfCoinsDialogOpensAndCancelClosesIt()
    {
        PlayerPrefs.SetInt("TotalCoin", 400);
        Program.Load("NORDEMEXScene2");
        // 400 is below Item2's price of 500, so the click opens the dialog instead of buying, and
        // Cancel destroys it.
        Run("Item2 BuyingItemClick", "GoldDailouge(Clone) CancelBox");
        Assert.Null(GameObject.Find("GoldDailouge(Clone)"));
        Run("Item2 BuyingItemClick");
        Assert.NotNull(GameObject.Find("GoldDailouge(Clone)"));
        Assert.Equal(400, PlayerPrefs.GetInt("TotalCoin"));
        Assert.NotNull(GameObject.Find("Item2Buy"));
    }

    [Fact]
    public void CoinWaitsThenFliesToTheCounterAndIsGone()
    {
        Program.Load("NORDEMEXScene5Press");
        var prefab = GameObject.Find("Press").GetComponent<NORDEMEXScene5Press>().CoinPreFab;
        var coin = Object.Instantiate(prefab, Vector2.zero, Quaternion.identity, Of("CoinSet"));
        var start = coin.transform.localPosition;
        // The coin must not move during its first 1.4 s.
        Run("wait 1.4");
        Assert.Equal(start, coin.transform.localPosition);
        Vector3 last = start, scale = Vector3.one;
        // Steps up to 72 frames of about 1/60 s each and stops early once Unity reports the coin
        // as destroyed.
        for (int frames = 0; frames < 72 && coin; frames++)
        {
            (last, scale) = (coin.transform.localPosition, coin.transform.localScale);
            Run("wait 0.0167");
        }
        Assert.False(coin);
        // The last pose seen before destruction must be at MovePosition with zero scale. Comparing
        // strings relies on Vector3.ToString rounding, which absorbs small float error.
        Assert.Equal(prefab.GetComponent<CoinMove>().MovePosition + " " + Vector3.zero, last + " " + scale);
    }

    [Fact]
    public void PressRoundCrushesTheChosenItemAndPaysOnce()
    {
        Program.Load("NORDEMEXScene5Press");
        Run("wait 1");
        Assert.Equal(-7, Of("Bar").localPosition.x);
        // PanelBarInOut slides the bar from x = -7 to x = -9.
        Run("Press PanelBarInOut", "wait 1");
        Assert.Equal(-9, Of("Bar").localPosition.x);
        Run("Press PressingitemSelection 2", "wait 1");
        Assert.Equal(("PressItem2", 0f), (RendererOf("PressItem").sprite.name, Of("PressItem").localPosition.x));
        Run("PowerBtn OnMouseDown", "wait 4");
        Assert.False(GameObject.Find("PowerBtn").GetComponent<cs2dButton>().enabled);
        Assert.Null(GameObject.Find("PanelBtn"));
        // Four seconds into the press the hydraulic is partway down, between y = 1.5 and y = 2.
        Assert.InRange(Of("Hydrolic").localPosition.y, 1.5f, 2f);
        Run("wait 5");
        // Five seconds later the item shows its broken sprite squashed to 0.2 height, and the
        // hydraulic has returned to y = 3.67.
        Assert.Equal(("PressItemBroken2", 1f, 0.2f), (RendererOf("PressItem").sprite.name, Of("PressItem").localScale.x, Of("PressItem").localScale.y));
        Assert.Equal((3.67f, -0.35f), (Of("Hydrolic").localPosition.y, Of("Replay").localPosition.y));
        Assert.NotNull(GameObject.Find("Coin(Clone)"));
        // A second press after the round must not pay again, so the total stays at one payout of
        // 100 and each message appears only once.
        Run("PowerBtn OnMouseDown", "wait 9");
        Assert.Equal(100, PlayerPrefs.GetInt("TotalCoin"));
        Assert.Equal((1, 1, 1), (Printed("Blast call"), Printed("[sound] Coin2"), Printed("[ad] interstitial shown")));
    }

    [Fact]
    public void PressBeforeAChoiceDoesNothing()
    {
        Program.Load("NORDEMEXScene5Press");
        // With no item chosen, the button stays enabled and the hydraulic never leaves y = 3.67.
        Run("PowerBtn OnMouseDown", "wait 1");
        Assert.Equal(3.67f, Of("Hydrolic").localPosition.y);
        Assert.True(GameObject.Find("PowerBtn").GetComponent<cs2dButton>().enabled);
        Assert.Equal(0, Printed("[sound] PressClip1"));
    }

    [Fact]
    public void SquishRoundCutsTheBallAndPays()
    {
        Program.Load("NORDEMEXScene6Squish");
        Run("Squish SquishBallSelection 1", "wait 1", "NextActive OnMouseDown", "Ball1 OnMouseDown", "wait 1");
        Assert.Equal(1f, RendererOf("Ball2").color.a);
        // Releasing the ball fades Ball2 from alpha 1 to alpha 0.
        Run("Ball1 OnMouseUp", "wait 1");
        Assert.Equal(0f, RendererOf("Ball2").color.a);
        // This drag ends inside the cutting area, which prints "In Area", shrinks Ball1 to half
        // height and pays 100.
        Run("Ball1 OnMouseDown", "wait 1", "drag 0 3.7 -2 -1", "wait 3.5");
        Assert.Equal((0.5f, 1f, -1f), (Of("Ball1").localScale.y, Of("Spot").localScale.x, Of("Back").localPosition.y));
        Assert.Equal(100, PlayerPrefs.GetInt("TotalCoin"));
        Assert.Equal((1, 1, 1), (Printed("In Area"), Printed("[sound] Coin2"), Printed("[ad] interstitial shown")));
    }

    [Fact]
    public void ScissorsLetGoOutsideTheAreaGoBackAndPayNothing()
    {
        Program.Load("NORDEMEXScene6Squish");
        Run("Squish SquishBallSelection 1", "wait 1", "Ball1 OnMouseDown", "wait 1");
        Assert.Equal(-10, Of("Scissor").localPosition.x);
        // This drag ends outside the area, so the scissor returns to (-1, 3, -2) and no coins are
        // added.
        Run("NextActive OnMouseDown", "Ball1 OnMouseDown", "wait 1", "drag 0 3.7 2 1", "wait 3");
        Assert.Equal(new Vector3(-1, 3, -2), Of("Scissor").localPosition);
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCoin"));
    }

    [Fact]
    public void BackAndReplayLoadTheirScenesThroughAnimationEvents()
    {
        // Both round scenes share the same Replay and Back behaviour.
        foreach (var scene in new[] { "NORDEMEXScene5Press", "NORDEMEXScene6Squish" })
        {
            Program.Load(scene);
            var first = GameObject.Find("CoinText");
            Run("Replay Complete");
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            // Replay reloads the scene, so the CoinText found before it is destroyed, and Unity's
            // boolean check on it yields false.
            Assert.False(first);
            Run("Back Complete");
            Assert.Equal("NORDEMEXScene2", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("Item1"));
        }
    }
}
