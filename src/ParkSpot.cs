/*
 * Each frame, while Prefs.IsTrailerContacted, rates the Trailer-tagged object's position as
 * outside, inside the parent's box (button), or inside this spot's own box (slider if aligned,
 * else wrong). The UI changes only when that rating changes: empty hides UI/Autopark, and any
 * other rating goes to JobFunctions.ShowParkUi.
 */
using UnityEngine;

// On the ParkSpot prefab, which Init.SetNavigation puts in the destination's deliver area.
public class ParkSpot : MonoBehaviour
{
    string state = string.Empty;

    void Update()
    {
        GameObject trailer = GameObject.FindWithTag("Trailer");
        string now = string.Empty;

        if (Prefs.IsTrailerContacted && trailer && transform.parent.GetComponent<BoxCollider>().bounds.Contains(trailer.transform.position))
        {
            now = "button";

            if (GetComponent<BoxCollider>().bounds.Contains(trailer.transform.position))
            {
                // DeltaAngle wraps, so 355 against 5 gives 10 and still counts as aligned.
                now = Mathf.Abs(Mathf.DeltaAngle(trailer.transform.eulerAngles.y, transform.eulerAngles.y)) <= 10 ? "slider" : "wrong";
            }
        }

        if (now != state)
        {
            state = now;

            if (now == string.Empty)
            {
                GameObject.Find("UI").transform.Find("Autopark").gameObject.SetActive(false);
            }
            else
            {
                GameObject.Find("UI").transform.Find("JobDone").GetComponent<JobFunctions>().ShowParkUi(now);
            }
        }
    }
}
