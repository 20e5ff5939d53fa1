// STAND-IN: the window program hides its texts behind these look-ups, and their tables are not
// part of the source. By the project rules they decode nothing: SecureString.decrypt and
// Common.rDgkmprfyf hand their input back unchanged, StringTable.getString hands back the id as
// its digits, and the three resource texts of ResourceManager hand back their own names. The
// obfuscator's runtime start-up (qIeYIN0zK0I9G) has nothing to start.
namespace herdProtectScan
{
    public sealed partial class ResourceManager
    {
        internal object gFkk9v0H0w()
        {
            return "gFkk9v0H0w";
        }

        internal object qBHkx2RlEl()
        {
            return "qBHkx2RlEl";
        }

        internal object VMOkyxMGjt()
        {
            return "VMOkyxMGjt";
        }
    }

    internal static class SecureString
    {
        internal static string decrypt(string text)
        {
            return text;
        }
    }
}

namespace herdProtectScan.Utilities
{
    internal static partial class Common
    {
        internal static object rDgkmprfyf(object value)
        {
            return value;
        }
    }
}

namespace eNTBWeICFVKVYfGbsc
{
    internal static class e1ixUHfYEqqdo6H67a
    {
        internal static void qIeYIN0zK0I9G()
        {
        }
    }
}

namespace herdProtectScan
{
    internal static class StringTable
    {
        internal static string getString(int id)
        {
            return id.ToString();
        }
    }
}
