// Plain stand-in of Unity's Transform and RectTransform, so that the game's scripts run here: a
// hierarchy of positions, scales and turns about z, the only rotation a 2D game uses.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, Angle); }
            set { localRotation = Quaternion.Euler(0, 0, value.eulerAngles.z - (parentTransform == null ? 0 : parentTransform.Angle)); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            // The rotation setter keeps only z and drops the x and y angles, while Unity keeps all
            // three.
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Scale(parentTransform.lossyScale, localScale); }
        }

        private float Angle
        {
            get { return localRotation.eulerAngles.z + (parentTransform == null ? 0 : parentTransform.Angle); }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            float worldAngle = Angle;
            Vector3 worldScale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = Quaternion.Euler(0, 0, worldAngle);
                localScale = newParent == null ? worldScale : Scale(worldScale, Inverse(newParent.lossyScale));
            }
        }

        #region Helpers
        private Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Scale(lossyScale, point);
        }

        private Vector3 InverseTransformPoint(Vector3 point)
        {
            return Scale(Inverse(lossyScale), Quaternion.Euler(0, 0, -Angle) * (point - position));
        }

        private static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Vector3 Inverse(Vector3 scale)
        {
            return new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z);
        }
        #endregion
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            // This is plain localPosition here; Unity measures anchoredPosition from the anchor
            // reference point, which equals localPosition only when the anchors sit at the
            // parent's pivot.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
