// Stand-in for the Unity engine (not Unity's code): the host's touch input (Tap, Drag) and the text view of the screen (Screen).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Host
    {
        // Press, release and click on the object, each delivered to its pointer handlers.
        public static bool Tap(string nameOrPath)
        {
            GameObject go = Find(nameOrPath);
            if (go == null) { Output("no active object: " + nameOrPath); return false; }
            PointerEventData ev = NewPointer(go);
            Bubble<IPointerDownHandler>(go, h => h.OnPointerDown(ev));
            // An object the press has hidden or destroyed no longer takes the release (nor the click).
            if (go == null || !go.activeInHierarchy) return true;
            Bubble<IPointerUpHandler>(go, h => h.OnPointerUp(ev));
            if (go == null || !go.activeInHierarchy) return true;
            Bubble<IPointerClickHandler>(go, h => h.OnPointerClick(ev));
            return true;
        }

        // Press, begin drag, ten drag steps of (dx, dy)/10 with a frame after each, end drag, release.
        public static bool Drag(string nameOrPath, float dx, float dy)
        {
            GameObject go = Find(nameOrPath);
            if (go == null) { Output("no active object: " + nameOrPath); return false; }
            PointerEventData ev = NewPointer(go);
            Bubble<IPointerDownHandler>(go, h => h.OnPointerDown(ev));
            GameObject target = go == null || !go.activeInHierarchy ? null
                : HandlerObject<IDragHandler>(go) ?? HandlerObject<IBeginDragHandler>(go);
            Deliver<IBeginDragHandler>(target, h => h.OnBeginDrag(ev));
            var step = new Vector2(dx / 10f, dy / 10f);
            for (int i = 0; i < 10; i++)
            {
                ev.delta = step;
                ev.position = new Vector2(ev.position.x + step.x, ev.position.y + step.y);
                Deliver<IDragHandler>(target, h => h.OnDrag(ev));
                Step();
            }
            Deliver<IEndDragHandler>(target, h => h.OnEndDrag(ev));
            ev.delta = new Vector2(0, 0);
            if (go != null && go.activeInHierarchy) Bubble<IPointerUpHandler>(go, h => h.OnPointerUp(ev));
            return true;
        }

        // One block per root canvas: "[canvas NAME]", then its active objects indented two spaces a
        // level, a Text adding its text in quotes.
        public static string Screen()
        {
            var lines = new List<string>();
            foreach (GameObject go in SceneObjects)
            {
                if (go == null || !go.activeInHierarchy) continue;
                Canvas canvas = go.GetComponent<Canvas>();
                if (canvas == null || !canvas.enabled || CanvasAbove(go.transform)) continue;
                lines.Add("[canvas " + go.name + "]");
                AddTree(lines, go.transform, 1);
            }
            return string.Join("\n", lines);
        }

        static bool CanvasAbove(Transform t)
        {
            for (Transform p = t.parent; p != null; p = p.parent)
                if (p.GetComponent<Canvas>() != null) return true;
            return false;
        }

        static void AddTree(List<string> lines, Transform t, int depth)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                if (!c.gameObject.activeInHierarchy) continue;
                var line = new StringBuilder().Append(' ', depth * 2).Append(c.gameObject.name);
                UI.Text text = c.GetComponent<UI.Text>();
                if (text != null && text.enabled)
                    line.Append(" \"").Append(text.text.Replace("\r", "").Replace("\n", "\\n")).Append('"');
                lines.Add(line.ToString());
                AddTree(lines, c, depth + 1);
            }
        }

        static PointerEventData NewPointer(GameObject go)
        {
            Vector3 p = go.transform.position;
            return new PointerEventData(EventSystem.current)
            {
                position = new Vector2(p.x, p.y),
                button = PointerEventData.InputButton.Left,
            };
        }

        static bool Handles<T>(Component c) where T : class
            => c != null && c is T && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        // As the event system does: from the object up its parents, the first active object with an
        // enabled handler component.
        static GameObject HandlerObject<T>(GameObject start) where T : class, IEventSystemHandler
        {
            for (Transform t = start != null ? start.transform : null; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.GetComponents<Component>())
                    if (Handles<T>(c)) return t.gameObject;
            }
            return null;
        }

        static void Bubble<T>(GameObject start, Action<T> call) where T : class, IEventSystemHandler
            => Deliver(HandlerObject<T>(start), call);

        // Calls the handler on every enabled component of the object that has it (each call guarded).
        static void Deliver<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go.GetComponents<Component>())
                if (Handles<T>(c)) SafeCall(() => call(c as T));
        }
    }
}
