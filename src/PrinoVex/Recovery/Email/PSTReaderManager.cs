namespace PrinoVex.Recovery.Email
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using log4net;
    using PSTReaderLib;
    using Redemption;

    /// <summary>
    /// Base of the two readers: holds a scan's result and maps recovered items onto Redemption
    /// items. PSTReader32Bit serves 32-bit (ANSI) files, PSTReader64Bit 64-bit (Unicode) ones.
    /// </summary>
    [Serializable]
    public abstract class PSTReaderManager
    {
        protected static readonly ILog m_objLogFile = LogManager.GetLogger(typeof(PSTReaderManager));
        public Folder RootFolder;
        public string FilePath;
        /// <summary>
        /// 1 = 32-bit (ANSI), 2 = 64-bit (Unicode).
        /// </summary>
        public int FileFormat;
        /// <summary>
        /// The charset a meta tag names: &lt;meta charset="x"&gt; or content="text/html; charset=x".
        /// </summary>
        private static readonly Regex m_objCharSetRegex = new Regex("<meta[^>]*?charset\\s*=\\s*[\"']?([^\"'\\s;/>]+)", RegexOptions.IgnoreCase);

        public delegate void ProgressHandler(int p_iPercent);

        /// <summary>
        /// Scans the file (p_iFileFormat 0: the header tells the format; 1 or 2: the format to use
        /// when it cannot) and returns the reader for its format with RootFolder filled, or null
        /// when cancelled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PSTReaderManager Scan(string p_strFilePath, int p_iFileFormat, ProgressHandler p_Progress, Func<bool> p_IsCancelled)
        {
            using (PSTFile objFile = new PSTFile(p_strFilePath, p_iFileFormat))
            {
                PSTReaderManager objReader = objFile.Format == 1 ? (PSTReaderManager)new PSTReader32Bit() : new PSTReader64Bit();
                objReader.FilePath = p_strFilePath;
                objReader.FileFormat = objFile.Format;
                objReader.RootFolder = new PSTScanner(objFile).Scan(p_iPercent => p_Progress?.Invoke(p_iPercent), p_IsCancelled);
                return objReader.RootFolder == null ? null : objReader;
            }
        }

        /// <summary>
        /// Adds p_AttachmentObj's embedded message as an embedded-item attachment to the parent
        /// (p_iParentKind 4 mail, 2 appointment, 1 contact, 13 journal; every kind is an RDOMail)
        /// and fills it through the conversion of the message's own kind. The new attachment is
        /// handed back in p_RDOAttachmentObj for the caller to release.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MapToRDOEmbeddedAttachmentObject(int p_iParentKind, ref object p_objParent, ref RDOAttachment p_RDOAttachmentObj, Attachment p_AttachmentObj)
        {
            try
            {
                OutlookItem objItem = p_AttachmentObj.EmbeddedMessage;
                // 5 is olEmbeddeditem; the embedded message is made with the item's message class.
                p_RDOAttachmentObj = ((RDOMail)p_objParent).Attachments.Add(objItem.MessageClass, 5, p_AttachmentObj.Position, p_AttachmentObj.DisplayName);
                ItemToRDOItem(objItem, p_RDOAttachmentObj.EmbeddedMsg, false);
                p_RDOAttachmentObj.Save();
            }
            catch (Exception exp)
            {
                m_objLogFile.Fatal(exp.Message);
                m_objLogFile.Fatal(exp.StackTrace);
            }
        }

        /// <summary>
        /// Maps p_objItem onto p_RDOMailObj, an RDO item of the same kind, through the conversion
        /// of its kind.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ItemToRDOItem(OutlookItem p_objItem, RDOMail p_RDOMailObj, bool p_bIsDraft)
        {
            if (p_objItem is AppointmentItem)
            {
                RDOAppointmentItem objRDOAppt = (RDOAppointmentItem)p_RDOMailObj;
                return AppointmentItemToRDOAppt((AppointmentItem)p_objItem, ref objRDOAppt);
            }
            if (p_objItem is ContactItem)
            {
                RDOContactItem objRDOCont = (RDOContactItem)p_RDOMailObj;
                return ContactItemToRDOCont((ContactItem)p_objItem, ref objRDOCont);
            }
            if (p_objItem is JournalItem)
            {
                RDOJournalItem objRDOJrnl = (RDOJournalItem)p_RDOMailObj;
                return JournalItemToRDOJrnl((JournalItem)p_objItem, ref objRDOJrnl);
            }
            if (p_objItem is DistListItem)
            {
                RDODistListItem objRDODistLst = (RDODistListItem)p_RDOMailObj;
                return DistListItemToRDODistLst((DistListItem)p_objItem, ref objRDODistLst);
            }
            return EmailItemToRDOMail((EmailItem)p_objItem, ref p_RDOMailObj, p_bIsDraft);
        }

        /// <summary>
        /// The charset the HTML's meta tag names, "" when there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getCharSet(string p_strHtml)
        {
            if (string.IsNullOrEmpty(p_strHtml))
            {
                return "";
            }
            Match objMatch = m_objCharSetRegex.Match(p_strHtml);
            return objMatch.Success ? objMatch.Groups[1].Value : "";
        }

        public abstract bool EmailItemToRDOMail(EmailItem p_EmailItemObj, ref RDOMail p_RDOMailObj, bool p_bIsDraft);
        public abstract bool AppointmentItemToRDOAppt(AppointmentItem p_AppointmentItemObj, ref RDOAppointmentItem p_RDOAppointmentItemObj);
        public abstract bool ContactItemToRDOCont(ContactItem p_ContactItemObj, ref RDOContactItem p_RDOContactItemObj);
        public abstract bool JournalItemToRDOJrnl(JournalItem p_JournalItemObj, ref RDOJournalItem p_RDOJournalItemObj);
        public abstract bool DistListItemToRDODistLst(DistListItem p_DistListItemObj, ref RDODistListItem p_RDODistListItemObj);
    }
}
