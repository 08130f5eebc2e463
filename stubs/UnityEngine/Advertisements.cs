// Stand-in for the Unity Ads namespace (ShowResult) and for UnityEngine.Assertions, which the scripts import but do not use.
namespace UnityEngine.Advertisements
{
    // How a shown ad ended.
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }
}

namespace UnityEngine.Assertions
{
    // A namespace exists for the compiler only if it holds a type.
    internal static class Placeholder
    {
    }
}
