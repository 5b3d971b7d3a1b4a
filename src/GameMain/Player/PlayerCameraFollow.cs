/*
 * Each LateUpdate, eases this object toward a point offset from the target, and can also turn it
 * to face the target. The goal point comes from one of three offsets, and the move is a Lerp
 * weighted by damping. Rotation is either eased with Slerp or snapped with LookAt.
 */
using UnityEngine;

namespace GameMain.Player
{
    //镜头跟随
    public class PlayerCameraFollow : MonoBehaviour
    {
        public Transform target;
        public float distance = 3.0f;
        public float height = 3.0f;
        public float damping = 5.0f;
        public bool followBehind = true;
        public bool smoothRotation = true;
        public bool isRotation = false;
        public bool staticOffset = false;
        public float rotationDamping = 10.0f;

        void LateUpdate()
        {
           
            if(target == null)
            {
                Debug.LogError("镜头跟随目标为空");
                // Turning the component off stops LateUpdate, so a missing target logs once rather
                // than every frame.
                enabled = false;
                return;
            }
            
            Vector3 wantedPosition;

            if (staticOffset)
            {
                // A world-space offset that ignores the target's rotation, so the view angle never
                // swings as the target turns.
                wantedPosition = target.position + new Vector3(0, height, distance);
            }
            else if (followBehind)
            {
                // TransformPoint applies the target's rotation and scale, so the camera stays
                // behind the target's facing.
                wantedPosition = target.TransformPoint(0, height, -distance);
            }
            else
            {
                
                wantedPosition = target.TransformPoint(0, height, distance);
            }
            // Lerp clamps its factor at 1. With damping 5 at 60 fps the factor is about 0.083, so
            // each frame covers about 8% of the remaining gap.
            transform.position = Vector3.Lerp(transform.position, wantedPosition, Time.deltaTime * damping);
            if (isRotation)
            {
                if (smoothRotation)
                {
                    Quaternion wantedRotation = Quaternion.LookRotation(target.position - transform.position, target.up);
                    transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
                }
                else
                {
                    transform.LookAt(target, target.up);
                }
            }
        }
    }
}
