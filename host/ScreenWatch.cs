/*
 * Tracks what is visible by sampling live objects from a frame-end hook and comparing each sample
 * with the previous one. It compares screens by name, texts by path, tappable objects by name,
 * units by name count, health per component and the icon lists of the mutation bars. Differences
 * collect in _changes until PrintChanges, which samples once more and writes them out; Program
 * calls it after each command. Each object's classification is cached in _kinds, and _openedAt
 * records the frame each screen last opened, so FindActive can prefer the topmost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// What the player would see, watched every frame and printed as changes: screens opened or
/// closed, texts that appeared or changed (popups included), buttons that appeared, the
/// beast, enemies, weapons and gizmos coming and going, and the mutation bars' icons.
/// </summary>
public class ScreenWatch
{
    /// <summary>
    /// Each state map is replaced as a whole by the latest sample, so the next sample compares
    /// against it.
    /// </summary>
    Dictionary<string, bool> _screens = new Dictionary<string, bool>();
    Dictionary<string, string> _texts = new Dictionary<string, string>();
    HashSet<string> _buttons = new HashSet<string>();
    Dictionary<string, int> _units = new Dictionary<string, int>();
    Dictionary<Component, string> _health = new Dictionary<Component, string>();
    Dictionary<string, string> _icons = new Dictionary<string, string>();
    readonly List<string> _changes = new List<string>();
    readonly Dictionary<GameObject, Kind> _kinds = new Dictionary<GameObject, Kind>();
    /// <summary>
    /// Keyed by object name, so screens that share a name share one entry.
    /// </summary>
    readonly Dictionary<string, int> _openedAt = new Dictionary<string, int>();

    /// <summary>What an object shows, worked out once per object.</summary>
    class Kind
    {
        public bool screen, unit, button;
        public TMP_Text[] texts;
        public Enemy enemy;
        public Beast beast;
        public MutationIconUI_WaveOverList icon;
        /// <summary>
        /// Objects for which this is false are skipped by Sample; an enemy or beast counts here
        /// only through unit.
        /// </summary>
        public bool any { get { return screen || unit || button || texts.Length > 0 || icon != null; } }
    }

    /// <summary>The screen is looked at every few frames (20 times a simulated second), which no popup outlasts unseen.</summary>
    const int Frames_Per_Sample = 3;
    /// <summary>
    /// Counts frames since construction; it also paces the periodic purge of _kinds.
    /// </summary>
    int _frame;

    public ScreenWatch()
    {
        Engine.onFrameEnd += () => { if (++_frame % Frames_Per_Sample == 0) Sample(); };
    }

    Kind KindOf(GameObject g)
    {
        Kind kind;
        // Kind is computed once per object, so components added later to that object go unnoticed.
        if (_kinds.TryGetValue(g, out kind)) return kind;
        kind = new Kind { screen = IsScreen(g), unit = IsUnit(g), button = g.GetComponent<IPointerClickHandler>() != null,
            texts = g.GetComponents<TMP_Text>(), enemy = g.GetComponent<Enemy>(), beast = g.GetComponent<Beast>(),
            icon = g.GetComponent<MutationIconUI_WaveOverList>() };
        _kinds[g] = kind;
        return kind;
    }

    static string PathOf(Transform t)
    {
        var names = new List<string>();
        // The path holds at most the last three names, such as Root/Panel/Text, so deeper objects
        // with equal tails share a key.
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

    /// <summary>
    /// The active object with that name (or path tail such as Parent/Name), preferring one that
    /// takes taps and, of several, the one on top: on the screen opened last, and on a dialog (a
    /// notice or confirm layout, drawn above the screens) before a screen opened with it.
    /// </summary>
    public GameObject FindActive(string name)
    {
        // False sorts before true, so objects that take taps come first, then those on the
        // latest-opened screen, then those inside a Layout or ConfirmLayout.
        return FindAllActive(name).OrderBy(g => g.GetComponent<IPointerClickHandler>() == null)
            .ThenByDescending(g => OpenedAt(g)).ThenByDescending(g => g.GetComponentInParent<Layout>() != null || g.GetComponentInParent<ConfirmLayout>() != null)
            .FirstOrDefault();
    }

    int OpenedAt(GameObject g)
    {
        for (Transform t = g.transform; t != null; t = t.parent)
        {
            int at;
            // Only ancestors that are screens count; an object under no opened screen ranks -1,
            // below all others.
            if (_openedAt.TryGetValue(t.gameObject.name, out at) && KindOf(t.gameObject).screen) return at;
        }
        return -1;
    }

    public static List<GameObject> FindAllActive(string name)
    {
        if (string.IsNullOrEmpty(name)) return new List<GameObject>();
        // Matches the exact name, the name with Unity's (Clone) suffix, or a tail of the
        // three-part path. The leading slash keeps Panel from matching MyPanel.
        return Active().Where(g => g.name == name || g.name == name + "(Clone)" || ("/" + PathOf(g.transform)).EndsWith("/" + name)).ToList();
    }

    static IEnumerable<TMP_Text> ShownTexts()
    {
        return Active().SelectMany(g => g.GetComponents<TMP_Text>()).Where(t => t.enabled && !string.IsNullOrEmpty(t.text));
    }

    public IEnumerable<string> AllTexts() { return ShownTexts().Select(t => PathOf(t.transform) + ": " + t.text); }

    void Sample()
    {
        var screenObjects = new List<KeyValuePair<GameObject, bool>>();
        var active = new List<KeyValuePair<GameObject, Kind>>();
        foreach (GameObject g in Engine.LiveObjects())
        {
            Kind kind = KindOf(g);
            if (!kind.any) continue;
            bool isActive = g.activeInHierarchy;
            if (kind.screen) screenObjects.Add(new KeyValuePair<GameObject, bool>(g, isActive));
            if (isActive) active.Add(new KeyValuePair<GameObject, Kind>(g, kind));
        }
        // Every 100th sample, entries for destroyed objects are dropped from _kinds, found through
        // Unity's null comparison.
        if (_frame % (Frames_Per_Sample * 100) == 0)
            foreach (GameObject gone in _kinds.Keys.Where(g => g == null).ToList()) _kinds.Remove(gone);

        // Screens that share a name merge into one entry, which is open when any of them is
        // active.
        var screens = screenObjects.GroupBy(p => p.Key.name).ToDictionary(p => p.Key, p => p.Any(o => o.Value));
        foreach (var s in screens)
        {
            bool was;
            // A screen seen for the first time is reported only if it is open; a known screen is
            // reported whenever its state flips.
            if (_screens.TryGetValue(s.Key, out was) ? was != s.Value : s.Value)
            {
                _changes.Add((s.Value ? "[open] " : "[closed] ") + s.Key);
                if (s.Value) _openedAt[s.Key] = _frame;
            }
        }
        _screens = screens;

        var texts = new Dictionary<string, string>();
        foreach (TMP_Text t in active.SelectMany(p => p.Value.texts).Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
            texts[PathOf(t.transform)] = t.text;
        foreach (var t in texts)
        {
            string old;
            // A text that disappears is not reported; only new or changed values are.
            if (_texts.TryGetValue(t.Key, out old) && old == t.Value) continue;
            // Within one command a text that keeps changing (a countdown) is shown at its last value.
            _changes.RemoveAll(c => c.StartsWith("[text] " + t.Key + ": "));
            _changes.Add("[text] " + t.Key + ": " + t.Value);
        }
        _texts = texts;

        // Buttons are tracked by name only, and only their appearance is printed.
        var buttons = new HashSet<string>(active.Where(p => p.Value.button).Select(p => p.Key.name));
        List<string> appeared = buttons.Where(b => !_buttons.Contains(b)).OrderBy(b => b).ToList();
        if (appeared.Count > 0) _changes.Add("[buttons] " + string.Join(" ", appeared));
        _buttons = buttons;

        // Clones group under their prefab name, so going from two to three EnemyBomb(Clone)
        // objects prints EnemyBomb x3.
        var units = active.Where(p => p.Value.unit).GroupBy(p => p.Key.name.Replace("(Clone)", "")).ToDictionary(g => g.Key, g => g.Count());
        foreach (string name in units.Keys.Union(_units.Keys).OrderBy(n => n))
        {
            int now, before;
            units.TryGetValue(name, out now);
            _units.TryGetValue(name, out before);
            if (now > before) _changes.Add("[+] " + name + (now > 1 ? " x" + now : ""));
            // Dropping from three to two prints, for example, "[-] EnemyBomb (2 left)".
            if (now < before) _changes.Add("[-] " + name + (now > 0 ? " (" + now + " left)" : ""));
        }
        _units = units;

        var health = new Dictionary<Component, string>();
        foreach (var p in active)
        {
            // Enemy health is rounded up, so 0.2 of 10 shows as 1/10.
            if (p.Value.enemy != null) health[p.Value.enemy] = Mathf.CeilToInt(p.Value.enemy.health) + "/" + Mathf.CeilToInt(p.Value.enemy.maxHealth);
            if (p.Value.beast != null) health[p.Value.beast] = p.Value.beast.health + "/" + p.Value.beast.maxHealth;
        }
        foreach (var h in health)
        {
            string old;
            // Only a component seen in the last sample with a different value is reported, so a
            // newly appearing unit's health is not printed.
            if (_health.TryGetValue(h.Key, out old) && old != h.Value) _changes.Add("[health] " + h.Key.name.Replace("(Clone)", "") + " " + h.Value);
        }
        _health = health;

        // The mutation bars' icons, newest first, by the mutation each shows.
        var icons = active.Where(p => p.Value.icon != null && p.Key.transform.parent != null).GroupBy(p => p.Key.transform.parent.name)
            .ToDictionary(g => g.Key, g => string.Join(" ", g.OrderBy(p => p.Key.transform.GetSiblingIndex())
                .Select(p => p.Value.icon.imageIcon.sprite == null ? "?" : p.Value.icon.imageIcon.sprite.name.Replace("MutationIcon", ""))));
        // Sprite names drop the MutationIcon prefix, so MutationIconDamage shows as Damage. A bar
        // whose icons all vanish reports none.
        foreach (string bar in icons.Keys.Union(_icons.Keys).OrderBy(n => n))
        {
            string now, before;
            icons.TryGetValue(bar, out now);
            _icons.TryGetValue(bar, out before);
            if (now != before) _changes.Add("[icons] " + bar + ": " + (now ?? "none"));
        }
        _icons = icons;
    }

    public void PrintChanges()
    {
        // Sampling here catches the frames since the last three-frame sample, so the printout
        // reflects the screen as it stands now.
        Sample();
        foreach (string change in _changes) Console.WriteLine(change);
        // Cleared after printing, so each command prints only its own changes.
        _changes.Clear();
    }
}
