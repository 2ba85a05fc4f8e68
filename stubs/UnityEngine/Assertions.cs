// Stand-in for UnityEngine.Assertions: the code imports the namespace (SkinData.cs) but calls none of its checks.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
