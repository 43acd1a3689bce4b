/*
 * Shows one shop entry as bought or for sale, keeping a bought flag in PlayerPrefs under the key
 * held in the name field. Buy stores 1 and swaps the cost display for the best text, and LoadStats
 * rebuilds the same view at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapShopItem : MonoBehaviour
{
    public string name;
    public int cost;
    int buy;
    Image buyImg;
    Transform costText;
    public Transform bestText;
    // Start is called before the first frame update
    void Start()
    {
        buyImg = GetComponent<Image>();
        // The first child is used as the cost label.
        costText = transform.GetChild(0).transform;
        LoadStats();
    }

    public void Buy()
    {
        buy = 1;
        SaveStats();
        buyImg.enabled = false;
        costText.gameObject.SetActive(false);
        bestText.gameObject.SetActive(true);
    }
    void SaveStats()
    {
        PlayerPrefs.SetInt(name, 1);
    }

    void LoadStats()
    {
        // On first run the key is created as 0, meaning not bought. Two items with the same name
        // field share one flag.
        if (!PlayerPrefs.HasKey(name))
        {
            PlayerPrefs.SetInt(name, 0);
            buyImg.gameObject.SetActive(true);
            bestText.gameObject.SetActive(false);
        }
        else
        {
            int b = PlayerPrefs.GetInt(name);
            if (b == 0)
            {
                bestText.gameObject.SetActive(false);
                buyImg.enabled = true;
                costText.gameObject.SetActive(true);
            }
            else
            {
                bestText.gameObject.SetActive(true);
                buyImg.enabled = false;
                costText.gameObject.SetActive(false);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
