// What a player would see and do on the screen: prints the visible texts, bars, world and usable
// controls, and clicks, picks and types into controls as Unity's event system would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen as text. Controls are numbered in the order `show` lists them; click, pick and type
/// take that number or a control's name.
/// </summary>
static class ScreenView
{
    /// <summary>
    /// Builds a text picture of the live scene and acts on its controls. Show takes the hierarchy
    /// in depth-first order, drops everything that sits before the last active full-screen blocker,
    /// and prints texts, bars, world objects and the numbered controls. It then stores those
    /// controls in _last. Find turns a number, a name or NAME@PLACE back into a control. Usable
    /// checks that control against the scene as it is now. Click, Pick and Type then fire it
    /// through Guard, so a failing handler is logged rather than thrown.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Controls from the most recent Show, in printed order; number n means _last[n - 1] until Show
    /// runs again. While empty, Find builds a fresh list instead.
    /// </summary>
    static List<Selectable> _last = new List<Selectable>();

    // ------------------------------------------------------------------ hierarchy

    /// <summary>Every scene transform, roots in creation order, each followed by its children.</summary>
    static List<Transform> Hierarchy()
    {
        // Depth-first with each parent before its children, so a later index means drawn later,
        // which Hidden relies on. Child transforms are reached only through their root, so each
        // appears once.
        List<Transform> list = new List<Transform>();
        foreach (GameObject go in Engine.SceneObjects)
        {
            if (go != null && go.transform.parent == null)
            {
                Add(go.transform, list);
            }
        }
        return list;
    }

    static void Add(Transform t, List<Transform> list)
    {
        list.Add(t);
        for (int i = 0; i < t.childCount; i++)
        {
            Add(t.GetChild(i), list);
        }
    }

    /// <summary>For each transform, whether a full-screen panel drawn after it hides it.</summary>
    static HashSet<Transform> Hidden(List<Transform> order)
    {
        HashSet<Transform> hidden = new HashSet<Transform>();
        // Only the last active blocker in draw order counts, and everything before it is hidden.
        // Example: [A, B blocker, C, D inactive blocker] gives last = 1 and hides only A. With no
        // active blocker, last stays -1 and nothing is hidden.
        int last = -1;
        for (int i = 0; i < order.Count; i++)
        {
            if (Scene.Blockers.Contains(order[i].gameObject) && order[i].gameObject.activeInHierarchy)
            {
                last = i;
            }
        }
        for (int i = 0; i < last; i++)
        {
            hidden.Add(order[i]);
        }
        return hidden;
    }

    public static string Name(Component c)
    {
        string n = c.gameObject.name;
        // "(Clone)" is 7 characters, so "Panel(Clone)" becomes "Panel"; only one trailing suffix
        // is removed.
        return n.EndsWith("(Clone)", StringComparison.Ordinal) ? n.Substring(0, n.Length - 7) : n;
    }

    static string Fold(string s)
    {
        // Trim drops trailing newlines so no dangling " / " appears. CRLF is folded before LF, so
        // "a\r\nb" gives "a / b" rather than leaving a stray '\r'.
        return s.Trim().Replace("\r\n", "\n").Replace("\n", " / ");
    }

    static string F(float v)
    {
        // Invariant culture keeps '.' as the decimal point on any locale: 0.5f prints "0.50".
        return v.ToString("0.00", Inv);
    }

    // ------------------------------------------------------------------ controls

    static bool IsUsable(Selectable s)
    {
        // Hierarchy and Hidden are recomputed here, so usability reflects the scene at the moment
        // of acting, not at the last Show.
        if (s == null || !s.IsActive() || !s.IsInteractable())
        {
            return false;
        }
        return !Hidden(Hierarchy()).Contains(s.transform);
    }

