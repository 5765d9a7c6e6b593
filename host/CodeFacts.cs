using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

/// <summary>
/// Reads the game's compiled code to learn what a scene file would hold: which components a
/// script fetches from its own object (GetComponent on this), from an object in one of its fields,
/// or from what it instantiates out of a prefab field; and which fields are prefabs.
/// </summary>
public class CodeFacts
{
    static readonly Dictionary<short, OpCode> OpCodesByValue = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
        .Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Value);

    static readonly HashSet<string> FetchNames = new HashSet<string> { "GetComponent", "GetComponentInChildren", "GetComponents", "GetComponentsInChildren" };
    static readonly HashSet<string> SpawnNames = new HashSet<string> { "Instantiate", "Spawn", "SpawnPopup", "CreatePool", "CreateOrAdjustPool", "SetPoolSize" };

    /// <summary>Component types each script fetches from its own object.</summary>
    public readonly Dictionary<Type, HashSet<Type>> selfNeeds = new Dictionary<Type, HashSet<Type>>();
    /// <summary>Component types fetched from the object a field holds (or from copies of it, for prefab fields).</summary>
    public readonly Dictionary<FieldInfo, HashSet<Type>> fieldNeeds = new Dictionary<FieldInfo, HashSet<Type>>();
    /// <summary>Fields whose object is instantiated or pooled: prefabs, not scene children.</summary>
    public readonly HashSet<FieldInfo> prefabFields = new HashSet<FieldInfo>();

    struct Instr
    {
        public OpCode op;
        public object operand;
    }

    public CodeFacts(Assembly game)
    {
        foreach (Type type in game.GetTypes())
        {
            Type owner = type;
            while (owner.DeclaringType != null && owner.Name.StartsWith("<")) owner = owner.DeclaringType;
            foreach (MethodBase m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Cast<MethodBase>().Concat(type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                List<Instr> code;
                try { code = Read(m); } catch (Exception) { continue; }
                if (code != null) Scan(owner, code);
            }
        }
    }

    static void Add<TKey>(Dictionary<TKey, HashSet<Type>> map, TKey key, Type value)
    {
        HashSet<Type> set;
        if (!map.TryGetValue(key, out set)) map[key] = set = new HashSet<Type>();
        set.Add(value);
    }

    static bool IsThis(Instr i)
    {
        if (i.op == OpCodes.Ldarg_0) return true;
        FieldInfo f = i.operand as FieldInfo;
        return i.op == OpCodes.Ldfld && f != null && f.Name == "<>4__this";
    }

    static FieldInfo AsField(Instr i)
    {
        FieldInfo f = i.operand as FieldInfo;
        return (i.op == OpCodes.Ldfld || i.op == OpCodes.Ldsfld) && f != null && !f.Name.StartsWith("<") ? f : null;
    }

    static int LocalIndex(Instr i, bool store)
    {
        OpCode[] shortForms = store ? new[] { OpCodes.Stloc_0, OpCodes.Stloc_1, OpCodes.Stloc_2, OpCodes.Stloc_3 } : new[] { OpCodes.Ldloc_0, OpCodes.Ldloc_1, OpCodes.Ldloc_2, OpCodes.Ldloc_3 };
        int k = Array.IndexOf(shortForms, i.op);
        if (k >= 0) return k;
        if (i.op == (store ? OpCodes.Stloc_S : OpCodes.Ldloc_S) || i.op == (store ? OpCodes.Stloc : OpCodes.Ldloc)) return Convert.ToInt32(i.operand);
        return -1;
    }

    /// <summary>The field whose object sits under the call at index k: a field load, optionally through .gameObject/.transform or a list's indexer.</summary>
    static FieldInfo ReceiverField(List<Instr> code, int k, out bool isThis)
    {
        isThis = false;
        int j = k - 1;
        MethodBase prev = j >= 0 ? code[j].operand as MethodBase : null;
        if (prev != null && (prev.Name == "get_gameObject" || prev.Name == "get_transform")) j--;
        if (j < 0) return null;
        if (IsThis(code[j])) { isThis = true; return null; }
        FieldInfo f = AsField(code[j]);
        if (f != null) return f;
        MethodBase getItem = code[j].operand as MethodBase;
        if ((getItem != null && getItem.Name == "get_Item" || code[j].op == OpCodes.Ldelem_Ref) && j >= 2) return AsField(code[j - 2]);
        return null;
    }

    void Scan(Type owner, List<Instr> code)
    {
        var localFromField = new Dictionary<int, FieldInfo>();
        for (int k = 0; k < code.Count; k++)
        {
            MethodBase called = code[k].operand as MethodBase;
            if (called == null) continue;
            if (SpawnNames.Contains(called.Name))
            {
                // The prefab is the first argument: a field load right before the call, or before the call's other simple arguments.
                for (int j = k - 1; j >= Math.Max(0, k - 6); j--)
                {
                    FieldInfo f = AsField(code[j]);
                    if (f == null) continue;
                    if (typeof(GameObject).IsAssignableFrom(f.FieldType) || typeof(Component).IsAssignableFrom(f.FieldType)) prefabFields.Add(f);
                    int next = k + 1;
                    if (next < code.Count && (code[next].op == OpCodes.Isinst || code[next].op == OpCodes.Castclass)) next++;
                    if (next < code.Count && LocalIndex(code[next], true) >= 0) localFromField[LocalIndex(code[next], true)] = f;
                    break;
                }
                continue;
            }
            if (!FetchNames.Contains(called.Name) || !called.IsGenericMethod) continue;
            Type wanted = ((MethodInfo)called).GetGenericArguments()[0];
            bool isThis;
            FieldInfo field = ReceiverField(code, k, out isThis);
            if (isThis && called.Name == "GetComponent") Add(selfNeeds, owner, wanted);
            else if (field != null) Add(fieldNeeds, field, wanted);
            else if (k > 0 && LocalIndex(code[k - 1], false) >= 0 && localFromField.TryGetValue(LocalIndex(code[k - 1], false), out field)) Add(fieldNeeds, field, wanted);
        }
    }

    static List<Instr> Read(MethodBase m)
    {
        MethodBody body = m.GetMethodBody();
        if (body == null) return null;
        byte[] il = body.GetILAsByteArray();
        Type[] typeArgs = m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null;
        Type[] methodArgs = m.IsGenericMethod ? m.GetGenericArguments() : null;
        var result = new List<Instr>();
        int pos = 0;
        while (pos < il.Length)
        {
            short value = il[pos++];
            if (value == 0xFE) value = (short)(0xFE00 | il[pos++]);
            OpCode op = OpCodesByValue[value];
            object operand = null;
            switch (op.OperandType)
            {
                case OperandType.InlineNone: break;
                case OperandType.ShortInlineBrTarget:
                case OperandType.ShortInlineI:
                case OperandType.ShortInlineVar: operand = (int)il[pos]; pos += 1; break;
                case OperandType.InlineVar: operand = (int)BitConverter.ToUInt16(il, pos); pos += 2; break;
                case OperandType.InlineI8:
                case OperandType.InlineR: pos += 8; break;
                case OperandType.InlineSwitch: pos += 4 + 4 * BitConverter.ToInt32(il, pos); break;
                case OperandType.InlineField:
                    operand = Resolve(() => m.Module.ResolveField(BitConverter.ToInt32(il, pos), typeArgs, methodArgs)); pos += 4; break;
                case OperandType.InlineMethod:
                    operand = Resolve(() => m.Module.ResolveMethod(BitConverter.ToInt32(il, pos), typeArgs, methodArgs)); pos += 4; break;
                default: pos += 4; break;
            }
            result.Add(new Instr { op = op, operand = operand });
        }
        return result;
    }

    static object Resolve(Func<object> resolve)
    {
        try { return resolve(); } catch (Exception) { return null; }
    }
}
