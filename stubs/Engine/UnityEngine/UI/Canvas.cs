// Stand-in for the engine's Canvas (UnityEngine) and CanvasScaler (UnityEngine.UI): the canvas keeps
// its render settings; the scaler computes the canvas scale from the screen size.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null)
                        root = c;
                }
                return root;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Unity's CanvasScaler also has a ConstantPhysicalSize mode, which this stub lacks.
        /// </summary>
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
        public float scaleFactor = 1f;

        protected virtual void Update()
        {
            Canvas canvas = GetComponent<Canvas>();
            // Unity skips any canvas that is not a root canvas, but this stub scales nested
            // canvases too.
            if (canvas == null || canvas.renderMode == RenderMode.WorldSpace)
                return;
            float scale = scaleFactor;
            if (uiScaleMode == ScaleMode.ScaleWithScreenSize && referenceResolution.x > 0 && referenceResolution.y > 0)
            {
                // Scales between the width ratio (match 0) and the height ratio (match 1) in log space.
                float logW = Mathf.Log(Screen.width / referenceResolution.x, 2);
                float logH = Mathf.Log(Screen.height / referenceResolution.y, 2);
                scale = Mathf.Pow(2, Mathf.Lerp(logW, logH, matchWidthOrHeight));
            }
            canvas.scaleFactor = scale;
            if (transform is RectTransform rt)
                rt.sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
        }
    }
}
