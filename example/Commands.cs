// The host's commands, one a line: wait, key, tap, axis, enter, exit, call, set, get, mission, scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Commands
{
    /// <summary>
    /// Reflection scope for Call, Set and Get: instance members, public or not; static members are
    /// not found.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    readonly TextWriter output;

    public Commands(TextWriter output) => this.output = output;

    public void Run(string line)
    {
        // A blank line or one of only spaces gives no words and does nothing.
        var words = Split(line);
        if (words.Count == 0) return;
        // Only parse, argument, range, cast and overflow errors become an error line. A missing
        // word, as in "key" alone, throws ArgumentOutOfRangeException from the list indexer and is
        // reported. Any other exception leaves Run.
        try
        {
            Do(words);
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException || e is InvalidCastException || e is OverflowException)
        {
            output.WriteLine("error: " + e.Message);
        }
    }

    void Do(List<string> w)
    {
        switch (w[0])
        {
            // The invariant culture makes "0.5" parse with a dot whatever the machine's locale.
            case "wait": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
            case "key": Engine.KeyUp(Enum.Parse<KeyCode>(w[1])); break;
            case "tap": Engine.Tap(); break;
            case "axis": Engine.Axis(w[1], float.Parse(w[2], CultureInfo.InvariantCulture)); break;
            // The second object defaults to PLAYER, so "enter Door" makes Door and the player
            // touch.
            case "enter": Engine.BeginContact(Find(w[1]), Find(w.Count > 2 ? w[2] : "PLAYER")); break;
            case "exit": Engine.EndContact(Find(w[1]), Find(w.Count > 2 ? w[2] : "PLAYER")); break;
            // Every word after the method name is an argument, and their count picks the method.
            case "call": Call(Find(w[1]), w[2], w.Skip(3).ToArray()); break;
            case "set": Set(Find(w[1]), w[2], w[3]); break;
            case "get": output.WriteLine(w[1] + " " + w[2] + " = " + Format(Get(w[1], w[2]))); break;
            case "mission": Scenes.Mission(int.Parse(w[1])); break;
            // Followed by one Engine.Frame, as the loads in Scenes are.
            case "scene": SceneManager.LoadScene(w[1]); Engine.Frame(); break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
    }

    /// <summary>
    /// A null from Engine.Find becomes an ArgumentException, so Run prints it as an error line.
    /// </summary>
    static GameObject Find(string name) => Engine.Find(name) ?? throw new ArgumentException("no object " + name);

    /// <summary>The named method of the first component that has it, a coroutine when it returns IEnumerator.</summary>
    static void Call(GameObject target, string method, string[] args)
    {
        foreach (var component in target.GetComponents<Component>())
        {
            // Matches by name and parameter count only; if two overloads share a count, the first
            // one GetMethods returns wins.
            var m = component.GetType().GetMethods(Members).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) continue;
            // A word that cannot convert throws here, before anything is invoked.
            var values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            try
            {
                if (m.Invoke(component, values) is IEnumerator routine) ((MonoBehaviour)component).StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the called method goes to Engine.Report, not to Run's
                // error line.
                Engine.Report(e);
            }
            // Only the first component with a matching method is called.
            return;
        }
        throw new ArgumentException(target.name + " has no method " + method);
    }

    static void Set(GameObject target, string member, string value)
    {
        var (owner, info) = Member(target, member);
        if (info == null) throw new ArgumentException(target.name + " has no member " + member);
        if (info is FieldInfo field) field.SetValue(owner, Convert(value, field.FieldType));
        else ((PropertyInfo)info).SetValue(owner, Convert(value, ((PropertyInfo)info).PropertyType));
    }

    static object Get(string name, string member)
    {
        // PlayerPrefs with any member, Time with timeScale, and Scene with name are answered
        // without looking up an object.
        if (name == "PlayerPrefs") return Engine.PlayerPref(member);
        if (name == "Time" && member == "timeScale") return Time.timeScale;
        if (name == "Scene" && member == "name") return SceneManager.GetActiveScene().name;
        var target = Find(name);
        var (owner, info) = Member(target, member);
        // An unknown member of an object that has an Animator is read as an animator parameter
        // instead of failing.
        if (info == null && target.GetComponent<Animator>() is Animator animator) return Engine.Parameter(animator, member);
        if (info == null) throw new ArgumentException(target.name + " has no member " + member);
        return info is FieldInfo field ? field.GetValue(owner) : ((PropertyInfo)info).GetValue(owner);
    }

    /// <summary>A field or property of the first component that has it, or of the object itself; none: nulls.</summary>
    static (object, MemberInfo) Member(GameObject target, string member)
    {
        foreach (var owner in target.GetComponents<Component>().Cast<object>().Append(target))
        {
            // On each owner a field is tried before a property; components come before the
            // GameObject itself.
            MemberInfo info = owner.GetType().GetField(member, Members) ?? (MemberInfo)owner.GetType().GetProperty(member, Members);
            if (info != null) return (owner, info);
        }
        return (null, null);
    }

    static object Convert(string value, Type type)
    {
        if (type == typeof(string)) return value;
        // Enum.Parse takes a member name or a number.
        if (type.IsEnum) return Enum.Parse(type, value);
        // Non-Unity types go through ChangeType, e.g. "1.5" to float or "true" to bool.
        if (!typeof(Object).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        // An object argument names an object, giving it or its component of that type.
        if (value == "null") return null;
        var target = Find(value);
        // For a component type, the named object's first component of that type; e.g. a Text
        // parameter with "Door" gets Door's Text.
        return type == typeof(GameObject) ? target : target.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType) ?? throw new ArgumentException(value + " has no " + type.Name);
    }

    static string Format(object value)
    {
        switch (value)
        {
            case null: return "null";
            case Text text: return text.text;
            case GameObject go: return go.activeSelf.ToString();
            // Unity's bool operator counts a destroyed object as false, so it prints null.
            case Object o: return o ? o.name : "null";
            // Strings are matched before IEnumerable, or they would print as lists of characters.
            case string s: return s;
            // Elements are formatted recursively, e.g. an int array prints as [1, 2].
            case IEnumerable items: return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
            case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
            default: return value.ToString();
        }
    }

    /// <summary>Words split at spaces; a name with spaces in double quotes.</summary>
    static List<string> Split(string line)
    {
        var words = new List<string>();
        // Splitting at quotes leaves quoted text at odd indexes: set "My Door" x 1 gives "set ",
        // "My Door", " x 1", so My Door stays one word.
        foreach (var (part, i) in line.Split('"').Select((p, i) => (p, i)))
        {
            if (i % 2 == 1) words.Add(part);
            else words.AddRange(part.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        return words;
    }
}
