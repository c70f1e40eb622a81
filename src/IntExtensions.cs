/*
 * Integer extensions that repeat an action, build ranges and index-mapped lists as ListX, and
 * widen an int to float or double.
 */
using System;

public static class IntExtensions
{
    /// <param name="count">times to run</param>
    /// <param name="action">action to run</param>
    public static void Times(this int count, Action action)
    {
        // A count of zero or below runs the action no times.
        for (int i = 0; i < count; i++)
        {
            action();
        }
    }

    public static void Times(this int count, Action<int> action)
    {
        for (int i = 0; i < count; i++)
        {
            action(i);
        }
    }

    /// <summary>
    /// Inclusive range: 2.To(4) gives 2, 3, 4, and an end below the start gives an empty list.
    /// </summary>
    public static ListX<int> To(this int count, int n)
    {
        ListX<int> list = new ListX<int>();
        for (int i = count; i <= n; i++)
        {
            list.Add(i);
        }
        return list;
    }

    /// <summary>
    /// Calls convertion on indices 0 to size-1 in order; a size of zero or below gives an empty
    /// list.
    /// </summary>
    public static ListX<T> Map<T>(this int size, Func<int, T> convertion)
    {
        ListX<T> list = new ListX<T>();
        for (int i = 0; i < size; i++) { list.Add(convertion(i)); }
        return list;
    }

    /// <summary>
    /// Half-open range: 2.Until(4) gives 2, 3, and equal bounds give an empty list.
    /// </summary>
    public static ListX<int> Until(this int count, int n)
    {
        ListX<int> list = new ListX<int>();
        for (int i = count; i < n; i++)
        {
            list.Add(i);
        }
        return list;
    }

    public static float ToFloat(this int num)
    {
        return num;
    }

    public static double ToDouble(this int num)
    {
        return num;
    }
}
