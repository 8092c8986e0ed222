/*
 * Static helpers that build DOTween sequences for common UI motions: breathing, jelly bounce,
 * pulse, wobble, grow-and-fade, sliding, floating and shine. Each method reads or resets the
 * target's starting state right away, then appends tweens in order and returns the sequence so the
 * caller can store or kill it. Several loop forever by default, where DOTween treats a loop count
 * of -1 as infinite. A few also start a standalone fade beside the sequence, and killing the
 * returned sequence does not stop that fade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
namespace SydaTia.Game
{
    public class Anim
    {
        public static Sequence PlayBreathEffect(Transform transform, float duration, float delay, int loop = -1)
        {
            // The scale is dropped to 95% before the tweens start, so each cycle begins and ends
            // at the same size and loops smoothly. For example, 1 becomes 0.95, grows to 1.1, then
            // returns to 0.95. A second call on the same transform reads the already shrunk scale
            // as its base.
            Vector3 initialScale = transform.localScale;
            Vector3 shrunkScale = initialScale * 0.95f;
            transform.localScale = shrunkScale;

            return DOTween.Sequence()
                    .Append(transform.DOScale(initialScale * 1.1f, duration).SetEase(Ease.InOutSine))
                    .Append(transform.DOScale(shrunkScale, duration).SetEase(Ease.InOutSine)).SetLoops(loop)
                    .SetEase(Ease.Linear).SetDelay(delay);
        }

        /// <summary>
        /// 卡牌弹性动画
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="s">Scale大小</param>
        /// <param name="dur">持续时间</param>
        /// <returns></returns>
        public static Sequence PlayJellyEffect(Transform transform, float s, float dur, int loop = -1)
        {
            // Each cycle scales to s times the current scale and back in 0.1 s per step, for
            // example 1 to 1.2 to 1 when s is 1.2. The bounce ease shapes the whole sequence
            // timeline.
            Vector3 o_Scale = transform.localScale;
            Sequence sequence = DOTween.Sequence()
                .Append(transform.DOScale(o_Scale * s, 0.1f))
                .Append(transform.DOScale(o_Scale, 0.1f))
                .SetLoops(loop)
                .SetEase(Ease.InOutBounce);
            return sequence;
        }

        public static Sequence PlayShakeEffect(Transform transform, float dur)
        {
            // The targets are absolute unit scales (1.1, then 1), not the transform's current
            // scale, so the transform always ends at scale one after a single play of 2 × dur.
            var o_Scale = Vector3.one;
            Sequence sequence = DOTween.Sequence()
                .Append(transform.DOScale(o_Scale * 1.1f, dur))
                .Append(transform.DOScale(o_Scale, dur))
                .SetLoops(1)
                .SetEase(Ease.OutBack);
            return sequence;
        }



        public static Sequence PlayRotateEffect(Transform transform, float degree, float duration, int loop = -1)
        {
            // The sequence tilts by +degree around Z relative to the current rotation, returns to
            // the stored start angles by the shortest path, tilts by -degree, and returns again.
            // With degree 10 that is 0, 10, 0, -10, 0, taking 4 × duration per loop.
            var start = transform.localRotation;
            Sequence sequence = DOTween.Sequence()
                .Append(transform.DOLocalRotate(new Vector3(0, 0, degree), duration, RotateMode.LocalAxisAdd))
                .Append(transform.DOLocalRotate(start.eulerAngles, duration, RotateMode.Fast))
                .Append(transform.DOLocalRotate(new Vector3(0, 0, -degree), duration, RotateMode.LocalAxisAdd))
                .Append(transform.DOLocalRotate(start.eulerAngles, duration, RotateMode.Fast))
                .SetLoops(loop);

            return sequence;
        }


        /// <summary>
        /// 放大透明隐藏
        /// </summary>
        public static Sequence PlayLargenEffect(Transform transform, float duration)
        {
            // The Image component must be on the same object. The scale and alpha are reset to
            // zero first. The standalone fade to 0.3 runs alongside the growth to 1.3, and the
            // sequence then fades the image to 0.
            transform.localScale = Vector3.zero;
            Image image = transform.GetComponent<Image>();
            image.color = new Color(1, 1, 1, 0);
            image.DOFade(0.3f, duration);

            Sequence sequence = DOTween.Sequence()
                .Append(transform.DOScale(Vector3.one * 1.3f, duration))
                .Append(image.DOFade(0, duration))
                .SetEase(Ease.Linear)
                .SetLoops(1);
            return sequence;
        }

        /// <summary>
        /// 位移动画
        /// </summary>
        public static Sequence PlayMoveX(Transform transform, float endPos, float duration)
        {
            // The move loops forever with DOTween's default restart loop type, so each loop starts
            // again from the x captured when the sequence first ran.
            Sequence sequence = DOTween.Sequence()
                .Append(transform.DOLocalMoveX(endPos, duration))
                .SetEase(Ease.Linear)
                .SetLoops(-1);
            return sequence;
        }

        public static Sequence PlayMoveY(Transform transform, float endPos, float duration)
        {
            // All tweens targeting this transform are killed first, so an earlier float or slide
            // on it stops before this single move runs.
            transform.DOKill();
            var start = transform.localPosition;
            Sequence sequence = DOTween.Sequence()
                .Append(transform.DOLocalMoveY(endPos, duration))
                .SetEase(Ease.Linear)
                .SetLoops(1);
            return sequence;
        }

        /// <summary>
        /// 上下浮动
        /// </summary>
        public static Sequence PlayMoveUpDown(Transform transform, float range, float duration)
        {
            // Offsets are taken from the y read at call time. With start 0 and range 20, the path
            // is 0, 20, 0, -20, 0 and repeats, taking 4 × duration per cycle.
            var start = transform.localPosition;
            Sequence sequence = DOTween.Sequence()
            .Append(transform.DOLocalMoveY(start.y + range, duration))
            .Append(transform.DOLocalMoveY(start.y, duration))
            .Append(transform.DOLocalMoveY(start.y - range, duration))
            .Append(transform.DOLocalMoveY(start.y, duration))
            .SetEase(Ease.Linear)
            .SetLoops(-1);
            return sequence;
        }

        public static Sequence PlayPingPongMoveX(Transform transform, float range, float duration)
        {
            // This is the same four-step path as the vertical float, run on x, with a 0.3 s delay
            // before it starts.
            var start = transform.localPosition;
            Sequence sequence = DOTween.Sequence()
            .Append(transform.DOLocalMoveX(start.x + range, duration))
            .Append(transform.DOLocalMoveX(start.x, duration))
            .Append(transform.DOLocalMoveX(start.x - range, duration))
            .Append(transform.DOLocalMoveX(start.x, duration))
            .SetEase(Ease.Linear)
            .SetLoops(-1)
            .SetDelay(0.3f);
            return sequence;
        }

        public static Sequence PlayShine(Image image, float dur,float delay,float scale)
        {
            // The image starts invisible at zero scale. The standalone fade-in runs alongside the
            // first scale-up and is not part of the looping sequence, which grows the image to
            // unit scale and then fades it to 0.
            image.gameObject.transform.localScale = Vector3.zero;
            image.color = new Color(1f, 1f, 1f, 0);
            image.DOFade(1, dur);
            Sequence sequence = DOTween.Sequence()
                .Append(image.gameObject.transform.DOScale(Vector3.one, dur))
                .Append(image.DOFade(0, dur))
                .SetEase(Ease.InOutQuad)
                .SetLoops(-1)
                .SetDelay(delay);
            return sequence;
        }
    }
}
