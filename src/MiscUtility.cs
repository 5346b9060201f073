/// <summary>
/// Small general helpers.
/// </summary>
public static class MiscUtility
{
    //////////
    public static void Swap<T>(ref T _a, ref T _b)
    {
        T temp = _a;
        _a = _b;
        _b = temp;
    }
}
