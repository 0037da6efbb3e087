/*
 * Stand-in for the Unity player: the frame loop that sends the scripts' messages, runs coroutines
 * and destroys, the pointer and keys that the start program feeds it, and the screen as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Player
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<string> labels = new List<string>();
        static List<KeyValuePair<float, Action>> later = new List<KeyValuePair<float, Action>>();
        internal static string lastScreen = "";
        internal static int frameCount;
        static bool held, wasHeld;
        static GameObject pressed;

        public static bool isQuitting { get { return Application.isQuitting; } }

        // What the start program reads: the pointer (screen pixels) and whether it is held, a key.
        public static void Pointer(float x, float y, bool isHeld) { Input.mousePosition = new Vector3(x, y); held = isHeld; }
        public static void Key(KeyCode code) { Input.key = code; }

        // An outside event, such as a viewer closing an ad, that comes after some seconds.
        internal static void After(float seconds, Action action) { later.Add(new KeyValuePair<float, Action>(Time.time + seconds, action)); }

        public static void Frame()
        {
            frameCount++;
            // Time moves on by Time.deltaTime each frame, not by the real, scaled time elapsed as
            // in Unity.
            Time.time += Time.deltaTime;
            foreach (var b in Live()) if (!b.started) { b.started = true; b.Send("Start"); }
            Mouse();
            foreach (var b in Live()) if (b.started) b.Send("Update");
            foreach (var e in later.Where(e => e.Key <= Time.time).ToArray()) { later.Remove(e); e.Value(); }
            Routines(false);
            foreach (var b in Live()) if (b.started) b.Send("LateUpdate");
            labels.Clear();
            // OnGUI is sent once per frame here; Unity calls it at least twice a frame, for its
            // layout and repaint events.
            foreach (var b in Live()) if (b.started) b.Send("OnGUI");
            Routines(true);
            foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            Input.key = null;
        }

        static MonoBehaviour[] Live() { return behaviours.Where(b => b.isActiveAndEnabled).ToArray(); }

        static void Routines(bool endOfFrame)
        {
            foreach (var b in behaviours.Where(b => b.gameObject.activeInHierarchy).ToArray())
                foreach (var co in b.routines.ToArray())
                    if (co.endOfFrame == endOfFrame && (endOfFrame || co.frame < frameCount && Time.time >= co.until) && b.routines.Contains(co)) b.Step(co);
        }

        // OnMouseDown goes to the nearest enabled collider under the pointer, OnMouseDrag follows
        // each held frame and OnMouseUp goes to the same object.
        static void Mouse()
        {
            if (held && !wasHeld)
            {
                pressed = Hit(Input.mousePosition);
                if (pressed) pressed.SendMessage("OnMouseDown");
            }
            else if (held && pressed) pressed.SendMessage("OnMouseDrag");
            else if (!held && wasHeld && pressed) { pressed.SendMessage("OnMouseUp"); pressed = null; }
            wasHeld = held;
        }

        static IEnumerable<BoxCollider2D> Colliders()
        {
            // Only BoxCollider2D counts here; Unity's mouse messages also reach objects with other
            // 2D and 3D colliders.
            return objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BoxCollider2D>()).Where(c => c != null && c.enabled);
        }

        static GameObject Hit(Vector3 screen)
        {
            var p = Camera.main.ScreenToWorldPoint(screen);
            // A collider is tested as an axis-aligned box scaled by lossyScale; rotation is
            // ignored, whereas Unity tests the rotated shape.
            var hits = Colliders().Where(c =>
            {
                var s = c.transform.lossyScale;
                var center = c.transform.position + new Vector3(c.offset.x * s.x, c.offset.y * s.y);
                return Math.Abs(p.x - center.x) <= c.size.x * Math.Abs(s.x) / 2 && Math.Abs(p.y - center.y) <= c.size.y * Math.Abs(s.y) / 2;
            });
            return hits.OrderBy(c => c.transform.position.z).Select(c => c.gameObject).FirstOrDefault();
        }

        internal static void DestroyNow(Object o)
        {
            if (!(o is GameObject g))
            {
                if (!(o is Component c)) return;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour m) { m.routines.Clear(); behaviours.Remove(m); }
                return;
            }
            if (g.destroyed) return;
            g.destroyed = true;
            g.Refresh();
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            Forget(g);
        }

        static void Forget(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            foreach (var c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour m) { m.routines.Clear(); behaviours.Remove(m); }
            }
            foreach (var t in g.transform.children) Forget(t.gameObject);
        }

        // The screen as text: background, texts and labels, what can be tapped, then every sprite
        // whose name is one character drawn on a grid of step world units from origin (column 0,
        // row 0): a shrinking one or a playing particle system as '*', a grey one as '#'.
        public static string Render(Vector2 origin, float step)
        {
            var camera = Camera.main;
            var text = new StringBuilder();
            text.AppendLine("screen " + Screen.width + "x" + Screen.height + " at " + Time.time.ToString("0.0") + " s, background " + camera.backgroundColor);
            Func<Component, string> at = c => { var p = camera.WorldToScreenPoint(c.transform.position); return (int)Math.Round(p.x) + "," + (int)Math.Round(p.y); };
            var live = objects.Where(g => g.activeInHierarchy).ToList();
            foreach (var t in live.Select(g => g.GetComponent<TextMesh>()).Where(t => t != null && t.text != "").OrderByDescending(t => t.transform.position.y))
                text.AppendLine("text " + t.name + " \"" + t.text + "\" at " + at(t) + " colour " + t.color);
            foreach (var f in live.Select(g => g.GetComponent<UI.InputField>()).Where(f => f != null))
                text.AppendLine("input \"" + f.text + "\" at " + at(f));
            foreach (var l in labels) text.AppendLine("label \"" + l + "\"");
            foreach (var c in Colliders().Where(c => Hit(camera.WorldToScreenPoint(c.transform.position)) == c.gameObject && c.gameObject.components.OfType<MonoBehaviour>().Any(m => MonoBehaviour.Find(m.GetType(), "OnMouseDown") != null)))
                text.AppendLine("tap " + c.name + " at " + at(c));
            var cells = new Dictionary<(int, int), KeyValuePair<float, char>>();
            Action<Component, char> draw = (c, ch) =>
            {
                var p = c.transform.position;
                var key = ((int)Math.Round((p.x - origin.x) / step), (int)Math.Round((origin.y - p.y) / step));
                if (!cells.TryGetValue(key, out var old) || p.z <= old.Key) cells[key] = new KeyValuePair<float, char>(p.z, ch);
            };
            foreach (var r in live.Select(g => g.GetComponent<SpriteRenderer>()).Where(r => r != null && r.sprite != null && r.sprite.name.Length == 1))
                draw(r, r.transform.localScale.x < 0.99f ? '*' : r.color.r < 0.9f && r.color.a > 0.99f ? '#' : r.sprite.name[0]);
            foreach (var s in live.Select(g => g.GetComponent<ParticleSystem>()).Where(s => s != null && !s.isStopped)) draw(s, '*');
            float half = camera.orthographicSize, width = half * Screen.width / Screen.height;
            int left = (int)Math.Round((camera.transform.position.x - width - origin.x) / step), right = (int)Math.Round((camera.transform.position.x + width - origin.x) / step);
            text.AppendLine("    " + string.Concat(Enumerable.Range(left, right - left + 1).Select(c => (char)('0' + (c % 10 + 10) % 10))));
            for (int row = (int)Math.Round((origin.y - camera.transform.position.y - half) / step); row <= (int)Math.Round((origin.y - camera.transform.position.y + half) / step); row++)
            {
                var line = new StringBuilder(row.ToString().PadLeft(3) + " ");
                for (int col = left; col <= right; col++) line.Append(cells.TryGetValue((col, row), out var v) ? v.Value : ' ');
                text.AppendLine(line.ToString().TrimEnd());
            }
            return lastScreen = text.ToString();
        }
    }
}
