/*
 * Times four ways of summing six million ints, ten passes each: a List with for, an array with
 * for, a List with foreach, and an array with foreach. It logs the milliseconds for each. Each
 * logged sum should be 60,000,000, which fits in an int and shows that every element was visited.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class PerformanceTest : MonoBehaviour
{
    void Start()
    {
        // Setting the capacity up front means the list never has to grow while it is filled.
        List<int> list = new List<int>(6000000);
        for (int i = 0; i < 6000000; i++)
            list.Add(1);
        int[] array = list.ToArray();

        int temp = 0;

        // Building the list and array happens before the stopwatch starts, so setup time is not
        // counted.
        Stopwatch stopwatch = Stopwatch.StartNew();
        for (int j = 0; j < 10; j++)
        {
            // The list loop caches Count in n, while the array loop below reads Length on every
            // pass.
            for (int i = 0, n = list.Count; i < n; i++)
            {
                temp += list[i];
            }
        }
        stopwatch.Stop();
        UnityEngine.Debug.Log("List/for: " + stopwatch.ElapsedMilliseconds + "ms (" + temp + ")");

        // temp is reset so each log shows only its own variant's total.
        temp = 0;

        stopwatch = Stopwatch.StartNew();
        for (int j = 0; j < 10; j++)
        {
            for (int i = 0; i < array.Length; i++)
            {
                temp += array[i];
            }
        }
        stopwatch.Stop();

        UnityEngine.Debug.Log("Array/for: " + stopwatch.ElapsedMilliseconds + "ms (" + temp + ")");

        temp = 0;

        stopwatch = Stopwatch.StartNew();
        for (int j = 0; j < 10; j++)
        {
            foreach (int i in list)
            {
                temp += i;
            }
        }
        stopwatch.Stop();
        UnityEngine.Debug.Log("List/ForEach: " + stopwatch.ElapsedMilliseconds + "ms (" + temp + ")");

        temp = 0;

        stopwatch = Stopwatch.StartNew();
        for (int j = 0; j < 10; j++)
        {
            foreach (int i in array)
            {
                temp += i;
            }
        }
        stopwatch.Stop();
        UnityEngine.Debug.Log("Array/ForEach: " + stopwatch.ElapsedMilliseconds + "ms (" + temp + ")");
    }
}
