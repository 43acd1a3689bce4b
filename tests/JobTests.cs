/*
 * Drives the game through the base class's launch, command runner and frame loop, one job per
 * test. Each test seeds PlayerPrefs before Launch so that the scene starts from those saved
 * values. It then issues tap, drag, press, release and wait commands and checks scene objects,
 * saved keys and game statics. Tests that need the time server call Online(true) before Launch,
 * and the rest stay offline as the constructor leaves them. A command's effects are asserted only
 * after the frames it runs, and RunUntil waits on conditions that depend on the game's own pace.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the design, through the host's scene and commands.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Seeds a returning player: 250 coins, the second ball bought and saved as the strip position,
    /// the map strip on its second page with both arrows, map2 bought, and an unlocked prize with
    /// 30 left, last online five minutes ago. The menu must restore each of these.
    /// </summary>
    [Fact]
    public void Start_BringsUpTheMenuWithWhatWasSaved()
    {
        PlayerPrefs.SetInt("Coins", 250);
        // The saved strip entry starts with the strip's x, -2 here, and ends with the selected
        // ball's name, in the form BallStrip_SnapsToTheNearestBall expects after a snap.
        PlayerPrefs.SetString("PLAYER_SCROLL", "-2 0 0 second");
        PlayerPrefs.SetInt("second", 1);
        PlayerPrefs.SetFloat("MapScrollPos", -660);
        PlayerPrefs.SetInt("leftArr", 1);
        PlayerPrefs.SetInt("rightArr", 1);
        PlayerPrefs.SetInt("map2", 1);
        PlayerPrefs.SetInt("Prize", 1);
        PlayerPrefs.SetString("restTime", "30");
        PlayerPrefs.SetString("LastOnline", DateTime.UtcNow.AddMinutes(-5).ToString("yyyy-MM-dd-HH-mm-ss"));
        Online(true);
        Launch();

        Assert.Equal(GameMode.Menu, Game.gameMod);
        Assert.Equal("250", TextOf("Coins"));
        Assert.Equal("second", Ball.name);
        // The strip is saved at x -2, yet the selected ball itself is expected at x 0.
        Assert.Equal(0, Ball.position.x, 3);
        // Layer 8 marks a bought ball. A ball that could not be bought stays on layer 0, as
        // TooFewCoins_BuyNeitherABallNorAMap checks.
        Assert.Equal(8, Ball.gameObject.layer);
        Assert.Equal(-660, ((RectTransform)Find("Maps").transform).anchoredPosition.x);
        Assert.NotNull(Find("LeftArrow"));
        Assert.NotNull(Find("RightArrow"));
        Assert.False(Find("mapLock").GetComponent<Image>().enabled);
        Assert.NotNull(Find("best"));
        // An enabled TicTacUI is how these tests see an unlocked prize. Collecting it disables the
        // component again.
        Assert.True(Find("GiveCoins").GetComponent<TicTacUI>().enabled);

        // The first online check leaves the unlocked prize's countdown alone.
        Run("wait 11");
        // It is still the saved 30, not 25, although LastOnline was five minutes back.
        Assert.Equal("30", PlayerPrefs.GetString("restTime"));
    }

    /// <summary>
    /// Tapping map1 leaves the menu for BeginToPlay. After three seconds the ball is near z 30 and
    /// the farthest block must be at least 10 units ahead of it.
    /// </summary>
    [Fact]
    public void Map_BuildsItsPoolAndRecyclesBlocksAheadWithItsPieces()
    {
        Launch();
        Run("tap map1", "wait 3");

        Assert.Equal(GameMode.BeginToPlay, Game.gameMod);
        Assert.Null(Find("Menu"));
        Assert.InRange(Ball.position.z, 29, 31);
        // Track sorts by z, so blocks[0] is the nearest block and Last() the farthest.
        GameObject[] blocks = Track("gameBlock");
        Assert.True(blocks.Last().transform.position.z >= 40);
        // The nearest track block's ground must carry the same colour as the start block, so the
        // map's colour reaches recycled blocks too.
        Assert.Equal(Child(blocks[0], "ground").GetComponent<MeshRenderer>().material.color, Find("StartBlock").GetComponent<MeshRenderer>().material.color);
        Assert.NotEmpty(Track("cubeCoin"));
        Assert.NotEmpty(Track("wall"));
        Assert.Empty(Track("bigWall"));

        // Held in the air, the ball passes everything.
        Run("press 360 300", "wait 5");
        // Five seconds held up brings big walls. Armour is absent after six more seconds and
        // present after three beyond that, which brackets its first appearance.
        Assert.NotEmpty(Track("bigWall"));
        Run("wait 6");
        Assert.Empty(Track("Armor"));
        Run("wait 3");
        Assert.NotEmpty(Track("Armor"));
    }

    /// <summary>
    /// A press starts the jump at once: the jump sound plays and isJump is set, and 0.3 s later the
    /// ball is at height 2. Releasing clears isJump and lands it back at 0 within 0.3 s.
    /// </summary>
    [Fact]
    public void Jump_WhileTheTouchIsHeld()
    {
        Launch();
        Run("tap map1", "wait 0.5", "press 360 300");
        Assert.True(Find("JumpController").GetComponent<JumpController>().jumpAudio.isPlaying);
        Assert.True(Ball.GetComponent<PlayerController>().isJump);
        Run("wait 0.3");
        Assert.Equal(2, Ball.position.y, 3);

        Run("release", "wait 0.3");
        Assert.False(Ball.GetComponent<PlayerController>().isJump);
        Assert.Equal(0, Ball.position.y, 3);
    }

    /// <summary>
    /// With the boost at 1, the count is 2 after one second and is already saved. Once the boost
    /// reaches 2, the next change in the count must be exactly +2.
    /// </summary>
    [Fact]
    public void Coins_CountByTheBoostAndAreSaved()
    {
        Launch();
        Run("tap map1", "wait 1");
        Assert.Equal(2, Coins);
        Assert.Equal(2, PlayerPrefs.GetInt("Coins"));

        // Waiting for the boost before taking the count keeps pickups made at boost 1 out of the
        // difference.
        RunUntil(() => Boost.val == 2);
        int before = Coins;
        RunUntil(() => Coins != before);
        Assert.Equal(before + 2, Coins);
    }

    /// <summary>
    /// The first mini wall takes the boost to 2. The label reads x2 and the ball's animator enters
    /// boostAnim.
    /// </summary>
    [Fact]
    public void Boost_EachMiniWallRaisesIt()
    {
        Launch();
        Run("tap map1");
        RunUntil(() => Boost.val == 2);
        Assert.Equal("x2", TextOf("Boost"));
        Assert.Equal("boostAnim", Ball.GetComponent<Animator>().state);
    }

    /// <summary>
    /// The magnet is active 3.5 s into map1, sits on the ball's position, and two more seconds must
    /// add coins. After a loss, Home hides it and parks every copy in SubCoins at (-40, -40, 0).
    /// </summary>
    [Fact]
    public void Magnet_PullsCoinsInFromItsPool_HomeResetsIt()
    {
        Launch();
        Run("tap map1", "wait 3.5");
        Magnet magnet = Game.magnet;
        Assert.True(magnet.gameObject.activeSelf);
        Assert.Equal(Ball.position, magnet.transform.position);
        int before = Coins;
        Run("wait 2");
        Assert.True(Coins > before);

        // RunUntilLost waits for GameMode.Play, the state in which these tests find the lose
        // screen with Home and Replay.
        RunUntilLost();
        Run("tap Home");
        Assert.False(magnet.gameObject.activeSelf);
        Transform pool = Find("SubCoins").transform;
        for (int i = 0; i < pool.childCount; i++)
        {
            Assert.Equal(new Vector3(-40, -40, 0), pool.GetChild(i).position);
        }

        // The next round's magnet comes as early as the first round's.
        Run("tap map1", "wait 3.5");
        Assert.True(magnet.gameObject.activeSelf);
    }

    /// <summary>
    /// After 1.8 s the blocks at z 20 and z 30 are still ahead. The test arms the first with armour
    /// and a big wall, and the next with a big wall.
    /// </summary>
    [Fact]
    public void Armour_PassesTheNextBigWallOnce()
    {
        Launch();
        Run("tap map1", "wait 1.8");
        GameObject[] blocks = Track("gameBlock");
        // First throws if no block sits exactly at z 20 or 30, so the preceding wait decides which
        // blocks can be picked.
        GameObject first = blocks.First(b => b.transform.position.z == 20), next = blocks.First(b => b.transform.position.z == 30);
        Child(first, "Armor").SetActive(true);
        Child(first, "bigWall").SetActive(true);
        Child(next, "bigWall").SetActive(true);

        Run("wait 1");
        Assert.Equal(GameMode.BeginToPlay, Game.gameMod);
        // One second on, the ball has passed the first wall without losing and that wall is gone,
        // so the armour was spent there. The second wall then ends the round.
        Assert.False(Child(first, "bigWall").activeSelf);
        Run("wait 1");
        Assert.Equal(GameMode.Play, Game.gameMod);
    }

    /// <summary>
    /// One frame after the ball is put at (20, 0.7, 0), it must be at (20, 0.7, 50). Only z
    /// changes.
    /// </summary>
    [Fact]
    public void Teleport_MovesTheBallToItsTargetKeepingItsHeight()
    {
        Launch();
        Ball.position = new Vector3(20, 0.7f, 0);
        EngineLoop.RunFrame();
        Assert.Equal(new Vector3(20, 0.7f, 50), Ball.position);
    }

    /// <summary>
    /// With 300 coins, below the 1000 price, the lose screen shows the count over the price and
    /// offers no buy button.
    /// </summary>
    [Fact]
    public void Lose_ShowsHomeReplayAndCoinsAgainstTheBallPrice()
    {
        PlayerPrefs.SetInt("Coins", 300);
        Launch();
        Run("tap map1");
        RunUntilLost();

        Assert.NotNull(Find("Home"));
        Assert.NotNull(Find("Replay"));
        Assert.Equal(Coins + "/1000", TextOf("BallText"));
        Assert.Null(Find("okBuyBall"));
    }

    /// <summary>
    /// Replay restarts the same map: a second later the ball is near z 10 and the start block keeps
    /// map1's colour.
    /// </summary>
    [Fact]
    public void ReplayRunsTheSameMap_HomeGoesBackToTheMenu()
    {
        Launch();
        Run("tap map1");
        Color map1 = Find("StartBlock").GetComponent<MeshRenderer>().material.color;
        RunUntilLost();
        Run("tap Replay", "wait 1");
        Assert.Equal(GameMode.BeginToPlay, Game.gameMod);
        Assert.InRange(Ball.position.z, 9, 11);
        Assert.Equal(map1, Find("StartBlock").GetComponent<MeshRenderer>().material.color);

        RunUntilLost();
        // Home restores the menu. The lose screen goes, the ball strip returns, the ball goes back
        // to the origin and the camera to (0, 2.5, -10), no track blocks stay active, and the
        // boost text is cleared.
        Run("tap Home", "wait 0.1");
        Assert.Equal(GameMode.Menu, Game.gameMod);
        Assert.NotNull(Find("Menu"));
        Assert.Null(Find("Lose"));
        Assert.NotNull(Find("second"));
        Assert.Equal(Vector3.zero, Ball.position);
        Assert.Equal(new Vector3(0, 2.5f, -10), Camera.main.transform.position);
        Assert.Empty(Track("gameBlock"));
        Assert.Equal("", TextOf("Boost"));
    }

    [Fact]
    public void NewBallFromTheLoseScreen_IsBoughtAndSelected()
    {
        // The third ball is bought and selected, so the second, left of it, is the one offered.
        PlayerPrefs.SetInt("Coins", 1500);
        PlayerPrefs.SetString("PLAYER_SCROLL", "-4 0 0 third");
        PlayerPrefs.SetInt("third", 1);
        Launch();
        Run("tap map1");
        RunUntilLost();
        // With enough coins, the price text gives way to the buy button.
        Assert.Null(Find("BallText"));
        int coins = Coins;

        // Buying returns to the menu with the offered ball selected at x 0 and saved as bought. It
        // takes the 1000 price and plays the buy particles.
        Run("tap okBuyBall", "wait 0.1");
        Assert.Equal(GameMode.Menu, Game.gameMod);
        Assert.Equal("second", Ball.name);
        Assert.Equal(0, Ball.position.x, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("second"));
        Assert.Equal(coins - 1000, Coins);
        Assert.True(Find("BallBuyParticle").GetComponent<ParticleSystem>().isPlaying);
    }

    /// <summary>
    /// A 160 px drag left from the centre, plus a wait, lets the strip settle on the second ball at
    /// x -2 and save that position with the ball's name.
    /// </summary>
    [Fact]
    public void BallStrip_SnapsToTheNearestBall_TapBuysALockedOne()
    {
        PlayerPrefs.SetInt("Coins", 500);
        Launch();
        Run("drag 360 320 200 320", "wait 2");
        Assert.Equal("second", Ball.name);
        Assert.Equal(-2, Find("Balls").transform.position.x, 3);
        Assert.Equal("-2 0 0 second", PlayerPrefs.GetString("PLAYER_SCROLL"));

        // Tapping the locked ball buys it: it is saved as 1, moved to layer 8, and the coins drop
        // from 500 to 200.
        Run("tap second");
        Assert.Equal(1, PlayerPrefs.GetInt("second"));
        Assert.Equal(8, Ball.gameObject.layer);
        Assert.Equal(200, Coins);
    }

    /// <summary>
    /// A 500 px swipe left turns to the next page at -660, plays the strip's sound, shows the left
    /// arrow and saves the position. The reverse swipe returns to 0, hides the arrow and stores
    /// leftArr as 0.
    /// </summary>
    [Fact]
    public void MapStrip_SwipesToTheNextAndPreviousPage()
    {
        Launch();
        Run("drag 600 800 100 800", "wait 1");
        Assert.Equal(-660, ((RectTransform)Find("Maps").transform).anchoredPosition.x);
        Assert.True(Find("Maps").GetComponent<AudioSource>().isPlaying);
        Assert.NotNull(Find("LeftArrow"));
        Assert.Equal(-660, PlayerPrefs.GetFloat("MapScrollPos"));

        Run("drag 100 800 600 800", "wait 1");
        Assert.Equal(0, ((RectTransform)Find("Maps").transform).anchoredPosition.x);
        Assert.Null(Find("LeftArrow"));
        Assert.Equal(0, PlayerPrefs.GetInt("leftArr"));
    }

    /// <summary>
    /// Starting on the second page with 600 coins, tapping the lock buys map2. The lock image and
    /// its cost child hide, best appears, map2 is saved, 500 coins are taken, and map2 can then
    /// start a round.
    /// </summary>
    [Fact]
    public void BuyMap_UnlocksItForCoins()
    {
        PlayerPrefs.SetInt("Coins", 600);
        PlayerPrefs.SetFloat("MapScrollPos", -660);
        Launch();
        Run("tap mapLock");
        Assert.False(Find("mapLock").GetComponent<Image>().enabled);
        Assert.False(Child(Find("mapLock"), "cost").activeSelf);
        Assert.NotNull(Find("best"));
        Assert.Equal(1, PlayerPrefs.GetInt("map2"));
        Assert.Equal(100, Coins);

        Run("tap map2");
        Assert.Equal(GameMode.BeginToPlay, Game.gameMod);
    }

    /// <summary>
    /// Last online 31 minutes ago against 30 left means the countdown ran out while away. The prize
    /// is therefore unlocked at launch and no time is shown.
    /// </summary>
    [Fact]
    public void TimedPrize_UnlockedAtZero_GivesCoinsAndStartsAgain()
    {
        Online(true);
        PlayerPrefs.SetInt("Coins", 5);
        PlayerPrefs.SetString("restTime", "30");
        PlayerPrefs.SetString("LastOnline", DateTime.UtcNow.AddMinutes(-31).ToString("yyyy-MM-dd-HH-mm-ss"));
        Launch();
        Assert.True(Find("GiveCoins").GetComponent<TicTacUI>().enabled);
        Assert.Null(Find("TimeText"));

        // Collecting adds 100 (5 to 105), shows the gain, restarts the countdown at 30 and locks
        // the prize again.
        Run("tap GiveCoins");
        Assert.Equal(105, Coins);
        Assert.Equal("+ 100", TextOf("upText"));
        Assert.Equal("30", TextOf("TimeText"));
        Assert.False(Find("GiveCoins").GetComponent<TicTacUI>().enabled);
    }

    /// <summary>
    /// At launch there is no ad button. After 61 s online it can be tapped, which saves Prize as 1,
    /// unlocks the prize and removes the button.
    /// </summary>
    [Fact]
    public void RewardedAd_AfterTheFirstOnlineMinute_UnlocksThePrize()
    {
        Online(true);
        Launch();
        Assert.Null(Find("Ads"));
        Run("wait 61", "tap Ads");
        Assert.Equal(1, PlayerPrefs.GetInt("Prize"));
        Assert.True(Find("GiveCoins").GetComponent<TicTacUI>().enabled);
        Assert.Null(Find("Ads"));

        // Once unlocked, the minute ticks stop counting the prize down.
        Run("wait 60");
        Assert.Equal("29", PlayerPrefs.GetString("restTime"));
    }

    /// <summary>
    /// These actions are checked through the console output that the base class redirects into log.
    /// </summary>
    [Fact]
    public void ShareLeaderboardAchievements_OpenTheLinkAndScreens()
    {
        Launch();
        Run("tap Share", "tap leader", "tap achive");
        Assert.Contains("OpenURL http://share.example/ballrunner", log.ToString());
        Assert.Contains("leaderboard shown", log.ToString());
        Assert.Contains("achievements shown", log.ToString());
    }

    [Fact]
    public void Quit_EndsTheProgram()
    {
        Launch();
        Run("tap quit");
        // Quitting is observed through the engine loop's flag.
        Assert.True(EngineLoop.quitRequested);
    }

    [Fact]
    public void LinkText_LogsTheClickedLink()
    {
        Launch();
        // "Read the rules or the credits" over 600 px from x 60: "rules" is characters 9 to 13.
        Run("tap 298 650");
        Assert.Contains("Click on the rules", log.ToString());
    }

    /// <summary>
    /// At 0.3 s into map1, coins nearer than z 8 are drawn and coins beyond z 12 are not. The
    /// Contains checks make sure both groups exist, so the All checks cannot pass on empty sets.
    /// </summary>
    [Fact]
    public void CoinReveal_ShowsCoinsAsTheyEnterTheTrigger()
    {
        Launch();
        Run("tap map1", "wait 0.3");
        GameObject[] coins = Track("cubeCoin");
        Assert.All(coins.Where(c => c.transform.position.z < 8), c => Assert.True(c.GetComponent<MeshRenderer>().enabled));
        Assert.All(coins.Where(c => c.transform.position.z > 12), c => Assert.False(c.GetComponent<MeshRenderer>().enabled));
        Assert.Contains(coins, c => c.transform.position.z < 8);
        Assert.Contains(coins, c => c.transform.position.z > 12);
    }
}
