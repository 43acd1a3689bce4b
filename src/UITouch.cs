/*
 * Turns taps on the screen-space UI into game actions. Update follows the first touch and records
 * its x at Began and at Ended. If the finger moved less than 20 pixels sideways, the release point
 * is raycast through the canvas's GraphicRaycaster, and the topmost hit's object name picks an
 * action: load a map, go home, replay, buy a map or ball, show ads, claim coins, share,
 * leaderboards or quit. Touches are ignored while gameMod is None or BeginToPlay.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using System.Collections.Generic;

public class UITouch : MonoBehaviour {

    /// <summary>
    /// Start reads both the GraphicRaycaster and the EventSystem from this object, so both must be
    /// on it.
    /// </summary>
    public GameObject canv; //Holds a reference to the screen space UI

     GraphicRaycaster gr; //Reference to the Graphic Raycaster, this will determine if the UI element has been clicked
    PointerEventData ped;   // reference to the event data required by our Graphic Raycaster
     EventSystem es;

    float first;
    float second;

    public AudioSource btnAudio;


    /// <summary>
    /// Static so other scripts can play the button sound; it is set from btnAudio in Start.
    /// </summary>
    public static AudioSource ButtonSound;
    public static Transform fromLoseTr;



    GameController gameControl;
    Shop shop;
    PlayerScroll ps;

    void Start(){
        gr = canv.GetComponent<GraphicRaycaster>();
        es = canv.GetComponent<EventSystem>();

        // GameController, PlayerScroll and Shop must sit on the same GameObject as this script.
        gameControl = this.GetComponent<GameController>();

        ps = this.GetComponent<PlayerScroll>();

        shop = this.GetComponent<Shop>();

        ButtonSound = btnAudio;
    }

    void Update()
    {
        // Only touch 0 is read; other fingers are ignored.
        if (Input.touchCount > 0 && gameControl.gameMod != GameMode.None && gameControl.gameMod != GameMode.BeginToPlay)
        {
            

            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                first = Input.GetTouch(0).position.x;
            }

            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                second = Input.GetTouch(0).position.x;

                // Start x 100 and end x 115 gives 15, a tap; end x 130 is treated as a swipe and
                // ignored. Vertical movement isn't checked.
                if (Mathf.Abs(second - first) < 20)
                {

                    Vector2 p = Input.GetTouch(0).position;

                    ped = new PointerEventData(es);
                    ped.position = p;

                    List<RaycastResult> hitObjects = new List<RaycastResult>();

                    // The results come back sorted, so index 0 is the topmost element under the
                    // finger.
                    gr.Raycast(ped, hitObjects);

                    if (hitObjects.Count != 0)
                    {

                        // Each name matches one branch at most; map4, map5 and GiveCoins play no
                        // button sound.
                        if (hitObjects[0].gameObject.name == "map1")
                        {
                            gameControl.InitilizeSpawn(1);
                            ButtonSound.Play();
                        }
                        if (hitObjects[0].gameObject.name == "map2")
                        {
                            gameControl.InitilizeSpawn(2);
                            ButtonSound.Play();
                        }
                        if (hitObjects[0].gameObject.name == "map3")
                        {
                            gameControl.InitilizeSpawn(3);
                            ButtonSound.Play();
                        }

                        if (hitObjects[0].gameObject.name == "map4")
                        {
                            gameControl.InitilizeSpawn(4);
                        }

                        if (hitObjects[0].gameObject.name == "map5")
                        {
                            gameControl.InitilizeSpawn(5);
                        }
                        if (hitObjects[0].gameObject.name == "Home")
                        {
                            gameControl.ResetAllGame();
                            ButtonSound.Play();
                        }
                        if (hitObjects[0].gameObject.name == "Replay")
                        {
                            gameControl.Replay();
                            ButtonSound.Play();
                        }

                        if (hitObjects[0].gameObject.name == "okBuyBall")
                        {
                            // The confirm button hides itself before the game resets and the shop
                            // coroutine starts.
                            hitObjects[0].gameObject.SetActive(false);
                            ButtonSound.Play();
                            gameControl.ResetAllGame();

                            StartCoroutine(shop.ResetBuyBall());

                        }

                        if (hitObjects[0].gameObject.name == "mapLock")
                        {

                            shop.BuyMap(hitObjects[0].gameObject.GetComponent<MapShopItem>());
                            ButtonSound.Play();
                        }

                        if (hitObjects[0].gameObject.name == "Ads")
                        {
                            gameControl.ShowAd();
                            ButtonSound.Play();
                        }

                        if (hitObjects[0].gameObject.name == "GiveCoins")
                        {
                            gameControl.GiveCoins(100);
                            // The same 100 is passed so the "+ 100" text matches the coins given,
                            // and the prize countdown restarts.
                            NetworkGlobalization.instance.LockPrize(100);
                        }

                        if (hitObjects[0].gameObject.name == "Share")
                        {
                            gameControl.Share();
                            ButtonSound.Play();
                        }
                        if (hitObjects[0].gameObject.name == "leader")
                        {
                            gameControl.ShowLeaderBoard();
                            ButtonSound.Play();
                        }
                        if (hitObjects[0].gameObject.name == "achive")
                        {
                            gameControl.ShowAchievments();
                            ButtonSound.Play();
                        }
                        if (hitObjects[0].gameObject.name == "quit")
                        {
                            // Application.Quit has no effect in the Editor.
                            Application.Quit();
                            ButtonSound.Play();
                        }
                    }

                }
            }

        }
    }
}
