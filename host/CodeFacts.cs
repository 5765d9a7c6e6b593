/*
 * Reads every method and constructor body of one assembly as a list of opcodes and operands, then
 * matches short runs of instructions to find which component types scripts fetch and from what.
 * The constructor decodes all bodies first and then runs its passes in a set order. First it finds
 * getters that return fields, so later passes can treat a call to one as a load of those fields.
 * Then it scans for fetch and spawn calls, filling the public tables and the parameter and copy
 * links. Last it pushes parameter needs to the fields passed at call sites, and the needs of
 * instantiated copies back onto their prefab fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

/// <summary>
/// Reads the game's compiled code to learn what its scene and prefab files would hold: which
/// components a script fetches from its own object, from the object in one of its fields (also
/// through a method parameter, a getter, or a copy instantiated from a prefab field), and which
/// fields are prefabs (instantiated or pooled) rather than scene objects.
/// </summary>
public class CodeFacts
{
    /// <summary>
    /// Maps each opcode's numeric value to its OpCode. Two-byte opcodes have values such as 0xFE01
    /// cast to short, which is the same key Read builds.
    /// </summary>
    static readonly Dictionary<short, OpCode> OpCodesByValue = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
        .Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Value);

    /// <summary>
    /// Only the generic forms of these calls are counted; Scan skips non-generic calls.
    /// </summary>
    static readonly HashSet<string> FetchNames = new HashSet<string> { "GetComponent", "GetComponentInChildren", "GetComponents", "GetComponentsInChildren" };
    /// <summary>
    /// Calls are matched by name alone, whatever type declares them; the first object load before
    /// such a call is taken as a prefab.
    /// </summary>
    static readonly HashSet<string> SpawnNames = new HashSet<string> { "Instantiate", "Spawn", "SpawnPopup", "CreatePool", "CreateOrAdjustPool", "SetPoolSize" };

    /// <summary>Component types each script fetches from its own object.</summary>
    public readonly Dictionary<Type, HashSet<Type>> selfNeeds = new Dictionary<Type, HashSet<Type>>();
    /// <summary>Component types a script fetches several of from its own object (GetComponents).</summary>
    public readonly HashSet<Type> selfNeedsMany = new HashSet<Type>();
    /// <summary>Component types fetched from the object a field holds (or from copies of it, for prefab fields).</summary>
    public readonly Dictionary<FieldInfo, HashSet<Type>> fieldNeeds = new Dictionary<FieldInfo, HashSet<Type>>();
    /// <summary>Fields whose object is instantiated or pooled: prefabs, not scene children.</summary>
    public readonly HashSet<FieldInfo> prefabFields = new HashSet<FieldInfo>();

    /// <summary>
    /// Keyed by method and declared parameter index (0 is the first parameter after this). Holds
    /// the types fetched from that parameter until PassFieldsToParams hands them to fields passed
    /// in.
    /// </summary>
    readonly Dictionary<KeyValuePair<MethodBase, int>, HashSet<Type>> _paramNeeds = new Dictionary<KeyValuePair<MethodBase, int>, HashSet<Type>>();
    /// <summary>
    /// Filled before Scan runs, so Sources can treat a call to one of these methods as a load of
    /// its fields.
    /// </summary>
    readonly Dictionary<MethodBase, HashSet<FieldInfo>> _returnedFields = new Dictionary<MethodBase, HashSet<FieldInfo>>();
    /// <summary>Fields that hold copies instantiated from other (prefab) fields.</summary>
    readonly Dictionary<FieldInfo, HashSet<FieldInfo>> _copiedFrom = new Dictionary<FieldInfo, HashSet<FieldInfo>>();

    /// <summary>
    /// One decoded instruction. Operand is set only for field and method tokens and for one- and
    /// two-byte operands; it is null for all other kinds and for tokens that fail to resolve.
    /// </summary>
    struct Instr
    {
        public OpCode op;
        public object operand;
    }

    public CodeFacts(Assembly game)
    {
        var bodies = new List<KeyValuePair<MethodBase, List<Instr>>>();
        foreach (Type type in game.GetTypes())
        {
            foreach (MethodBase m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Cast<MethodBase>().Concat(type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                List<Instr> code;
                // A body that cannot be decoded, such as one with an opcode missing from
                // OpCodesByValue, is skipped instead of aborting the whole scan.
                try { code = Read(m); } catch (Exception) { continue; }
                // Methods with no body, such as abstract or extern ones, give null and are left
                // out.
                if (code != null) bodies.Add(new KeyValuePair<MethodBase, List<Instr>>(m, code));
            }
        }
        // The order matters. Sources needs _returnedFields complete before Scan runs.
        // PassFieldsToParams needs _paramNeeds from every method, so it runs as its own pass after
        // every Scan.
        foreach (var body in bodies) FindReturnedFields(body.Key, body.Value);
        foreach (var body in bodies) Scan(body.Key, body.Value);
        foreach (var body in bodies) PassFieldsToParams(body.Value);
        // A field holding an instantiated copy gives its needs to each prefab field it was copied
        // from. For example, after card = Instantiate(prefabCard), a Button fetched from card is
        // added to prefabCard.
        foreach (var copy in _copiedFrom)
        {
            HashSet<Type> needs;
            if (!fieldNeeds.TryGetValue(copy.Key, out needs)) continue;
            foreach (FieldInfo source in copy.Value)
                foreach (Type need in needs) Add(fieldNeeds, source, need);
        }
    }

    static void Add<TKey, TValue>(Dictionary<TKey, HashSet<TValue>> map, TKey key, TValue value)
    {
        HashSet<TValue> set;
        // The set is created on the key's first use.
        if (!map.TryGetValue(key, out set)) map[key] = set = new HashSet<TValue>();
        set.Add(value);
    }

    /// <summary>
    /// True for GameObject and any Component subtype, including Transform and MonoBehaviour.
    /// </summary>
    static bool IsObjectType(Type t) { return typeof(GameObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t); }

    static Type OwnerOf(MethodBase m)
    {
        Type owner = m.DeclaringType;
        while (owner.DeclaringType != null && owner.Name.StartsWith("<")) owner = owner.DeclaringType;
        return owner;
    }

    static bool IsThis(Instr i)
    {
        if (i.op == OpCodes.Ldarg_0) return true;
        FieldInfo f = i.operand as FieldInfo;
        // Inside iterator and closure classes, the <>4__this field holds the outer script
        // instance.
        return i.op == OpCodes.Ldfld && f != null && f.Name == "<>4__this";
    }

    static FieldInfo AsField(Instr i)
    {
        FieldInfo f = i.operand as FieldInfo;
        // Only instance field loads (ldfld) count. Fields named with '<', such as hoisted locals,
        // are excluded.
        return i.op == OpCodes.Ldfld && f != null && !f.Name.StartsWith("<") ? f : null;
    }

    /// <summary>The fields an instruction's value may come from: a field load, or a call of a getter that returns fields.</summary>
    HashSet<FieldInfo> Sources(Instr i)
    {
        FieldInfo f = AsField(i);
        if (f != null) return new HashSet<FieldInfo> { f };
        MethodBase m = i.operand as MethodBase;
        HashSet<FieldInfo> returned;
        return m != null && _returnedFields.TryGetValue(m, out returned) ? returned : null;
    }

    static int LocalIndex(Instr i, bool store)
    {
        OpCode[] shortForms = store ? new[] { OpCodes.Stloc_0, OpCodes.Stloc_1, OpCodes.Stloc_2, OpCodes.Stloc_3 } : new[] { OpCodes.Ldloc_0, OpCodes.Ldloc_1, OpCodes.Ldloc_2, OpCodes.Ldloc_3 };
        // The short forms give the slot by position, e.g. stloc.2 gives 2. Stloc.s 7 reads 7 from
        // the operand. Any other opcode gives -1.
        int k = Array.IndexOf(shortForms, i.op);
        if (k >= 0) return k;
        if (i.op == (store ? OpCodes.Stloc_S : OpCodes.Ldloc_S) || i.op == (store ? OpCodes.Stloc : OpCodes.Ldloc)) return Convert.ToInt32(i.operand);
        return -1;
    }

    /// <summary>The parameter index an argument load reads (0 is the first declared parameter), or -1.</summary>
    static int ArgIndex(Instr i, MethodBase m)
    {
        // In an instance method argument 0 is this, so indices shift by one. For example, ldarg.2
        // gives parameter 1, and ldarg.0 gives -1.
        int shift = m.IsStatic ? 0 : 1;
        int raw = i.op == OpCodes.Ldarg_0 ? 0 : i.op == OpCodes.Ldarg_1 ? 1 : i.op == OpCodes.Ldarg_2 ? 2 : i.op == OpCodes.Ldarg_3 ? 3
            : (i.op == OpCodes.Ldarg_S || i.op == OpCodes.Ldarg) ? Convert.ToInt32(i.operand) : -1;
        return raw - shift < 0 || raw - shift >= m.GetParameters().Length ? -1 : raw - shift;
    }

    /// <summary>A getter returning a GameObject or component gives the fields of that type it loads.</summary>
    void FindReturnedFields(MethodBase m, List<Instr> code)
    {
        MethodInfo mi = m as MethodInfo;
        // Any method returning a GameObject or component qualifies, not only property getters.
        if (mi == null || !IsObjectType(mi.ReturnType)) return;
        foreach (Instr i in code)
        {
            FieldInfo f = AsField(i);
            // Every load of a fitting field declared on the same type is recorded, whether or not
            // it reaches the return.
            if (f != null && mi.ReturnType.IsAssignableFrom(f.FieldType) && f.DeclaringType == m.DeclaringType) Add(_returnedFields, m, f);
        }
    }

    void Scan(MethodBase method, List<Instr> code)
    {
        Type owner = OwnerOf(method);
        // Maps a local slot to the fields last stored into it. It is updated in instruction order,
        // with no regard to branches.
        var localSources = new Dictionary<int, HashSet<FieldInfo>>();
        for (int k = 0; k < code.Count; k++)
        {
            // A store right after a field load or getter call records that the local now holds
            // those fields.
            if (LocalIndex(code[k], true) >= 0 && k > 0 && Sources(code[k - 1]) != null) localSources[LocalIndex(code[k], true)] = Sources(code[k - 1]);
            MethodBase called = code[k].operand as MethodBase;
            if (called == null) continue;
            if (SpawnNames.Contains(called.Name)) { ScanSpawn(code, k, localSources); continue; }
            if (!FetchNames.Contains(called.Name) || !called.IsGenericMethod) continue;
            Type wanted = ((MethodInfo)called).GetGenericArguments()[0];
            // The receiver is the instruction before the call. A .gameObject or .transform hop in
            // between is stepped over, so btn.transform.GetComponent<T>() counts against btn.
            int j = k - 1;
            MethodBase prev = j >= 0 ? code[j].operand as MethodBase : null;
            if (prev != null && (prev.Name == "get_gameObject" || prev.Name == "get_transform")) j--;
            if (j < 0) continue;
            if (IsThis(code[j]))
            {
                // InChildren fetches on the script itself are not recorded, since the component
                // may sit on a child.
                if (called.Name != "GetComponent" && called.Name != "GetComponents") continue;
                Add(selfNeeds, owner, wanted);
                if (called.Name == "GetComponents") selfNeedsMany.Add(wanted);
                continue;
            }
            HashSet<FieldInfo> sources = Sources(code[j]);
            MethodBase getItem = code[j].operand as MethodBase;
            // Fetching from list[i] or arr[i] compiles to a field load, an index load, then
            // get_Item or ldelem.ref. The field is therefore two instructions back, provided the
            // index is a single load.
            if (sources == null && (getItem != null && getItem.Name == "get_Item" || code[j].op == OpCodes.Ldelem_Ref) && j >= 2) sources = Sources(code[j - 2]);
            if (sources == null && LocalIndex(code[j], false) >= 0) localSources.TryGetValue(LocalIndex(code[j], false), out sources);
            if (sources != null)
            {
                foreach (FieldInfo f in sources) Add(fieldNeeds, f, wanted);
                continue;
            }
            // As a last resort the receiver may be a parameter. Its needs are kept for call sites
            // to pick up.
            int arg = ArgIndex(code[j], method);
            if (arg >= 0) Add(_paramNeeds, new KeyValuePair<MethodBase, int>(method, arg), wanted);
        }
    }

    /// <summary>The prefab is the call's first object argument: a field (or getter) load shortly before it; the copy goes to a local or a field.</summary>
    void ScanSpawn(List<Instr> code, int k, Dictionary<int, HashSet<FieldInfo>> localSources)
    {
        // Looks back at most six instructions, nearest first. The first load whose fields are all
        // GameObject or Component is taken as the prefab.
        for (int j = k - 1; j >= Math.Max(0, k - 6); j--)
        {
            HashSet<FieldInfo> sources = Sources(code[j]);
            if (sources == null && LocalIndex(code[j], false) >= 0) localSources.TryGetValue(LocalIndex(code[j], false), out sources);
            if (sources == null || !sources.All(f => IsObjectType(f.FieldType))) continue;
            prefabFields.UnionWith(sources);
            int next = k + 1;
            while (next < code.Count && (code[next].op == OpCodes.Isinst || code[next].op == OpCodes.Castclass)) next++;
            if (next >= code.Count) return;
            // A copy stored in a local inherits the prefab's fields, so later fetches from that
            // local count against the prefab field directly.
            if (LocalIndex(code[next], true) >= 0) localSources[LocalIndex(code[next], true)] = sources;
            FieldInfo target = code[next].operand as FieldInfo;
            // A copy stored in a field is linked in _copiedFrom and merged at the end of the
            // constructor.
            if (code[next].op == OpCodes.Stfld && target != null)
                foreach (FieldInfo f in sources) Add(_copiedFrom, target, f);
            return;
        }
    }

    /// <summary>A field handed to a method that fetches from that parameter needs what the method fetches.</summary>
    void PassFieldsToParams(List<Instr> code)
    {
        for (int k = 0; k < code.Count; k++)
        {
            MethodBase called = code[k].operand as MethodBase;
            if (called == null) continue;
            ParameterInfo[] ps = called.GetParameters();
            for (int p = 0; p < ps.Length; p++)
            {
                HashSet<Type> needs;
                if (!_paramNeeds.TryGetValue(new KeyValuePair<MethodBase, int>(called, p), out needs)) continue;
                // The argument's field: the only load of a field of the parameter's type among the call's argument instructions.
                List<FieldInfo> candidates = code.Skip(Math.Max(0, k - 2 * ps.Length - 2)).Take(Math.Min(k, 2 * ps.Length + 2))
                    .Select(AsField).Where(f => f != null && ps[p].ParameterType.IsAssignableFrom(f.FieldType)).ToList();
                // The window covers the 2n+2 instructions before the call, clipped at 0, where n
                // is the parameter count. For n=1 and k=10 that is instructions 6 to 9. No match
                // or several matches give nothing.
                if (candidates.Count != 1) continue;
                foreach (Type need in needs) Add(fieldNeeds, candidates[0], need);
            }
        }
    }

    /// <summary>The method's instructions, nops left out.</summary>
    static List<Instr> Read(MethodBase m)
    {
        MethodBody body = m.GetMethodBody();
        if (body == null) return null;
        byte[] il = body.GetILAsByteArray();
        // Generic arguments are passed so that tokens inside generic types and methods resolve.
        Type[] typeArgs = m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null;
        Type[] methodArgs = m.IsGenericMethod ? m.GetGenericArguments() : null;
        var result = new List<Instr>();
        int pos = 0;
        while (pos < il.Length)
        {
            short value = il[pos++];
            // A 0xFE byte starts a two-byte opcode. For example, 0xFE 0x01 becomes 0xFE01.
            if (value == 0xFE) value = (short)(0xFE00 | il[pos++]);
            // An unknown byte throws here; the constructor catches it and skips the method.
            OpCode op = OpCodesByValue[value];
            object operand = null;
            switch (op.OperandType)
            {
                case OperandType.InlineNone: break;
                case OperandType.ShortInlineBrTarget:
                case OperandType.ShortInlineI:
                // One-byte operands are kept as ints and read as unsigned.
                case OperandType.ShortInlineVar: operand = (int)il[pos]; pos += 1; break;
                case OperandType.InlineVar: operand = (int)BitConverter.ToUInt16(il, pos); pos += 2; break;
                case OperandType.InlineI8:
                case OperandType.InlineR: pos += 8; break;
                // A switch holds a 4-byte count n and then n 4-byte targets; for n=3 that skips 16
                // bytes.
                case OperandType.InlineSwitch: pos += 4 + 4 * BitConverter.ToInt32(il, pos); break;
                case OperandType.InlineField:
                    // A token that fails to resolve leaves the operand null.
                    operand = Resolve(() => m.Module.ResolveField(BitConverter.ToInt32(il, pos), typeArgs, methodArgs)); pos += 4; break;
                case OperandType.InlineMethod:
                    operand = Resolve(() => m.Module.ResolveMethod(BitConverter.ToInt32(il, pos), typeArgs, methodArgs)); pos += 4; break;
                // All remaining operand kinds are 4 bytes and are skipped, leaving the operand
                // null.
                default: pos += 4; break;
            }
            // Dropping nops keeps the fixed-distance lookbacks (k-1, j-2, the spawn window) from
            // being thrown off.
            if (op != OpCodes.Nop) result.Add(new Instr { op = op, operand = operand });
        }
        return result;
    }

    static object Resolve(Func<object> resolve)
    {
        // Any failure to resolve gives null instead of losing the whole method.
        try { return resolve(); } catch (Exception) { return null; }
    }
}
