/*
 * Runs a carousel of selectable balls under rectObj, dragged in world space by raycasts onto the
 * touchPlane during Menu mode. On release, GoToClose picks the ball nearest scrollPosition.x,
 * tells the GameController through ChangePlayer, swaps which PlayerController is enabled, and
 * animates the strip so that ball lands in the slot. The chosen ball and the strip position are
 * saved as one string and restored by LoadPlayer at start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerScroll : MonoBehaviour
{
    public List<Transform> playerVariables;
    public Transform rectObj;
    /// <summary>
    /// Static, so the chosen ball is shared by every PlayerScroll instance.
    /// </summary>
    public static Transform selected;
    /// <summary>
    /// Point whose x marks the snap slot; distances for choosing the nearest ball are measured from
    /// it.
    /// </summary>
    public Vector3 scrollPosition;
    float fingerOffset;
    bool yesAnim;
    Vector3 target;
    GameController gameControl;
    Shop shop;
    // Start is called before the first frame update
    void Start()
    {
        gameControl = GetComponent<GameController>();
        shop = GetComponent<Shop>();
        LoadPlayer();
    }

    public void HideVariables()
    {
        // Leaves only the selected ball visible; UnHideVariables below shows them all again.
        foreach(Transform t in playerVariables)
        {
            if (t != selected)
            {
                t.gameObject.SetActive(false);
            }
        }
    }

    public void UnHideVariables()
    {
        foreach (Transform t in playerVariables)
        {
                t.gameObject.SetActive(true);
        }
    }
    void MovePlayerVariables(float x)
    {
        rectObj.position = new Vector3(x, rectObj.position.y, rectObj.position.z);
    }

    void StartAnim(float offset)
    {
        target = new Vector3(rectObj.position.x + offset, rectObj.position.y, rectObj.position.z);
        yesAnim = true;
    }

    public void SavePlayer(Vector3 pos, string name)
    {
        // Stored as four space-separated fields, x y z name, which LoadPlayer reads back with
        // Split(' ').
        string s = pos.x.ToString() + " " + pos.y.ToString() + " " + pos.z.ToString() + " " + name;
        PlayerPrefs.SetString("PLAYER_SCROLL", s);
    }

    public void LoadPlayer()
    {
        if (PlayerPrefs.HasKey("PLAYER_SCROLL"))
        {
            Vector3 pos;
            string loadedPos = PlayerPrefs.GetString("PLAYER_SCROLL");
            string[] splitted = loadedPos.Split(' ');
            pos = new Vector3(float.Parse(splitted[0]), float.Parse(splitted[1]), float.Parse(splitted[2]));
            rectObj.position = pos;

            foreach(Transform t in playerVariables)
            {
                if (t.name == splitted[3])
                {
                    gameControl.ChangePlayer(t);
                    selected = t;
                    break;
                }
            }
            // If the saved name matches no ball, the ball nearest the loaded position is selected.
            if (selected == null)
            {
                // selected must be non-null here because GoToClose disables its PlayerController
                // before switching.
                selected = playerVariables[0];
                GoToClose();
            }
        }
        else
        {
            gameControl.ChangePlayer(playerVariables[0]);
            selected = playerVariables[0];
            SavePlayer(new Vector3(rectObj.position.x, rectObj.position.y, rectObj.position.z), selected.name);
        }
    }

    public void GoToClose()
    {
        // Picks the ball whose x is closest to scrollPosition.x; of two at the same distance, the
        // later one in playerVariables.
        Dictionary<float, Transform> distances = new Dictionary<float, Transform>();

        foreach (Transform t in playerVariables)
        {
            float offs = Mathf.Abs(t.position.x - scrollPosition.x);
            distances[offs] = t;
        }

        // The smallest distance sorts first. For example, balls at -1.2 and 0.8 with
        // scrollPosition.x at 0 give keys 1.2 and 0.8, so the second ball wins.
        var sorted = distances.Keys.OrderBy(p => p).ToList();
        Transform closest = distances[sorted.First()];
        float retOffs = sorted.First();
        selected.GetComponent<PlayerController>().enabled = false;
        closest.GetComponent<PlayerController>().enabled = true;
        gameControl.ChangePlayer(closest);
        selected = closest;


        // The shift sign follows the ball's world x. With scrollPosition.x at 0, a ball at -1.2
        // moves the strip by +1.2, so it lands on 0. The saved position is where the animation
        // ends, not where the strip is now.
        if (closest.position.x < 0)
        {
            StartAnim(retOffs);
            SavePlayer(new Vector3(rectObj.position.x + retOffs, rectObj.position.y, rectObj.position.z), closest.name);
        }
        else
        {
            StartAnim(-retOffs);
            SavePlayer(new Vector3(rectObj.position.x - retOffs, rectObj.position.y, rectObj.position.z), closest.name);
        }
    }

    public void GoToCloseFromLose(Transform t)
    {

            // Same selection and shift as GoToClose, but for a given ball and applied at once,
            // without the Lerp animation.
            float offs = Mathf.Abs(t.position.x - scrollPosition.x);
            selected.GetComponent<PlayerController>().enabled = false;
            t.GetComponent<PlayerController>().enabled = true;
            gameControl.ChangePlayer(t);
            selected = t;
            if (t.position.x < 0)
            {
                SavePlayer(new Vector3(rectObj.position.x + offs, rectObj.position.y, rectObj.position.z), t.name);
                rectObj.position  = new Vector3 (rectObj.position.x + offs, rectObj.position.y, rectObj.position.z);
            }
            else
            {
                SavePlayer(new Vector3(rectObj.position.x - offs, rectObj.position.y, rectObj.position.z), t.name);
                rectObj.position = new Vector3(rectObj.position.x - offs, rectObj.position.y, rectObj.position.z);
            }
    }
    // Update is called once per frame
    private void Update()
    {
        if (yesAnim)
        {
            // Each frame moves deltaTime*10 of the remaining gap. Unity's Vector3 equality is
            // approximate, so the slowing approach still ends up counting as arrived.
            rectObj.position = Vector3.Lerp(rectObj.position, target, Time.deltaTime * 10);
            if (rectObj.position == target)
            {
                yesAnim = false;
            }
        }

        if (gameControl.gameMod == GameMode.Menu &&  Input.touchCount > 0)
        {
                // In Menu mode, touches on the lower half of the screen drive the carousel and
                // stop any running snap.
                if (Input.GetTouch(0).position.y < Screen.height / 2)
                {
                    yesAnim = false;
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                    // The layer mask excludes layer 8 from the raycast.
                    if (Physics.Raycast(ray, out hit, 1000, ~(1 << 8)))
                    {
                        if (hit.collider.gameObject.tag == "touchPlane")
                        {
                            Vector3 touchPosition = hit.point;
                            // fingerOffset keeps the gap between finger and strip during a drag.
                            // With the strip at x 2 and a touch at 3 it is -1, so a later touch at
                            // 5 puts the strip at 4.
                            fingerOffset = Mathf.Abs(touchPosition.x - rectObj.position.x);
                            if ((touchPosition.x - rectObj.position.x) > 0)
                            {
                                fingerOffset = (fingerOffset * -1);
                            }
                               
                        }
                    }
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                    if (Physics.Raycast(ray, out hit, 1000, ~(1 << 8)))
                    {
                        if (hit.collider.gameObject.tag == "touchPlane")
                        {
                            Vector3 touchPosition = hit.point;
                            // Plane hits with an absolute y of 1 or more leave the strip where it
                            // is.
                            if (Mathf.Abs(touchPosition.y) < 1)
                            {
                                MovePlayerVariables(touchPosition.x + fingerOffset);
                            }
                        }
                    }

                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                    if (Physics.Raycast(ray, out hit, 1000, ~(1 << 8)))
                    {
                        if (hit.collider.gameObject.tag == "player")
                        {
                            // Releasing on an object tagged player hands its BallShopItem to the
                            // shop.
                            if (!yesAnim)
                            {
                                Debug.Log("BUY BUY BUY!!!!!!");
                                shop.BuyBall(hit.collider.gameObject.GetComponent<BallShopItem>());
                            }
                        }
                    }
                    // Every release snaps the nearest ball into place, whether or not the ray hit
                    // a ball or the plane.
                    GoToClose();
                }
            }
        }
    }
}
