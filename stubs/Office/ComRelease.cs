// Stand-in for the releasing of COM references (System.Runtime.InteropServices.Marshal.ReleaseComObject),
// compiled into an add-in that releases the Outlook and Redemption objects it holds: the stand-ins' objects
// are plain .NET objects, which hold no COM reference to release (Mono's ReleaseComObject refuses them).
// In the global namespace, it comes before the imported Marshal for the add-in's calls.
internal static class Marshal
{
    /// <summary>
    /// The references left: none.
    /// </summary>
    public static int ReleaseComObject(object o)
    {
        return 0;
    }
}
