// The program's start. It does Unity's part: loads the game's scenes (built in Scenes.cs), feeds
// input and runs frames, reading one command a line from standard input (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static Program()
    {
        Scenes.Register();
    }

    public static void Main()
    {
        Application.quitting += () => Environment.Exit(0);
        Execute("load TitleScreen");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Execute(line);
        }
    }

    /// <summary>
    /// Runs one command; a mistyped command or an unknown object prints an error.
    /// </summary>
    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "":
                    break;
                case "load":
                    SceneManager.LoadScene(words[1]);
                    break;
                case "press":
                case "release":
                    Input.SetButton(words[1], words[0] == "press");
                    break;
                case "axis":
                    Input.SetAxis(words[1], Mathf.Clamp(Number(words[2]), -1, 1));
                    break;
                case "wait":
                    Engine.Run(Number(words[1]));
                    break;
                case "set":
                    Find(words[1]).GetComponent<Slider>().value = Number(words[2]);
                    break;
                case "click":
                    Click(Find(words[1]), words[2], words.Length > 3 ? words[3] : null);
                    break;
                case "show":
                    Show(words.Length > 1 ? Find(string.Join(" ", words.Skip(1))) : null);
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
            // A button's event runs inside a frame; its scene load takes effect at the frame's end.
            Engine.LoadPendingScene();
        }
        catch (Exception e)
        {
            Console.WriteLine("error in '" + line + "': " + e.Message);
        }
    }

    #region Helpers
    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static GameObject Find(string name)
    {
        return GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);
    }

    /// <summary>
    /// Calls a public method of a script on the object, as a button's or slider's event does; the
    /// argument is a number or the name of an object whose component is passed.
    /// </summary>
    private static void Click(GameObject target, string methodName, string argument)
    {
        foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>())
        {
            MethodInfo method = script.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
            if (method != null)
            {
                Type type = method.GetParameters().FirstOrDefault()?.ParameterType;
                object value = type == null ? null : typeof(Component).IsAssignableFrom(type) ? Find(argument).GetComponent(type) : Convert.ChangeType(Number(argument), type);
                Engine.Call(script, methodName, value);
                return;
            }
        }
        throw new ArgumentException("no script on " + target.name + " with a method " + methodName);
    }

    /// <summary>
    /// Prints the time, the selected UI element, and each active object (or the one given) with the
    /// public values of its components.
    /// </summary>
    private static void Show(GameObject only)
    {
        Console.WriteLine("time " + Format(Time.unscaledTime) + ", selected " + Format(Selectable.selected));
        foreach (GameObject gameObject in Engine.objects.Where(o => o.activeInHierarchy && (only == null || o == only)))
        {
            Transform transform = gameObject.transform;
            Console.WriteLine(gameObject.name + " tag " + gameObject.tag + " position " + transform.position + " rotation " + transform.rotation + " scale " + transform.localScale);
            foreach (Component component in gameObject.components.Where(c => !(c is Transform)))
            {
                IEnumerable<string> values = component.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => !m.DeclaringType.IsAssignableFrom(typeof(MonoBehaviour)))
                    .Select(m => m is FieldInfo f ? m.Name + " " + Format(f.GetValue(component)) : m is PropertyInfo p && p.GetIndexParameters().Length == 0 ? m.Name + " " + Format(p.GetValue(component)) : null)
                    .Where(v => v != null);
                Console.WriteLine("  " + component.GetType().Name + ": " + string.Join(", ", values));
            }
        }
    }

    private static string Format(object value)
    {
        if (value is UnityEngine.Object obj)
        {
            return obj == null ? "none" : obj.name;
        }
        if (value is IList list)
        {
            return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
        }
        return value is float number ? number.ToString("0.###", CultureInfo.InvariantCulture) : value?.ToString() ?? "none";
    }
    #endregion
}
