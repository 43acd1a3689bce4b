/*
 * Pages a horizontal map strip one `step` at a time in response to swipes on the upper half of the
 * screen, and keeps its position and arrow visibility in PlayerPrefs. Update reads the touch start
 * and end and picks a target through leftSwap, rightSwap or currentSwap. GoToCurrent then starts
 * the animation, and AnimToCurrent moves the strip each frame until it arrives. Only on arrival
 * does it update currPos and the arrows. Start must run first, since every path uses rectTr and
 * the computed borders.
 */
using UnityEngine;

public class MapScroll : MonoBehaviour
{
    public Transform leftArrow;
    public Transform rightArrow;
    float offset;
    /// <summary>
    /// Destination of the current snap animation, set by the three swap methods before GoToCurrent
    /// starts it.
    /// </summary>
    Vector2 target;
    public bool toCurrent;
    float right;
    float left;
    Transform current;
    RectTransform rectTr;
    float firstX;
    float secondX;
    /// <summary>
    /// Settled x of the strip, changed only when an animation reaches its target, so swipe
    /// decisions use the last resting page rather than an in-between position.
    /// </summary>
    float currPos;
    float time;
    bool timer;
    float leftBorder;
    float rightBorder;
    GameController gameControl;
    AudioSource switchSound;
    bool soundPlay;
    /// <summary>
    /// Minimum horizontal finger travel, in screen pixels, between touch start and end for a swipe
    /// to change page; shorter drags snap back.
    /// </summary>
    public float swapValue = 50f;
    public float step = 660f;
    float speed = 2500f;

    void Start()
    {
        rightBorder = 0f;
        // Pages sit at 0, -step, -2*step and so on; for example, 3 children and step 660 give a
        // left border of -1320.
        leftBorder = (gameObject.transform.childCount - 1) * -step;
        rectTr = GetComponent<RectTransform>();
        currPos = rectTr.anchoredPosition.x;
        gameControl = Camera.main.GetComponent<GameController>();
        switchSound = GetComponent<AudioSource>();
        // rectTr must be assigned above because LoadCurrentPos writes to it. With no saved key,
        // GetFloat yields 0, the right border, which matches the arrow defaults set next.
        LoadCurrentPos();
        LoadArrowStats();
    }

    void GoToCurrent()
    {
        toCurrent = true;
        // soundPlay is raised only by a real page change, so a snap back is silent.
        if (soundPlay)
        {
            switchSound.Play();
            soundPlay = false;
        }
    }

    public void SaveCurrentPos(float pos)
    {
        PlayerPrefs.SetFloat("MapScrollPos", pos);
    }

    public void LoadCurrentPos()
    {
        float p = PlayerPrefs.GetFloat("MapScrollPos");
        currPos = p;
        rectTr.anchoredPosition = new Vector2(currPos, rectTr.anchoredPosition.y);
    }

    void LoadArrowStats()
    {
        if (!PlayerPrefs.HasKey("rightArr"))
        {
            rightArrow.gameObject.SetActive(true);
            PlayerPrefs.SetInt("rightArr", 1);
        }
        else
        {
            int r = PlayerPrefs.GetInt("rightArr");
            if (r == 0)
            {
                rightArrow.gameObject.SetActive(false);
            }
            else
            {
                rightArrow.gameObject.SetActive(true);
            }
        }

        if (!PlayerPrefs.HasKey("leftArr"))
        {
            leftArrow.gameObject.SetActive(false);
            PlayerPrefs.SetInt("leftArr", 0);
        }
        else
        {
            int l = PlayerPrefs.GetInt("leftArr");
            if (l == 0)
            {
                leftArrow.gameObject.SetActive(false);
            }
            else
            {
                leftArrow.gameObject.SetActive(true);
            }
        }
    }

    void AnimToCurrent()
    {
        // MoveTowards covers at most 2500 units per second and returns exactly target on the last
        // step, so the equality test below does succeed.
        rectTr.anchoredPosition = Vector2.MoveTowards(rectTr.anchoredPosition, target, speed * Time.deltaTime);
        if (rectTr.anchoredPosition == target)
        {
            toCurrent = false;
            currPos = target.x;
            // At the left border the last page is shown, so the right arrow is hidden; at zero the
            // first page is shown, so the left arrow is hidden. Both states are saved for
            // LoadArrowStats.
            if (currPos == leftBorder)
            {
                rightArrow.gameObject.SetActive(false);
                PlayerPrefs.SetInt("rightArr", 0);
            }
            else
            {
                rightArrow.gameObject.SetActive(true);
                PlayerPrefs.SetInt("rightArr", 1);
            }

            if (currPos == rightBorder)
            {
                leftArrow.gameObject.SetActive(false);
                PlayerPrefs.SetInt("leftArr", 0);
            }
            else
            {
                leftArrow.gameObject.SetActive(true);
                PlayerPrefs.SetInt("leftArr", 1);
            }
        }
    }

    void leftSwap()
    {
        target = new Vector2(currPos - step, rectTr.anchoredPosition.y);
        // The target is saved before the animation runs, so a reload mid-move opens at the new
        // page.
        SaveCurrentPos(currPos - step);
        soundPlay = true;
    }

    void rightSwap()
    {
        target = new Vector2(currPos + step, rectTr.anchoredPosition.y);
        SaveCurrentPos(currPos + step);
        soundPlay = true;
    }

    void currentSwap()
    {
        target = new Vector2(currPos, rectTr.anchoredPosition.y);
        SaveCurrentPos(currPos);
        soundPlay = false;
    }

    void Update()
    {
        if (toCurrent)
        {
            AnimToCurrent();
        }

        // New swipes are ignored while a snap is running and in the two game modes named here.
        if (Input.touchCount > 0 && !toCurrent && gameControl.gameMod != GameMode.BeginToPlay && gameControl.gameMod != GameMode.Play)
        {
            Vector2 touchPos = Input.GetTouch(0).position;
            // Only touches on the upper half of the screen scroll the map.
            if (touchPos.y > Screen.height / 2)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    firstX = touchPos.x;
                    offset = Mathf.Abs(rectTr.anchoredPosition.x - touchPos.x);
                    if (touchPos.x - rectTr.anchoredPosition.x > 0)
                    {
                        offset = offset * -1;
                    }
                }

                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    secondX = Input.GetTouch(0).position.x;
                    if (Mathf.Abs(firstX - secondX) > swapValue)
                    {
                        // A finger moving left (start x greater than end x) shifts the strip by
                        // -step to the next page, unless it is already at the left border.
                        if (firstX > secondX)
                        {
                            if (currPos != leftBorder)
                            {
                                leftSwap();
                            }
                            else
                            {
                                currentSwap();
                            }
                        }
                        else if (currPos != rightBorder)
                        {
                            rightSwap();
                        }
                        else
                        {
                            currentSwap();
                        }
                    }
                    else
                    {
                        currentSwap();
                    }
                    GoToCurrent();
                }
            }
        }
    }
}
