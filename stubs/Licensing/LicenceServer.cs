// Stands in for the vendor's licence server, which checks the key a user enters to activate the
// full version. These machines have no such server: this stand-in refuses every key.
namespace PrinoVex.Licensing
{
    public static class LicenceServer
    {
        public static bool Activate(string p_strBrand, string p_strAppName, string p_strKey)
        {
            return false;
        }
    }
}
