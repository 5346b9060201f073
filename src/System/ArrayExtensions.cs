namespace System
{
    /// <summary>
    /// Array helpers that replace the array they are given.
    /// </summary>
    public static class ArrayExtensions
    {
        //////////
        /// <summary>
        /// Replaces the array with a copy lacking the first occurrence of _item; an array without
        /// it is left as it is.
        /// </summary>
        public static void remove<T>(ref T[] _array, T _item)
        {
            int index = Array.IndexOf(_array, _item);
            if (index == -1)
            {
                return;
            }
            T[] result = new T[_array.Length - 1];
            Array.Copy(_array, 0, result, 0, index);
            Array.Copy(_array, index + 1, result, index, _array.Length - index - 1);
            _array = result;
        }
    }
}
