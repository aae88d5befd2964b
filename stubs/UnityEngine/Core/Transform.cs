// Stand-in for Unity's UnityEngine.Transform and RectTransform: the hierarchy (parent, children in
// sibling order, Find by path including inactive children, enumeration over the children) and
// local and world position, rotation and scale. A RectTransform keeps its anchors, pivot and size;
// its anchored position is the local position's x and y.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The position, rotation, scale and place in the hierarchy of a GameObject.</summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();

        private Transform parentValue;

        [SerializeField]
        private Vector3 localPositionValue;

        [SerializeField]
        private Quaternion localRotationValue = Quaternion.identity;

        [SerializeField]
        private Vector3 localScaleValue = Vector3.one;

        internal Transform()
        {
        }

        /// <summary>The parent (null at the root); setting it keeps the world position.</summary>
        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        /// <summary>The topmost ancestor (or this).</summary>
        public Transform root
        {
            get { return parentValue == null ? this : parentValue.root; }
        }

        /// <summary>The number of children.</summary>
        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>Position relative to the parent.</summary>
        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        /// <summary>Rotation relative to the parent.</summary>
        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        /// <summary>Scale relative to the parent.</summary>
        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        /// <summary>Position in the world.</summary>
        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        /// <summary>Rotation in the world.</summary>
        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        /// <summary>Scale in the world (the product of the local scales).</summary>
        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
        }

        /// <summary>Local rotation as Euler angles in degrees.</summary>
        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        /// <summary>World rotation as Euler angles in degrees.</summary>
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>The world direction of local +z; setting it turns the object to face it.</summary>
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        /// <summary>The world direction of local +x.</summary>
        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        /// <summary>Sets the parent, keeping the world position, rotation and scale.</summary>
        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>Sets the parent; worldPositionStays keeps world values, else local ones.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 s = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
            }
            if (gameObject.isScene && wasActive != gameObject.activeInHierarchy)
            {
                EngineHost.ActivationChanged(gameObject, !wasActive);
            }
        }

        /// <summary>Moves by translation along the object's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        /// <summary>Turns by Euler angles about the own axes.</summary>
        public void Rotate(Vector3 eulers)
        {
            localRotationValue = localRotationValue * Quaternion.Euler(eulers);
        }

        /// <summary>Turns by Euler angles about the own axes.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        /// <summary>Turns by angle degrees about axis, an own axis (Self) or a world one.</summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self)
            {
                localRotationValue = localRotationValue * Quaternion.AngleAxis(angle, axis);
            }
            else
            {
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
            }
        }

        /// <summary>Turns the object so its forward points at worldPosition, with world up kept up.</summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        /// <summary>The world position of a point given in this transform's space.</summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentValue == null ? p : parentValue.TransformPoint(p);
        }

        /// <summary>A world position in this transform's space.</summary>
        public Vector3 InverseTransformPoint(Vector3 worldPoint)
        {
            Vector3 p = parentValue == null ? worldPoint : parentValue.InverseTransformPoint(worldPoint);
            p = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
            return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
        }

        /// <summary>The child at the path "a/b/c" below this transform (inactive ones too), or null.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        /// <summary>The child at index in sibling order.</summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Moves this transform to the end of its parent's children (drawn last, on top).</summary>
        public void SetAsLastSibling()
        {
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
                parentValue.children.Add(this);
            }
        }

        /// <summary>Enumerates the children (a copy of the list taken at the start).</summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        /// <summary>Links this transform under p without touching its local values or messages.</summary>
        internal void SetParentRaw(Transform p)
        {
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? a : a / b;
        }
    }

    /// <summary>The Transform of a UI object: anchors, pivot and size in its parent's rectangle.</summary>
    public class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);

        [SerializeField]
        private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);

        [SerializeField]
        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        [SerializeField]
        private Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        /// <summary>The lower-left anchor, as a fraction of the parent's rectangle.</summary>
        public Vector2 anchorMin
        {
            get { return anchorMinValue; }
            set { anchorMinValue = value; }
        }

        /// <summary>The upper-right anchor, as a fraction of the parent's rectangle.</summary>
        public Vector2 anchorMax
        {
            get { return anchorMaxValue; }
            set { anchorMaxValue = value; }
        }

        /// <summary>The size beyond the distance between the anchors.</summary>
        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }

        /// <summary>The pivot's position from the anchors (here the local position's x and y).</summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>The anchored position with the local z.</summary>
        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        /// <summary>The lower-left corner's offset from the lower-left anchor.</summary>
        public Vector2 offsetMin
        {
            get
            {
                return anchoredPosition - new Vector2(sizeDeltaValue.x * pivotValue.x, sizeDeltaValue.y * pivotValue.y);
            }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDeltaValue = sizeDeltaValue - d;
                anchoredPosition = anchoredPosition + new Vector2(d.x * (1f - pivotValue.x), d.y * (1f - pivotValue.y));
            }
        }

        /// <summary>The upper-right corner's offset from the upper-right anchor.</summary>
        public Vector2 offsetMax
        {
            get
            {
                return anchoredPosition + new Vector2(sizeDeltaValue.x * (1f - pivotValue.x), sizeDeltaValue.y * (1f - pivotValue.y));
            }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDeltaValue = sizeDeltaValue + d;
                anchoredPosition = anchoredPosition + new Vector2(d.x * pivotValue.x, d.y * pivotValue.y);
            }
        }
    }
}
