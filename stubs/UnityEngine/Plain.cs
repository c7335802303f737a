// Stand-in for Unity's rendering, audio and asset types (Unity is not here): plain parts that hold what is set,
// where Unity would render or play sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LightShadows
    {
        None,
        Hard
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;
        public float farClipPlane = 1000;
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.tag == "MainCamera")
                        return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Renders nothing and always reports success, unlike Unity, which renders the scene into
        /// the cubemap.
        /// </summary>
        public bool RenderToCubemap(Cubemap cubemap)
        {
            return true;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which makes the view matrix follow the camera's
        /// transform again.
        /// </summary>
        public void ResetWorldToCameraMatrix()
        {
        }

        /// <summary>
        /// Resets to identity here, unlike Unity, which goes back to the matrix built from the
        /// camera's own settings such as fieldOfView.
        /// </summary>
        public void ResetProjectionMatrix()
        {
            projectionMatrix = Matrix4x4.identity;
        }
    }

    public class Light : Behaviour
    {
        public LightShadows shadows;
    }

    public class Shader : Object
    {
        static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static string[] builtIn = { "Standard", "Standard (Specular setup)", "Mobile/Diffuse", "Legacy Shaders/Diffuse" };

        public static Shader Find(string name)
        {
            Shader shader;
            if (!shaders.TryGetValue(name, out shader) && System.Array.IndexOf(builtIn, name) >= 0)
                shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        public static int PropertyToID(string name)
        {
            return name.GetHashCode();
        }
    }

    public class Material : Object
    {
        Dictionary<int, object> properties = new Dictionary<int, object>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public void SetColor(string name, Color value)
        {
            properties[Shader.PropertyToID(name)] = value;
        }

        public Color GetColor(string name)
        {
            object value;
            return properties.TryGetValue(Shader.PropertyToID(name), out value) ? (Color)value : Color.black;
        }

        public void SetFloat(int id, float value)
        {
            properties[id] = value;
        }

        public float GetFloat(int id)
        {
            object value;
            return properties.TryGetValue(id, out value) ? (float)value : 0;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public Bounds bounds;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material material
        {
            // Hands back the shared material itself, creating a Standard one if none is set,
            // unlike Unity, which gives this renderer its own copy.
            get
            {
                if (sharedMaterial == null)
                    sharedMaterial = new Material(Shader.Find("Standard"));
                return sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Cubemap : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public bool mute, loop, playOnAwake = true;
        public float volume = 1, minDistance = 1, maxDistance = 500, spatialBlend;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true once set, unlike Unity, where it turns false when a clip that does
        /// not loop ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000, highpassResonanceQ = 1;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// As with AudioSource, isPlaying never goes back to false, unlike Unity once the animation
        /// has finished.
        /// </summary>
        public bool Play()
        {
            return isPlaying = true;
        }
    }

    public static class RenderSettings
    {
        public static float reflectionIntensity = 1;
    }

    public static class QualitySettings
    {
        public static int antiAliasing;

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which switches to the quality level at that
        /// index.
        /// </summary>
        public static void SetQualityLevel(int index)
        {
        }
    }

    public static class GL
    {
        public static bool invertCulling;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object asset;
            EngineHost.resources.TryGetValue(path, out asset);
            return asset;
        }

        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class AssetBundle
    {
        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
        }
    }
}
