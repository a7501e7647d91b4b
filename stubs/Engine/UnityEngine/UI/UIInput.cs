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

        // A finger drawn from one screen point to another in the given steps, as a touch screen's event
        // system sends it: pointer down on the UI object under the start point, then begin drag, drag and
        // end drag to the nearest drag handler up from that object (what was pressed is released when the
        // drag begins, with no click).
        public static void Drag(Vector2 from, Vector2 to, int steps)
        {
            GameObject go = ObjectAt(from);
            if (go == null)
                return;
            var data = new PointerEventData { position = from, pressPosition = from };
            GameObject press = Press(go, data);
            GameObject drag = HandlerOf<IDragHandler>(go);
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
                data.position = p;
                if (i == 1 && drag != null)
                    Execute<IBeginDragHandler>(drag, data, (h, d) => h.OnBeginDrag(d));
                if (i == 1 && press != null && press != drag)
                {
                    Execute<IPointerUpHandler>(press, data, (h, d) => h.OnPointerUp(d));
                    press = null;
                }
                if (drag != null)
                    Execute<IDragHandler>(drag, data, (h, d) => h.OnDrag(d));
            }
            if (press != null)
                Execute<IPointerUpHandler>(press, data, (h, d) => h.OnPointerUp(d));
            if (drag != null)
                Execute<IEndDragHandler>(drag, data, (h, d) => h.OnEndDrag(d));
        }

        // The UI object under a screen point: the last drawn enabled graphic whose rect holds the point,
        // root canvas by root canvas in hierarchy order (a later one draws over an earlier one).
        private static GameObject ObjectAt(Vector2 point)
        {
            GameObject hit = null;
            foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
                if (canvas.rootCanvas == canvas && canvas.renderMode != RenderMode.WorldSpace && canvas.transform is RectTransform crt)
                {
                    // The screen point in the canvas's space, as ScreenPoint maps it the other way.
                    Vector3 world = crt.TransformPoint(point / canvas.scaleFactor + crt.rect.min);
                    hit = Under(canvas.transform, world) ?? hit;
                }
            return hit;
        }

        private static GameObject Under(Transform t, Vector3 world)
        {
            if (!t.gameObject.activeSelf)
                return null;
            GameObject hit = null;
            if (t is RectTransform rt && t.GetComponent<Graphic>() is Graphic g && g.enabled)
            {
                Vector2 local = rt.InverseTransformPoint(world);
                Rect r = rt.rect;
                if (local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax)
                    hit = t.gameObject;
            }
            for (int i = 0; i < t.childCount; i++)
                hit = Under(t.GetChild(i), world) ?? hit;
            return hit;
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
