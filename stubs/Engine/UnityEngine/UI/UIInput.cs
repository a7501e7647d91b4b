// Stand-in for the engine's event system as a finger drives it: a tap or a drag on a UI object sends
// the pointer and drag events to its handlers, and ScreenLines describes what the canvases show.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class UIInput
    {
        // Presses and releases the object: pointer down goes to the nearest object up the hierarchy that
        // handles it, up to that object, and click too when that object is also the nearest click handler.
        public static bool Tap(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
                return false;
            Vector2 at = ScreenPoint(go);
            var data = new PointerEventData { position = at, pressPosition = at };
            GameObject press = Press(go, data);
            GameObject click = HandlerOf<IPointerClickHandler>(go);
            bool pressed = press != null;
            if (press != null)
                Execute<IPointerUpHandler>(press, data, (h, d) => h.OnPointerUp(d));
            if (press != null && press == click)
                Execute<IPointerClickHandler>(click, data, (h, d) => h.OnPointerClick(d));
            // The click may destroy what was pressed (a tile that closes its panel): it was pressed all the same.
            return pressed;
        }

        // One line per active object under each root canvas, then under the main camera (the backdrop
        // behind the canvases): its path, then what its enabled components show (text, image, raw image,
        // button, toggle, slider; skybox, sprite, Spine animation).
        public static List<string> ScreenLines()
        {
            var lines = new List<string>();
            foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
                if (canvas.rootCanvas == canvas)
                    Describe(canvas.transform, lines);
            if (Camera.main != null)
                Describe(Camera.main.transform, lines);
            return lines;
        }

        private static void Describe(Transform t, List<string> lines)
        {
            if (!t.gameObject.activeSelf)
                return;
            var sb = new StringBuilder(PathOf(t));
            foreach (Component c in t.GetComponents<Component>())
            {
                if (c is Behaviour b && !b.enabled || c is Renderer r && !r.enabled)
                    continue;
                switch (c)
                {
                    case Text text: sb.Append(" text=\"").Append(text.text.Replace("\n", "\\n")).Append('"'); break;
                    case Image image: sb.Append(" image=").Append(image.overrideSprite != null ? image.overrideSprite.name : "none"); break;
                    case RawImage raw: sb.Append(" rawimage=").Append(raw.texture != null ? raw.texture.name : "none"); break;
                    case Button button: sb.Append(button.interactable ? " button" : " button(disabled)"); break;
                    case Toggle toggle: sb.Append(toggle.isOn ? " toggle=on" : " toggle=off"); break;
                    case CanvasScaler scaler: sb.Append(" match=").Append(scaler.matchWidthOrHeight.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture)); break;
                    case Slider slider: sb.Append(" slider=").Append(slider.value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture)); break;
                    case Skybox: sb.Append(" skybox"); break;
                    case SpriteRenderer: sb.Append(" sprite"); break;
                    case Spine.Unity.SkeletonAnimation spine: sb.Append(" spine=").Append(spine.AnimationName ?? "none"); break;
                }
            }
            lines.Add(sb.ToString());
            for (int i = 0; i < t.childCount; i++)
                Describe(t.GetChild(i), lines);
        }

        private static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        // The center of the object's rect in screen pixels: its place in the root canvas's rect, times
        // the canvas scale (a world-space object gives its world position).
        private static Vector2 ScreenPoint(GameObject go)
        {
            Vector3 world = go.transform is RectTransform rt ? rt.TransformPoint(rt.rect.center) : go.transform.position;
            Canvas canvas = go.GetComponentInParent<Canvas>();
            if (canvas == null || canvas.rootCanvas.renderMode == RenderMode.WorldSpace || !(canvas.rootCanvas.transform is RectTransform crt))
                return world;
            Vector2 local = crt.InverseTransformPoint(world);
            return (local - crt.rect.min) * canvas.rootCanvas.scaleFactor;
        }

        private static GameObject Press(GameObject go, PointerEventData data)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Execute<IPointerDownHandler>(t.gameObject, data, (h, d) => h.OnPointerDown(d)))
                    return t.gameObject;
            return HandlerOf<IPointerClickHandler>(go);
        }

        private static GameObject HandlerOf<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (c is T && Valid(c))
                        return t.gameObject;
            return null;
        }

        private static bool Valid(Component c) => !(c is Behaviour b) || b.isActiveAndEnabled;

        // Sends the event to each enabled handler on the object; a handler's exception is logged.
        private static bool Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> send) where T : class
        {
            bool handled = false;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (!(c is T handler) || !Valid(c))
                    continue;
                handled = true;
                try
                {
                    send(handler, data);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handled;
        }
    }
}
