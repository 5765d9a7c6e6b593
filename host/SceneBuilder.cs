/*
 * Stands in for the game's authored scenes and prefabs. Register gives the engine a builder per
 * scene and makes this object its Resources provider. The scene builders create objects for the
 * game's managers, then Fill walks each component's serialized fields and fills only the empty
 * ones through MakeValue and Ensure, which add and fill components recursively up to Max_Depth.
 * SceneData supplies the cases reflection cannot settle, and CodeFacts tells which components a
 * type fetches from itself and which fields act as prefabs. _singletons is shared between the
 * scene build and later Resources loads, so a field that wants a manager gets that one instance
 * and Ensure never adds a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the game's scenes and Resources prefabs as scene and prefab files would hold them: one
/// object per manager and UI manager, and for every serialized field the object, component, prefab
/// or placeholder art it references (found through the fields' types and CodeFacts). Art is a
/// blank placeholder.
/// </summary>
public class SceneBuilder : IResourceProvider
{
    public const string First_Scene = "Loader";
    /// <summary>
    /// Fill and MakeValue stop past this depth, which bounds the recursion when component types
    /// reference each other.
    /// </summary>
    const int Max_Depth = 6;
    /// <summary>
    /// Art arrays and lists without a ListShape get this many placeholder items; other unshaped
    /// lists get one.
    /// </summary>
    const int Default_Asset_List_Count = 8;
    const float Collider_Radius = 0.5f;
    /// <summary>Copies of a component a script fetches several of from its own object (AudioManager needs four sources).</summary>
    const int Many_Components = 4;

    readonly Assembly _game;
    readonly CodeFacts _facts;
    readonly Dictionary<Type, Component> _singletons = new Dictionary<Type, Component>();
    /// <summary>
    /// One prefab per prefab field, so every component that holds the same field shares it.
    /// </summary>
    readonly Dictionary<FieldInfo, GameObject> _fieldPrefabs = new Dictionary<FieldInfo, GameObject>();

    public SceneBuilder(Assembly game)
    {
        _game = game;
        _facts = new CodeFacts(game);
    }

    public void Register()
    {
        Engine.resources = this;
        Engine.RegisterScene(First_Scene, BuildLoaderScene);
        Engine.RegisterScene("Main", BuildMainScene);
    }

    Type GameType(string name) { return _game.GetType(name); }

    // ---- scenes -------------------------------------------------------------------------

    void BuildLoaderScene()
    {
        // The loader object is built with a RectTransform.
        GameObject loader = NewObject("SceneLoader", null, true);
        Fill(loader.AddComponent(GameType("SceneLoader")), 0);
    }

    void BuildMainScene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // Cleared on each Main load so that managers from an earlier load are not matched.
        _singletons.Clear();
        foreach (Type t in ManagerTypes())
            _singletons[t] = NewObject(t.Name, null, IsUiName(t.Name)).AddComponent(t);
        // Every manager exists before any is filled, so a field typed as another manager resolves
        // to that instance rather than a new copy.
        foreach (Component c in _singletons.Values.ToList()) Fill(c, 0);
        foreach (string name in SceneData.SceneOnlyObjects) Fill(NewObject(name, null, true).AddComponent(GameType(name)), 0);
    }

    /// <summary>The game's singletons: MonoBehaviours with a static instance of their own type.</summary>
    IEnumerable<Type> ManagerTypes()
    {
        // Sorting by SceneData.ExecutionRank, then by ordinal name, makes the creation order the
        // same on every run.
        return _game.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract
            && t.GetProperty("instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly) != null)
            .OrderBy(SceneData.ExecutionRank).ThenBy(t => t.Name, StringComparer.Ordinal);
    }

    /// <summary>
    /// The check is a case-sensitive substring test, so btnHard does not count as Btn, while
    /// BtnAvatar does.
    /// </summary>
    static bool IsUiName(string name) { return name.Contains("UI") || name.Contains("Layout") || name.Contains("Btn") || name.Contains("Button"); }

    static GameObject NewObject(string name, GameObject parent, bool ui)
    {
        GameObject go = new GameObject(name);
        // A child of an object with a RectTransform gets one too, so UI hierarchies stay UI all
        // the way down.
        if (ui || (parent != null && parent.transform is RectTransform)) go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    // ---- filling serialized fields -----------------------------------------------------

    static IEnumerable<FieldInfo> SerializedFields(Type t)
    {
        // Public fields and private fields marked SerializeField count; readonly and NonSerialized
        // fields are left out.
        return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false));
    }

    void Fill(Component c, int depth)
    {
        // Components whose class is outside the game assembly, such as engine types, are not
        // filled.
        if (c == null || depth > Max_Depth || c.GetType().Assembly != _game) return;
        // Walks the class and its base classes in the game assembly, so components a base class
        // fetches from its own object are added too.
        for (Type t = c.GetType(); t != null && t.Assembly == _game; t = t.BaseType)
        {
            HashSet<Type> needs;
            if (!_facts.selfNeeds.TryGetValue(t, out needs)) continue;
            foreach (Type need in needs)
            {
                Ensure(c.gameObject, need, depth);
                // For a type that is fetched several at a time, copies are added until the object
                // holds Many_Components of it. The count includes subclasses through
                // IsInstanceOfType.
                while (_facts.selfNeedsMany.Contains(need) && c.GetComponents<Component>().Count(x => need.IsInstanceOfType(x)) < Many_Components)
                    c.gameObject.AddComponent(need);
            }
        }
        foreach (FieldInfo f in SerializedFields(c.GetType()))
        {
            // Fields that already hold a value or a non-empty collection are kept; null, destroyed
            // and empty-collection fields are filled.
            if (!IsEmpty(f.GetValue(c))) continue;
            string shared = SceneData.SharedObjectFieldFor(f);
            // If the referenced field is still empty at this point, sharedObject is null and the
            // normal path below is used instead.
            GameObject sharedObject = shared == null ? null : ObjectOf(c.GetType().GetField(shared).GetValue(c));
            if (sharedObject != null) { f.SetValue(c, Ensure(sharedObject, f.FieldType, depth)); continue; }
            string parent = SceneData.ParentFieldFor(f);
            // The parent field's object becomes the owner that new children are created under;
            // without one, the component's own object is the owner.
            GameObject owner = (parent == null ? null : ObjectOf(c.GetType().GetField(parent).GetValue(c))) ?? c.gameObject;
            object value = MakeValue(owner, f, f.FieldType, f.Name, depth);
            if (value != null) f.SetValue(c, value);
            // ConfigureField runs even when value is null; it acts only on difficulty and serum
            // buttons.
            SceneData.ConfigureField(f, value);
        }
    }

    static GameObject ObjectOf(object value)
    {
        // Unity's overloaded == treats destroyed objects as null, so a destroyed reference gives
        // no object.
        if (value is GameObject && (GameObject)value != null) return (GameObject)value;
        return value is Component && (Component)value != null ? ((Component)value).gameObject : null;
    }

    static bool IsEmpty(object value)
    {
        if (value == null) return true;
        // A destroyed UnityEngine.Object counts as empty here, by the same overloaded comparison.
        if (value is Object) return (Object)value == null;
        if (value is ICollection) return ((ICollection)value).Count == 0;
        return false;
    }

    /// <summary>The component of the needed type on the object, added (and filled) if missing.</summary>
    Component Ensure(GameObject go, Type need, int depth)
    {
        Component existing = go.GetComponent(need);
        if (existing != null) return existing;
        Type concrete = Concrete(need);
        // Returns null rather than adding a second copy of a manager, and also when no single
        // concrete class exists.
        if (concrete == null || _singletons.ContainsKey(concrete)) return null;
        Component added = go.AddComponent(concrete);
        // New images and sprite renderers get a placeholder sprite named after their object.
        if (added is Image) ((Image)added).sprite = new Sprite(go.name);
        if (added is SpriteRenderer) ((SpriteRenderer)added).sprite = new Sprite(go.name);
        Fill(added, depth + 1);
        return added;
    }

    /// <summary>The type itself when it can be made, else its only concrete subclass in the game.</summary>
    Type Concrete(Type t)
    {
        if (!t.IsAbstract && !t.IsInterface && typeof(Component).IsAssignableFrom(t)) return t;
        List<Type> subs = _game.GetTypes().Where(s => t.IsAssignableFrom(s) && !s.IsAbstract && typeof(Component).IsAssignableFrom(s)).ToList();
        // Two or more candidates are ambiguous, so none is picked.
        return subs.Count == 1 ? subs[0] : null;
    }

    static bool IsArt(Type t)
    {
        return t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Material) || typeof(RuntimeAnimatorController).IsAssignableFrom(t) || t == typeof(Texture2D);
    }

    object MakeValue(GameObject owner, FieldInfo f, Type ft, string name, int depth)
    {
        if (depth > Max_Depth) return null;
        if (IsArt(ft)) return Art(ft, name);
        if (ft == typeof(GameObject))
        {
            // A GameObject field that CodeFacts marks as a prefab gets the shared prefab. Any
            // other gets a new child under owner, with the components the code fetches from that
            // field's object.
            if (_facts.prefabFields.Contains(f)) return FieldPrefab(f, null);
            GameObject child = NewObject(name, owner, IsUiName(name));
            AddFieldNeeds(child, f, depth);
            return child;
        }
        if (typeof(Component).IsAssignableFrom(ft))
        {
            // A field whose type a manager is, or derives from, gets that manager before any other
            // rule applies.
            Component single = _singletons.Where(s => ft.IsAssignableFrom(s.Key)).Select(s => s.Value).FirstOrDefault();
            if (single != null) return single;
            if (SceneData.IsOwnObjectField(f)) return Ensure(owner, ft, depth);
            if (_facts.prefabFields.Contains(f)) return FieldPrefab(f, ft).GetComponent(ft);
            Type concrete = Concrete(ft);
            if (concrete == null) return null;
            GameObject child = NewObject(name, owner, IsUiName(name) || typeof(Graphic).IsAssignableFrom(concrete));
            Component comp = Ensure(child, concrete, depth);
            AddFieldNeeds(child, f, depth);
            return comp;
        }
        // Only arrays and List<T> are filled as collections, and only when their element is art, a
        // GameObject or a component; anything else stays empty.
        Type element = ft.IsArray ? ft.GetElementType() : (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null);
        if (element == null || !(IsArt(element) || element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element))) return null;
        ListShape shape = SceneData.ListShapeFor(f);
        // For NotificationUIManager.layoutList, count is the number of non-negative LayoutStyle
        // values. An unlisted Sprite[] gets 8 placeholders, and an unlisted component list gets
        // one item.
        int count = shape != null ? shape.names.Length : (IsArt(element) ? Default_Asset_List_Count : 1);
        // Arrays are created at full length and assigned by index; lists are created empty and
        // appended to.
        IList items = ft.IsArray ? (IList)Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(ft);
        for (int i = 0; i < count; i++)
        {
            // Unshaped items are named after the field plus an index, so a field named icons gives
            // icons0, icons1 and so on.
            string itemName = shape != null ? shape.names[i] : name + i;
            object item;
            if (shape != null && shape.entryType != null)
            {
                Type entry = EntryType(shape.entryType, shape.names[i]);
                GameObject child = NewObject(itemName, owner, true);
                // An entry name with no matching subclass leaves a bare child and a null component
                // item.
                Component comp = entry == null ? null : Ensure(child, entry, depth);
                item = element == typeof(GameObject) ? (object)child : comp;
            }
            else item = MakeValue(owner, f, element, itemName, depth);
            if (ft.IsArray) items[i] = item; else items.Add(item);
        }
        return items;
    }

    /// <summary>The concrete subclass of the base whose name ends with the entry's last name part (Style_PlinkChat gives Layout_PlinkChat).</summary>
    Type EntryType(Type baseType, string entryName)
    {
        // Style_PlinkChat gives the key PlinkChat; a name without an underscore uses the whole
        // name as the key.
        string key = entryName.Split('_').Last();
        return _game.GetTypes().Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract)
            .FirstOrDefault(t => t.Name.EndsWith("_" + key) || t.Name == baseType.Name + key);
    }

    void AddFieldNeeds(GameObject go, FieldInfo f, int depth)
    {
        HashSet<Type> needs;
        if (_facts.fieldNeeds.TryGetValue(f, out needs))
            foreach (Type need in needs) Ensure(go, need, depth);
    }

    static Object Art(Type t, string name)
    {
        Object art = (Object)Activator.CreateInstance(t == typeof(Texture2D) ? typeof(Sprite) : t);
        // Texture2D requests are answered with a new 100 by 100 ARGB32 texture instead of the
        // Activator-made instance.
        if (t == typeof(Texture2D)) art = new Texture2D(100, 100, TextureFormat.ARGB32, false);
        art.name = name;
        return art;
    }

    GameObject FieldPrefab(FieldInfo f, Type componentType)
    {
        GameObject prefab;
        // The cache means the build callback runs only once per field.
        if (_fieldPrefabs.TryGetValue(f, out prefab)) return prefab;
        prefab = Engine.CreatePrefab(f.Name, root =>
        {
            // The prefab root becomes UI when the field's name or its declaring class's name looks
            // like UI.
            if (IsUiName(f.Name) || IsUiName(f.DeclaringType.Name)) root.AddComponent<RectTransform>();
            if (componentType != null) Ensure(root, componentType, 1);
            foreach (Type part in SceneData.FieldPrefabPartsFor(f)) Ensure(root, part, 1);
            AddFieldNeeds(root, f, 1);
        });
        _fieldPrefabs[f] = prefab;
        return prefab;
    }

    // ---- Resources -------------------------------------------------------------------------

    public Object Load(string path, Type type)
    {
        // Art of any type is made fresh on each call and named after the last path part; other
        // non-GameObject types load nothing.
        string last = path.Split('/').Last();
        if (IsArt(type)) return Art(type, last);
        if (type != typeof(GameObject)) return null;
        // The first rule whose prefix starts the path wins: Enemies/EnemyBomb matches
        // Enemies/Enemy, with the key Bomb.
        PrefabRule rule = SceneData.PrefabRules.FirstOrDefault(r => path.StartsWith(r.prefix));
        if (rule == null) return null;
        string key = path.Substring(rule.prefix.Length);
        Type main = rule.baseType == null ? null : PrefabComponent(rule.baseType, rule.prefixName + key, key);
        // A rule with a base type but no matching class yields no prefab.
        if (rule.baseType != null && main == null) return null;
        // Load keeps no cache of its own.
        return Engine.CreatePrefab(last, root =>
        {
            if (rule.ui) root.AddComponent<RectTransform>();
            if (rule.tag != null) root.tag = rule.tag;
            if (rule.collider) root.AddComponent<CircleCollider2D>().radius = Collider_Radius;
            foreach (Type extra in rule.extras) Ensure(root, extra, 1);
            SceneData.NameIconArt(root, last);
            if (main == null) return;
            // The main component is added after the collider, tag and extras, so it finds them
            // already present. Configure then applies the per-key settings.
            Component c = Ensure(root, main, 0);
            SceneData.Configure(c, key);
        });
    }

    /// <summary>The class the path names, or the concrete subclass whose own name part the key contains (BioHazard gives BeastHazard).</summary>
    Type PrefabComponent(Type baseType, string fullName, string key)
    {
        List<Type> candidates = _game.GetTypes().Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract).ToList();
        Type exact = candidates.FirstOrDefault(t => t.Name == fullName);
        if (exact != null) return exact;
        // Of several partial matches, the longest class name wins. With none, a concrete base
        // class is used itself, and an abstract one gives null.
        Type partial = candidates.Where(t => t.Name.Length > baseType.Name.Length && key.Contains(t.Name.Substring(baseType.Name.Length)))
            .OrderByDescending(t => t.Name.Length).FirstOrDefault();
        return partial ?? (baseType.IsAbstract ? null : baseType);
    }

    public Object[] LoadAll(string path, Type type)
    {
        // A skin folder holds a sprite for each base sprite name the beasts use.
        if (type == typeof(Sprite)) return SceneData.SkinSpriteNames.Select(n => (Object)Art(type, n)).ToArray();
        // Only Sprite folders load anything; other types get an empty array.
        return new Object[0];
    }
}
