/*
 * While GameController is in BeginToPlay, Update pushes each ball along z at speed and eases its
 * height toward groundY, or toward groundY + jumpHeight while isJump, carrying an active magnet
 * with it. Trigger hits are told apart by tag. Coins pay Boost.val through GameController, and
 * Armor arms one pass through a bigWall. Magnet starts a timed coroutine, and an unarmoured
 * bigWall calls Lose. Start records groundY, so the ball must be at ground height when Start runs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Moves its ball forward during a run, lifts it while isJump, and takes what it runs into.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public bool isJump;
    /// <summary>
    /// The selected ball's Animator, which Boost plays on.
    /// </summary>
    public static Animator _Player;

    public float speed = 10f;
    public float jumpHeight = 2f;
    public float jumpSpeed = 10f;
    public Magnet magnet;
    public float magnetTime = 10f;

    GameController gameControl;
    float groundY;
    bool armor;

    void Start()
    {
        gameControl = Camera.main.GetComponent<GameController>();
        groundY = transform.position.y;
    }

    void Update()
    {
        if (gameControl.gameMod == GameMode.BeginToPlay)
        {
            Vector3 p = transform.position;
            // Height moves at most jumpSpeed * deltaTime a frame. At 60 frames a second that is
            // about 0.167, so reaching jumpHeight 2 takes 12 frames, and falling back takes as
            // long.
            float y = Mathf.MoveTowards(p.y, isJump ? groundY + jumpHeight : groundY, jumpSpeed * Time.deltaTime);
            transform.position = new Vector3(p.x, y, p.z + speed * Time.deltaTime);
            if (magnet.gameObject.activeSelf)
            {
                magnet.transform.position = transform.position;
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        string tag = col.gameObject.tag;
        if (tag == "cubeCoin")
        {
            col.gameObject.SetActive(false);
            // Each coin pays Boost.val, not a fixed 1.
            gameControl.GiveCoins(Boost.val);
        }
        else if (tag == "subCoin")
        {
            // Back into the magnet's pool.
            col.transform.localPosition = Vector3.zero;
            gameControl.GiveCoins(Boost.val);
        }
        else if (tag == "Armor")
        {
            col.gameObject.SetActive(false);
            armor = true;
        }
        else if (tag == "Magnet")
        {
            col.gameObject.SetActive(false);
            // The pick-up's position is passed on for the particle effect; the magnet itself is
            // placed on the ball.
            StartCoroutine(MagnetOn(col.transform.position));
        }
        else if (tag == "bigWall")
        {
            // Armour lets the ball through one big wall.
            if (armor)
            {
                armor = false;
                col.gameObject.SetActive(false);
            }
            else
            {
                gameControl.Lose();
            }
        }
    }

    IEnumerator MagnetOn(Vector3 pickUp)
    {
        magnet.transform.position = transform.position;
        magnet.gameObject.SetActive(true);
        magnet.MagnetParticle(pickUp);
        yield return new WaitForSeconds(magnetTime);
        // A second Magnet pick-up starts another coroutine, and the earlier one's timer still
        // switches the magnet off.
        magnet.gameObject.SetActive(false);
    }
}
