// Stand-in for Unity Standard Assets' BlurOptimized image effect (UnityStandardAssets.ImageEffects; not available
// here, and nothing is rendered): the component and its blur size.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        [Range(0f, 10f)]
        public float blurSize = 0f;
    }
}
