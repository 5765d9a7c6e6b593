using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>What the player would see: which screens are open and the texts shown, printed as changes.</summary>
public class ScreenWatch
{
    Dictionary<string, bool> _screens = new Dictionary<string, bool>();
    Dictionary<string, string> _texts = new Dictionary<string, string>();

    static string PathOf(Transform t)
    {
        var names = new List<string>();
        for (; t != null && names.Count < 3; t = t.parent) names.Insert(0, t.name);
        return string.Join("/", names);
    }

    static bool IsScreen(GameObject g)
    {
        return g.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name.EndsWith("UIManager") || c is Layout || c is ConfirmLayout);
    }

    public static IEnumerable<GameObject> Active()
    {
        return Engine.LiveObjects().Where(g => g.activeInHierarchy);
    }

    /// <summary>The active object with that name (or path tail such as Parent/Name), preferring one that takes taps.</summary>
    public static GameObject FindActive(string name)
    {
        return FindAllActive(name).OrderBy(g => g.GetComponent<UnityEngine.EventSystems.IPointerClickHandler>() == null).FirstOrDefault();
    }

    public static List<GameObject> FindAllActive(string name)
    {
        if (string.IsNullOrEmpty(name)) return new List<GameObject>();
        return Active().Where(g => g.name == name || g.name == name + "(Clone)" || ("/" + PathOf(g.transform)).EndsWith("/" + name)).ToList();
    }

    public IEnumerable<string> AllTexts()
    {
        return Active().SelectMany(g => g.GetComponents<TMP_Text>()).Where(t => t.enabled && !string.IsNullOrEmpty(t.text))
            .Select(t => PathOf(t.transform) + ": " + t.text);
    }

    public void PrintChanges()
    {
        var screens = Engine.LiveObjects().Where(IsScreen).GroupBy(g => g.name).ToDictionary(g => g.Key, g => g.Any(o => o.activeInHierarchy));
        foreach (var s in screens)
        {
            bool was;
            if (_screens.TryGetValue(s.Key, out was) ? was != s.Value : s.Value)
                Console.WriteLine((s.Value ? "[open] " : "[closed] ") + s.Key);
        }
        _screens = screens;
        var texts = new Dictionary<string, string>();
        foreach (TMP_Text t in Active().SelectMany(g => g.GetComponents<TMP_Text>()).Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
            texts[PathOf(t.transform)] = t.text;
        foreach (var t in texts)
        {
            string old;
            if (!_texts.TryGetValue(t.Key, out old) || old != t.Value) Console.WriteLine("[text] " + t.Key + ": " + t.Value);
        }
        _texts = texts;
    }
}
