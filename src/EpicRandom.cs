using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All game randomness goes through here. Unlike UnityEngine.Random, the int Range includes its
/// maximum, so Range(0, 1) flips a coin and Range(0, list.Count - 1) picks any index.
/// </summary>
public static class EpicRandom
{
    public static int Range(int min, int max)
    {
        return Random.Range(min, max + 1);
    }

    public static float Range(float min, float max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// An empty list gives the default value.
    /// </summary>
    public static T GetRandomElementOfList<T>(List<T> list)
    {
        if (list == null || list.Count == 0)
        {
            return default(T);
        }
        return list[Range(0, list.Count - 1)];
    }

    /// <summary>
    /// Picks among the elements that are not in exclusions. When every element is excluded the
    /// default value is returned.
    /// </summary>
    public static T GetRandomElementOfList<T>(List<T> list, List<T> exclusions)
    {
        List<T> candidates = new List<T>();
        foreach (T element in list)
        {
            if (exclusions == null || !exclusions.Contains(element))
            {
                candidates.Add(element);
            }
        }
        return GetRandomElementOfList(candidates);
    }

    /// <summary>
    /// The enum value with a random number from min to max, both included.
    /// </summary>
    public static T GetRandomEnum<T>(int min, int max) where T : struct
    {
        return (T)System.Enum.ToObject(typeof(T), Range(min, max));
    }
}