    static List<Selectable> Controls(List<Transform> order, HashSet<Transform> hidden)
    {
        List<Selectable> list = new List<Selectable>();
        foreach (Transform t in order)
        {
            // Only buttons, dropdowns and input fields are listed, in hierarchy order, which fixes
            // the numbering Show prints.
            if (hidden.Contains(t) || !t.gameObject.activeInHierarchy)
            {
                continue;
            }
            foreach (Selectable s in t.GetComponents<Selectable>())
            {
                if ((s is Button || s is Dropdown || s is InputField) && s.IsActive() && s.IsInteractable())
                {
                    list.Add(s);
                }
            }
        }
        return list;
    }

    static string LabelOf(Selectable s)
    {
        Dropdown d = s as Dropdown;
        if (d != null)
        {
            // An empty option list gives ""; Clamp keeps an out-of-range value from indexing past
            // the list.
            return d.options.Count > 0 ? d.options[Mathf.Clamp(d.value, 0, d.options.Count - 1)].text : "";
        }
        InputField f = s as InputField;
        if (f != null)
        {
            return f.text;
        }
        // A button's label is every enabled, non-empty child Text joined by spaces; failing that,
        // its Image sprite name; else "".
        List<string> texts = new List<string>();
        foreach (Text t in s.GetComponentsInChildren<Text>())
        {
            if (t.enabled && !string.IsNullOrEmpty(t.text))
            {
                texts.Add(Fold(t.text));
            }
        }
        if (texts.Count > 0)
        {
            return string.Join(" ", texts);
        }
        Image image = s.GetComponent<Image>();
        return image != null && image.sprite != null ? image.sprite.name : "";
    }

    /// <summary>" [selected]" when the control's tick, glow or arrow is shown.</summary>
    static string Marks(Selectable s)
    {
        // GetComponentsInChildren includes s's own transform, so a control that is itself named
        // "Arrow" and active is marked too.
        foreach (Transform t in s.GetComponentsInChildren<Transform>())
        {
            if (t.gameObject.activeInHierarchy && (t.name == "TickImage" || t.name == "ItemSelectedGlow" || t.name == "Arrow"))
            {
                return " [selected]";
            }
        }
        return "";
    }

    /// <summary>" over X" for UI that floats over the world: X is the department, dispose area or
    /// leak spot whose screen point is nearest.</summary>
    static string Over(Transform t)
    {
        // Walks from t up to the root; the first ancestor whose clone-stripped name is in
        // Scene.Floating decides, and that ancestor's position is compared with each anchor's
        // screen point.
        for (Transform p = t; p != null; p = p.parent)
        {
            string n = p.name.EndsWith("(Clone)", StringComparison.Ordinal) ? p.name.Substring(0, p.name.Length - 7) : p.name;
            if (Scene.Floating.Contains(n))
            {
                return " over " + Nearest(Scene.Anchors, p.position, true);
            }
        }
        return "";
    }

    static string Nearest(List<KeyValuePair<string, Transform>> places, Vector3 point, bool onScreen)
    {
        // An empty list returns "?"; the strict < keeps the earliest place on ties. In ground mode
        // only x and z count: point (3,5,4) against places at (0,0,0) and (3,0,4) gives 5 and 0,
        // so the second wins.
        string best = "?";
        float bestDistance = float.MaxValue;
        foreach (KeyValuePair<string, Transform> place in places)
        {
            float d;
            if (onScreen)
            {
                Vector3 s = Camera.main.WorldToScreenPoint(place.Value.position);
                d = new Vector2(s.x - point.x, s.y - point.y).magnitude;
            }
            else
            {
                d = new Vector2(place.Value.position.x - point.x, place.Value.position.z - point.z).magnitude;
            }
            if (d < bestDistance)
            {
                bestDistance = d;
                best = place.Key;
            }
        }
        return best;
    }

    // ------------------------------------------------------------------ show

