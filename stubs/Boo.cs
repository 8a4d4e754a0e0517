// Stands in for Boo's runtime (Boo.Lang), which NuGet does not serve: the one method the scripts
// converted from UnityScript call, joining a string and a value's text.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string left, object right) => left + right;
    }
}
