// Stands in for Redemption (Outlook MAPI), which needs Outlook and is not on these machines.
// Own code, written from the callers in this project: the enumerations they use, with
// Outlook's values.
namespace Redemption
{
    public enum rdoMeetingStatus
    {
        olNonMeeting = 0,
        olMeeting = 1
    }

    public enum rdoBusyStatus
    {
        olFree = 0,
        olTentative = 1,
        olBusy = 2,
        olOutOfOffice = 3
    }

    public enum rdoGender
    {
        olUnspecified = 0,
        olFemale = 1,
        olMale = 2
    }

    public enum rdoMailingAddress
    {
        olNone = 0,
        olHome = 1,
        olBusiness = 2,
        olOther = 3
    }

    public enum rdoUserPropertyType
    {
        olText = 1
    }
}
