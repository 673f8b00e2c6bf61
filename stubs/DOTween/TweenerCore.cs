// Stand-in for DOTween (not available here): the typed tweener that DOPath/DOLocalPath return, so that
// SetLookAt can reach its path options.
namespace DG.Tweening.Core
{
    public abstract class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TPlugOptions plugOptions;

        internal TweenerCore(float duration) : base(duration) { }
    }
}
