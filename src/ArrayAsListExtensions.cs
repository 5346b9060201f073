using System;
using System.Collections.Generic;

/// <summary>
/// List&lt;T&gt; style methods called on arrays, and a counting helper for any sequence. Global, so
/// they are found without a using line.
/// </summary>
public static class ArrayAsListExtensions
{
    //////////
    public static int IndexOf<T>(this T[] _array, T _item)
    {
        return Array.IndexOf(_array, _item);
    }

    //////////
    // A random element (MenuTabMusic picks each page's sketch with it).
    public static T Element<T>(this T[] _array)
    {
        return _array[UnityEngine.Random.Range(0, _array.Length)];
    }

    //////////
    public static bool Contains<T>(this T[] _array, T _item)
    {
        return Array.IndexOf(_array, _item) != -1;
    }

    //////////
    public static T Find<T>(this T[] _array, Predicate<T> _match)
    {
        return Array.Find(_array, _match);
    }

    //////////
    public static int FindIndex<T>(this T[] _array, Predicate<T> _match)
    {
        return Array.FindIndex(_array, _match);
    }

    //////////
    public static T[] FindAll<T>(this T[] _array, Predicate<T> _match)
    {
        return Array.FindAll(_array, _match);
    }

    //////////
    public static TOutput[] ConvertAll<TInput, TOutput>(this TInput[] _array, Converter<TInput, TOutput> _converter)
    {
        return Array.ConvertAll(_array, _converter);
    }

    //////////
    public static List<T> ToList<T>(this T[] _array)
    {
        return new List<T>(_array);
    }

    //////////
    public static int count<T>(this IEnumerable<T> _items, Predicate<T> _match)
    {
        int result = 0;
        foreach (T item in _items)
        {
            if (_match(item))
            {
                ++result;
            }
        }
        return result;
    }
}
