using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wobbles the prize box to and fro while enabled, that is while the prize is unlocked.
/// </summary>
public class TicTacUI : MonoBehaviour
{
    public static Image img;
    public float angle = 10f;
    public float speed = 8f;

    void Awake()
    {
        img = GetComponent<Image>();
    }

    void Update()
    {
        transform.rotation = Quaternion.Euler(0, 0, Mathf.Sin(Time.time * speed) * angle);
    }
}
