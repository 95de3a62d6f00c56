// STAND-IN, not the real lookup. The library hides some of its own strings behind numbered calls
// (StringLookup.GetString(123) and the like); the table they read is not part of this tree and is
// not decoded here. Each call returns a placeholder made from its number alone ("s123"): distinct
// per number, so names built from it (dependency properties, template parts) stay unique, but it
// carries none of the hidden text.
namespace Resources2
{
    /// <summary>
    /// Stand-in for the hidden string table: a placeholder per number, no hidden text.
    /// </summary>
    internal static class StringLookup
    {
        public static string GetString(int id)
        {
            return "s" + id;
        }

        public static string Get(int id)
        {
            return GetString(id);
        }

        public static string Nk3zfvvhnc(int id)
        {
            return GetString(id);
        }
    }
}
