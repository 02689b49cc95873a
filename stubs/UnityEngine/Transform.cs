// Stand-in for UnityEngine.Transform: local pose, parent and children, world pose composed through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation and scale of a GameObject and its place in the hierarchy.</summary>
    public class Transform : Component, IEnumerable
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Local-to-world matrix through the parent chain.</summary>
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentT == null ? m : parentT.localToWorldMatrix * m;
            }
        }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
            set { localPosition = parentT == null ? value : parentT.localToWorldMatrix.inverse.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>World scale, ignoring the skew of rotated non-uniform parents.</summary>
        Vector3 WorldScale
        {
            get { return parentT == null ? localScale : Vector3.Scale(parentT.WorldScale, localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        /// <summary>Setting the parent keeps the world pose (like SetParent(p, true)).</summary>
        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        /// <summary>Moves this transform under p (null: a root), last among p's children.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = WorldScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.WorldScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineLoop.Refresh(gameObject);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public Transform root
        {
            get { return parentT == null ? this : parentT.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>The child at index. Under a placeholder the missing children up to it are made
        /// (as placeholders named by their index) on first lookup, as Find makes missing paths.</summary>
        public Transform GetChild(int index)
        {
            while (gameObject.isPlaceholder && children.Count <= index)
            {
                AddPlaceholder(children.Count.ToString());
            }
            return children[index];
        }

        /// <summary>A new placeholder child on this object's layer, last among the children.</summary>
        Transform AddPlaceholder(string name)
        {
            GameObject child = new GameObject(name);
            child.isPlaceholder = true;
            child.layer = gameObject.layer;
            child.transform.SetParent(this, false);
            return child.transform;
        }

        /// <summary>Finds a descendant by slash path ("a/b/c"). Under a placeholder the missing children
        /// are made (as placeholders) on first lookup. A node made at the top of a placeholder tree for a
        /// bare name stands for that name anywhere in the tree, so the first path that places the name
        /// elsewhere moves it there: one node per name.</summary>
        public Transform Find(string path)
        {
            Transform cur = this;
            string[] parts = path.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string part in parts)
            {
                Transform next = cur.children.Find(c => c.name == part);
                if (next == null)
                {
                    if (!cur.gameObject.isPlaceholder)
                    {
                        return null;
                    }
                    Transform top = cur;
                    while (top.parentT != null && top.parentT.gameObject.isPlaceholder)
                    {
                        top = top.parentT;
                    }
                    next = top.children.Find(c => c.name == part && c.gameObject.bareName && !cur.IsUnder(c));
                    if (next != null)
                    {
                        next.gameObject.bareName = false;
                        next.SetParent(cur, false);
                    }
                    else
                    {
                        next = cur.AddPlaceholder(part);
                        next.gameObject.bareName = parts.Length == 1 && cur == top;
                    }
                }
                cur = next;
            }
            return cur;
        }

        /// <summary>True when t is this transform or one of its parents.</summary>
        bool IsUnder(Transform t)
        {
            return this == t || (parentT != null && parentT.IsUnder(t));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        /// <summary>Turns the transform by angle degrees about the world axis through point.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>Enumerates the direct children (a snapshot).</summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
