using System;
using System.Collections.Generic;

/// <summary>
/// An implementation of a min-Priority Queue using a heap.
/// </summary>
public class PriorityQueue<T>
{
    /// <summary>
    /// Heap stored in a list: children of index i sit at 2i+1 and 2i+2, parent at (i-1)/2; e.g.
    /// index 4 has parent 1.
    /// </summary>
    private List<T> data;
    /// <summary>
    /// Negative result means the first argument comes out first.
    /// </summary>
    private Func<T, T, int> comparer;

    public PriorityQueue(Func<T, T, int> compareFunction)
    {
        this.data = new List<T>();
        this.comparer = compareFunction;
    }

    public void Enqueue(T item)
    {
        // Add the item to the end of the heap.
        data.Add(item);
        int ci = data.Count - 1; // child index; start at end
        // Sift up: the new item rises while it compares lower than its parent.
        while (ci > 0)
        {
            int

              pi = (ci - 1) / 2; // parent index

            // If the item we are enqeueing is higher priority than it's potential parent,
            // swap to the higher 'ranked' item/parent.
            if (comparer(data[ci], data[pi]) >= 0)
                break; // child item is larger than (or equal) parent so we're done

            Swap(ci, pi);
            ci = pi;
        }
    }

    /// <summary>
    /// Throws on an empty queue, since index 0 does not exist.
    /// </summary>
    public T Dequeue()
    {
        // Get the last item in the heap (priority queue).
        int li = data.Count - 1; // last index (before removal)

        T frontItem = data[0];   // fetch the front

        // Overwrite the current item in the front with the item at the end of the heap/list.
        data[0] = data[li];
        data.RemoveAt(li);

        // With one item left this becomes -1, so the loop stops at once.
        --li; // last index (after removal)
        int pi = 0; // parent index. start at front of heap/list: 0

        while (true)
        {
            // Left child index 
            int

              ci = pi * 2 + 1; // child index; left by default
            if (ci > li)
                break;  // no children so done

            int

              rc = ci + 1;     // right child
            // Check if the parent item is higher priority than either of its children. Higher priority is less.
            if (rc <= li && comparer(data[rc], data[ci]) < 0)
                ci = rc; // Right child already in proper place, so parent possibly swapps with next child.


            // If the parent item is higher priority (larger), than the child there is nothing to do since the tree is in the right order.
            if (comparer(data[ci], data[pi]) >= 0)
                break;   // child item is larger than (or equal {or negative 1}) parent so we're done

            Swap(pi, ci);
            pi = ci;
        }

        return frontItem;
    }

    /// <summary>The count of how many jobs or items are left over in the priority queue.</summary>
    public int Count
    {
        get
        {
            return data.Count;
        }
    }
    private void Swap(int a, int b)
    {
        T tmp = data[a];
        data[a] = data[b];
        data[b] = tmp;
    }

}
