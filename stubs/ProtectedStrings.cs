// Stand-in for the protection runtime's table of hidden strings, which is not part of these
// sources. The texts are not restored: every number answers an empty string.
namespace Cyladex.SmartLogic
{
    internal static class ProtectedStrings
    {
        internal static string Get(int number)
        {
            return string.Empty;
        }
    }
}
