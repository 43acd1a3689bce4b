using UnityEngine;
using System.Collections;

/// <summary>
/// Buys balls and maps with coins; a purchase needs at least its cost.
/// </summary>
public class Shop : MonoBehaviour
{
    public CoinController coinControl;
    public BallBuyParticle ballBuyParticle;
    PlayerScroll ps;

    void Start()
    {
        ps = GetComponent<PlayerScroll>();
    }

    public void BuyBall(BallShopItem item)
    {
        if (coinControl.currentCount >= item.cost)
        {
            coinControl.AddCoins(-item.cost);
            item.Buy();
            ballBuyParticle.StartCoroutine("startParticle");
        }
    }

    public void BuyMap(MapShopItem item)
    {
        if (coinControl.currentCount >= item.cost)
        {
            coinControl.AddCoins(-item.cost);
            item.Buy();
        }
    }

    /// <summary>
    /// Runs after ResetAllGame: a frame later the ball offered on the lose screen is selected and
    /// bought.
    /// </summary>
    public IEnumerator ResetBuyBall()
    {
        yield return null;
        ps.GoToCloseFromLose(UITouch.fromLoseTr);
        // The price that ForBuyBall shows.
        coinControl.AddCoins(-1000);
        UITouch.fromLoseTr.GetComponent<BallShopItem>().Buy();
        ballBuyParticle.StartCoroutine("startParticle");
    }
}
