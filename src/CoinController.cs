using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin count, kept in PlayerPrefs under "Coins" and shown in coinText.
/// </summary>
public class CoinController : MonoBehaviour
{
    public int currentCount;
    public Text coinText;

    void Start()
    {
        currentCount = PlayerPrefs.GetInt("Coins");
        coinText.text = currentCount.ToString();
    }

    /// <summary>
    /// A negative count spends coins.
    /// </summary>
    public void AddCoins(int count)
    {
        currentCount += count;
        PlayerPrefs.SetInt("Coins", currentCount);
        coinText.text = currentCount.ToString();
    }
}
