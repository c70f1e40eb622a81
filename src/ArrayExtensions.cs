/*
 * Converts any sequence, or an untyped ArrayList cast element by element to T through a typed
 * array, into a ListX.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class ArrayExtensions
{
    public static ListX<T> ToListX<T>(this IEnumerable<T> array)
    {
        return new ListX<T>(array);
    }

    public static ListX<T> ToListX<T>(this ArrayList array)
    {
        return ((T[])array.ToArray(typeof(T))).ToListX<T>();
    }
}
