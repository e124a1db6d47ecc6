// Stands in for iTween: ValueTo (Vector2/Color) and RotateBy, run as a component on the target, stepped in Update.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// This stub lacks iTween's pingPong loop type.
    /// </summary>
    public enum LoopType { none, loop }

    static readonly List<iTween> valueTos = new List<iTween>();

    bool isValueTo, stopped;
    float duration, elapsed;
    string ease, onupdate;
    GameObject onupdatetarget;
    object from, to;
    Vector3 startAngles, turn;
    LoopType loop;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        foreach (iTween old in valueTos.ToArray())
        {
            if (old == null) { valueTos.Remove(old); continue; }
            if (old.gameObject == target) { old.Stop(); }
        }
        iTween it = target.AddComponent<iTween>();
        it.isValueTo = true;
        it.from = args["from"];
        it.to = args["to"];
        it.ease = args.ContainsKey("easetype") ? args["easetype"].ToString() : "linear";
        it.onupdate = args["onupdate"] as string;
        it.onupdatetarget = args["onupdatetarget"] as GameObject ?? target;
        it.duration = args.ContainsKey("time") ? Num(args["time"])
            : args.ContainsKey("speed") ? Vector2.Distance((Vector2)it.from, (Vector2)it.to) / Num(args["speed"]) : 1f;
        if (float.IsNaN(it.duration)) it.duration = 0f;
        valueTos.Add(it);
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        iTween it = target.AddComponent<iTween>();
        Vector3 amount = args.ContainsKey("amount") ? (Vector3)args["amount"] : new Vector3(0, 0, 0);
        it.turn = new Vector3(amount.x * 360f, amount.y * 360f, amount.z * 360f);
        it.startAngles = target.transform.eulerAngles;
        it.ease = args.ContainsKey("easetype") ? args["easetype"].ToString() : "linear";
        float degrees = (float)Math.Sqrt(it.turn.x * it.turn.x + it.turn.y * it.turn.y + it.turn.z * it.turn.z);
        it.duration = args.ContainsKey("time") ? Num(args["time"])
            : args.ContainsKey("speed") ? degrees / Num(args["speed"]) : 1f;
        if (args.ContainsKey("looptype")) Enum.TryParse(args["looptype"].ToString(), true, out it.loop);
    }

    void Stop()
    {
        stopped = true;
        valueTos.Remove(this);
        Destroy(this);
    }

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        bool done = duration <= 0f || elapsed >= duration;
        float k = done ? 1f : Ease(elapsed / duration);
        if (isValueTo) StepValue(done, k);
        else StepRotate(done, k);
    }

    void StepValue(bool done, float k)
    {
        if (onupdatetarget == null) { Stop(); return; }
        object value = done ? to : Lerp(from, to, k);
        if (onupdate != null) onupdatetarget.SendMessage(onupdate, value);
        if (done) Stop();
    }

    void StepRotate(bool done, float k)
    {
        Vector3 s = startAngles;
        transform.eulerAngles = new Vector3(s.x + turn.x * k, s.y + turn.y * k, s.z + turn.z * k);
        if (!done) return;
        if (loop == LoopType.none || duration <= 0f) { Stop(); return; }
        elapsed %= duration;
        transform.eulerAngles = startAngles;
    }

    /// <summary>
    /// Only easeInExpo and easeInSine are recognized, and any other or missing easetype eases
    /// linearly, whereas iTween offers many more curves and defaults to easeOutExpo.
    /// </summary>
    float Ease(float t)
    {
        switch (ease)
        {
            case "easeInExpo": return (float)Math.Pow(2, 10 * (t - 1));
            case "easeInSine": return 1f - (float)Math.Cos(t * Math.PI / 2);
            default: return t;
        }
    }

    static float Num(object o) { return Convert.ToSingle(o); }

    static object Lerp(object a, object b, float k)
    {
        if (a is Color ca && b is Color cb) return Color.LerpUnclamped(ca, cb, k);
        // Anything but Color is unboxed as Vector2, so the float, Vector3 and Rect values iTween's
        // ValueTo accepts throw InvalidCastException here.
        return Vector2.LerpUnclamped((Vector2)a, (Vector2)b, k);
    }
}
