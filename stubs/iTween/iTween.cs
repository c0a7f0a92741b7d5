// Stand-in for the iTween tweening plug-in (global class iTween): ValueTo, MoveTo, ScaleTo, Stop and
// StopByName, with their arguments passed through a Hashtable, as the game calls them.
// Each call adds an iTween component to the target GameObject. From its first Update the component
// advances with Time.deltaTime, eases the progress, then applies it (MoveTo: position, ScaleTo:
// localScale) or, for ValueTo, sends the current value to "onupdate". Keys read:
//   from, to (numbers; ValueTo), position / x (MoveTo), scale / x (ScaleTo), islocal (MoveTo),
//   time (seconds, default 1), speed (ValueTo: units per second, instead of time), easetype,
//   looptype, name, onstart / onupdate / oncomplete (method names), their *target GameObjects
//   (default: the tweened object) and oncompleteparams.
// Messages go out with GameObject.SendMessage. onupdate carries the value for ValueTo (as int when
// the receiving method takes an int, otherwise as float) and nothing for MoveTo/ScaleTo;
// oncomplete carries oncompleteparams when given. A looping tween sends oncomplete at the end of
// every run (for pingPong, every leg) and runs until stopped; otherwise the component removes
// itself at the end. A new MoveTo (ScaleTo) replaces a MoveTo (ScaleTo) still running on the same
// object; ValueTo tweens run side by side. Without an easetype the ease is exponential ease-out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInSine,
        easeInOutCubic,
        easeOutBack,
        easeInOutBack
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    private enum Kind { Value, Move, Scale }

    private static readonly List<iTween> running = new List<iTween>();

    private Kind kind;
    private GameObject owner;
    private Hashtable args;
    private string tweenName;
    private float duration;
    private bool eased;
    private EaseType easeType;
    private LoopType loopType;
    private bool isLocal;

    private bool started;
    private bool stopped;
    private bool reverse;
    private float elapsed;
    private float fromValue, toValue;
    private Vector3 fromVector, toVector;

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Value, args);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Hashtable args = new Hashtable();
        args["scale"] = scale;
        args["time"] = time;
        Launch(target, Kind.Scale, args);
    }

    // Stops every tween running on the object, without sending oncomplete.
    public static void Stop(GameObject target)
    {
        if (target == null)
            return;
        foreach (iTween tween in target.GetComponents<iTween>())
            tween.Halt();
    }

    // Stops every running tween launched with this "name", without sending oncomplete.
    public static void StopByName(string name)
    {
        foreach (iTween tween in running.ToArray())
        {
            if (tween.tweenName == name)
                tween.Halt();
        }
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        if (target == null)
            return;
        args = args ?? new Hashtable();
        if (kind != Kind.Value)
        {
            foreach (iTween other in target.GetComponents<iTween>())
            {
                if (other.kind == kind)
                    other.Halt();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.Setup(kind, args);
        running.Add(tween);
    }

    private void Setup(Kind kind, Hashtable args)
    {
        this.kind = kind;
        this.args = args;
        owner = gameObject;
        tweenName = args["name"] as string;
        eased = args["easetype"] is EaseType;
        if (eased)
            easeType = (EaseType)args["easetype"];
        loopType = args["looptype"] is LoopType ? (LoopType)args["looptype"] : LoopType.none;
        isLocal = args["islocal"] is bool && (bool)args["islocal"];
        duration = args.ContainsKey("time") ? Number(args["time"]) : 1f;
        if (kind == Kind.Value)
        {
            fromValue = Number(args["from"]);
            toValue = Number(args["to"]);
            if (args.ContainsKey("speed") && !args.ContainsKey("time"))
            {
                float speed = Number(args["speed"]);
                duration = speed > 0f ? Math.Abs(toValue - fromValue) / speed : 0f;
            }
        }
    }

    private void Update()
    {
        if (stopped)
            return;
        if (!started)
        {
            started = true;
            Begin();
            Send("onstart", null, false);
            if (stopped)
                return;
        }
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
        Apply(Ease(reverse ? 1f - t : t));
        if (stopped || t < 1f)
            return;

        if (loopType == LoopType.none)
        {
            Halt();
        }
        else
        {
            elapsed = 0f;
            if (loopType == LoopType.pingPong)
                reverse = !reverse;
        }
        bool hasParams = args.ContainsKey("oncompleteparams");
        Send("oncomplete", hasParams ? args["oncompleteparams"] : null, hasParams);
    }

    private void OnDestroy()
    {
        stopped = true;
        running.Remove(this);
    }

    private void Halt()
    {
        if (stopped)
            return;
        stopped = true;
        running.Remove(this);
        Destroy(this);
    }

    // Start values are taken when the tween starts running, end values from the arguments.
    private void Begin()
    {
        if (kind == Kind.Move)
        {
            fromVector = isLocal ? transform.localPosition : transform.position;
            toVector = Target(fromVector, "position");
        }
        else if (kind == Kind.Scale)
        {
            fromVector = transform.localScale;
            toVector = Target(fromVector, "scale");
        }
    }

    private Vector3 Target(Vector3 current, string key)
    {
        if (args[key] is Vector3)
            return (Vector3)args[key];
        Vector3 end = current;
        if (args.ContainsKey("x"))
            end.x = Number(args["x"]);
        return end;
    }

    private void Apply(float p)
    {
        switch (kind)
        {
            case Kind.Value:
                float value = fromValue + (toValue - fromValue) * p;
                if (args.ContainsKey("onupdate"))
                    Send("onupdate", value, true);
                break;
            case Kind.Move:
                Vector3 position = fromVector + (toVector - fromVector) * p;
                if (isLocal)
                    transform.localPosition = position;
                else
                    transform.position = position;
                Send("onupdate", null, false);
                break;
            case Kind.Scale:
                transform.localScale = fromVector + (toVector - fromVector) * p;
                Send("onupdate", null, false);
                break;
        }
    }

    private float Ease(float t)
    {
        if (!eased)
            return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
        const float back = 1.70158f;
        switch (easeType)
        {
            case EaseType.easeInSine:
                return 1f - (float)Math.Cos(t * Math.PI / 2.0);
            case EaseType.easeInOutCubic:
                if (t < 0.5f)
                    return 4f * t * t * t;
                float c = -2f * t + 2f;
                return 1f - c * c * c / 2f;
            case EaseType.easeOutBack:
                float u = t - 1f;
                return 1f + (back + 1f) * u * u * u + back * u * u;
            case EaseType.easeInOutBack:
                const float back2 = back * 1.525f;
                if (t < 0.5f)
                {
                    float a = 2f * t;
                    return a * a * ((back2 + 1f) * a - back2) / 2f;
                }
                float b = 2f * t - 2f;
                return (b * b * ((back2 + 1f) * b + back2) + 2f) / 2f;
            default:
                return t;
        }
    }

    // Sends the message named by args[key] to args[key + "target"] (default: this object).
    private void Send(string key, object value, bool hasValue)
    {
        string method = args[key] as string;
        if (string.IsNullOrEmpty(method))
            return;
        GameObject target = args[key + "target"] as GameObject;
        if (target == null)
            target = owner;
        if (!hasValue)
        {
            target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
            return;
        }
        if (value is float && TakesInt(target, method))
            value = (int)Math.Round((float)value);
        target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    // Whether a behaviour on the object has a one-parameter method of that name taking an int.
    private static bool TakesInt(GameObject target, string method)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
        {
            for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo info in type.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (info.Name != method)
                        continue;
                    ParameterInfo[] parameters = info.GetParameters();
                    if (parameters.Length == 1 && parameters[0].ParameterType == typeof(int))
                        return true;
                }
            }
        }
        return false;
    }

    private static float Number(object value)
    {
        if (value == null)
            return 0f;
        return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
