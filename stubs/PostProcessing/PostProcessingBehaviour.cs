// Stand-in for the PostProcessing package's PostProcessingBehaviour (the package is not here): holds the camera's profile, renders nothing; written from the game's callers.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
