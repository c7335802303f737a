/*
 * Declares a city enum and a helper that shows a message by activating the "debug" child of the
 * "UI" object and setting its Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Custom : MonoBehaviour
{
    public enum Cities
    {
        Berlin,
        Bremen,
        Leipzig,
        Frankfurt,
        Prague,
        Munich,
        Milan,
        Venice,
        Vienna
    }

    public static void Debug(string s)
    {
        GameObject.Find("UI").transform.Find("debug").gameObject.SetActive(true);
        GameObject.Find("UI").transform.Find("debug").GetComponent<Text>().text = s;
    }
}
