/*
 * Recycles lists through a per-type static stack: Get reuses one or creates it, and Add returns
 * one.
 */
using System.Collections.Generic;

public static class ListPool<T>
{
    private static Stack<List<T>> stack = new Stack<List<T>>();
    
    public static List<T> Get()
    {
        if (stack.Count > 0)
        {
            return stack.Pop();
        }
        return new List<T>();
    }

    public static void Add(List<T> list)
    {
        // Cleared on return so that a reused list starts empty.
        list.Clear();
        stack.Push(list);
    }
}
