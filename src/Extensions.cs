/*
 * Steps an enum value to its neighbour in declared order: Next wraps from the last value to the
 * first, while Previous stops at the first.
 */
using System;
using UnityEngine;


public static class Extensions
{

    public static T Next<T>(this T src) where T : struct
    {
        if (!typeof(T).IsEnum) throw new ArgumentException(string.Format("Argument {0} is not an Enum", typeof(T).FullName));

        T[] Arr = (T[])Enum.GetValues(src.GetType());
        // A value that is not one of the declared ones gives IndexOf -1, so Next returns the first
        // value.
        int j = Array.IndexOf<T>(Arr, src) + 1;

        return (Arr.Length == j) ? Arr[0] : Arr[j];
    }

    public static T Previous<T>(this T src) where T : struct
    {
        if (!typeof(T).IsEnum) throw new ArgumentException(string.Format("Argument {0} is not an Enum", typeof(T).FullName));

        T[] Arr = (T[])Enum.GetValues(src.GetType());
        int j = Array.IndexOf<T>(Arr, src) - 1;

        // From the first value j is -1, so the first value is returned again.
        return (j <= 0) ? Arr[0] : Arr[j];
    }
}