    public static void Show()
    {
        List<Transform> order = Hierarchy();
        HashSet<Transform> hidden = Hidden(order);
        StringBuilder o = new StringBuilder();
        o.Append("=== screen at ").Append(Time.realtimeSinceStartup.ToString("0.00", Inv)).Append(" s ===\n");
        foreach (Transform t in order)
        {
            Text text = t.GetComponent<Text>();
            // The Trim check skips whitespace-only texts, which Fold would otherwise print as an
            // empty "text:" line.
            if (text != null && !hidden.Contains(t) && t.gameObject.activeInHierarchy && text.enabled && !string.IsNullOrEmpty(text.text.Trim()))
            {
                o.Append("text: ").Append(Fold(text.text)).Append('\n');
            }
        }
        foreach (Transform t in order)
        {
            if (hidden.Contains(t) || !t.gameObject.activeInHierarchy)
            {
                continue;
            }
            Slider slider = t.GetComponent<Slider>();
            Image image = t.GetComponent<Image>();
            // Slider wins first, then an Image named …Fill (fillAmount), then …Bar (x scale).
            // Example: "HealthFill" with fillAmount 0.25 prints "bar: HealthFill 0.25".
            if (slider != null && slider.enabled)
            {
                o.Append("bar: ").Append(Name(slider)).Append(' ').Append(F(slider.value)).Append(Over(t)).Append('\n');
            }
            else if (image != null && image.enabled && Name(image).EndsWith("Fill", StringComparison.Ordinal))
            {
                o.Append("bar: ").Append(Name(image)).Append(' ').Append(F(image.fillAmount)).Append(Over(t)).Append('\n');
            }
            else if (image != null && image.enabled && Name(image).EndsWith("Bar", StringComparison.Ordinal))
            {
                o.Append("bar: ").Append(Name(image)).Append(' ').Append(F(t.localScale.x)).Append(Over(t)).Append('\n');
            }
        }
        World(o);
        // Stored before printing, so the numbers shown below are exactly the ones Find will
        // resolve.
        _last = Controls(order, hidden);
        for (int i = 0; i < _last.Count; i++)
        {
            Selectable s = _last[i];
            o.Append(i + 1).Append(". ").Append(Name(s)).Append(" \"").Append(LabelOf(s)).Append('"')
                .Append(Marks(s)).Append(Over(s.transform)).Append('\n');
        }
        Console.Write(o.ToString());
    }

    /// <summary>The world under the UI: roofs still on, cars and workers.</summary>
    static void World(StringBuilder o)
    {
        foreach (GameObject roof in Scene.Roofs)
        {
            if (roof != null && roof.activeInHierarchy)
            {
                o.Append("roof: ").Append(roof.name).Append('\n');
            }
        }
        foreach (GameObject go in Engine.SceneObjects)
        {
            if (go == null || !go.activeInHierarchy)
            {
                continue;
            }
            Car car = go.GetComponent<Car>();
            if (car != null)
            {
                Vector3 p = go.transform.position;
                o.Append("car: ").Append(go.GetInstanceID()).Append(" at ").Append(p.x.ToString("0.0", Inv)).Append(',')
                    .Append(p.z.ToString("0.0", Inv));
                foreach (KeyValuePair<string, Transform> a in Scene.Anchors)
                {
                    Vector3 b = a.Value.position;
                    // A car is "in X bay" when the anchor's key is a CarMaintenance name within 1
                    // unit horizontally. Several close bays each append a phrase.
                    if (System.Array.IndexOf(Enum.GetNames(typeof(CarMaintenance)), a.Key) >= 0
                        && new Vector2(b.x - p.x, b.z - p.z).magnitude < 1f)
                    {
                        o.Append(" in ").Append(a.Key).Append(" bay");
                    }
                }
                o.Append('\n');
            }
            Worker worker = go.GetComponent<Worker>();
            if (worker != null)
            {
                NavMeshAgent agent = go.GetComponent<NavMeshAgent>();
                o.Append("worker: ").Append(worker.Name);
                // Both the destination gap and remainingDistance must exceed 0.1 to count as
                // walking. Otherwise the worker is reported at the place nearest its own position.
                if (agent != null && Vector3.Distance(go.transform.position, agent.destination) > 0.1f && agent.remainingDistance > 0.1f)
                {
                    o.Append(" walking to ").Append(Nearest(Scene.Places, agent.destination, false));
                }
                else
                {
                    o.Append(" at ").Append(Nearest(Scene.Places, go.transform.position, false));
                }
                o.Append('\n');
            }
        }
    }

