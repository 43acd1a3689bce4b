/*
 * Logs the name of each link clicked in the TextPic on this object. It subscribes in OnEnable and
 * unsubscribes in OnDisable, so a disabled object logs nothing.
 */
using UnityEngine.UI.Extensions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class testHref : MonoBehaviour
{

    public TextPic textPic;

    // Use this for initialization
    void Awake()
    {
        textPic = GetComponent<TextPic>();
    }

    void OnEnable()
    {
        textPic.onHrefClick.AddListener(OnHrefClick);
    }
    void OnDisable()
    {
        textPic.onHrefClick.RemoveListener(OnHrefClick);
    }

    private void OnHrefClick(string hrefName)
    {
        Debug.Log("Click on the " + hrefName);
    }
}
