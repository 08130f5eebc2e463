// Stand-in for Volumetric Light Beam (VLB): a namespace only, since CatManager imports it and uses nothing from it.
namespace VLB
{
    // A namespace exists for the compiler only if it holds a type.
    internal static class Placeholder
    {
    }
}