    // ------------------------------------------------------------------ acting

    /// <summary>The control numbered x in the last show, or the first usable control named x (x may
    /// be NAME@PLACE for the one over that place), else the first of that name at all, so the
    /// refusal can name it.</summary>
    static Selectable Find(string x)
    {
        List<Transform> order = Hierarchy();
        int n;
        // Any string that parses as an integer is treated only as a number, never as a name; 0 or
        // past the end gives null.
        if (int.TryParse(x, NumberStyles.Integer, Inv, out n))
        {
            List<Selectable> list = _last.Count > 0 ? _last : Controls(order, Hidden(order));
            return n >= 1 && n <= list.Count ? list[n - 1] : null;
        }
        // NAME@PLACE: the control of that name standing over that place.
        string place = null;
        int at = x.IndexOf('@');
        // at > 0 leaves a leading '@' as part of the name. "Pay@Wash" looks for "Pay" whose Over
        // text is exactly " over Wash".
        if (at > 0)
        {
            place = " over " + x.Substring(at + 1);
            x = x.Substring(0, at);
        }
        foreach (Selectable s in Controls(order, Hidden(order)))
        {
            if (Name(s) == x && (place == null || Over(s.transform) == place))
            {
                return s;
            }
        }
        // The fallback accepts any Selectable, hidden or inactive, but only without a place, so
        // Usable can say "not a button" or "not usable now" instead of "no control".
        foreach (Transform t in order)
        {
            foreach (Selectable s in t.GetComponents<Selectable>())
            {
                if (Name(s) == x && place == null)
                {
                    return s;
                }
            }
        }
        return null;
    }

    static T Usable<T>(string x, string what) where T : Selectable
    {
        // The checks run in order (missing, wrong type, not usable); each prints one "!" line and
        // returns null, which the callers turn into false.
        Selectable s = Find(x);
        if (s == null)
        {
            Console.WriteLine("! no control " + x);
            return null;
        }
        T c = s as T;
        if (c == null)
        {
            Console.WriteLine("! " + x + " (" + Name(s) + ") is not " + what);
            return null;
        }
        if (!IsUsable(c))
        {
            Console.WriteLine("! " + x + " (" + Name(s) + ") is not usable now");
            return null;
        }
        return c;
    }

    public static bool Click(string x)
    {
        Button b = Usable<Button>(x, "a button");
        if (b == null)
        {
            return false;
        }
        // Listeners run directly, with no pointer events or transitions, just as a click's onClick
        // would.
        Guard(() => b.onClick.Invoke());
        return true;
    }

    public static bool Pick(string x, string option)
    {
        Dropdown d = Usable<Dropdown>(x, "a dropdown");
        if (d == null)
        {
            return false;
        }
        int n;
        // Options are zero-based: three options allow 0 to 2. With none, the message reads "0 to
        // -1" and nothing is picked.
        if (!int.TryParse(option, NumberStyles.Integer, Inv, out n) || n < 0 || n >= d.options.Count)
        {
            Console.WriteLine("! " + x + " has options 0 to " + (d.options.Count - 1));
            return false;
        }
        Guard(() => d.value = n);
        return true;
    }

    public static bool Type(string x, string text)
    {
        InputField f = Usable<InputField>(x, "an input field");
        if (f == null)
        {
            return false;
        }
        Guard(() => f.text = text);
        return true;
    }

    /// <summary>As in Unity, an exception in a handler is logged and the game goes on.</summary>
    static void Guard(Action a)
    {
        try
        {
            a();
        }
        catch (Exception e)
        {
            // Reflection-invoked listeners wrap their exception in TargetInvocationException; the
            // inner one is logged so the real cause shows.
            Debug.LogException(e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e);
        }
    }
}
