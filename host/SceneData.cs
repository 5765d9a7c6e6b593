using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>A list field indexed by an enum: one entry per enum value, in enum order, each carrying the entry class named by the value.</summary>
public class ListShape
{
    public string[] names;
    public Type entryType;
}

/// <summary>How the prefabs under a Resources folder are made: the game class the name picks (a subclass of baseType), tag, collider and components every such prefab carries.</summary>
public class PrefabRule
{
    public string prefix;
    public string prefixName;
    public Type baseType;
    public string tag;
    public bool collider;
    public bool ui;
    public Type[] extras = new Type[0];
}

/// <summary>
/// The few facts of the missing scene and prefab files that the code cannot tell: which enum
/// indexes a list, how a Resources folder's prefabs are made, and the per-prefab settings a
/// designer would have picked in the inspector.
/// </summary>
public static class SceneData
{
    static readonly Dictionary<string, Type[]> EnumLists = new Dictionary<string, Type[]>
    {
        { "NotificationUIManager.layoutList", new[] { typeof(NotificationUIManager.LayoutStyle), typeof(Layout) } },
        { "ConfirmUIManager.confirmLayoutList", new[] { typeof(ConfirmUIManager.ConfirmLayoutStyle), typeof(ConfirmLayout) } },
        { "ChallengesUIManager.challengeIcons", new[] { typeof(Challenge.Category) } },
        { "WeaponManager.enemyWeaponSounds", new[] { typeof(WeaponManager.EnemyWeaponType) } },
        { "StatusEffectBar.iconSlots", new[] { typeof(Enemy.StatusEffect) } },
    };

    public static ListShape ListShapeFor(FieldInfo f)
    {
        Type[] shape;
        if (!EnumLists.TryGetValue(f.DeclaringType.Name + "." + f.Name, out shape)) return null;
        string[] names = Enum.GetValues(shape[0]).Cast<object>().Where(v => Convert.ToInt32(v) >= 0)
            .OrderBy(v => Convert.ToInt32(v)).Select(v => v.ToString()).ToArray();
        return new ListShape { names = names, entryType = shape.Length > 1 ? shape[1] : null };
    }

    /// <summary>Components the copies of a prefab field carry that the code fetches only from a method's result (CrateManager.CreateCrate's crate model), by field name prefix.</summary>
    static readonly Dictionary<string, Type[]> FieldPrefabParts = new Dictionary<string, Type[]>
    {
        { "CrateManager.prefabCrate", new[] { typeof(RectTransform), typeof(CrateUI) } },
    };

    public static Type[] FieldPrefabPartsFor(FieldInfo f)
    {
        string key = f.DeclaringType.Name + "." + f.Name;
        return FieldPrefabParts.Where(p => key.StartsWith(p.Key)).SelectMany(p => p.Value).ToArray();
    }

    /// <summary>Fields that hold a component of their owner's own object (a crate card that is itself the button, a text sizer's or typewriter's text, a mutation bar's strip that holds its icons), as Class.field.</summary>
    static readonly HashSet<string> OwnObjectFields = new HashSet<string> { "CrateTeleporterUI.btnCrate", "FontSizer_TMP.textMesh", "Typewriter.textMesh",
        "MutationBarUIManager_Horizontal.rectTransformActiveMutations", "MutationBarUIManager_Vertical.rectTransformActiveMutations" };

    /// <summary>Scene objects that no static instance names: the battle's bars of the mutations picked this game.</summary>
    public static readonly string[] SceneOnlyObjects = { "MutationBarUIManager_Horizontal", "MutationBarUIManager_Vertical" };

    /// <summary>A mutation icon prefab's placeholder art carries the prefab's name (MutationIconDamage), so the screen tells which mutation an icon shows.</summary>
    public static void NameIconArt(GameObject root, string name)
    {
        _MutationIcon icon = root.GetComponent<_MutationIcon>();
        if (icon != null) icon.icon.name = icon.iconLocked.name = name;
    }

    public static bool IsOwnObjectField(FieldInfo f) { return OwnObjectFields.Contains(f.DeclaringType.Name + "." + f.Name); }

