/*
 * Checks the edge rules that the jobs depend on, using the same launch and command runner as the
 * job tests. The rules covered are the prize countdown with and without the time server, how the
 * ball strip picks a ball, what happens with too few coins or too short a drag, the boost's
 * limits, the magnet's coin ring and coin placement on a copied block. Each test seeds PlayerPrefs
 * before Launch when it needs saved state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void Prize_Offline_ShowsNoInternet()
    {
        Launch();
        Assert.NotNull(Find("NoInternet"));
        Assert.Null(Find("TimeText"));
        Assert.Null(Find("Progress"));
    }

    /// <summary>
    /// The saved 30 minus 12 minutes away gives 18, and the bar shows 18 / 30 = 0.6. Just over a
    /// minute online takes it to 17, both on screen and in the saved restTime.
    /// </summary>
    [Fact]
    public void Prize_CountsDownFromTheSavedTime_ThenEachOnlineMinute()
    {
        Online(true);
        PlayerPrefs.SetString("restTime", "30");
        PlayerPrefs.SetString("LastOnline", DateTime.UtcNow.AddMinutes(-12).ToString("yyyy-MM-dd-HH-mm-ss"));
        Launch();
        Assert.Equal("18", TextOf("TimeText"));
        Assert.Equal(0.6f, Find("Progress").GetComponent<Image>().fillAmount, 3);

        Run("wait 60.1");
        Assert.Equal("17", TextOf("TimeText"));
        Assert.Equal("17", PlayerPrefs.GetString("restTime"));
    }

    [Fact]
    public void BallStrip_SavedNameOfNoBall_SelectsTheNearest_ATieTheLater()
    {
        // The saved name matches no ball, so launch selects the ball nearest the saved x of -2,
        // which is the second.
        PlayerPrefs.SetString("PLAYER_SCROLL", "-2 0 0 removed");
        Launch();
        Assert.Equal("second", Ball.name);

        // Released halfway between the second and the third ball.
        Run("drag 488 320 360 320", "wait 2");
        // On an exact tie the strip takes the later ball, and that ball can still start a round.
        Assert.Equal("third", Ball.name);
        Run("tap map1");
        Assert.Equal(GameMode.BeginToPlay, Game.gameMod);
    }

    /// <summary>
    /// With 100 coins, tapping the second ball leaves it unsaved and on layer 0. On the second
    /// page, the lock stays shown, map2 stays unbought and will not start, and the coins stay at
    /// 100.
    /// </summary>
    [Fact]
    public void TooFewCoins_BuyNeitherABallNorAMap()
    {
        PlayerPrefs.SetInt("Coins", 100);
        Launch();
        Run("tap second", "wait 1");
        Assert.Equal(0, PlayerPrefs.GetInt("second"));
        Assert.Equal(0, GameObject.Find("second").layer);

        Run("drag 600 800 100 800", "wait 1", "tap mapLock", "tap map2");
        Assert.True(Find("mapLock").GetComponent<Image>().enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("map2"));
        Assert.Equal(100, Coins);
        Assert.Equal(GameMode.Menu, Game.gameMod);
    }

    [Fact]
    public void MapStrip_ShortDragSnapsBackSilently()
    {
        Launch();
        // A 30 px drag is too short to turn the page, so the strip returns to 0 silently and saves
        // 0.
        Run("drag 400 800 370 800", "wait 1");
        Assert.Equal(0, ((RectTransform)Find("Maps").transform).anchoredPosition.x);
        Assert.False(Find("Maps").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0, PlayerPrefs.GetFloat("MapScrollPos"));
    }

    /// <summary>
    /// Eight seconds of map1 push the boost to its cap of 5. Holding the ball up then passes no
    /// walls, and after 3 s, past 2.5 s, the boost falls back to 1 with an empty label.
    /// </summary>
    [Fact]
    public void Boost_CappedAtFive_GoneAfterTwoAndAHalfSecondsWithoutAWall()
    {
        Launch();
        Run("tap map1", "wait 8");
        Assert.Equal("x5", TextOf("Boost"));
        Assert.Equal(5, Boost.val);

        Run("press 360 300", "wait 3");
        Assert.Equal("", TextOf("Boost"));
        Assert.Equal(1, Boost.val);
    }

    [Fact]
    public void MagnetPool_RingUsesEveryCopy()
    {
        Launch();
        Magnet magnet = Game.magnet;
        // The magnet is switched on by hand and given a frame before its pool is used.
        magnet.gameObject.SetActive(true);
        EngineLoop.RunFrame();
        for (int i = 0; i < magnet.count; i++)
        {
            magnet.GetSubCoin(new Vector3(0, 50, i));
        }
        Transform pool = Find("SubCoins").transform;
        // After count requests, every copy in SubCoins must have been placed at y 50, so the ring
        // skips none.
        for (int i = 0; i < pool.childCount; i++)
        {
            Assert.Equal(50, pool.GetChild(i).position.y);
        }
    }

    [Fact]
    public void SetCubeCoins_MovesEveryCoin()
    {
        Launch();
        var spawn = Camera.main.GetComponent<SpawnController>();
        // A fresh copy of the first block template goes through SetCubeCoins. Afterwards it has no
        // direct child named cubeCoin, and Cubes holds 4 children.
        GameObject block = UnityEngine.Object.Instantiate(spawn.original[0].g);
        spawn.SetCubeCoins(block);
        Assert.Null(Child(block, "cubeCoin"));
        Assert.Equal(4, Child(block, "Cubes").transform.childCount);
    }
}
