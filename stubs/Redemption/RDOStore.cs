// Stands in for Redemption (Outlook MAPI), which needs Outlook and is not on these machines.
// Own code, written from the callers in this project: the store and folder the interop event
// sinks pass on. The export stand-in fills them in another part.
namespace Redemption
{
    public partial class RDOStore
    {
    }

    public partial class RDOFolder
    {
    }
}