    /// <summary>Fields whose object sits under another field's object of the same owner (the lock panel holds the unlock button and price, the slot panel the equip slots), as Class.field: parent field.</summary>
    static readonly Dictionary<string, string> FieldParents = new Dictionary<string, string>
    {
        { "BeastsUIManager.btnBattleMutation", "panelMutations" },
        { "CrateDetailsUIManager.textPriceBuyCrate", "btnBuyCrate" },
        { "CrateDetailsUIManager.textPriceUnlockNow", "btnUnlockNow" },
        { "CrateDetailsUIManager.textTimeStartUnlocking", "btnStartUnlocking" },
        { "BeastsUIManager.btnBeastMutation", "panelMutations" },
        { "BeastsUIManager.btnSkinMutation", "panelMutations" },
        { "BeastsUIManager.btnUnlock", "panelLocked" },
        { "BeastsUIManager.textUnlockPrice", "panelLocked" },
        { "MutationDetailsUIManager.textNotEquippable", "panelNotEquippable" },
        { "MutationDetailsUIManager.textRequiresBeast", "panelRequiresBeast" },
        { "MutationDetailsUIManager.imageBeastHead", "panelRequiresBeast" },
        { "MutationDetailsUIManager.textPromoOnly", "panelPromo" },
        { "MutationDetailsUIManager.btnPromoOnly", "panelPromo" },
        { "MutationIconUI_Equipped.textSlotType", "panelEmpty" },
        { "ReviveUIManager.textReviveFree1", "btnReviveFree" },
        { "ReviveUIManager.textReviveFree2", "btnReviveFree" },
        { "ReviveUIManager.textReviveBioBits", "btnReviveBioBits" },
        { "ReviveUIManager.textReviveWatchAd", "btnReviveWatchAd" },
    };

    public static string ParentFieldFor(FieldInfo f) { string p; return FieldParents.TryGetValue(f.DeclaringType.Name + "." + f.Name, out p) ? p : null; }

    /// <summary>Fields that hold a component on another field's object (a slot's icon on the slot button), as Class.field: that field.</summary>
    static readonly Dictionary<string, string> SharedObjectFields = new Dictionary<string, string>
    {
        { "BeastsUIManager.iconBattleEquipped", "btnBattleMutation" },
        { "BeastsUIManager.iconBeastEquipped", "btnBeastMutation" },
        { "BeastsUIManager.iconSkinEquipped", "btnSkinMutation" },
        { "WaveOverUIManager.textMutationDesc_Sizer", "textMutationDesc" },
    };

    public static string SharedObjectFieldFor(FieldInfo f) { string o; return SharedObjectFields.TryGetValue(f.DeclaringType.Name + "." + f.Name, out o) ? o : null; }

    /// <summary>Inspector settings of a scene object, by the field that holds it: each play button's difficulty is the one its name gives (btnHard: Hard), each serum button's serum likewise (btnSerumHealth: Heal).</summary>
    public static void ConfigureField(FieldInfo f, object value)
    {
        EpicButtonDifficulty difficulty = value as EpicButtonDifficulty;
        if (difficulty != null) difficulty.difficulty = (EpicConstants.Difficulty)Enum.Parse(typeof(EpicConstants.Difficulty), f.Name.Substring("btn".Length));
        EpicButtonSerum serum = value as EpicButtonSerum;
        if (serum != null) serum.serumId = Enum.GetValues(typeof(Serum.SerumId)).Cast<Serum.SerumId>().First(id => f.Name.Contains(id.ToString()));
    }

    /// <summary>
    /// The project's script execution order: a screen's Escape handler runs before those of the
    /// screens it opens on top of itself (hub, then lab, then the rest, then shop, crate details and
    /// confirm), so one Escape closes only the topmost screen. Unlisted classes rank 0.
    /// </summary>
    static readonly Dictionary<string, int> ExecutionOrder = new Dictionary<string, int>
    {
        { "BeastsUIManager", -2 },
        { "MutationsUIManager", -1 },
        { "ShopUIManager", 1 },
        { "CrateDetailsUIManager", 2 },
        { "ConfirmUIManager", 3 },
    };

