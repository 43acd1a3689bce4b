/*
 * Controls a panel for buying a ball and keeps a static reference to itself. ShowText writes the
 * coin count as "count/1000" and shows the text in place of the button. ShowBallBtn swaps them
 * back, and HideAllBallInfo hides the whole panel.
 */
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.UI;

public class ForBuyBall : MonoBehaviour
{

    public static ForBuyBall instance;


    [Header("ForBalls")]
    public CoinController coinControl;
    public Text moneyText;

    public Transform textObj;
    public Transform ballBtn;

    public Transform all_Obj;

    // Use this for initialization
    void Start()
    {

        // Set only in Start, so other scripts reading instance before this object's first frame
        // find null.
        instance = this;
    }


    public void ShowText()
    {

        moneyText.text = coinControl.currentCount.ToString() + "/1000";

        textObj.gameObject.SetActive(true);
        ballBtn.gameObject.SetActive(false);

    }


    public void ShowBallBtn()
    {

        textObj.gameObject.SetActive(false);
        ballBtn.gameObject.SetActive(true);
    }

    public void HideAllBallInfo() {
        all_Obj.gameObject.SetActive(false);
    }



    // Update is called once per frame
    void Update()
    {

    }


}
