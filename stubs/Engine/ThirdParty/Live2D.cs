// Stands in for the Live2D Cubism SDK for Unity: the model with its parameters (blended by the
// lip sync), drawables hit by the touch raycaster, and the fade motion list the animator assigns.
using System;
using System.Collections.Generic;
using Live2D.Cubism.Core;
using UnityEngine;

namespace Live2D.Cubism.Core
{
    public class CubismModel : MonoBehaviour
    {
        public CubismParameter[] Parameters { get { return GetComponentsInChildren<CubismParameter>(true); } }
    }

    /// <summary>A model parameter; its id is the object's name.</summary>
    public class CubismParameter : MonoBehaviour
    {
        public float Value;

        public string Id { get { return name; } }
    }

    /// <summary>An art mesh of the model; VertexPositions are its local mesh points.</summary>
    public class CubismDrawable : MonoBehaviour
    {
        public Vector3[] VertexPositions = new Vector3[0];
    }

    public static class CubismModelExtensions
    {
        public static CubismModel FindCubismModel(this GameObject self)
        {
            return self.GetComponent<CubismModel>();
        }
    }
}

namespace Live2D.Cubism.Framework
{
    public enum CubismParameterBlendMode
    {
        Override,
        Additive,
    }

    public static class CubismParameterExtensions
    {
        public static CubismParameter FindById(this CubismParameter[] self, string id)
        {
            return self == null ? null : Array.Find(self, p => p != null && p.Id == id);
        }

        public static void BlendToValue(this CubismParameter self, CubismParameterBlendMode mode, float value)
        {
            self.Value = mode == CubismParameterBlendMode.Additive ? self.Value + value : value;
        }
    }
}

namespace Live2D.Cubism.Framework.Raycasting
{
    /// <summary>Marks a drawable that touches can hit.</summary>
    public class CubismRaycastable : MonoBehaviour
    {
    }

    public struct CubismRaycastHit
    {
        public CubismDrawable Drawable;
        public float Distance;
    }

    public class CubismRaycaster : MonoBehaviour
    {
        /// <summary>Hits the ray against the world bounds of the raycastable drawables under this
        /// model, nearest first; fills result and returns the number of hits stored.</summary>
        public int Raycast(Ray ray, CubismRaycastHit[] result, float maximumDistance = float.PositiveInfinity)
        {
            List<CubismRaycastHit> hits = new List<CubismRaycastHit>();
            foreach (CubismRaycastable r in GetComponentsInChildren<CubismRaycastable>())
            {
                CubismDrawable d = r.GetComponent<CubismDrawable>();
                if (d == null || d.VertexPositions.Length == 0) continue;
                Vector3 min = d.transform.TransformPoint(d.VertexPositions[0]), max = min;
                foreach (Vector3 p in d.VertexPositions)
                {
                    Vector3 w = d.transform.TransformPoint(p);
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                Bounds b = new Bounds((min + max) * 0.5f, max - min);
                float distance;
                if (b.IntersectRay(ray, out distance) && distance <= maximumDistance)
                    hits.Add(new CubismRaycastHit { Drawable = d, Distance = distance });
            }
            hits.Sort((a, b) => a.Distance.CompareTo(b.Distance));
            int n = Math.Min(hits.Count, result.Length);
            for (int i = 0; i < n; i++) result[i] = hits[i];
            return n;
        }
    }
}

namespace Live2D.Cubism.Framework.MotionFade
{
    public class CubismFadeMotionList : ScriptableObject
    {
        public int[] MotionInstanceIds = new int[0];
    }

    public class CubismFadeController : MonoBehaviour
    {
        public CubismFadeMotionList CubismFadeMotionList;
    }
}
