// Stand-in for DOTween (no DOTween here): the settings and control extensions src chains on tweens.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween tween, bool complete = false)
        {
            tween.Stop(complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static Sequence Append(this Sequence sequence, Tween tween)
        {
            sequence.Add(sequence.duration, tween, null);
            return sequence;
        }

        public static Sequence Insert(this Sequence sequence, float atPosition, Tween tween)
        {
            sequence.Add(atPosition, tween, null);
            return sequence;
        }

        public static Sequence AppendCallback(this Sequence sequence, TweenCallback callback)
        {
            sequence.Add(sequence.duration, null, callback);
            return sequence;
        }
    }
}
