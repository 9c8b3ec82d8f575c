// Small working replacement of the DOTween tweening library (not served by any registry), with only
// the members the scripts call. Tweens ease out (quadratic) and are moved each frame by a hidden
// component; each takes its start value when its delay is over.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public delegate void TweenCallback();
    public enum ScrambleMode { None, Custom }

    public class Tween {
        internal object target;
        internal float duration, delay, elapsed;
        internal Func<Action<float>> setup;
        Action<float> apply;
        TweenCallback onComplete;

        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        // True once the tween has ended.
        internal bool Advance(float deltaTime) {
            elapsed += deltaTime;
            if (elapsed < delay) return false;
            if (apply == null) apply = setup();
            float t = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
            apply(1 - (1 - t) * (1 - t));
            if (t < 1) return false;
            onComplete?.Invoke();
            return true;
        }
    }

    public class DOTweenComponent : MonoBehaviour {
        void Update() {
            foreach (Tween t in DOTween.tweens.ToArray()) if (DOTween.tweens.Contains(t) && t.Advance(Time.deltaTime)) DOTween.tweens.Remove(t);
        }
    }

    public static class DOTween {
        internal static List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        internal static Tween To(object target, float duration, Func<Action<float>> setup) {
            if (runner == null) {
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            Tween t = new Tween { target = target, duration = duration, setup = setup };
            tweens.Add(t);
            return t;
        }

        // Kills every tween.
        public static void Clear(bool destroy) => tweens.Clear();

        internal static int Complete(object target) {
            List<Tween> done = tweens.Where(t => t.target == target).ToList();
            foreach (Tween t in done) {
                tweens.Remove(t);
                t.Advance(float.MaxValue);
            }
            return done.Count;
        }
    }

    public static class ShortcutExtensions {
        static readonly System.Random random = new System.Random();

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration) => DOTween.To(target, duration, () => {
            Vector3 from = target.localScale;
            return p => target.localScale = Vector3.Lerp(from, endValue, p);
        });
        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration) => DOTween.To(target, duration, () => {
            Quaternion from = target.localRotation, to = Quaternion.Euler(endValue);
            return p => target.localRotation = Quaternion.Slerp(from, to, p);
        });
        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration) => DOTween.To(target, duration, () => {
            float from = target.localPosition.y;
            return p => target.localPosition = new Vector3(target.localPosition.x, from + (endValue - from) * p, target.localPosition.z);
        });
        public static Tween DOColor(this Image target, Color endValue, float duration) => DOTween.To(target, duration, () => {
            Color from = target.color;
            return p => target.color = Color.Lerp(from, endValue, p);
        });
        // Typed text: the typed part, then the rest of its length in scramble characters.
        public static Tween DOText(this Text target, string endValue, float duration, bool richTextEnabled, ScrambleMode scrambleMode, string scrambleChars) =>
            DOTween.To(target, duration, () => p => {
                // richTextEnabled is ignored here, so tags are cut like any other characters;
                // DOTween with it set keeps rich-text tags whole while typing.
                int n = (int)(endValue.Length * p);
                string chars = scrambleMode == ScrambleMode.None ? "" : scrambleChars;
                int scrambled = chars.Length == 0 ? 0 : endValue.Length - n;
                target.text = endValue.Substring(0, n) + new string(Enumerable.Range(0, scrambled).Select(i => chars[random.Next(chars.Length)]).ToArray());
            });
        // Sends the target's tweens to their end.
        public static int DOComplete(this Component target, bool withCallbacks) => DOTween.Complete(target);
    }
}
