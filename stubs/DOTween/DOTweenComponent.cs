// Stand-in for DOTween (not available here): the hidden component whose Update advances all tweens.
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }

        void OnDestroy()
        {
            TweenManager.OnComponentDestroyed(this);
        }
    }
}
