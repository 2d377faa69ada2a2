// Stand-in for DOTween: DOPath moves a transform through its waypoints (straight between points)
// over the duration; DOTweenAnimation.DOPlay scales its object to endValueV3 over its duration.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public class Tween
    {
        public bool IsPlaying { get; internal set; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// This stub ignores pathType and pathMode and always moves in straight lines, while
        /// DOTween with PathType.CatmullRom moves along a curve through the waypoints.
        /// </summary>
        public static Tween DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            var points = new List<Vector3> { target.position };
            points.AddRange(path);
            var lengths = points.Zip(points.Skip(1), Vector3.Distance).ToList();
            var total = lengths.Sum();
            var tween = new Tween { IsPlaying = true };
            var start = Time.time;
            Engine.tweens.Add(() =>
            {
                if (!target) return false;
                var travelled = Mathf.Clamp01((Time.time - start) / duration) * total;
                var i = 0;
                while (i < lengths.Count - 1 && travelled > lengths[i]) travelled -= lengths[i++];
                target.position = Vector3.Lerp(points[i], points[i + 1], lengths[i] > 0 ? travelled / lengths[i] : 1);
                return tween.IsPlaying = Time.time - start < duration;
            });
            return tween;
        }
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1;
        public Vector3 endValueV3 = Vector3.zero;

        public void DOPlay()
        {
            var from = transform.localScale;
            var start = Time.time;
            Engine.tweens.Add(() =>
            {
                if (!this) return false;
                transform.localScale = Vector3.Lerp(from, endValueV3, duration > 0 ? (Time.time - start) / duration : 1);
                return Time.time - start < duration;
            });
        }
    }
}
