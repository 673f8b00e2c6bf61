// Stand-in for DOTween (not available here): a tween of one value. Each loop maps its elapsed fraction
// through the ease; Yoyo plays odd loops backwards, Incremental adds one whole change per loop done.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        readonly float duration;

        internal Tweener(float duration)
        {
            this.duration = duration > 0f ? duration : 0f;
            ease = Ease.OutQuad;   // DOTween's default ease for tweeners
        }

        internal override float Duration { get { return duration; } }

        /// <summary>Sets the value for the eased fraction 'eased' after 'increments' whole changes.</summary>
        internal abstract void ApplyValue(float eased, int increments);

        internal override void Advance(int loop, float from, float to, bool fresh)
        {
            ApplyAt(to, loop);
        }

        internal override void RewindLoop()
        {
            ApplyAt(0f, 0);
        }

        void ApplyAt(float pos, int loop)
        {
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) pos = duration - pos;
            float eased = duration > 0f ? EaseCurves.Evaluate(ease, pos / duration) : 1f;
            ApplyValue(eased, loopType == LoopType.Incremental ? loop : 0);
        }
    }
}
