/*
 * PSTReader32Bit forwards its contact, journal and distribution-list conversions to one static
 * PSTReader64Bit and returns that reader's result. Each RDO object is passed by ref, so any
 * replacement the 64-bit reader makes reaches the caller. The mail and appointment conversions are
 * not forwarded here.
 */
namespace PrinoVex.Recovery.Email
{
    using System.Runtime.CompilerServices;

    using Redemption;

    public partial class PSTReader32Bit : PSTReaderManager
    {
        /// <summary>
        /// Contacts, journal entries and distribution lists map the same from both formats: the
        /// 64-bit reader's conversions serve here too.
        /// </summary>
        private static readonly PSTReader64Bit m_objReader64Bit = new PSTReader64Bit();

        /// <summary>
        /// NoInlining stops the JIT from inlining this forwarding call, and the same holds for the
        /// two methods below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ContactItemToRDOCont(ContactItem p_ContactItemObj, ref RDOContactItem p_RDOContactItemObj)
        {
            // One shared instance serves every PSTReader32Bit, and this code sets none of its
            // RootFolder, FilePath or FileFormat.
            return m_objReader64Bit.ContactItemToRDOCont(p_ContactItemObj, ref p_RDOContactItemObj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool JournalItemToRDOJrnl(JournalItem p_JournalItemObj, ref RDOJournalItem p_RDOJournalItemObj)
        {
            return m_objReader64Bit.JournalItemToRDOJrnl(p_JournalItemObj, ref p_RDOJournalItemObj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool DistListItemToRDODistLst(DistListItem p_DistListItemObj, ref RDODistListItem p_RDODistListItemObj)
        {
            return m_objReader64Bit.DistListItemToRDODistLst(p_DistListItemObj, ref p_RDODistListItemObj);
        }
    }
}
