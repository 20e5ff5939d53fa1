// STAND-IN: the helper hides its switch names, argument names, separator and log texts behind this
// look-up, and its table is not part of the source. By the project rules it decodes nothing: it
// hands back the id as its decimal digits, so each token is typed as those digits (see README).
namespace herdProtectHelper
{
    internal static class StringTable
    {
        internal static string getString(int id)
        {
            return id.ToString();
        }
    }
}
