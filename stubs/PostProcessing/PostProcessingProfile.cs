// Stand-in for the PostProcessing package's profile, its models and GraphicsUtils (the package is not here): plain settings; written from the game's callers.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : Object
    {
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public BloomModel bloom = new BloomModel();
    }

    public class ColorGradingModel
    {
        public struct BasicSettings
        {
            public float postExposure;
        }

        public struct Settings
        {
            public BasicSettings basic;
        }

        public Settings settings;
    }

    public class BloomModel
    {
        public bool enabled;
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
