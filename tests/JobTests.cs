/*
 * Runs the game's scenes end to end under xUnit. A test may save values through PlayerPrefs, then
 * builds the scene, drives it with the host's text commands (tap, drag, press, release, type, key,
 * wait) and checks named UI objects together with the game's static state. SceneTest's constructor
 * runs anew for every test case: it clears PlayerPrefs and seeds Random with 7, so values saved
 * before Build are the only stored state a test sees and random placement repeats. Parallel runs
 * are switched off for the assembly because PlayerPrefs, Random, Console.Out and static instances
 * such as GameManager.instance are shared across the process. The last test instead starts the
 * example as separate processes, which share state only through the PlayerPrefs file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts with no saved values and with Random seeded, then builds the example's scene.</summary>
public abstract class SceneTest
{
    /// <summary>
    /// Set by Build. The lookup helpers below read its objects, so they work only after Build.
    /// </summary>
    protected Scene scene;

    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
    }

    protected static GameManager Game { get { return GameManager.instance; } }

    protected Player Me { get { return Game.myPlayer; } }

    protected Scene Build()
    {
        return scene = Scene.Build();
    }

    protected GameObject Ui(string name)
    {
        // An entry may be a GameObject or a UI component. A component is mapped to the GameObject
        // it sits on, so activeSelf can be checked either way.
        object found = scene.objects[name];
        return found as GameObject ?? ((Component)found).gameObject;
    }

    protected string Text(string name)
    {
        // The named entry must be a Text; any other type makes the cast throw.
        return ((Text)scene.objects[name]).text;
    }

    protected Sprite SpriteOf(string name)
    {
        return ((Image)scene.objects[name]).sprite;
    }

    /// <summary>Starts a round and drives the snake into the left wall.</summary>
    protected void DieOnWall()
    {
        // Dragging to 200 300 heads the snake in +y in the joystick test, so 100 200 heads it in
        // -x, toward the wall half a unit away.
        Me.head.Position = new Vector3(0.5f, 50);
        scene.Run("drag move 100 200");
        // Gives the frames 0.1 s to carry the head past the edge. The caller must have started a
        // round first.
        scene.Run("wait 0.1");
    }

    protected static string Console(Action action)
    {
        // Console.Out is process-wide. The old writer is put back in finally, even when the action
        // throws, or later tests would write into this StringWriter.
        TextWriter before = System.Console.Out;
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            System.Console.SetOut(before);
        }
        return output.ToString();
    }
}

/// <summary>One test for each job of shared/jobs.md, run as the example host runs it.</summary>
public class JobTests : SceneTest
{
    [Fact]
    public void MenuOpensBehindTheLoadingPanelForThreeSecondsWithBestScoreAndCoins()
    {
        // Saved before Build so the menu reads them when the scene starts.
        PlayerPrefs.SetInt("bestScore", 42);
        PlayerPrefs.SetInt("coinCountPlayerHas", 7);
        Build();
        Assert.True(Ui("loadingPanel").activeSelf);
        Assert.True(Ui("mainMenuPanel").activeSelf);
        Assert.False(Ui("InGameMenuPanel").activeSelf);
        Assert.Equal("42", Text("higheScoreEndGameTxt"));
        Assert.Equal("7", Text("coinCountTxt"));
        // Still shown at 2.9 s and gone at 3.0 s, which places the end of loading between the two.
        scene.Run("wait 2.9");
        Assert.True(Ui("loadingPanel").activeSelf);
        scene.Run("wait 0.1");
        Assert.False(Ui("loadingPanel").activeSelf);
    }

    [Fact]
    public void ArenaRunsByItselfWithRivalsThatEatDieAndRespawnWithTheirLabel()
    {
        Build();
        Assert.Equal(15, Game.allPlayers.Count);
        // The filter counts only static items of the random type, summed over every grid cell.
        Assert.Equal(300, CollisionSystem.instance.map.Sum(cell => cell.Count(c => c.eateabType == EatableType.randomEatable && c.isStatic)));
        int idsAtStart = Items.IDs;
        scene.Run("wait 20");
        Assert.Equal(15, Game.allPlayers.Count);
        // A larger IDs after 20 s shows that new items were created during the run.
        Assert.True(Items.IDs > idsAtStart);
        Assert.NotEmpty(Game.allDeadParts);
        Assert.Contains(Game.allPlayers, p => p.score > 0);
        // There were deaths, since allDeadParts is not empty, yet the count is still 15, so dead
        // rivals are replaced, each with its label set to its name.
        Assert.All(Game.allPlayers, p => Assert.Equal(p.name, p.nameTxt.text));
        Assert.All(Game.allPlayers, p => Assert.False(p.isDead));
    }

    [Fact]
    public void PlayStartsARoundWithTheTypedNameAndTheStartLength()
    {
        Build();
        scene.Run("type Alice");
        scene.Run("tap GameManager StartGame false");
        Assert.Equal(GameState.InGame, Game.gameState);
        Assert.True(Ui("InGameMenuPanel").activeSelf);
        Assert.False(Ui("mainMenuPanel").activeSelf);
        Assert.Equal("Alice", Me.nameTxt.text);
        // The start length leaves out one entry of bodyParts, so a length of 80 means a Count of
        // 81.
        Assert.Equal(80, Me.bodyParts.Count - 1);
        Assert.Contains(Me, Game.allPlayers);
    }

    [Fact]
    public void DraggingTheMoveJoystickTurnsTheSnakeAndTheBodyFollowsTheHead()
    {
        Build();
        scene.Run("tap GameManager StartGame false");
        scene.Run("drag move 200 300");
        Vector2 start = Me.Position;
        scene.Run("wait 1");
        // After 1 s the heading is almost straight +y and the head has climbed more than 4 units.
        Assert.True(Me.direction.y > 0.99f);
        Assert.True(Me.Position.y > start.y + 4);
        // Consecutive entries from index 1 on must sit bodySize * 0.08 apart, to three decimals.
        // The loop starts at 2, so the gap after entry 0 is not checked.
        float spacing = Me.bodySize * 0.08f;
        for (int i = 2; i < 20; i++)
            Assert.Equal(spacing, (Me.bodyParts[i - 1].Position - Me.bodyParts[i].Position).magnitude, 3);
    }

    [Fact]
    public void EatingRaisesScoreLengthAndTheirTextsAndPlaysTheEatSound()
    {
        Build();
        scene.Run("tap GameManager StartGame false");
        // Food is placed right under the head, so the next frames' collision check eats it.
        CollisionSystem.instance.AddEateableToMap(Me.head.Position, EatableType.randomEatable);
        scene.Run("wait 0.04");
        Assert.True(Me.score >= 1);
        // Each score point adds one body part: with a score of 1, Count - 1 is 81.
        Assert.Equal(80 + Me.score, Me.bodyParts.Count - 1);
        Assert.Equal(Me.score.ToString(), Text("scoreInGameTxt"));
        Assert.Equal(Me.maxScore.ToString(), Text("maxScoreInGameTxt"));
        Assert.True(Game.guiManager.eatAudio.isPlaying);
    }

    [Fact]
    public void FireMakesTheSnakeFasterAndDropsEatableMassInBothModes()
    {
        Build();
        scene.Run("tap GameManager StartGame false");
        // Gives the snake mass for firing to spend.
        Me.Earn(20);
        scene.Run("press fire 1700 200");
        // Holding fire doubles speedScale; it is back at 10 after release.
        Assert.Equal(20f, Me.speedScale);
        scene.Run("wait 0.5");
        Assert.True(Me.score < 20);
        List<ColInfo> behind = new List<ColInfo>();
        // A search within 1 unit of the last body part finds the mass dropped behind it.
        CollisionSystem.instance.GetNearObjects(Me.bodyParts.Last().Position, behind, 1);
        Assert.Contains(behind, c => c.eateabType == EatableType.deadEatable);
        scene.Run("release fire 1700 200");
        Assert.Equal(10f, Me.speedScale);

        FireJoystick fire = (FireJoystick)scene.objects["fire"];
        // The second half checks the other mode: dragging the knob sets isOnAttack, and releasing
        // clears it and recentres the knob.
        fire.isJusrPress = false;
        scene.Run("press fire 1750 200");
        scene.Run("drag fire 1900 200");
        scene.Run("wait 0.02");
        Assert.True(Me.isOnAttack);
        // The finger is at 1900 but the knob stops at 1800, so its travel is limited.
        Assert.Equal(new Vector3(1800, 200), fire.buttonKnob.position);
        scene.Run("release fire 1900 200");
        scene.Run("wait 0.02");
        Assert.False(Me.isOnAttack);
        Assert.Equal(fire.buttonBack.position, fire.buttonKnob.position);
    }

    [Fact]
    public void BoosterPickedOnTheMapRunsWithItsTimeImageAndGoesToThePool()
    {
        Build();
        BoosterManager boosters = BoosterManager.instance;
        // Seven boosters are on the map once the scene is built.
        Assert.Equal(7, boosters.activeBoosters.Count);
        scene.Run("wait 4.9");
        // Spawns run on a timer: just before 5 s, nextBoosterTime is nearly used up, and after the
        // spawn it is set again to at least 1.8.
        Assert.True(boosters.nextBoosterTime < 0.2f);
        scene.Run("wait 0.2");
        Assert.True(boosters.nextBoosterTime >= 1.8f);

        scene.Run("tap GameManager StartGame false");
        Booster booster = boosters.activeBoosters.First(b => b.boosterType == BoosterType.ghost);
        // Moving the booster onto the head lets the next frame pick it up.
        booster.Position = Me.head.Position;
        scene.Run("wait 0.04");
        Assert.True(Me.isUsingGhostBooster);
        Assert.Contains(booster, boosters.passiveBoosters);
        Assert.False(booster.isLive);
        Assert.True(Ui("ghostBoosterTime").activeSelf);
        // The fill shows the time left and is nearly full just after pickup; 10 s later the effect
        // and its timer have ended.
        Assert.InRange(((Image)scene.objects["ghostBoosterTimeImage"]).fillAmount, 0.9f, 1f);
        scene.Run("wait 10");
        Assert.False(Me.isUsingGhostBooster);
        Assert.False(Ui("ghostBoosterTime").activeSelf);
    }

    [Fact]
    public void HittingTheWallEndsTheRound()
    {
        Build();
        scene.Run("tap GameManager StartGame false");
        DieOnWall();
        Assert.True(Me.isDead);
        Assert.Equal(GameState.GameOver, Game.gameState);
        Assert.DoesNotContain(Me, Game.allPlayers);
        // Player ID 0 is the player's snake; after death, no non-static entry of it may remain in
        // any cell.
        Assert.DoesNotContain(CollisionSystem.instance.map, cell => cell.Any(c => c.playerID == 0 && !c.isStatic));
    }

    [Fact]
    public void LeaderboardRanksTheRoundBestFirstWithThePlayerAmongThem()
    {
        Build();
        scene.Run("type Alice");
        scene.Run("tap GameManager StartGame false");
        scene.Run("wait 0.5");
        List<Player> ranked = Game.allPlayers.OrderByDescending(p => p.score).ToList();
        // The first line holds rank, name and score of the top scorer, in the form 1. name score.
        Assert.Equal("1. " + ranked[0].name + " " + ranked[0].score, Text("leaderboard1"));
        Assert.Contains(Enumerable.Range(1, 10), i => Text("leaderboard" + i).Contains("Alice"));
    }

    [Fact]
    public void GameOverKeepsTheBestScoreAndThreeSecondsLaterShowsXpTheMenuAndAnAd()
    {
        Build();
        scene.Run("tap GameManager StartGame false");
        // Gives a non-zero best score to keep.
        Me.Earn(30);
        DieOnWall();
        // A dead snake's label is emptied.
        Assert.Equal("", Me.nameTxt.text);
        Assert.Equal(Me.maxScore.ToString(), Text("yourScore"));
        Assert.Equal(Me.maxScore, Items.bestScore);
        Assert.False(Ui("InGameMenuPanel").activeSelf);
        // The ad only prints to the console here, so the output is captured to find it.
        string output = Console(() => scene.Run("wait 3"));
        Assert.True(Ui("statisticsPopUp").activeSelf);
        Assert.True(Ui("doubleXpPopup").activeSelf);
        Assert.True(Ui("mainMenuPanel").activeSelf);
        Assert.Contains("interstitial", output);
    }

    [Fact]
    public void DoubledXpRaisesTheLevelPaysCoinsAndEarnsTheVeteranSkin()
    {
        // With 195 saved XP, the doubled 20 for one kill gives 215. The 15 / 250 read later is
        // consistent with 200 XP spent to reach level 5 and 250 needed for level 6.
        PlayerPrefs.SetInt("currentXpLevel", 4);
        PlayerPrefs.SetInt("currentXp", 195);
        Build();
        scene.Run("tap GameManager StartGame false");
        XpManager.instance.AddKill();
        DieOnWall();
        scene.Run("wait 3");
        Assert.Equal("1", Text("eatenEnemy"));
        Assert.Equal("+20", Text("yesDoubleXpTxt"));
        scene.Run("tap XpManager AddEarnedXP true");
        Assert.False(Ui("doubleXpPopup").activeSelf);
        Assert.True(Ui("popUpxpLevelReached").activeSelf);
        Assert.Equal("5", Text("reachedXpLevelText"));
        Assert.Equal("100", Text("rewordForNewXpLevelText"));
        // Coins were 0 after the constructor's DeleteAll, so 100 is exactly the reward for level
        // 5.
        Assert.Equal(100, Items.coinCountPlayerHas);
        // Level 5 earns the veteran5 skin; veteran10 is the next one, at level 10.
        Assert.Equal("veteran5 head", SpriteOf("earnedSkinImage").name);
        Assert.Equal("veteran10 head", SpriteOf("newxtXpSkinImage").name);
        Assert.Equal("10", Text("nextXPSkinText"));
        Assert.True(Ui("earnedXpAnimGo").activeSelf);
        // The level text, the close button and the coin particles are checked after a 2.3 s wait.
        scene.Run("wait 2.3");
        Assert.Equal("5", Text("currentXpLevelText"));
        Assert.Equal("15 / 250", Text("currentInterXpText"));
        Assert.True(Ui("closeBtnLevelReached").activeSelf);
        Assert.True(Game.guiManager.coinParticleNewXpLevel.isPlaying);
        Assert.Equal(5, Items.currentXpLevel);
    }

    [Fact]
    public void ShopSellsBoostersFor50CoinsHidesAtThreeAndOpensTheCoinPanelWhenShort()
    {
        // 110 coins and 2 ghosts: one purchase costs 50 and brings ghosts to 3, at which point the
        // ghost buy button hides.
        PlayerPrefs.SetInt("coinCountPlayerHas", 110);
        PlayerPrefs.SetInt("ghostBoosterYouHave", 2);
        Build();
        scene.Run("tap GUiManager BuyGhostBooster");
        Assert.Equal(3, Items.ghostBoosterYouHave);
        Assert.Equal("60", Text("coinCountTxt"));
        Assert.False(Ui("ghostBuyBtn").activeSelf);
        // Grow stock starts at 0. One purchase leaves 10 coins, and the button stays.
        scene.Run("tap GUiManager BuyDoubleGrowBooster");
        Assert.Equal(1, Items.doubleGrowBoosterYouHave);
        Assert.True(Ui("growBuyBtn").activeSelf);
        Assert.False(Ui("coinBuyPanel").activeSelf);
        // 10 coins are short of 50, so the coin panel opens and neither coins nor stock change.
        scene.Run("tap GUiManager BuyDoubleGrowBooster");
        Assert.True(Ui("coinBuyPanel").activeSelf);
        Assert.Equal(10, Items.coinCountPlayerHas);
        Assert.Equal(1, Items.doubleGrowBoosterYouHave);
    }

    [Fact]
    public void OwnedBoostersAreUsedOnlyInARoundWithStockAndNotWhileRunning()
    {
        PlayerPrefs.SetInt("ghostBoosterYouHave", 2);
        Build();
        // In the menu this tap spends no stock.
        scene.Run("tap GUiManager UseGhostBooster");
        Assert.Equal(2, Items.ghostBoosterYouHave);
        scene.Run("tap GameManager StartGame false");
        scene.Run("tap GUiManager UseGhostBooster");
        Assert.True(Me.isUsingGhostBooster);
        Assert.Equal(1, Items.ghostBoosterYouHave);
        // A second use while the ghost booster runs spends nothing.
        scene.Run("tap GUiManager UseGhostBooster");
        Assert.Equal(1, Items.ghostBoosterYouHave);
        // No grow booster was saved, so its stock is 0 here as well as the ghost booster running.
        scene.Run("tap GUiManager UseDoubleGrowBooster");
        Assert.False(Me.isUsingDoubleGrowBooster);
    }

    [Fact]
    public void VideoRewardAdds25CoinsWithItsPopUpAndTheVideoButtonHides()
    {
        Build();
        // Coins start at 0, so the 25 shown is the reward alone.
        scene.Run("tap GUiManager AfterEarnCoinWithVideo");
        Assert.Equal("25", Text("coinCountTxt"));
        Assert.True(Ui("earndCoinPopUp").activeSelf);
        Assert.True(Game.guiManager.coinParticleEarndVideo.isPlaying);
        scene.Run("tap GUiManager SetVideoButton false");
        Assert.False(Ui("videoButton").activeSelf);
    }

    [Fact]
    public void SkinButtonShowsTheVeteranSkinOfTheStoredLevel()
    {
        PlayerPrefs.SetInt("currentXpLevel", 12);
        Build();
        Assert.Equal("veteran10 head", SpriteOf("kafaUI").name);
        Assert.Equal("veteran10 body", SpriteOf("govdeUI").name);
        Assert.Equal("veteran10 body", SpriteOf("kuyrukUI").name);
    }

    [Fact]
    public void MoreGamesLoadsIconsAndBannerAndOpensPages()
    {
        Build();
        // WWW loads at once and the load coroutines continue on the next frame, so 0.1 s is
        // enough.
        scene.Run("wait 0.1");
        // These sizes come from the PNG headers of the loaded files.
        Assert.Equal(100, SpriteOf("adIcon1").texture.width);
        Assert.Equal(500, SpriteOf("adBanner").texture.height);
        // The more-games button follows network availability, which internetReachability reads
        // from NetworkInterface.
        Assert.Equal(NetworkInterface.GetIsNetworkAvailable(), Ui("moregames1").activeSelf);
        // OpenURL prints the address instead of opening it, so the captured output shows it.
        Assert.Contains("OpenURL https://example.com/game", Console(() => scene.Run("tap MyADS OpenUrl https://example.com/game")));
        Assert.Contains("OpenURL https://www.facebook.com/", Console(() => scene.Run("tap GUiManager OpenFace")));
    }

    [Fact]
    public void KeyMKillsTheFirstRivalAndEnemyDebuggerFindsItsSnake()
    {
        Build();
        Player first = Game.allPlayers[0];
        int remains = Game.allDeadParts.Count;
        // Key M kills the first rival. The list is back to 15 and allDeadParts has not grown, so
        // this kill leaves no remains.
        scene.Run("key M");
        Assert.True(first.isDead);
        Assert.DoesNotContain(first, Game.allPlayers);
        Assert.Equal(15, Game.allPlayers.Count);
        Assert.Equal(remains, Game.allDeadParts.Count);

        scene.Run("wait 1.1");
        Player rival = Game.allPlayers[0];
        EnemyDebugger debugger = rival.head.Transform.gameObject.GetComponent<EnemyDebugger>();
        // OnDrawGizmos is private, so reflection calls it. Gizmos.color is made black first so
        // that the change to white shows.
        Gizmos.color = new Color(0, 0, 0);
        typeof(EnemyDebugger).GetMethod("OnDrawGizmos", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(debugger, null);
        Assert.Equal(Color.white, Gizmos.color);
    }

    [Fact]
    public void CoinsBestScoreLevelAndBoostersLastIntoTheNextRun()
    {
        // The first run starts from the file the constructor emptied, so 25 coins is the video
        // reward added to 0.
        Assert.Contains("coinCountTxt \"25\"", RunExample("tap GUiManager AfterEarnCoinWithVideo"));
        // This process's PlayerPrefs cache was emptied by the constructor and never reloaded.
        // These writes therefore replace the file the first run saved, leaving only these four
        // keys.
        PlayerPrefs.SetInt("coinCountPlayerHas", 150);
        PlayerPrefs.SetInt("bestScore", 33);
        PlayerPrefs.SetInt("currentXpLevel", 12);
        PlayerPrefs.SetInt("ghostBoosterYouHave", 2);
        // With 150 coins and 2 ghosts, the purchase leaves 100 coins and 3 ghosts, which the third
        // run can only learn from the file.
        Assert.Contains("ghostBuyBtn", RunExample("tap GUiManager BuyGhostBooster"));
        string next = RunExample("");
        Assert.Contains("coinCountTxt \"100\"", next);
        Assert.Contains("higheScoreEndGameTxt \"33\"", next);
        Assert.Contains("kafaUI [veteran10 head]", next);
        Assert.DoesNotContain("ghostBuyBtn", next);
    }

    static string RunExample(string input)
    {
        // dotnet runs Example.dll from the test's own folder, so both processes build the same
        // PlayerPrefs file path.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using (Process example = Process.Start(start))
        {
            // Input is written and then closed, so the example sees the end of input after one
            // line.
            example.StandardInput.WriteLine(input);
            example.StandardInput.Close();
            // The output is read to the end before WaitForExit, so a full pipe cannot stall the
            // child.
            string output = example.StandardOutput.ReadToEnd();
            example.WaitForExit();
            return output;
        }
    }
}
