// Stand-in for Unity's post-processing stack: the behaviour only holds whether it is enabled.
// Not Unity's code; see README.md.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
    }
}
