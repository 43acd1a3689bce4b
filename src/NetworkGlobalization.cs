/*
 * Runs a countdown that unlocks a prize and keeps its state in PlayerPrefs under "Prize",
 * "restTime" (minutes left) and "LastOnline" (server time string). Start reads the saved prize
 * state and starts an online check. CheckOnline fetches a time string from a server, and on the
 * first success of a session while the prize is locked it subtracts the minutes elapsed since
 * LastOnline from restTime. Update starts a new check every 10 units of GameController.globalTime,
 * and while online and locked it ticks the countdown once per 60 seconds. Reaching zero, or a
 * finished rewarded ad, calls UnlockPrize; claiming the coins calls LockPrize, which restarts the
 * countdown at 30.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class NetworkGlobalization : MonoBehaviour
{

    public static NetworkGlobalization instance;

    public AudioSource unlockPrizeSound;
    public AudioSource moneyAudio;

    public Transform tictacObj;

    public Sprite NoOpenPrize;


    public Text TimeText;
    public Image ProgressImage;
    /// <summary>
    /// Becomes true after the elapsed-time subtraction; NoConnection clears it, so the next
    /// successful check subtracts elapsed server time again.
    /// </summary>
    public bool isChekedOnline;

    public bool internetConnection = false;

    public Transform AdBtn;

    public Image NoInternet;

    /// <summary>
    /// The globalTime threshold for the next Connect call; Update moves it forward by 10 each time
    /// it is passed.
    /// </summary>
    float checkTime = 10f;

    public Text upText;

    /// <summary>
    /// Fill lost per minute of a 30-minute countdown; with 12 minutes left the fill is 1 - 18/30 =
    /// 0.4.
    /// </summary>
    float progressValue = 1.0f / 30;
    float timeToAdd = 0;
    /// <summary>
    /// Seconds of online, locked play between countdown ticks.
    /// </summary>
    float timeToCheck = 1 * 60;
    /// <summary>
    /// Ticks left before the ad button appears; at 1 the next tick shows it, and LockAdv sets it
    /// back to 1.
    /// </summary>
    int time = 1;


    // Use this for initialization
    void Start()
    {
        instance = this;
        CheckPrize();
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }
    public void NoConnection()
    {

        // The timer UI is only hidden while the prize is still locked.
        if (PlayerPrefs.GetInt("Prize") != 1)
        {
            AdBtn.gameObject.SetActive(false);
            TimeText.gameObject.SetActive(false);
            ProgressImage.gameObject.SetActive(false);

            NoInternet.gameObject.SetActive(true);
        }
        isChekedOnline = false;


    }

    public void YesConnection()
    {
        if (PlayerPrefs.GetInt("Prize") != 1)
        {
            TimeText.gameObject.SetActive(true);
            ProgressImage.gameObject.SetActive(true);

            NoInternet.gameObject.SetActive(false);
        }
    }

    public IEnumerator CheckOnline()
    {

        WWW www = new WWW("http://timeserver.example/index.php");
        yield return www;


        // A non-null error counts as offline and clears isChekedOnline through NoConnection.
        if (www.error != null)
        {
            Debug.Log(www.error.ToString());
            NoConnection();
            internetConnection = false;
        }
        else
        {
            internetConnection = true;
            YesConnection();


            // Only the first successful check in a session while the prize is locked subtracts
            // elapsed server minutes from restTime. Other checks only refresh LastOnline.
            if (!isChekedOnline && PlayerPrefs.GetInt("Prize") != 1)
            {

                // With no stored baseline the server time itself is stored, so the gap computed
                // below is zero.
                if (!PlayerPrefs.HasKey("LastOnline"))
                {
                    PlayerPrefs.SetString("LastOnline", www.text);
                    Debug.Log(www.text + "  /////////// CHEKED   !!!!!");
                }

                // Seeded from the displayed text, which must parse as an integer when read back
                // below.
                if (!PlayerPrefs.HasKey("restTime"))
                {
                    PlayerPrefs.SetString("restTime", TimeText.text);
                }

                // Конвертируем ответ от сервера в 
                string format = "yyyy-MM-dd-HH-mm-ss";
                // Both strings must match the format exactly, or ParseExact throws; a gap of 7 min
                // 30 s gives min = 7 after flooring.
                TimeSpan dif = DateTime.ParseExact(www.text, format, CultureInfo.InvariantCulture) - DateTime.ParseExact(PlayerPrefs.GetString("LastOnline"), format, CultureInfo.InvariantCulture);

                int min = Mathf.FloorToInt((float)dif.TotalMinutes);
                int currentMin = int.Parse(PlayerPrefs.GetString("restTime"));

                // With restTime 20 and min 7, a = 13 and the fill is 1 - 17/30 ≈ 0.433; with min
                // 25 the prize unlocks at once.
                if (currentMin - min <= 0)
                {
                    UnlockPrize();
                }
                else
                {
                    int a = currentMin - min;
                    TimeText.text = a.ToString();

                    ProgressImage.fillAmount = 1 - progressValue * (30 - a);
                    PlayerPrefs.SetString("restTime", TimeText.text);
                }

                isChekedOnline = true;
            }
            else {
              // Runs when the subtraction was already done this session or the prize is unlocked,
              // and only refreshes the stored server time.
              StartCoroutine(SaveTimeParams());

            }

        }





    }

    /// <summary>
    /// Makes its own request; on error LastOnline keeps its old value.
    /// </summary>
    public IEnumerator SaveTimeParams()
    {
        WWW www = new WWW("http://timeserver.example/index.php");
        yield return www;


        if (www.error != null)
        {
            Debug.Log(www.error.ToString());
            
        }
        else
        {
            PlayerPrefs.SetString("LastOnline", www.text);
        }
    }


    /// <summary>
    /// Saving Prize = 1 stops the Update countdown and the elapsed-time subtraction in CheckOnline.
    /// </summary>
    public void UnlockPrize()
    {
        PlayerPrefs.SetInt("Prize", 1);
        unlockPrizeSound.Play();

        // Plays the "GiveCoins" state on layer 0 from its start.
        GameController.animUI.Play("GiveCoins",0,0);

        tictacObj.gameObject.GetComponent<TicTacUI>().enabled = true;
        AdBtn.gameObject.SetActive(false);
        TimeText.gameObject.SetActive(false);
        ProgressImage.gameObject.SetActive(false);

        tictacObj.gameObject.GetComponent<Image>().raycastTarget =true;
    }

    /// <summary>
    /// UITouch calls this with 100 when the player claims the coins; it shows "+ 100" and restarts
    /// the locked countdown.
    /// </summary>
    public void LockPrize(int coinCount) {

        moneyAudio.Play();

        upText.text = "+ " + coinCount.ToString();
        StartCoroutine(upTextHide());

        PlayerPrefs.SetInt("Prize", 0);

        tictacObj.gameObject.GetComponent<TicTacUI>().enabled = false;
        AdBtn.gameObject.SetActive(false);
        TimeText.gameObject.SetActive(true);
        ProgressImage.gameObject.SetActive(true);

        ProgressImage.fillAmount = 1f;

        tictacObj.gameObject.GetComponent<Image>().sprite = NoOpenPrize;

        tictacObj.gameObject.GetComponent<Image>().raycastTarget = false;

        // Restarts at 30 minutes, matching progressValue's step of 1/30.
        PlayerPrefs.SetString("restTime", "30");
        TimeText.text = "30";

        // With the key gone, the next stored server time becomes the new baseline for elapsed
        // minutes.
        PlayerPrefs.DeleteKey("LastOnline");
        
    }


    /// <summary>
    /// Shows the reward text for one second while the "upText" animation plays.
    /// </summary>
    IEnumerator upTextHide() {

        upText.gameObject.SetActive(true);
        GameController.animUI.Play("upText",0,0);
        yield return new WaitForSeconds(1f);
        upText.gameObject.SetActive(false);
    }

    /// <summary>
    /// A missing key is saved as 0 and treated as locked, so a first run starts an online check.
    /// </summary>
    public void CheckPrize()
    {
        if (!PlayerPrefs.HasKey("Prize"))
        {
            PlayerPrefs.SetInt("Prize", 0);
            Connect();
        }
        else
        {
            int i = PlayerPrefs.GetInt("Prize");

            if (i == 1)
            {
                UnlockPrize();
            }
            else
            {
                Connect();
            }
        }
    }

    /// <summary>
    /// One minute tick: "5" becomes "4" with the fill down by 1/30, while "1" unlocks the prize;
    /// text that isn't an integer makes int.Parse throw.
    /// </summary>
    public void UpdateTextRealTime()
    {

        if (int.Parse(TimeText.text) - 1 <= 0)
        {
            UnlockPrize();
        }
        else
        {

            TimeText.text = (int.Parse(TimeText.text) - 1).ToString();
            PlayerPrefs.SetString("restTime", TimeText.text);

            ProgressImage.fillAmount -= progressValue;
        }
    }

    public void UpdateTimeToAdv() {

        if (time - 1 == 0)
        {
            if (PlayerPrefs.GetInt("Prize") != 1)
            {
                UnlockAdv();
            }
        }
        else {
            time--;
        }

        

    }

    // Update is called once per frame
    void Update()
    {
        // Each time globalTime passes the threshold a new request starts without waiting for an
        // earlier one.
        if (GameController.globalTime > checkTime)
        {
            checkTime += 10;
            Connect();
        }

        // The minute counter runs only while the last check succeeded and the prize is locked.
        if (internetConnection && PlayerPrefs.GetInt("Prize") != 1)
        {
            timeToAdd += Time.deltaTime;
            // Resetting to 0 drops the time beyond 60 seconds, so ticks come slightly more than a
            // minute apart.
            if (timeToAdd > timeToCheck)
            {
                timeToAdd = 0;
                UpdateTextRealTime();
                UpdateTimeToAdv();
            }
        }
        
    }

    public void Connect()
    {
        StartCoroutine(CheckOnline());
    }
    

    /// <summary>
    /// Initializes Ads if needed and shows the rewarded placement only if ready; otherwise nothing
    /// happens. The result goes to HandleShowResult.
    /// </summary>
    public void ShowRewardedAd()
    {
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }

        if (Advertisement.IsReady("rewardedVideo") && Advertisement.isInitialized)
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    

    /// <summary>
    /// Checks that the rewarded placement is ready but shows the default placement with no
    /// callback, so no prize is given.
    /// </summary>
    public void ShowRewardedAdWithoutFinished() {

        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }

        if (Advertisement.IsReady("rewardedVideo") && Advertisement.isInitialized)
        {
           
            Advertisement.Show();
        }

    }

    /// <summary>
    /// Only a Finished result unlocks the prize and hides the ad button; Skipped and Failed are
    /// ignored.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("The ad was successfully shown.");
            Debug.Log("GIVE COINS !!!");
            UnlockPrize();
            LockAdv();
        }
    }

    public string GetCurrentTime() {
        return TimeText.text;
    }

    void UnlockAdv()
    {
        AdBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the button and sets the tick counter back, so the button appears again on the next
    /// countdown tick.
    /// </summary>
    void LockAdv()
    {
        AdBtn.gameObject.SetActive(false);
        time = 1;
    }


}
