/*
 * Makes a shop ball skin that can be bought, saving the purchase in PlayerPrefs under the item's
 * name. Start loads the saved state, and Buy applies the material, hides the image, moves the
 * object to layer 8 and saves the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallShopItem : MonoBehaviour {

    public string name;
    public int cost;
    public Material ballMaterial;
    public Image img;
    public bool isPurchased;

    private int buy;
	// Use this for initialization
	void Start () {
        LoadStats();
	}

    public void Buy()
    {
        gameObject.GetComponent<MeshRenderer>().material = ballMaterial;
        img.gameObject.SetActive(false);
        gameObject.layer = 8;
        buy = 1;
        isPurchased = true;
        SaveStats();
    }

    void SaveStats()
    {
        PlayerPrefs.SetInt(name, 1);
    }

    void LoadStats()
    {
        

        // The item named "first" is owned by default and never touches PlayerPrefs.
        if (name == "first")
        {
            isPurchased = true;
        }
        else
        {
            if (!PlayerPrefs.HasKey(name))
            {
                PlayerPrefs.SetInt(name, 0);
                img.gameObject.SetActive(true);
                gameObject.layer = 0;
            }
            else
            {
                int a = PlayerPrefs.GetInt(name);

                // A stored 0 changes nothing, so the scene's default setup stays in place.
                if (a == 1)
                {
                    gameObject.layer = 8;
                    gameObject.GetComponent<MeshRenderer>().material = ballMaterial;
                    img.gameObject.SetActive(false);
                    isPurchased = true;
                }
            }
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