    public static int ExecutionRank(Type t) { int r; return ExecutionOrder.TryGetValue(t.Name, out r) ? r : 0; }

    public static readonly PrefabRule[] PrefabRules =
    {
        new PrefabRule { prefix = "Beasts/Battle/Beast", prefixName = "Beast", baseType = typeof(Beast), tag = "Beast", collider = true, extras = new[] { typeof(Animator) } },
        new PrefabRule { prefix = "Beasts/Preview/BeastPreview", prefixName = "BeastPreview", extras = new[] { typeof(SpriteRenderer) } },
        new PrefabRule { prefix = "Buttons/Avatars/BtnAvatar", prefixName = "BtnAvatar", baseType = typeof(EpicButtonAvatar), ui = true },
        new PrefabRule { prefix = "Enemies/Enemy", prefixName = "Enemy", baseType = typeof(Enemy), tag = "Enemy", collider = true, extras = new[] { typeof(Animator), typeof(SpriteRenderer) } },
        new PrefabRule { prefix = "Gizmos/Gizmo", prefixName = "Gizmo", baseType = typeof(Gizmo), collider = true, extras = new[] { typeof(Animator) } },
        new PrefabRule { prefix = "Particles/Particle", prefixName = "Particle", extras = new[] { typeof(ParticleSystem), typeof(ParticleScaler), typeof(SpriteRenderer) } },
        new PrefabRule { prefix = "Maps/Map", prefixName = "Map", extras = new[] { typeof(MapHelper) } },
        new PrefabRule { prefix = "MutationIcons/MutationIcon", prefixName = "MutationIcon", extras = new[] { typeof(_MutationIcon) } },
        new PrefabRule { prefix = "StatusEffects/Icons/StatusEffectIcon", prefixName = "StatusEffectIcon", extras = new[] { typeof(StatusEffectIcon) } },
        new PrefabRule { prefix = "Weapons/Beast/BeastWeapon", prefixName = "BeastWeapon", baseType = typeof(BeastWeapon), tag = "BeastWeapon", collider = true, extras = new[] { typeof(Animator) } },
        new PrefabRule { prefix = "Weapons/Enemy/EnemyWeapon", prefixName = "EnemyWeapon", baseType = typeof(EnemyWeapon), tag = "EnemyWeapon", collider = true, extras = new[] { typeof(Animator) } },
    };

    /// <summary>
    /// Reach of the beast's hit: its weapon appears this far in front of it (the front is local -y,
    /// as the game's facing code has it) and hits within Weapon_Radius, so enemies at their attack
    /// range and scientists waiting further out are in reach, a piece at the beast's centre is not.
    /// </summary>
    const float Weapon_Distance = 3f;
    const float Weapon_Radius = 2f;
    const float Gizmo_Radius = 3f;
    /// <summary>A fireball leaves from the beast's mouth and flies its 3.6 units down the lane, hitting what it passes but not the scientists waiting further out.</summary>
    const float Fireball_Distance = 1f;
    const float Fireball_Radius = 0.75f;
    /// <summary>A blast (bomb, self-destruct) stays where it goes off, reaches the beast from an enemy's attack range, and is gone after a moment.</summary>
    const float Blast_Radius = 3f;
    const float Blast_Lifetime = 0.5f;
    /// <summary>Where the breakout cell's pieces sit around the beast, by the quadrant their name ends with.</summary>
    const float Cell_Piece_Offset = 1.5f;

    /// <summary>Base sprite names a beast's renderers carry; a skin folder holds one of each.</summary>
    public static readonly string[] SkinSpriteNames = { "Body" };

