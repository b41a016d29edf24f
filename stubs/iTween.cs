// Stand-in for iTween, the third-party Unity tweening plug-in (only the move tweens the scripts use).
// As the real plug-in, a tween is an iTween component on the moved object: its Update drives it (so it
// holds while the object is inactive and dies with it) and it removes itself when done.
// Moves go along straight segments at constant speed, the ease applied to the overall fraction.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic, punch
    }

    static readonly List<iTween> _tweens = new List<iTween>();

    Vector3[] _targets;      // the points to pass, world positions (the start is added when it runs)
    Vector3[] _points;       // start + targets
    float[] _lengths;        // segment lengths
    float _total;
    float _time;
    float _elapsed;
    EaseType _ease;
    bool _orientToPath;
    bool _backwards;         // negative lookahead: the object faces away from the travel direction
    bool _ignoreTimeScale;
    string _onComplete;
    GameObject _onCompleteTarget;
    bool _paused;
    bool _done;

    /// <summary>Makes a Hashtable from key, value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
        }
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    /// <summary>Keys (any case): path (Transform[] or Vector3[]) or position (Vector3 or Transform),
    /// time, orienttopath, lookahead, easetype, oncomplete, oncompletetarget, ignoretimescale.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null)
        {
            return;
        }
        // Only the keys named in the summary are read. Other keys the real plug-in accepts for
        // MoveTo, such as x, y, z, delay, speed, looptype, islocal or oncompleteparams, are
        // ignored here.
        Dictionary<string, object> a = new Dictionary<string, object>();
        foreach (DictionaryEntry entry in args)
        {
            a[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }

        List<Vector3> targets = new List<Vector3>();
        object value;
        if (a.TryGetValue("path", out value) && value is IEnumerable)
        {
            foreach (object point in (IEnumerable)value)
            {
                if (point is Vector3)
                {
                    targets.Add((Vector3)point);
                }
                else if (point is Transform)
                {
                    targets.Add(((Transform)point).position);
                }
            }
        }
        else if (a.TryGetValue("position", out value))
        {
            if (value is Vector3)
            {
                targets.Add((Vector3)value);
            }
            else if (value is Transform)
            {
                targets.Add(((Transform)value).position);
            }
        }
        if (targets.Count == 0)
        {
            Debug.LogError("iTween Error: MoveTo needs a path or a position.");
            return;
        }

        Stop(target);
        iTween tween = target.AddComponent<iTween>();
        tween._targets = targets.ToArray();
        tween._time = a.TryGetValue("time", out value) ? Convert.ToSingle(value) : 1f;
        tween._ease = a.TryGetValue("easetype", out value) ? ToEaseType(value) : EaseType.easeOutExpo;
        tween._orientToPath = a.TryGetValue("orienttopath", out value) && Convert.ToBoolean(value);
        tween._backwards = a.TryGetValue("lookahead", out value) && Convert.ToSingle(value) < 0f;
        tween._ignoreTimeScale = a.TryGetValue("ignoretimescale", out value) && Convert.ToBoolean(value);
        tween._onComplete = a.TryGetValue("oncomplete", out value) && value != null ? value.ToString() : null;
        tween._onCompleteTarget = a.TryGetValue("oncompletetarget", out value) ? value as GameObject : null;
        _tweens.Add(tween);
    }

    /// <summary>Holds the object's tweens where they are.</summary>
    public static void Pause(GameObject target)
    {
        foreach (iTween tween in TweensOf(target))
        {
            tween._paused = true;
        }
    }

    /// <summary>Lets the object's paused tweens go on from where they are.</summary>
    public static void Resume(GameObject target)
    {
        foreach (iTween tween in TweensOf(target))
        {
            tween._paused = false;
        }
    }

    /// <summary>Ends the object's tweens where they are, without oncomplete.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in TweensOf(target))
        {
            tween.End();
        }
    }

    static List<iTween> TweensOf(GameObject target)
    {
        _tweens.RemoveAll(t => t == null || t._done);
        return _tweens.FindAll(t => target != null && t.gameObject == target);
    }

    static EaseType ToEaseType(object value)
    {
        if (value is EaseType)
        {
            return (EaseType)value;
        }
        EaseType ease;
        if (value != null && Enum.TryParse(value.ToString(), true, out ease))
        {
            return ease;
        }
        return EaseType.easeOutExpo;
    }

    void Update()
    {
        if (_done || _paused)
        {
            return;
        }
        if (_targets == null)
        {
            // A copy made by Instantiate: no tween of its own.
            End();
            return;
        }
        if (_points == null)
        {
            // As the real plug-in's start: the move begins where the object is now.
            _points = new Vector3[_targets.Length + 1];
            _points[0] = transform.position;
            Array.Copy(_targets, 0, _points, 1, _targets.Length);
            _lengths = new float[_targets.Length];
            for (int i = 0; i < _lengths.Length; i++)
            {
                _lengths[i] = (_points[i + 1] - _points[i]).magnitude;
                _total += _lengths[i];
            }
        }
        _elapsed += _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (_elapsed < _time)
        {
            Place(Ease(_ease, _elapsed / _time) * _total);
            return;
        }

        Place(_total);
        transform.position = _points[_points.Length - 1];
        string method = _onComplete;
        GameObject receiver = _onCompleteTarget != null ? _onCompleteTarget : gameObject;
        End();
        if (!string.IsNullOrEmpty(method) && receiver != null)
        {
            // The message is always sent with a null argument here, while the real plug-in passes
            // the oncompleteparams value.
            receiver.SendMessage(method, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDestroy()
    {
        _done = true;
        _tweens.Remove(this);
    }

    void End()
    {
        _done = true;
        _tweens.Remove(this);
        Destroy(this);
    }

    /// <summary>Puts the object at the given distance along the path and, when asked, turns it
    /// along the segment it is on.</summary>
    void Place(float distance)
    {
        int i = 0;
        while (i < _lengths.Length - 1 && distance >= _lengths[i])
        {
            distance -= _lengths[i];
            i++;
        }
        Vector3 direction = _points[i + 1] - _points[i];
        float fraction = _lengths[i] > 0f ? distance / _lengths[i] : 1f;
        transform.position = _points[i] + direction * fraction;
        if (_orientToPath && _lengths[i] > 1e-5f)
        {
            transform.rotation = Quaternion.LookRotation(_backwards ? -direction : direction);
        }
    }

    /// <summary>The eases of the real plug-in, from 0 to 1.</summary>
    static float Ease(EaseType ease, float t)
    {
        const double s = 1.70158;
        double v = t;
        double p;
        switch (ease)
        {
            case EaseType.easeInQuad: return (float)(v * v);
            case EaseType.easeOutQuad: return (float)(-v * (v - 2));
            case EaseType.easeInOutQuad: v *= 2; return (float)(v < 1 ? 0.5 * v * v : -0.5 * ((v - 1) * (v - 3) - 1));
            case EaseType.easeInCubic: return (float)(v * v * v);
            case EaseType.easeOutCubic: v -= 1; return (float)(v * v * v + 1);
            case EaseType.easeInOutCubic: v *= 2; if (v < 1) return (float)(0.5 * v * v * v); v -= 2; return (float)(0.5 * (v * v * v + 2));
            case EaseType.easeInQuart: return (float)Math.Pow(v, 4);
            case EaseType.easeOutQuart: return (float)(1 - Math.Pow(v - 1, 4));
            case EaseType.easeInOutQuart: v *= 2; return (float)(v < 1 ? 0.5 * Math.Pow(v, 4) : 1 - 0.5 * Math.Pow(v - 2, 4));
            case EaseType.easeInQuint: return (float)Math.Pow(v, 5);
            case EaseType.easeOutQuint: return (float)(Math.Pow(v - 1, 5) + 1);
            case EaseType.easeInOutQuint: v *= 2; return (float)(v < 1 ? 0.5 * Math.Pow(v, 5) : 0.5 * (Math.Pow(v - 2, 5) + 2));
            case EaseType.easeInSine: return (float)(1 - Math.Cos(v * Math.PI / 2));
            case EaseType.easeOutSine: return (float)Math.Sin(v * Math.PI / 2);
            case EaseType.easeInOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * v) - 1));
            case EaseType.easeInExpo: return (float)Math.Pow(2, 10 * (v - 1));
            case EaseType.easeOutExpo: return (float)(1 - Math.Pow(2, -10 * v));
            case EaseType.easeInOutExpo: v *= 2; return (float)(v < 1 ? 0.5 * Math.Pow(2, 10 * (v - 1)) : 0.5 * (2 - Math.Pow(2, -10 * (v - 1))));
            case EaseType.easeInCirc: return (float)(1 - Math.Sqrt(1 - v * v));
            case EaseType.easeOutCirc: v -= 1; return (float)Math.Sqrt(1 - v * v);
            case EaseType.easeInOutCirc: v *= 2; if (v < 1) return (float)(-0.5 * (Math.Sqrt(1 - v * v) - 1)); v -= 2; return (float)(0.5 * (Math.Sqrt(1 - v * v) + 1));
            case EaseType.spring: return (float)((Math.Sin(v * Math.PI * (0.2 + 2.5 * v * v * v)) * Math.Pow(1 - v, 2.2) + v) * (1 + 1.2 * (1 - v)));
            case EaseType.easeInBounce: return 1f - Bounce(1f - t);
            case EaseType.easeOutBounce: return Bounce(t);
            case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) * 0.5f : Bounce(2f * t - 1f) * 0.5f + 0.5f;
            case EaseType.easeInBack: return (float)(v * v * ((s + 1) * v - s));
            case EaseType.easeOutBack: v -= 1; return (float)(v * v * ((s + 1) * v + s) + 1);
            case EaseType.easeInOutBack:
                p = s * 1.525; v *= 2;
                if (v < 1) return (float)(0.5 * v * v * ((p + 1) * v - p));
                v -= 2; return (float)(0.5 * (v * v * ((p + 1) * v + p) + 2));
            case EaseType.easeInElastic:
                if (v <= 0 || v >= 1) return t;
                v -= 1; return (float)(-Math.Pow(2, 10 * v) * Math.Sin((v - 0.075) * 2 * Math.PI / 0.3));
            case EaseType.easeOutElastic:
                if (v <= 0 || v >= 1) return t;
                return (float)(Math.Pow(2, -10 * v) * Math.Sin((v - 0.075) * 2 * Math.PI / 0.3) + 1);
            case EaseType.easeInOutElastic:
                if (v <= 0 || v >= 1) return t;
                v = 2 * v - 1;
                p = Math.Sin((v - 0.1125) * 2 * Math.PI / 0.45);
                return (float)(v < 0 ? -0.5 * Math.Pow(2, 10 * v) * p : 0.5 * Math.Pow(2, -10 * v) * p + 1);
            case EaseType.punch:
                if (v <= 0 || v >= 1) return 0f;
                return (float)(Math.Pow(2, -10 * v) * Math.Sin(v * 2 * Math.PI / 0.3));
            default: return t;
        }
    }

    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
    }
}
