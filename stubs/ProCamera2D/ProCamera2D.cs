// Stand-in for ProCamera2D: keeps its camera targets and centres its camera on them in LateUpdate.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1;
        public float TargetInfluenceV = 1;
        public Vector2 TargetOffset;
    }

    public class ProCamera2D : MonoBehaviour
    {
        private static ProCamera2D instance;

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        public static ProCamera2D Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<ProCamera2D>();
                return instance;
            }
        }

        /// <summary>
        /// duration is ignored and the target counts in full at once, unlike ProCamera2D, which
        /// eases a new target's influence in over that time.
        /// </summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1, float targetInfluenceV = 1, float duration = 0, Vector2 targetOffset = default(Vector2))
        {
            var target = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV, TargetOffset = targetOffset };
            CameraTargets.Add(target);
            return target;
        }

        public CameraTarget RemoveCameraTarget(Transform targetTransform, float duration = 0)
        {
            var target = CameraTargets.FirstOrDefault(x => x.TargetTransform == targetTransform);
            CameraTargets.Remove(target);
            return target;
        }

        private void LateUpdate()
        {
            var targets = CameraTargets.Where(x => x.TargetTransform != null).ToList();
            if (!targets.Any()) return;
            // Influences are ignored, so each target weighs the same, and the camera jumps to the
            // average with no smoothing.
            var x = targets.Average(t => t.TargetTransform.position.x + t.TargetOffset.x);
            var y = targets.Average(t => t.TargetTransform.position.y + t.TargetOffset.y);
            transform.position = new Vector3(x, y, transform.position.z);
        }
    }
}
