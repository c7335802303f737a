/*
 * Applies one UI control's change, chosen by the Button string set on the component. The Sound,
 * shadow, post-effect and sensitivity cases write Prefs directly. The other cases call into
 * camera, controls or sky components. Toggle cases act only when their toggle is now on, so a
 * toggle switching off does nothing. SetQuality is static: it sets a quality level, swaps shaders
 * on the player truck, traffic cars, trailers and road materials, and stores the level name in
 * Prefs.Quality.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class SettingMenuButtons : MonoBehaviour
{
    /// <summary>
    /// Selects the action. A value that matches no case makes OnClicked do nothing.
    /// </summary>
    public string Button;
    /// <summary>
    /// OnSettingsEnable sets this to false while it writes saved values into the controls, so those
    /// writes are not applied again.
    /// </summary>
    public bool triggerChange = true;

    public void OnClicked()
    {
        // With triggerChange false, every case is skipped, including the slider and "Time" cases.
        if(!triggerChange) return;
        switch(Button)
        {
            //graphics
            case "QualityLow":
            {
                // The handler also runs when a toggle switches off. Checking isOn means only the
                // toggle that switched on applies its setting.
                if(GetComponent<Toggle>().isOn)
                    SetQuality("QualityLow");
            }
            break;
            case "QualityMedium":
            {
                if(GetComponent<Toggle>().isOn)
                    SetQuality("QualityMedium");
            }
            break;
            case "QualityHigh":
            {
                if(GetComponent<Toggle>().isOn)
                    SetQuality("QualityHigh");
            }
            break;
            case "Res50":
            {
                if(GetComponent<Toggle>().isOn)
                    GameObject.FindWithTag("MainCamera").GetComponent<Init>().SetResolution(2.0f);
            }
            break;
            case "Res75":
            {
                if(GetComponent<Toggle>().isOn)
                    GameObject.FindWithTag("MainCamera").GetComponent<Init>().SetResolution(1.5f);
            }
            break;
            case "Res100":
            {
                if(GetComponent<Toggle>().isOn)
                    GameObject.FindWithTag("MainCamera").GetComponent<Init>().SetResolution(1.0f);
            }
            break;
            //sound
            case "Sound":
            {
                // The slider value becomes the global listener volume directly and is also saved.
                AudioListener.volume = GetComponent<Slider>().value;
                Prefs.Audio = GetComponent<Slider>().value;
            }
            break;
            //shadows
            case "ShadowOff":
            {
                if(GetComponent<Toggle>().isOn)
                {
                    // Shadows are set on the sky dome light. "On" uses hard shadows.
                    GameObject.Find("Assets/Sky Dome/Light").GetComponent<Light>().shadows = LightShadows.None;
                    Prefs.Shadows = "Off";
                }
            }
            break;
            case "ShadowOn":
            {
                if(GetComponent<Toggle>().isOn)
                {
                    GameObject.Find("Assets/Sky Dome/Light").GetComponent<Light>().shadows = LightShadows.Hard;
                    Prefs.Shadows = "On";
                }
            }
            break;
            //effects
            case "PostOn":
            {
                if(GetComponent<Toggle>().isOn)
                {
                    Prefs.PostEffects = true;
                    Camera.main.GetComponent<Init>()._setPostEffects();
                }
            }
            break;
            case "PostOff":
            {
                if(GetComponent<Toggle>().isOn)
                {
                    Prefs.PostEffects = false;
                    Camera.main.GetComponent<Init>()._setPostEffects();
                }
            }
            break;
            //controllers
            case "ControllerButton":
            {
                if(GetComponent<Toggle>().isOn)
                    GameObject.Find("UI/Controls").GetComponent<RCC_MobileButtons>().ChangeController(0);
            }
            break;
            case "ControllerSteer":
            {
                if(GetComponent<Toggle>().isOn)
                    GameObject.Find("UI/Controls").GetComponent<RCC_MobileButtons>().ChangeController(2);
            }
            break;
            case "ControllerTilt":
            {
                if(GetComponent<Toggle>().isOn)
                    GameObject.Find("UI/Controls").GetComponent<RCC_MobileButtons>().ChangeController(1);
            }
            break;
            case "Sensitivity":
            {
                // Sensitivity is applied to RCC_MobileButtons, saved, and then the steering wheel
                // under "SteeeringWheel" is told to refresh.
                GameObject.Find("UI/Controls").GetComponent<RCC_MobileButtons>().sensitivity = GetComponent<Slider>().value;
                Prefs.Sensitivity = GetComponent<Slider>().value;
                GameObject.Find("UI/Controls").transform.Find("SteeeringWheel/Steering Wheel").GetComponent<SteeringWheel>().SetChanges();
            }
            break;
            case "Time":
                // Each call advances the sky cycle by one hour. No wrap-around is handled here.
                GameObject.Find("Assets/Sky Dome").GetComponent<TOD_Sky>().Cycle.Hour++;
            break;
        }
    }
    
    /// <summary>
    /// Only "QualityLow", "QualityMedium" and "QualityHigh" do anything. Their quality level
    /// indices are 0, 3 and 6.
    /// </summary>
    public static void SetQuality(string quality)
    {
        if(quality == "QualityLow")
        {
            QualitySettings.SetQualityLevel(0);
            // Changing the shader on sharedMaterials[0] edits the shared material, so every
            // renderer using that material changes too.
            if(Object.FindObjectOfType<RCC_CarControllerV3>())
                Object.FindObjectOfType<RCC_CarControllerV3>().transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Mobile/Diffuse");
            // Every traffic car's chassis is switched. When hasTrailer is true, the trailer's
            // chassis and each of its children are switched as well. Those children are not
            // checked for a MeshRenderer.
            foreach(TSSimpleCar2 s in Object.FindObjectsOfType<TSSimpleCar2>())
            {
                s.transform.Find("Chassis").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Legacy Shaders/Diffuse");
                if(s.hasTrailer)
                {
                    s.trailer.transform.Find("Chassis").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Legacy Shaders/Diffuse");
                    if(s.trailer.transform.Find("Chassis").childCount > 0)
                    {
                        foreach(Transform t in s.trailer.transform.Find("Chassis").transform)
                        {
                            t.GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Legacy Shaders/Diffuse");
                        }
                    }
                }
            }
            // Only the first object tagged "Trailer" is updated. Its children are checked for a
            // MeshRenderer before their shader is changed.
            if(GameObject.FindGameObjectWithTag("Trailer"))
            {
                GameObject.FindGameObjectWithTag("Trailer").transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Mobile/Diffuse");
                if(GameObject.FindWithTag("Trailer").transform.Find("Chassis/Body").childCount > 0)
                {
                    foreach(Transform t in GameObject.FindWithTag("Trailer").transform.Find("Chassis/Body").transform)
                    {
                        if(t.GetComponent<MeshRenderer>())
                            t.GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Mobile/Diffuse");
                    }
                }
            }

            // Road materials come from the WeatherTs component on "Assets/Weather".
            foreach(Material m in GameObject.Find("Assets/Weather").GetComponent<WeatherTs>().RoadMaterials)
                m.shader = Shader.Find("Mobile/Diffuse");

            // The level name is saved only after all the shader swaps finish.
            Prefs.Quality = "Low";
        }
        if(quality == "QualityMedium")
        {
            // At Medium, the player truck and road materials use the specular Standard shader, and
            // traffic and trailers use plain Standard.
            QualitySettings.SetQualityLevel(3);

            if(Object.FindObjectOfType<RCC_CarControllerV3>())
                Object.FindObjectOfType<RCC_CarControllerV3>().transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Standard (Specular setup)");
            foreach(TSSimpleCar2 s in Object.FindObjectsOfType<TSSimpleCar2>())
            {
                s.transform.Find("Chassis").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Standard");
                if(s.hasTrailer)
                {
                    s.trailer.transform.Find("Chassis").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Standard");
                    if(s.trailer.transform.Find("Chassis").childCount > 0)
                    {
                        foreach(Transform t in s.trailer.transform.Find("Chassis").transform)
                        {
                            t.GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Standard");
                        }
                    }
                }
            }

            if(GameObject.FindGameObjectWithTag("Trailer"))
            {
                GameObject.FindGameObjectWithTag("Trailer").transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Standard");
                if(GameObject.FindWithTag("Trailer").transform.Find("Chassis/Body").childCount > 0)
                {
                    foreach(Transform t in GameObject.FindWithTag("Trailer").transform.Find("Chassis/Body").transform)
                    {
                        if(t.GetComponent<MeshRenderer>())
                            t.GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Standard");
                    }
                }
            }

            foreach(Material m in GameObject.Find("Assets/Weather").GetComponent<WeatherTs>().RoadMaterials)
                m.shader = Shader.Find("Standard (Specular setup)");

            Prefs.Quality = "Medium";
        }
        if(quality == "QualityHigh")
        {
            // With no RCC_CarControllerV3 in the scene, High returns before changing anything,
            // including Prefs.Quality. Low and Medium only skip the truck in that case.
            if(Object.FindObjectOfType<RCC_CarControllerV3>() == null) return;
            QualitySettings.SetQualityLevel(6);
            Object.FindObjectOfType<RCC_CarControllerV3>().transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Standard (Specular setup)");

            // FindWithTag and FindGameObjectWithTag both return the first active object with that
            // tag.
            if(GameObject.FindWithTag("Trailer"))
            {
                GameObject.FindGameObjectWithTag("Trailer").transform.Find("Chassis/Body").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Standard");
                if(GameObject.FindWithTag("Trailer").transform.Find("Chassis/Body").childCount > 0)
                {
                    foreach(Transform t in GameObject.FindWithTag("Trailer").transform.Find("Chassis/Body").transform)
                    {
                        if(t.GetComponent<MeshRenderer>())
                            t.GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Standard");
                    }
                }
            }

            // Traffic cars get the same Standard shader as at Medium.
            foreach(TSSimpleCar2 s in Object.FindObjectsOfType<TSSimpleCar2>())
            {
                s.transform.Find("Chassis").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Standard");
                if(s.hasTrailer)
                {
                    s.trailer.transform.Find("Chassis").GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Standard");
                    if(s.trailer.transform.Find("Chassis").childCount > 0)
                    {
                        foreach(Transform t in s.trailer.transform.Find("Chassis").transform)
                        {
                            t.GetComponent<MeshRenderer>().sharedMaterials[0].shader = Shader.Find("Standard");
                        }
                    }
                }
            }

            foreach(Material m in GameObject.Find("Assets/Weather").GetComponent<WeatherTs>().RoadMaterials)
                m.shader = Shader.Find("Standard (Specular setup)");

            Prefs.Quality = "High";
        }
    }
}
