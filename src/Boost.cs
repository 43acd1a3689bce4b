using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Raises a shared multiplier by one on each "wall" contact, up to 5, and shows it as "x2" and so
/// on. It drops back to 1 once 2.5 seconds of game time pass with no new contact.
/// </summary>
public class Boost : MonoBehaviour {
    public Transform obj;
    private float time;
    private bool go;
    public Text t;

    public static Text t1;
	// Use this for initialization
	void Start () {
        t1 = t;
	}
    public static int val = 1;

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "wall")
        {
            Vector3 pos = col.gameObject.transform.position;
            obj.transform.position = pos;

            // The cap keeps val at 5: a hit at 4 gives 5, and further hits leave it at 5.
            if (val < 5)
            {
                val++;
            }

            t.text = "x" + val.ToString();

            // Each hit restarts the 2.5-second window that Update checks.
            time = GameController.currentTime;

			PlayerController._Player.Play("boostAnim",0,0);

            go = true;
        }

        
    }

    /// <summary>
    /// Static, so it uses t1, which is set only in Start.
    /// </summary>
    public static void Reset()
    {
        val = 1;
        t1.text = string.Empty;
    }

	// Update is called once per frame
	void Update () {
        if (go)
        {
            if ((time + 2.5f) < GameController.currentTime)
            {
                go = false;
                val = 1;
                t.text = string.Empty;
            }
        }
	}
}
