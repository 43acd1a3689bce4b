// Does the Unity player's part: builds in code the scene that the game's scripts expect. Nothing
// is drawn: meshes, sprites and materials are blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Scene
{
    /// <summary>The canvas, for finding and showing UI elements.</summary>
    public static Transform canvas;

    /// <summary>Builds the menu, the ball strip, the track's blocks and the game's objects; the
    /// first frame then sends Awake and Start.</summary>
    public static void Build()
    {
        // Camera.main finds the camera by this tag. Every world position below is set with this
        // camera's start at (0, 2.5, -10) in view.
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 2.5f, -10);
        cam.AddComponent<Camera>();
        // Behind the camera, at the blocks' height: each block that the ball has left enters it.
        Box(cam, new Vector3(0, -3.5f, -2), new Vector3(20, 1, 1), true);
        // GameController and Shop fetch SpawnController and PlayerScroll with GetComponent on
        // their own object, so all these controllers must share the camera.
        var gameControl = cam.AddComponent<GameController>();
        var spawn = cam.AddComponent<SpawnController>();
        var uiTouch = cam.AddComponent<UITouch>();
        var playerScroll = cam.AddComponent<PlayerScroll>();
        var shop = cam.AddComponent<Shop>();
        // As a child of the camera, TEST_SPAWN starts at world (0, 0, 5) and moves with the
        // camera. Its 10x4x1 trigger box runs ahead of the ball.
        var testSpawn = World("TEST_SPAWN", "Untagged", new Vector3(0, -2.5f, 15), cam.transform);
        Box(testSpawn, Vector3.zero, new Vector3(10, 4, 1), true);
        testSpawn.AddComponent<TEST_SPAWN>();

        // The UI: the canvas is centred on the screen, so each element's position is its pixel.
        GameObject canv = Ui("Canvas", null, 360, 640, 720, 1280);
        // Commands searches and prints the UI from here.
        canvas = canv.transform;
        canv.AddComponent<GraphicRaycaster>();
        canv.AddComponent<EventSystem>();
        Transform menu = Ui("Menu", canvas, 0, 0, 720, 1280).transform;
        GameObject maps = Ui("Maps", menu, 0, 150, 600, 240);
        var mapScroll = maps.AddComponent<MapScroll>();
        maps.AddComponent<AudioSource>();
        for (int i = 1; i <= 5; i++)
        {
            // Pages are 660 apart: 600 wide plus a 60 gap. With the canvas centred, map2 starts at
            // x 360 + 660 = 1020, past the 720-pixel width, so only one page is on screen before
            // scrolling.
            Transform page = Button("map" + i, maps.transform, 660 * (i - 1), 0, 600, 240).transform;
            if (i > 1)
            {
                // Each map after the first gets a lock button covering its page, so map1 needs no
                // purchase.
                GameObject mapLock = Button("mapLock", page, 0, 0, 600, 240).gameObject;
                var item = mapLock.AddComponent<MapShopItem>();
                item.name = "map" + i;
                // Prices rise by 500 a map: map2 costs 500 and map5 costs 2000.
                item.cost = 500 * (i - 1);
                Label("cost", mapLock.transform, 0, 0, item.cost.ToString());
                item.bestText = Label("best", page, 0, -90, "best").transform;
            }
        }
        // The arrows pass raycast false, so they don't take raycasts.
        mapScroll.leftArrow = Button("LeftArrow", menu, -330, 150, 40, 80, false).transform;
        mapScroll.rightArrow = Button("RightArrow", menu, 330, 150, 40, 80, false).transform;
        var coins = Label("Coins", menu, 0, 580, "0").gameObject.AddComponent<CoinController>();
        // The coin label's own Text is the one CoinController rewrites.
        coins.coinText = coins.GetComponent<Text>();
        Image prize = Button("GiveCoins", menu, -250, 420, 140, 140, false);
        // The prize box starts without its wobble; TicTacUI turns only while enabled.
        prize.gameObject.AddComponent<TicTacUI>().enabled = false;
        Text timeText = Label("TimeText", menu, -250, 320, "30");
        Image progress = Button("Progress", menu, -250, 290, 140, 20, false);
        // NoInternet shares TimeText's spot at (-250, 320) and starts inactive, so only one of
        // them shows there at a time.
        Image noInternet = Button("NoInternet", menu, -250, 320, 140, 60, false);
        noInternet.gameObject.SetActive(false);
        Image ads = Button("Ads", menu, -80, 420, 120, 100);
        ads.gameObject.SetActive(false);
        Text upText = Label("upText", menu, 0, 350, "");
        upText.gameObject.SetActive(false);
        Button("Share", menu, 100, 360, 100, 80);
        Button("leader", menu, 220, 360, 100, 80);
        Button("achive", menu, 100, 470, 100, 80);
        Button("quit", menu, 300, 580, 100, 80);
        GameObject links = Ui("Links", menu, 0, 10, 600, 40);
        links.AddComponent<TextPic>().text = "Read the <a href=rules>rules</a> or the <a href=credits>credits</a>";
        links.AddComponent<testHref>();

        // The lose panel covers the whole canvas and stays inactive until GameController.Lose
        // turns it on.
        Transform lose = Ui("Lose", canvas, 0, 0, 720, 1280).transform;
        lose.gameObject.SetActive(false);
        Button("Home", lose, -150, 300, 200, 120);
        Button("Replay", lose, 150, 300, 200, 120);
        GameObject forBuy = Ui("ForBuyBall", lose, 0, 120, 300, 100);
        var forBuyBall = forBuy.AddComponent<ForBuyBall>();
        forBuyBall.all_Obj = forBuy.transform;
        // The price label and the buy button share the panel's centre. Lose calls either ShowText
        // or ShowBallBtn on this ForBuyBall.
        forBuyBall.moneyText = Label("BallText", forBuy.transform, 0, 0, "");
        forBuyBall.textObj = forBuyBall.moneyText.transform;
        forBuyBall.ballBtn = Button("okBuyBall", forBuy.transform, 0, 0, 300, 100).transform;
        forBuyBall.coinControl = coins;
        // Boost sits on the canvas itself, not in Menu, so it stays visible while InitilizeSpawn
        // has the menu hidden.
        Text boostText = Label("Boost", canvas, 0, 500, "");

        // The ball strip, in the lower half of the screen; bought balls are on layer 8.
        GameObject balls = World("Balls", "Untagged", Vector3.zero, null);
        var magnet = World("Magnet", "Untagged", Vector3.zero, null).AddComponent<Magnet>();
        var boostEffect = World("BoostEffect", "Untagged", Vector3.zero, null);
        string[] names = { "first", "second", "third" };
        playerScroll.playerVariables = new List<Transform>();
        foreach (string n in names)
        {
            int index = playerScroll.playerVariables.Count;
            // Balls lie 2 apart along x: first at 0, second at 2, third at 4.
            GameObject ball = World(n, "player", new Vector3(2 * index, 0, 0), balls.transform);
            // Only the first ball starts on layer 8, the bought layer.
            ball.layer = index == 0 ? 8 : 0;
            Box(ball, Vector3.zero, new Vector3(1, 1, 1), false);
            ball.AddComponent<MeshRenderer>();
            ball.AddComponent<Animator>();
            // All three balls share one magnet.
            ball.AddComponent<PlayerController>().magnet = magnet;
            var boost = ball.AddComponent<Boost>();
            boost.obj = boostEffect.transform;
            boost.t = boostText;
            var item = ball.AddComponent<BallShopItem>();
            item.name = n;
            // Prices are 0, 300 and 600.
            item.cost = 300 * index;
            // Colours run (1,0,0), (1,0.5,0) and (1,1,0), from red to yellow.
            item.ballMaterial = new Material { color = new Color(1, index / 2f, 0) };
            item.img = new GameObject("lock", typeof(Image)).GetComponent<Image>();
            item.img.transform.SetParent(ball.transform);
            // The lock image shows on the second and third balls, which are not yet bought.
            item.img.gameObject.SetActive(index > 0);
            playerScroll.playerVariables.Add(ball.transform);
        }
        playerScroll.rectObj = balls.transform;
        // The plane sits at z 1, behind the balls' boxes, which span z -0.5 to 0.5. A +z ray
        // through a ball meets the ball before the plane.
        Box(World("touchPlane", "touchPlane", new Vector3(0, 0, 1), null), Vector3.zero, new Vector3(100, 2, 0.1f), false);

        // The track: the start block, then a pool of blocks for each map.
        GameObject start = World("StartBlock", "Untagged", Vector3.zero, null);
        start.AddComponent<MeshRenderer>().material.color = new Color(0.5f, 0.5f, 0.5f);
        // The box is 3 wide and 10 long, centred one unit down, so its top face is at y -0.5.
        Box(start, new Vector3(0, -1, 0), new Vector3(3, 1, 10), false);
        GameObject blocks = World("Blocks", "Untagged", Vector3.zero, null);
        // The templates live under an inactive parent, so they never take part in play themselves;
        // SpawnController keeps copies of them in its pool.
        blocks.SetActive(false);
        List<OriginalItem>[] lists = { spawn.original, spawn.original2, spawn.original3, spawn.original4, spawn.original5 };
        for (int m = 0; m < lists.Length; m++)
        {
            GameObject block = World("block" + (m + 1), "gameBlock", Vector3.zero, blocks.transform);
            // Each template's 10-long box matches offsetZ and currentZ below.
            Box(block, new Vector3(0, -1, 0), new Vector3(3, 1, 10), false);
            // Along a block's z, from -5 to 5, the layout runs: coins at -4 and -3, wall at -2,
            // coin at -1, Armor at 0, coin at 1, Magnet at 2, bigWall at 4.
            Coin(block.transform, -4, false);
            Coin(block.transform, -3, false);
            // Ground colour shifts by map: map1 gets (0, 0.6, 1) and map5 gets (0.8, 0.6, 0.2).
            World("ground", "Untagged", Vector3.zero, block.transform).AddComponent<MeshRenderer>().material.color = new Color(0.2f * m, 0.6f, 1 - 0.2f * m);
            Piece("wall", block.transform, -2, new Vector3(3, 1, 0.3f));
            Coin(block.transform, -1, false);
            Piece("Armor", block.transform, 0, new Vector3(0.5f, 0.5f, 0.5f));
            Coin(block.transform, 1, false);
            Piece("Magnet", block.transform, 2, new Vector3(0.5f, 0.5f, 0.5f));
            Piece("bigWall", block.transform, 4, new Vector3(3, 1, 0.5f));
            // Each map's pool holds 4 copies of its one block.
            lists[m].Add(new OriginalItem { g = block, count = 4 });
        }
        spawn.startBlock = start.transform;
        spawn.globalPosition = new Vector3(0, -100, 0);
        spawn.offsetZ = 10;
        // Both equal the block length of 10.
        spawn.currentZ = 10;
        spawn.gameBlock = cam.AddComponent<AudioSource>();

        // The magnet, hidden until picked up, with its pool of coins.
        Box(magnet.gameObject, Vector3.zero, new Vector3(8, 4, 8), true);
        // The magnet's template coin is made visible and parked under the inactive Blocks, so it
        // is never in play itself.
        magnet.originalCubeCoin = Coin(blocks.transform, 0, true).gameObject;
        magnet.pc = World("MagnetParticle", "Untagged", Vector3.zero, null).AddComponent<ParticleSystem>();
        // It starts off; PlayerController.MagnetOn turns it on for magnetTime seconds.
        magnet.gameObject.SetActive(false);

        var jump = World("JumpController", "Untagged", Vector3.zero, null).AddComponent<JumpController>();
        jump.jumpAudio = jump.gameObject.AddComponent<AudioSource>();

        var network = World("NetworkGlobalization", "Untagged", Vector3.zero, null).AddComponent<NetworkGlobalization>();
        network.unlockPrizeSound = network.gameObject.AddComponent<AudioSource>();
        network.moneyAudio = network.gameObject.AddComponent<AudioSource>();
        network.tictacObj = prize.transform;
        network.NoOpenPrize = new Sprite();
        network.TimeText = timeText;
        network.ProgressImage = progress;
        network.AdBtn = ads.transform;
        network.NoInternet = noInternet;
        network.upText = upText;

        var particle = World("BallBuyParticle", "Untagged", Vector3.zero, null).AddComponent<BallBuyParticle>();
        particle.pc = particle.gameObject.AddComponent<ParticleSystem>();

        // A gate beside the track and its target.
        GameObject gate = World("Teleport", "Untagged", new Vector3(20, 0, 0), null);
        Box(gate, Vector3.zero, new Vector3(1, 2, 1), true);
        gate.AddComponent<Teleport>().tp = World("TeleportTarget", "Untagged", new Vector3(20, 0, 50), null).transform;

        // GameController.Awake copies this Animator into the static animUI.
        gameControl.uiAnimator = canv.AddComponent<Animator>();
        gameControl.menu = menu;
        gameControl.losePanel = lose;
        gameControl.forBuyBall = forBuyBall;
        gameControl.coinControl = coins;
        gameControl.jumpControl = jump;
        gameControl.magnet = magnet;
        gameControl.shareLink = "http://share.example/ballrunner";
        uiTouch.canv = canv;
        uiTouch.btnAudio = cam.AddComponent<AudioSource>();
        shop.coinControl = coins;
        shop.ballBuyParticle = particle;
    }

    /// <summary>
    /// The tag is set before parenting. The local position is set after SetParent, so it is
    /// measured from the parent, or from the world origin when parent is null.
    /// </summary>
    static GameObject World(string name, string tag, Vector3 position, Transform parent)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go;
    }

    static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
    }

    /// <summary>A pick-up or wall on a block: a trigger standing on the block at local z.</summary>
    static GameObject Piece(string tag, Transform block, float z, Vector3 size)
    {
        // The object is named and tagged alike, and raised by half its height so its bottom rests
        // on the block's local y 0. For example, a wall of height 1 sits at y 0.5.
        GameObject go = World(tag, tag, new Vector3(0, size.y / 2, z), block);
        Box(go, Vector3.zero, size, true);
        go.AddComponent<MeshRenderer>();
        return go;
    }

    /// <summary>A coin; the track's coins stay unseen until TEST_SPAWN shows them.</summary>
    static MeshRenderer Coin(Transform parent, float z, bool seen)
    {
        var mesh = Piece("cubeCoin", parent, z, new Vector3(0.5f, 0.5f, 0.5f)).GetComponent<MeshRenderer>();
        // Coins built for the track start hidden; the magnet's template coin passes true.
        mesh.enabled = seen;
        return mesh;
    }

    static GameObject Ui(string name, Transform parent, float x, float y, float width, float height)
    {
        // Passing RectTransform here is what makes the cast on the next line valid.
        var go = new GameObject(name, typeof(RectTransform));
        var rect = (RectTransform)go.transform;
        rect.SetParent(parent);
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return go;
    }

    static Image Button(string name, Transform parent, float x, float y, float width, float height, bool raycast = true)
    {
        var img = Ui(name, parent, x, y, width, height).AddComponent<Image>();
        // Buttons take raycasts unless told otherwise; decorative images pass false.
        img.raycastTarget = raycast;
        return img;
    }

    /// <summary>Labels don't take raycasts.</summary>
    static Text Label(string name, Transform parent, float x, float y, string text)
    {
        // Every label gets the same 200x60 box.
        var label = Ui(name, parent, x, y, 200, 60).AddComponent<Text>();
        label.text = text;
        label.raycastTarget = false;
        return label;
    }
}