    /// <summary>Inspector settings of a Resources prefab's main component, by the name the path gives.</summary>
    public static void Configure(Component c, string key)
    {
        CircleCollider2D hitBox = c.GetComponent<CircleCollider2D>();
        if (hitBox != null && c is BeastWeapon) hitBox.radius = c is BeastWeaponFireball ? Fireball_Radius : Weapon_Radius;
        if (hitBox != null && c is Gizmo) hitBox.radius = Gizmo_Radius;
        if (hitBox != null && key.StartsWith("Tutorial"))
        {
            float x = key.EndsWith("L") ? -Cell_Piece_Offset : key.EndsWith("R") ? Cell_Piece_Offset : 0f;
            float y = key.EndsWith("UL") || key.EndsWith("UR") ? Cell_Piece_Offset : key.EndsWith("LL") || key.EndsWith("LR") ? -Cell_Piece_Offset : 0f;
            hitBox.offset = new Vector2(x, y);
        }
        Enemy enemy = c as Enemy;
        if (enemy != null)
        {
            enemy.enemyType = (EnemyManager.EnemyType)Enum.Parse(typeof(EnemyManager.EnemyType), key);
            enemy.weaponType = EnemyWeapons.TryGetValue(key, out WeaponManager.EnemyWeaponType w) ? w : WeaponManager.EnemyWeaponType.Melee;
            enemy.healthBarType = key == "FinalBoss" ? EnemyManager.HealthBarType.Boss : EnemyManager.HealthBarType.Small;
        }
        Beast beast = c as Beast;
        if (beast != null)
        {
            beast.weaponType = BeastWeapons.TryGetValue(key, out WeaponManager.BeastWeaponType bw) ? bw : WeaponManager.BeastWeaponType.Invisible;
            if (beast.weaponLoader != null) beast.weaponLoader.transform.localPosition = new Vector3(0f, beast.weaponType == WeaponManager.BeastWeaponType.Fireball ? -Fireball_Distance : -Weapon_Distance, 0f);
            GameObject body = new GameObject("Body");
            body.transform.SetParent(c.transform, false);
            body.AddComponent<SpriteRenderer>().sprite = new Sprite("Body");
        }
        EpicButtonAvatar avatar = c as EpicButtonAvatar;
        if (avatar != null) avatar.beastType = BeastDataManager.instance.allBeastData.Values.First(d => d.avatarLink == key).beastType;
        EnemyWeapon weapon = c as EnemyWeapon;
        if (weapon != null && key == "ReflectMissile") weapon.reflectOnWeaponCollide = true;
        if (weapon != null && (key == "Projectile" || key == "StraightMissile" || key == "TrackingMissile" || key.EndsWith("Decoy"))) weapon.destroyOnWeaponCollide = true;
        if (weapon != null && key == "Explosion") { weapon.moveSpeed = 0f; weapon.lifetime = Blast_Lifetime; hitBox.radius = Blast_Radius; }
    }

    static readonly Dictionary<string, WeaponManager.EnemyWeaponType> EnemyWeapons = new Dictionary<string, WeaponManager.EnemyWeaponType>
    {
        { "Monkakazi", WeaponManager.EnemyWeaponType.Explosion },
        { "Bomb", WeaponManager.EnemyWeaponType.Explosion },
        { "BomberWeapon", WeaponManager.EnemyWeaponType.Explosion },
        { "Projectile", WeaponManager.EnemyWeaponType.Projectile },
        { "DropInProjectile", WeaponManager.EnemyWeaponType.Projectile },
        { "Manta", WeaponManager.EnemyWeaponType.Projectile },
        { "Spawn", WeaponManager.EnemyWeaponType.Projectile },
        { "RobotFist", WeaponManager.EnemyWeaponType.EnergyBlast },
        { "MissileShuttle", WeaponManager.EnemyWeaponType.StraightMissile },
        { "FinalBoss", WeaponManager.EnemyWeaponType.StraightMissile },
        { "Decoy", WeaponManager.EnemyWeaponType.Decoy },
    };

    static readonly Dictionary<string, WeaponManager.BeastWeaponType> BeastWeapons = new Dictionary<string, WeaponManager.BeastWeaponType>
    {
        { "Salamancer", WeaponManager.BeastWeaponType.Fireball },
        { "CarnaxJr", WeaponManager.BeastWeaponType.Carnax },
    };
}
