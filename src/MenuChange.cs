/*
 * Highlights one of four menu tabs at a time. The chosen tab's own Image becomes opaque and its
 * child "Image" shows that tab's selected sprite. The other three tabs get a fully transparent
 * background and their original child sprites. Start saves those original sprites before the first
 * switch, because OnMenuChanged overwrites them and needs the saved copies to restore them. Start
 * then opens on the Navigation tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuChange : MonoBehaviour
{
    /// <summary>
    /// Each tab needs an Image component and a child named "Image" with its own Image. If either is
    /// missing, Find or GetComponent returns null and the following property access throws.
    /// </summary>
    public GameObject settings;
    public GameObject nav;
    public GameObject controls;
    public GameObject garage;

    /// <summary>
    /// Sprites shown on a tab's child image while that tab is selected.
    /// </summary>
    public Sprite settingsSelected;
    public Sprite navSelected;
    public Sprite controlsSelected;
    public Sprite garageSelected;

    /// <summary>
    /// Unselected sprites read from the scene in Start. They are not set in the Inspector.
    /// </summary>
    Sprite settingsSprite;
    Sprite navSprite;
    Sprite controlsSprite;
    Sprite garageSprite;

    void Start()
    {
        // This must run before any OnMenuChanged call. Otherwise the restore lines would assign
        // null sprites to the unselected tabs.
        settingsSprite = settings.transform.Find("Image").GetComponent<Image>().sprite;
        navSprite = nav.transform.Find("Image").GetComponent<Image>().sprite;
        controlsSprite = controls.transform.Find("Image").GetComponent<Image>().sprite;
        garageSprite = garage.transform.Find("Image").GetComponent<Image>().sprite;

        // For example, nav gets alpha 255 and navSelected, while settings, controls and garage get
        // alpha 0 and their saved sprites.
        OnMenuChanged("Navigation");
    }

    /// <summary>
    /// The Button string must exactly match "Settings", "Navigation", "Controls" or "Garage",
    /// including case. Any other value matches no case and changes nothing.
    /// </summary>
    public void OnMenuChanged(string Button)
    {
        switch(Button)
        {
            case "Settings":
                // Color32 alpha 255 with white RGB leaves the sprite untinted. Alpha 0 hides the
                // background but keeps the object and its children active.
                settings.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                controls.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                nav.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                garage.GetComponent<Image>().color = new Color32(255, 255, 255, 0);

                settings.transform.Find("Image").GetComponent<Image>().sprite = settingsSelected;
                nav.transform.Find("Image").GetComponent<Image>().sprite = navSprite;
                controls.transform.Find("Image").GetComponent<Image>().sprite = controlsSprite;
                garage.transform.Find("Image").GetComponent<Image>().sprite = garageSprite;
            break;
            case "Navigation":
                nav.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                controls.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                settings.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                garage.GetComponent<Image>().color = new Color32(255, 255, 255, 0);

                nav.transform.Find("Image").GetComponent<Image>().sprite = navSelected;
                settings.transform.Find("Image").GetComponent<Image>().sprite = settingsSprite;
                controls.transform.Find("Image").GetComponent<Image>().sprite = controlsSprite;
                garage.transform.Find("Image").GetComponent<Image>().sprite = garageSprite;
            break;
            case "Controls":
                controls.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                nav.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                settings.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                garage.GetComponent<Image>().color = new Color32(255, 255, 255, 0);

                controls.transform.Find("Image").GetComponent<Image>().sprite = controlsSelected;
                settings.transform.Find("Image").GetComponent<Image>().sprite = settingsSprite;
                nav.transform.Find("Image").GetComponent<Image>().sprite = navSprite;
                garage.transform.Find("Image").GetComponent<Image>().sprite = garageSprite;
            break;
            case "Garage":
                // The statements are in a different order from the other cases, but the end state
                // follows the same pattern.
                controls.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                nav.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                settings.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                garage.GetComponent<Image>().color = new Color32(255, 255, 255, 255);

                controls.transform.Find("Image").GetComponent<Image>().sprite = controlsSprite;
                settings.transform.Find("Image").GetComponent<Image>().sprite = settingsSprite;
                nav.transform.Find("Image").GetComponent<Image>().sprite = navSprite;
                garage.transform.Find("Image").GetComponent<Image>().sprite = garageSelected;
            break;
        }
    }
}
