using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// What the player would see, watched every frame and printed as changes: screens opened or
/// closed, texts that appeared or changed (popups included), buttons that appeared, and the
/// beast, enemies, weapons and gizmos coming and going.
/// </summary>
public class ScreenWatch
{
    Dictionary<string, bool> _screens = new Dictionary<string, bool>();
    Dictionary<string, string> _texts = new Dictionary<string, string>();
    HashSet<string> _buttons = new HashSet<string>();
    Dictionary<string, int> _units = new Dictionary<string, int>();
    Dictionary<Component, string> _health = new Dictionary<Component, string>();
    readonly List<string> _changes = new List<string>();

    public ScreenWatch() { Engine.onFrameEnd += Sample; }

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

    static bool IsUnit(GameObject g)
    {
        return g.GetComponent<Enemy>() != null || g.GetComponent<Beast>() != null || g.GetComponent<EnemyWeapon>() != null
            || g.GetComponent<BeastWeapon>() != null || g.GetComponent<Gizmo>() != null;
    }

    public static IEnumerable<GameObject> Active()
    {
        return Engine.LiveObjects().Where(g => g.activeInHierarchy);
    }

    /// <summary>The active object with that name (or path tail such as Parent/Name), preferring one that takes taps.</summary>
    public static GameObject FindActive(string name)
    {
        return FindAllActive(name).OrderBy(g => g.GetComponent<IPointerClickHandler>() == null).FirstOrDefault();
    }

    public static List<GameObject> FindAllActive(string name)
    {
        if (string.IsNullOrEmpty(name)) return new List<GameObject>();
        return Active().Where(g => g.name == name || g.name == name + "(Clone)" || ("/" + PathOf(g.transform)).EndsWith("/" + name)).ToList();
    }

    static IEnumerable<TMP_Text> ShownTexts()
    {
        return Active().SelectMany(g => g.GetComponents<TMP_Text>()).Where(t => t.enabled && !string.IsNullOrEmpty(t.text));
    }

    public IEnumerable<string> AllTexts() { return ShownTexts().Select(t => PathOf(t.transform) + ": " + t.text); }

    void Sample()
    {
        List<GameObject> live = Engine.LiveObjects().ToList();
        var screens = live.Where(IsScreen).GroupBy(g => g.name).ToDictionary(g => g.Key, g => g.Any(o => o.activeInHierarchy));
        foreach (var s in screens)
        {
            bool was;
            if (_screens.TryGetValue(s.Key, out was) ? was != s.Value : s.Value)
                _changes.Add((s.Value ? "[open] " : "[closed] ") + s.Key);
        }
        _screens = screens;
        var texts = new Dictionary<string, string>();
        foreach (TMP_Text t in ShownTexts()) texts[PathOf(t.transform)] = t.text;
        foreach (var t in texts)
        {
            string old;
            if (_texts.TryGetValue(t.Key, out old) && old == t.Value) continue;
            // Within one command a text that keeps changing (a countdown) is shown at its last value.
            _changes.RemoveAll(c => c.StartsWith("[text] " + t.Key + ": "));
            _changes.Add("[text] " + t.Key + ": " + t.Value);
        }
        _texts = texts;
        var buttons = new HashSet<string>(live.Where(g => g.activeInHierarchy && g.GetComponent<IPointerClickHandler>() != null).Select(g => g.name));
        List<string> appeared = buttons.Where(b => !_buttons.Contains(b)).OrderBy(b => b).ToList();
        if (appeared.Count > 0) _changes.Add("[buttons] " + string.Join(" ", appeared));
        _buttons = buttons;
        var units = live.Where(g => g.activeInHierarchy && IsUnit(g)).GroupBy(g => g.name.Replace("(Clone)", "")).ToDictionary(g => g.Key, g => g.Count());
        foreach (string name in units.Keys.Union(_units.Keys).OrderBy(n => n))
        {
            int now, before;
            units.TryGetValue(name, out now);
            _units.TryGetValue(name, out before);
            if (now > before) _changes.Add("[+] " + name + (now > 1 ? " x" + now : ""));
            if (now < before) _changes.Add("[-] " + name + (now > 0 ? " (" + now + " left)" : ""));
        }
        _units = units;
        var health = new Dictionary<Component, string>();
        foreach (GameObject g in live.Where(g => g.activeInHierarchy))
        {
            Enemy enemy = g.GetComponent<Enemy>();
            Beast beast = g.GetComponent<Beast>();
            if (enemy != null) health[enemy] = Mathf.CeilToInt(enemy.health) + "/" + Mathf.CeilToInt(enemy.maxHealth);
            if (beast != null) health[beast] = beast.health + "/" + beast.maxHealth;
        }
        foreach (var h in health)
        {
            string old;
            if (_health.TryGetValue(h.Key, out old) && old != h.Value) _changes.Add("[health] " + h.Key.name.Replace("(Clone)", "") + " " + h.Value);
        }
        _health = health;
    }

    public void PrintChanges()
    {
        Sample();
        foreach (string change in _changes) Console.WriteLine(change);
        _changes.Clear();
    }
}
