/*
 * Unlocks a prize either when a countdown of minutes, measured against time fetched from a web
 * server, runs out or when a rewarded video ad is watched to the end. Awake copies the inspector
 * references into static fields, so static members such as NoConnection work only after Awake has
 * run. LoadTimeStats unlocks at once if the saved "UnlockPr" flag is 1; otherwise CheckOnline
 * compares the server time with the saved "LastTimeOnline" and takes the elapsed minutes off the
 * saved "TimeText" count. All progress is kept in PlayerPrefs, so it survives restarts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.Text;
using System;
using System.Timers;
using System.Globalization;

public class Ads : MonoBehaviour {

    public static Sprite NotUnlock=null;
    public Sprite not_Unlock;
    public Text t;
    public Transform adsBtn;
    public Image noConnection;

    public static Image noConn;
    public static Text timeText;
    public static Transform adsButtn;
    public static bool isChekedOnline;

    public Image progressImage;
    public static Image ProgressImg;
    private float progressValue;

    private float timeToAdd = 60;

    void Awake()
    {
        noConn = noConnection;
        adsButtn = adsBtn;
        timeText = t;
        NotUnlock = not_Unlock;
        ProgressImg = progressImage;
        // Fill lost per minute of a 30-minute countdown, matching the 30 used in CheckOnline.
        progressValue = 1f / 30f;
    }

	// Use this for initialization
	void Start () {
        LoadTimeStats();
        Advertisement.Initialize("YOUR_GAME_ID");
	}
	
    /// <summary>
    /// Hides the ad button, clears the countdown, makes the TicTacUI image clickable and plays the
    /// coin animation. It also stores the flag so the next LoadTimeStats unlocks without going
    /// online.
    /// </summary>
    void UnlockPrize()
    {
        adsButtn.gameObject.SetActive(false);
        timeText.text = string.Empty;
        TicTacUI.img.raycastTarget = true;
        TicTacUI.img.gameObject.GetComponent<TicTacUI>().enabled = true;
        GameController.animUI.Play("GiveCoins", 0, 0);

        PlayerPrefs.SetInt("UnlockPr", 1);
        progressImage.gameObject.SetActive(false);
        
    }

    public void ShowRewardedAd()
    {
        // If the ad placement is not ready yet, nothing is shown and the player has to tap again.
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize("YOUR_GAME_ID");
        }
        if (Advertisement.IsReady("rewardedVideo")&&Advertisement.isInitialized)
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
             
        }
    }

    void HandleShowResult(ShowResult result)
    {
        // Only a finished ad grants the prize; skipped or failed results are ignored.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                Debug.Log("GIVE COINS !!!");
                UnlockPrize();
                break;
        }
    }

    /// <summary>
    /// Static so callers need no instance; it swaps the TicTacUI image to the locked sprite.
    /// </summary>
    public static void NoConnection()
    {
        noConn.gameObject.SetActive(true);
        adsButtn.gameObject.SetActive(false);
        timeText.gameObject.SetActive(false);
        ProgressImg.gameObject.SetActive(false);
        TicTacUI.img.sprite = NotUnlock;

    }

   /// <summary>
   /// Reverses NoConnection, then reruns LoadTimeStats, which starts a new server check.
   /// </summary>
   public void YesConnection()
    {
        noConnection.gameObject.SetActive(false);
        adsBtn.gameObject.SetActive(true);
        t.gameObject.SetActive(true);
        progressImage.gameObject.SetActive(true);
        LoadTimeStats();
    }



    public void LoadTimeStats()
    {
        // The first run stores 0, so the countdown path below is taken.
        if (!PlayerPrefs.HasKey("UnlockPr"))
        {
            PlayerPrefs.SetInt("UnlockPr", 0);
        }
        else
        {
            int a = PlayerPrefs.GetInt("UnlockPr");
            if (a == 1)
            {
                UnlockPrize();
                return;
            }
        }

        // Seeds the stored minutes from the label's current text; CheckOnline int.Parses it, so
        // the label must hold a whole number.
        if (!PlayerPrefs.HasKey("TimeText"))
        {
            PlayerPrefs.SetString("TimeText", timeText.text);
        }
        Debug.Log("LoadTime");
        StartCoroutine(CheckOnline());
    }

    public void SaveLastTime()
    {
        Debug.Log("SaveTime");
        
            PlayerPrefs.SetString("TimeText", t.text);
    }

    

    /// <summary>
    /// Records the server time string as the reference point for the next CheckOnline.
    /// </summary>
    public static IEnumerator SaveLastTimeOnline()
    {
        WWW www = new WWW("http://time.example/index.php");
        yield return www;
        if (www.error != null)
        {
            Debug.Log("NotConnect");
        }
        else
        {
            Debug.Log("Connect to php!");
            
            PlayerPrefs.SetString("LastTimeOnline", www.text);
        }
    }


    public IEnumerator CheckOnline()
    {
        WWW www = new WWW("http://time.example/index.php");

        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error.ToString());
        }
        else
        {
            // On the first successful check the reference equals the current time, so no minutes
            // have elapsed yet.
            if (!PlayerPrefs.HasKey("LastTimeOnline"))
            {
                PlayerPrefs.SetString("LastTimeOnline", www.text);
            }

            string format = "yyyy-MM-dd-HH-mm-ss";

            DateTime lastTime = DateTime.ParseExact(PlayerPrefs.GetString("LastTimeOnline"), format, CultureInfo.InvariantCulture);

            DateTime currentTimeOnline = DateTime.ParseExact(www.text, format, CultureInfo.InvariantCulture);

            TimeSpan t = currentTimeOnline - lastTime;

            int a = int.Parse(PlayerPrefs.GetString("TimeText"));

            // Example: stored 25, last 10:00:00, now 10:07:30; TotalMinutes 7.5 floors to 7, so
            // diff is 18, the label shows "18", currentMinute is 12 and the fill is 1 - 12/30 =
            // 0.6.
            int diff = a - Mathf.FloorToInt((float)t.TotalMinutes);



            if (diff <= 0)
            {
                UnlockPrize();
                
            }
            else
            {
                int value = Mathf.FloorToInt((float)t.TotalMinutes);

                a -= value;

                timeText.text = a.ToString();



                int currentMinute = 30 - a;
                progressImage.fillAmount = 1-(progressValue*currentMinute);
            }
        }
        // Set even when the request failed, so it marks a finished attempt rather than a success.
        isChekedOnline = true;
    }

	
	// Update is called once per frame
	void Update () {
	
	}
}
