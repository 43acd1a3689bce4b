using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the game on the main camera: starts a run on a map, follows the ball, turns touches into
/// jumps, shows the lose screen and goes back to the menu.
/// </summary>
public class GameController : MonoBehaviour
{
    public GameMode gameMod;
    public static Animator animUI;
    /// <summary>
    /// Seconds of the current run, 0 at each start.
    /// </summary>
    public static float currentTime;
    /// <summary>
    /// Seconds since the game started.
    /// </summary>
    public static float globalTime;

    public Animator uiAnimator;
    public Transform menu;
    public Transform losePanel;
    public ForBuyBall forBuyBall;
    public CoinController coinControl;
    public JumpController jumpControl;
    public Magnet magnet;
    public string shareLink;

    SpawnController spawn;
    PlayerScroll ps;
    Transform player;
    int map;
    Vector3 playerStart;
    Vector3 cameraStart;

    void Awake()
    {
        animUI = uiAnimator;
    }

    void Start()
    {
        spawn = GetComponent<SpawnController>();
        ps = GetComponent<PlayerScroll>();
        gameMod = GameMode.Menu;
    }

    public void ChangePlayer(Transform ball)
    {
        player = ball;
        PlayerController._Player = ball.GetComponent<Animator>();
        jumpControl.ChangePlayer(ball.GetComponent<PlayerController>());
    }

    public void InitilizeSpawn(int m)
    {
        map = m;
        menu.gameObject.SetActive(false);
        ps.HideVariables();
        playerStart = player.position;
        cameraStart = transform.position;
        spawn.Initilize(m);
        currentTime = 0;
        gameMod = GameMode.BeginToPlay;
    }

    void Update()
    {
        globalTime += Time.deltaTime;
        if (gameMod == GameMode.BeginToPlay)
        {
            currentTime += Time.deltaTime;
            // The camera keeps its distance to the ball along z.
            transform.position = new Vector3(cameraStart.x, cameraStart.y, cameraStart.z + player.position.z - playerStart.z);

            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    jumpControl.SendMessage("StartJump");
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    jumpControl.SendMessage("StopJump");
                }
            }
        }
    }

    /// <summary>
    /// Shows the lose screen. With 1000 coins or more it offers a random ball not yet bought.
    /// </summary>
    public void Lose()
    {
        gameMod = GameMode.Play;
        losePanel.gameObject.SetActive(true);
        if (coinControl.currentCount < 1000)
        {
            forBuyBall.ShowText();
            return;
        }
        List<Transform> notBought = ps.playerVariables.FindAll(t => !t.GetComponent<BallShopItem>().isPurchased);
        if (notBought.Count == 0)
        {
            forBuyBall.HideAllBallInfo();
        }
        else
        {
            UITouch.fromLoseTr = notBought[Random.Range(0, notBought.Count)];
            forBuyBall.ShowBallBtn();
        }
    }

    public void ResetAllGame()
    {
        gameMod = GameMode.Menu;
        spawn.ResetSpawn();
        Boost.Reset();
        magnet.Reset();
        magnet.gameObject.SetActive(false);
        player.position = playerStart;
        transform.position = cameraStart;
        ps.UnHideVariables();
        losePanel.gameObject.SetActive(false);
        menu.gameObject.SetActive(true);
    }

    public void Replay()
    {
        ResetAllGame();
        InitilizeSpawn(map);
    }

    public void GiveCoins(int count)
    {
        coinControl.AddCoins(count);
    }

    public void ShowAd()
    {
        NetworkGlobalization.instance.ShowRewardedAd();
    }

    public void Share()
    {
        Application.OpenURL(shareLink);
    }

    public void ShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievments()
    {
        Social.ShowAchievementsUI();
    }
}
