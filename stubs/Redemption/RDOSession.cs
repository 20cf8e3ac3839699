// Stands in for Redemption's RDOSession (Outlook MAPI), which needs Outlook and is not on these
// machines. Own code, written from the exports' calls: PST stores kept by the stand-in in
// RDOPstStore.cs.
namespace Redemption
{
    public class RDOSession
    {
        /// <summary>
        /// Opens the store kept at Path, or makes one there: Format 3 ANSI (32-bit), 2 Unicode
        /// (64-bit), 1 the default (Unicode). Password and Encryption have no use in the stand-in.
        /// </summary>
        public RDOStore LogonPstStore(string Path, int Format = 1, string DisplayName = "", string Password = "", int Encryption = 0)
        {
            return RDOStore.Open(Path, Format, DisplayName);
        }

        /// <summary>
        /// Every store is written as its items and folders are saved: nothing is left to write.
        /// </summary>
        public void Logoff()
        {
        }
    }
}
