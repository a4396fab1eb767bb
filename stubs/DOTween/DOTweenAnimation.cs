// Stand-in for DOTween Pro's DOTweenAnimation: a component whose tween is set up in its fields
// (what it animates, end value, duration, delay, ease, loops, id, autoplay, autokill), created
// when the component wakes, and controlled from code (pause, restart, restart by id).
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { Move, LocalMove, Scale }

        public AnimationType animationType;
        public Transform target;               // none: this object's transform
        public Vector3 endValueV3;
        public float duration = 1, delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;                  // -1: endless
        public LoopType loopType;
        public string id = "";
        public bool isIndependentUpdate, autoPlay = true, autoKill = true;
        Tween tween;

        void Awake()
        {
            Transform t = target != null ? target : transform;
            Tweener tw = animationType == AnimationType.Move ? t.DOMove(endValueV3, duration)
                : animationType == AnimationType.LocalMove ? t.DOLocalMove(endValueV3, duration)
                : t.DOScale(endValueV3, duration);
            tw.id = id; tw.ease = easeType; tw.loops = loops; tw.loopType = loopType;
            tw.isIndependentUpdate = isIndependentUpdate; tw.autoKill = autoKill; tw.playing = autoPlay;
            tw.elapsed = -(tw.delay = delay);
            tween = tw;
        }

        void OnDestroy() { if (tween != null) tween.killed = true; }

        public void DOPause() { if (tween != null) tween.playing = false; }

        public void DORestart() => tween?.Restart();

        // Restarts the tweens with this id among this object's DOTweenAnimations.
        public void DORestartById(string id)
        {
            foreach (DOTweenAnimation a in GetComponents<DOTweenAnimation>())
                if (a.id == id) a.DORestart();
        }
    }
}
