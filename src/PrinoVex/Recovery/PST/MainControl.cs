/*
 * Scans a PST file on a background thread and shows the recovered folders, the items of a folder
 * and a preview of one item. It also exports the checked folders on another background thread as
 * one PST, as size-split PSTs, or as EML or MSG files. Worker threads reach the UI only through
 * invokeUI, which runs a call on the control's thread with Control.Invoke and drops it once the
 * volatile m_bCancel flag is set by cancelExport or Dispose. showScan keeps the scan result in the
 * static FrmMain.pstReaderGenericObj, and recover reads it from there, so a scan has to be shown
 * before RecoverAs is called. Progress goes through reportProgress, which raises Status only when
 * the percent changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Redemption;
using PSTReaderLib;
using PrinoVex.UIFramework;
using PrinoVex.Gadgets;
using PrinoVex.Recovery.Email;

namespace PrinoVex.Recovery.PST
{
    /// <summary>
    /// Carries a status text and a percent to Status handlers; as raised here the percent runs from
    /// 0 to 99 during work and is 100 when a scan is shown or an export ends.
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        public string StrStatus;
        public int StatusPercent;

        public StatusEventArgs(string p_strStatus, int p_iPercent)
        {
            StrStatus = p_strStatus;
            StatusPercent = p_iPercent;
        }
    }

    /// <summary>
    /// Carries no data: raising FrmMain's CancelExport with it is the request to stop.
    /// </summary>
    public class CancelExportEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Scans a PST file and shows what was recovered: the folder tree, the items of the selected
    /// folder and a preview of the selected item; saves the checked folders (RecoverAs).
    /// </summary>
    public partial class MainControl : UserControl
    {
        /// <summary>
        /// Status is raised only by fireStatus, so handlers run on the control's thread whether the
        /// call came from a worker through invokeUI or from UI code.
        /// </summary>
        public delegate void StatusHandler(object sender, StatusEventArgs se);
        public event StatusHandler Status;

        /// <summary>
        /// Raised by refuseFile after a failed scan, with the FrmMain as sender rather than this
        /// control.
        /// </summary>
        public delegate void CloseFileEventHandler(object sender, EventArgs e);
        public event CloseFileEventHandler CloseFile;

        private static readonly log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EmailRecoveryPSTUI");

        // Bytes in a GB of SpiltBySize.PSTSize: the split limit is PSTSize * m_lBytesPerGB.
        internal static long m_lBytesPerGB = 1L << 30;

        /// <summary>
        /// The scanned file's path; showScan replaces it with the reader's FilePath, and
        /// splitStorePath builds the names of split stores from it.
        /// </summary>
        private string m_strFilePath;
        private FrmMain m_FrmMainObj;
        /// <summary>
        /// Written by the UI thread (cancelExport, Dispose, Init, RecoverAs) and read by the worker
        /// threads, hence volatile; once set, the scan's cancel callback and the export loop stop,
        /// and invokeUI stops calling into the UI.
        /// </summary>
        private volatile bool m_bCancel;
        /// <summary>
        /// The last percent sent through reportProgress; scanFile and recover reset it to -1 so
        /// their first report, even 0, gets through.
        /// </summary>
        private int m_iLastPercent;

        /// <summary>
        /// The grid's painting and mouse handling and the tree's images come from the owning
        /// FrmMain; the CancelExport subscription made here is removed in Dispose.
        /// </summary>
        public MainControl(string p_strFilePath, FrmMain p_FrmMainObj)
        {
            InitializeComponent();
            m_strFilePath = p_strFilePath;
            m_FrmMainObj = p_FrmMainObj;
            folderTree.ImageList = p_FrmMainObj.mainImages;
            contentGrid.CellPainting += p_FrmMainObj.contentGrid_CellPainting;
            contentGrid.MouseEnter += p_FrmMainObj.contentGrid_MouseEnter;
            contentGrid.MouseLeave += p_FrmMainObj.contentGrid_MouseLeave;
            p_FrmMainObj.CancelExport += cancelExport;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Setting m_bCancel first makes a running worker stop and its later invokeUI calls
            // return null instead of reaching a disposed control; unsubscribing lets the form stop
            // holding a reference to this control.
            if (disposing)
            {
                m_bCancel = true;
                m_FrmMainObj.CancelExport -= cancelExport;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Scans the file in the background, or shows p_objReader, a scan already loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(PSTReaderManager p_objReader = null)
        {
            // Clears a cancel left from earlier work so the new scan is not stopped at once.
            m_bCancel = false;
            if (p_objReader != null)
            {
                // A loaded scan is shown at once on the calling thread, without scanning the file
                // again.
                showScan(p_objReader, "Scan loaded successfully.");
                return;
            }
            // The scan runs on a background thread so that it does not keep the process alive on
            // exit.
            Thread objThread = new Thread(scanFile);
            objThread.IsBackground = true;
            objThread.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void cancelExport(object sender, CancelExportEventArgs ce)
        {
            m_bCancel = true;
        }

        // Calls p_Method on the form's thread unless the work was stopped; a failure is logged.
        [MethodImpl(MethodImplOptions.NoInlining)]
        object invokeUI(Delegate p_Method, params object[] p_objArgs)
        {
            // Any exception from Invoke, including one thrown by the called method, is logged and
            // turned into a null result, so callers have to accept null, as the ?? 0 in scanFile
            // does.
            try
            {
                if (!m_bCancel)
                {
                    return Invoke(p_Method, p_objArgs);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void raiseStatus(string p_strStatus, int p_iPercent)
        {
            invokeUI(new Action<string, int>(fireStatus), p_strStatus, p_iPercent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void fireStatus(string p_strStatus, int p_iPercent)
        {
            // Checked again on the UI thread because a cancel may arrive after raiseStatus was
            // queued.
            if (Status != null && !m_bCancel)
            {
                Status(this, new StatusEventArgs(p_strStatus, p_iPercent));
            }
        }

        // Raises Status when the percent has changed.
        [MethodImpl(MethodImplOptions.NoInlining)]
        void reportProgress(string p_strStatus, int p_iPercent)
        {
            // Example: during a scan of 10,000 steps reported as percents, Status fires at most
            // once for each distinct value, about 100 times, instead of for every callback.
            if (p_iPercent != m_iLastPercent)
            {
                m_iLastPercent = p_iPercent;
                raiseStatus(p_strStatus, p_iPercent);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void scanFile()
        {
            int iFileFormat = 0;
            string strStatus = "Scanning " + Path.GetFileName(m_strFilePath) + "...";
            m_iLastPercent = -1;
            raiseStatus(strStatus, 0);
            // Loops only to retry the scan with a format chosen by the user after
            // UnknownPSTFormatException; format 0 on the first pass leaves the choice to
            // PSTReaderManager.Scan.
            while (true)
            {
                try
                {
                    // Progress is capped at 99 so that 100 is raised only by showScan once the
                    // tree is filled; the last lambda lets Scan poll for a cancel.
                    PSTReaderManager objReader = PSTReaderManager.Scan(m_strFilePath, iFileFormat, p => reportProgress(strStatus, Math.Min(p, 99)), () => m_bCancel);
                    // A null reader shows nothing and ends the thread without a status message.
                    if (objReader != null)
                    {
                        invokeUI(new Action<PSTReaderManager, string>(showScan), objReader, "Scan completed successfully.");
                    }
                    return;
                }
                catch (UnknownPSTFormatException)
                {
                    // A null result (cancelled, or the dialog failed) becomes 0 and, like a format
                    // of 0 from the dialog, ends the scan without a message.
                    iFileFormat = (int)(invokeUI(new Func<int>(askFileFormat)) ?? 0);
                    if (iFileFormat == 0)
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                    // Any other failure is logged, then refuseFile runs on the UI thread, alerts
                    // the user and raises CloseFile.
                    invokeUI(new Action<string>(refuseFile), "The selected file is not a valid PST file.");
                    return;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        int askFileFormat()
        {
            // Runs on the UI thread through invokeUI, modal to the main form; the worker waits in
            // Invoke until the dialog closes.
            using (FileFormatSelector objSelector = new FileFormatSelector())
            {
                objSelector.ShowDialog(m_FrmMainObj);
                return objSelector.FileFormat;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void refuseFile(string p_strMessage)
        {
            // Calls fireStatus directly because refuseFile already runs on the control's thread.
            fireStatus(p_strMessage, 0);
            Util.ShowAlert(Settings.GetSettingValue("BrandName"), Settings.GetSettingValue("AppName"), p_strMessage, Choice.OK, IconType.INFORMATION);
            if (CloseFile != null)
            {
                CloseFile(m_FrmMainObj, EventArgs.Empty);
            }
        }

        // Fills the folder tree with the scan result through FrmMain's addFolder.
        [MethodImpl(MethodImplOptions.NoInlining)]
        void showScan(PSTReaderManager p_objReader, string p_strStatus)
        {
            // Stored where recover reads it, so the most recently shown scan is the one that gets
            // exported.
            FrmMain.pstReaderGenericObj = p_objReader;
            m_strFilePath = p_objReader.FilePath;
            Folder objRoot = p_objReader.RootFolder;
            // A root without a name is labelled with the file name, e.g. "Archive.pst" gives
            // "Archive".
            string strName = string.IsNullOrEmpty(objRoot.Name) ? Path.GetFileNameWithoutExtension(m_strFilePath) : objRoot.Name;
            string strImgTag = FrmMain.getFolderImageTag(objRoot);
            folderTree.Nodes.Clear();
            TreeNode objMailbox = folderTree.Nodes.Add(strName, strName, strImgTag, strImgTag);
            // The Folder in each node's Tag is what folderTree_AfterSelect lists and what
            // collectCheckedFolders exports.
            objMailbox.Tag = objRoot;
            m_FrmMainObj.addFolder(objRoot, objMailbox);
            // Opens the root and its direct children so the first two levels below it are visible.
            objMailbox.Expand();
            foreach (TreeNode objChild in objMailbox.Nodes)
            {
                objChild.Expand();
            }
            // Runs on the UI thread both when invoked by scanFile and when called by Init, so 100
            // is raised as the final step.
            raiseStatus(p_strStatus, 100);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void checkNodes(TreeNode p_Node, bool p_bChecked)
        {
            // Setting Checked in code raises AfterCheck with TreeViewAction.Unknown, which
            // folderTree_AfterCheck ignores; the recursion here is what reaches every level.
            foreach (TreeNode objChild in p_Node.Nodes)
            {
                objChild.Checked = p_bChecked;
                checkNodes(objChild, p_bChecked);
            }
        }

        /// <summary>
        /// Whether any node below p_Node is checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool checkAnySelectedNode(TreeNode p_Node)
        {
            // Looks only at descendants: a checked p_Node with no checked children gives false.
            foreach (TreeNode objChild in p_Node.Nodes)
            {
                if (objChild.Checked || checkAnySelectedNode(objChild))
                {
                    return true;
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void folderTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Only user clicks and keys are handled; the checks set by checkNodes come back as
            // Unknown and would otherwise walk each subtree again.
            if (e.Action != TreeViewAction.Unknown)
            {
                checkNodes(e.Node, e.Node.Checked);
            }
        }

        // Lists the items of the selected folder.
        [MethodImpl(MethodImplOptions.NoInlining)]
        void folderTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The grid and preview are cleared first so a node without a Folder, or with no items,
            // shows an empty list.
            contentGrid.Rows.Clear();
            showPreview(null);
            Folder objFolder = e.Node.Tag as Folder;
            if (objFolder == null || objFolder.Items == null)
            {
                return;
            }
            foreach (OutlookItem objItem in objFolder.Items)
            {
                DateTime dtDate = itemDate(objItem);
                // The cell values follow the column order in the designer: message class, sender,
                // subject, date; the "g" format gives the short date and time, and NoDate gives an
                // empty cell.
                int iRow = contentGrid.Rows.Add(objItem.MessageClass, objItem.SenderName, objItem.Subject, dtDate != OutlookItem.NoDate ? dtDate.ToString("g") : "");
                // The row's Tag holds the item so the selection handler can preview it without
                // looking it up.
                contentGrid.Rows[iRow].Tag = objItem;
            }
            // Refreshes the preview for whatever row is current after filling, since the list was
            // rebuilt from nothing.
            contentGrid_SelectionChanged(sender, e);
        }

        // The date the list and the preview show: received, else sent, else created.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static DateTime itemDate(OutlookItem p_objItem)
        {
            // CreationTime is used even when it is NoDate, so callers still compare the result
            // with NoDate.
            return p_objItem.ReceivedTime != OutlookItem.NoDate ? p_objItem.ReceivedTime : p_objItem.SentOn != OutlookItem.NoDate ? p_objItem.SentOn : p_objItem.CreationTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void contentGrid_SelectionChanged(object sender, EventArgs e)
        {
            showPreview(contentGrid.CurrentRow == null ? null : contentGrid.CurrentRow.Tag as OutlookItem);
        }

        // Shows the headers, the details of a meeting, a contact or a list, the body (plain text, else the HTML's text) and the attachments' names.
        [MethodImpl(MethodImplOptions.NoInlining)]
        void showPreview(OutlookItem p_objItem)
        {
            if (p_objItem == null)
            {
                // With no row selected every preview field is emptied.
                previewHeader.Text = previewBody.Text = previewAttachments.Text = "";
                return;
            }
            DateTime dtDate = itemDate(p_objItem);
            previewHeader.Text = "From: " + p_objItem.SenderName + (string.IsNullOrEmpty(p_objItem.SenderEmailAddress) ? "" : " <" + p_objItem.SenderEmailAddress + ">")
                + "\nTo: " + p_objItem.To + "\nCc: " + p_objItem.CC + "\nSubject: " + p_objItem.Subject
                + "\nDate: " + (dtDate != OutlookItem.NoDate ? dtDate.ToString("f") : "");
            string strBody = p_objItem.Body;
            // The HTML body is used only when the plain body is null or empty.
            if (string.IsNullOrEmpty(strBody))
            {
                strBody = p_objItem.HTMLBody;
                // The text of the HTML: its white space as in a browser, a line ended by <br> and by each block.
                strBody = Regex.Replace(Regex.Replace(strBody ?? "", @"(?is)<(style|script|head)\b.*?</\1>|<!--.*?-->|\s+", " "), @"(?i)<br\s*/?>|</(p|div|tr|li|h\d|table)>", "\n");
                // Tags are removed before entities are decoded, so an encoded "&lt;b&gt;" stays
                // visible as "<b>" instead of being stripped.
                strBody = WebUtility.HtmlDecode(Regex.Replace(strBody, "<[^>]*>", ""));
                // Example: "<p>Hi&amp;  there</p><p>Bye</p>" becomes "Hi& there\nBye": spaces
                // around line breaks are dropped, runs of three or more breaks shrink to one blank
                // line, and the ends are trimmed.
                strBody = Regex.Replace(Regex.Replace(strBody, @"[ \u00a0]*\n[ \u00a0]*", "\n"), @"\n{3,}", "\n\n").Trim();
            }
            // A multiline TextBox needs the platform line break, so "\r\n" is first made "\n" and
            // every "\n" is then widened, which keeps "\r\n" from being doubled.
            previewBody.Text = (itemDetails(p_objItem) + strBody).Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            List<string> objNames = new List<string>();
            if (p_objItem.Attachments != null)
            {
                foreach (Attachment objAttachment in p_objItem.Attachments)
                {
                    // The file name is preferred; the display name is the fallback when the file
                    // name is null or empty.
                    objNames.Add(string.IsNullOrEmpty(objAttachment.FileName) ? objAttachment.DisplayName : objAttachment.FileName);
                }
            }
            previewAttachments.Text = objNames.Count > 0 ? "Attachments: " + string.Join("; ", objNames) : "";
        }

        // The start, end and location of a meeting, the name, company, e-mail addresses and phone numbers
        // of a contact, the members of a distribution list: a line each, then an empty line.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string itemDetails(OutlookItem p_objItem)
        {
            // The three casts are checked in order and at most one kind adds lines; any other item
            // kind gets no details.
            List<string> objLines = new List<string>();
            AppointmentItem objAppt = p_objItem as AppointmentItem;
            ContactItem objContact = p_objItem as ContactItem;
            DistListItem objList = p_objItem as DistListItem;
            if (objAppt != null)
            {
                // A NoDate start or end becomes null, which addDetails skips, e.g. an appointment
                // with only a location gives "Location: Room 4".
                addDetails(objLines, "Start", objAppt.Start != OutlookItem.NoDate ? objAppt.Start.ToString("f") : null, "End", objAppt.End != OutlookItem.NoDate ? objAppt.End.ToString("f") : null, "Location", objAppt.Location);
            }
            else if (objContact != null)
            {
                addDetails(objLines, "Name", objContact.FullName, "Company", objContact.CompanyName,
                    "E-mail", objContact.Email1Address, "E-mail 2", objContact.Email2Address, "E-mail 3", objContact.Email3Address,
                    "Business phone", objContact.BusinessTelephoneNumber, "Business phone 2", objContact.Business2TelephoneNumber,
                    "Home phone", objContact.HomeTelephoneNumber, "Home phone 2", objContact.Home2TelephoneNumber,
                    "Mobile phone", objContact.MobileTelephoneNumber, "Primary phone", objContact.PrimaryTelephoneNumber,
                    "Company main phone", objContact.CompanyMainTelephoneNumber, "Assistant phone", objContact.AssistantTelephoneNumber,
                    "Other phone", objContact.OtherTelephoneNumber, "Callback", objContact.CallbackTelephoneNumber,
                    "Car phone", objContact.CarTelephoneNumber, "Radio phone", objContact.RadioTelephoneNumber,
                    "Pager", objContact.PagerNumber, "ISDN", objContact.ISDNNumber, "TTY/TDD phone", objContact.TTYTDDTelephoneNumber,
                    "Telex", objContact.TelexNumber, "Business fax", objContact.BusinessFaxNumber, "Home fax", objContact.HomeFaxNumber,
                    "Other fax", objContact.OtherFaxNumber);
            }
            else if (objList != null)
            {
                // Each member gets its own line, with the address in angle brackets only when one
                // is set.
                foreach (DistListEntry objMember in objList.Members)
                {
                    objLines.Add("Member: " + objMember.Name + (string.IsNullOrEmpty(objMember.EmailID) ? "" : " <" + objMember.EmailID + ">"));
                }
            }
            // A blank line separates the details from the body; with no details the body starts at
            // the top.
            return objLines.Count > 0 ? string.Join("\n", objLines) + "\n\n" : "";
        }

        // Adds "label: value" for each pair of labels and values whose value is not empty.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void addDetails(List<string> p_objLines, params string[] p_strPairs)
        {
            // p_strPairs holds a label, then its value; example ("Start", null, "Location", "Room
            // 4") adds only "Location: Room 4".
            for (int i = 0; i < p_strPairs.Length; i += 2)
            {
                if (!string.IsNullOrEmpty(p_strPairs[i + 1]))
                {
                    p_objLines.Add(p_strPairs[i] + ": " + p_strPairs[i + 1]);
                }
            }
        }

        // The checked folders with the path of folder names that leads to each below the mailbox.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void collectCheckedFolders(TreeNode p_Node, List<string> p_objPath, List<KeyValuePair<string[], Folder>> p_objFolders)
        {
            // The root node starts with an empty path, so a checked mailbox exports into the top
            // of the target.
            if (p_Node.Checked && p_Node.Tag is Folder)
            {
                // The path is copied with ToArray because the same list is changed as the
                // recursion goes on; example: Mailbox > Inbox > Projects gives ["Inbox",
                // "Projects"].
                p_objFolders.Add(new KeyValuePair<string[], Folder>(p_objPath.ToArray(), (Folder)p_Node.Tag));
            }
            // Children are visited even under an unchecked node, and a checked parent and a
            // checked child are listed separately, each with its own items.
            foreach (TreeNode objChild in p_Node.Nodes)
            {
                p_objPath.Add(objChild.Text);
                collectCheckedFolders(objChild, p_objPath, p_objFolders);
                p_objPath.RemoveAt(p_objPath.Count - 1);
            }
        }

        /// <summary>
        /// Saves the items of the checked folders in the background: 1 one PST file at p_strPath,
        /// 2 PST files split by SpiltBySize.PSTSize in the folder p_strPath, 3 EML and 4 MSG files
        /// in a folder tree under p_strPath.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RecoverAs(int p_iOption, string p_strPath)
        {
            // The tree is read here on the UI thread, and only the resulting list is handed to the
            // worker.
            List<KeyValuePair<string[], Folder>> objFolders = new List<KeyValuePair<string[], Folder>>();
            collectCheckedFolders(folderTree.Nodes[0], new List<string>(), objFolders);
            // Clears a cancel left from earlier work before the export thread starts.
            m_bCancel = false;
            Thread objThread = new Thread(() => recover(p_iOption, p_strPath, objFolders));
            objThread.IsBackground = true;
            objThread.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void recover(int p_iOption, string p_strPath, List<KeyValuePair<string[], Folder>> p_objFolders)
        {
            PSTReaderManager objReader = FrmMain.pstReaderGenericObj;
            // The new store's format number is chosen from the scanned file's FileFormat.
            int iFormat = objReader.FileFormat == 1 ? 3 : 2;
            // Example: a PSTSize of 2 gives 2 × 1,073,741,824 = 2,147,483,648 bytes.
            long lLimit = SpiltBySize.PSTSize * m_lBytesPerGB;
            int iTotal = 0, iDone = 0, iStoreNo = 1;
            // Options 1 and 2 write the target store; options 3 and 4 build each item in a scratch
            // PST in the temp folder, which the finally block deletes.
            string strStorePath = p_iOption == 1 ? p_strPath : p_iOption == 2 ? splitStorePath(p_strPath, iStoreNo) : Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pst");
            RDOSession objSession = null;
            RDOStore objStore = null;
            Dictionary<string, RDOFolder> objMadeFolders = new Dictionary<string, RDOFolder>();
            m_iLastPercent = -1;
            try
            {
                // File.Delete does nothing when the file is missing; deleting first makes the
                // store start empty instead of adding to a file already there.
                File.Delete(strStorePath);
                objSession = new RDOSession();
                objStore = objSession.LogonPstStore(strStorePath, iFormat, Path.GetFileNameWithoutExtension(strStorePath));
                // The total is counted before export so each item's percent can be taken against
                // all items of all checked folders.
                foreach (KeyValuePair<string[], Folder> objPair in p_objFolders)
                {
                    iTotal += objPair.Value.Items.Count;
                }
                raiseStatus("Exporting...", 0);
                foreach (KeyValuePair<string[], Folder> objPair in p_objFolders)
                {
                    string strDir = p_strPath;
                    foreach (string strName in objPair.Key)
                    {
                        strDir = Path.Combine(strDir, safeName(strName));
                    }
                    // Options 3 and 4 mirror the folder path on disk with names passed through
                    // safeName; options 1 and 2 make the folder in the store, so even an empty
                    // folder appears.
                    if (p_iOption > 2)
                    {
                        Directory.CreateDirectory(strDir);
                    }
                    else
                    {
                        getFolder(objStore, objMadeFolders, objPair.Key);
                    }
                    foreach (OutlookItem objItem in objPair.Value.Items)
                    {
                        // On cancel the method returns without a final status; the finally block
                        // still logs off and removes the scratch store.
                        if (m_bCancel)
                        {
                            return;
                        }
                        try
                        {
                            // The size is checked before each item, so a store can go past the
                            // limit by the item written last before the check.
                            if (p_iOption == 2 && new FileInfo(strStorePath).Length >= lLimit)
                            {
                                objSession.Logoff();
                                // Split stores are numbered from 1, e.g. "Archive_2.pst" for the
                                // second one from "Archive.pst".
                                strStorePath = splitStorePath(p_strPath, ++iStoreNo);
                                File.Delete(strStorePath);
                                objSession = new RDOSession();
                                objStore = objSession.LogonPstStore(strStorePath, iFormat, Path.GetFileNameWithoutExtension(strStorePath));
                                // Cached folders belong to the old store; clearing the cache makes
                                // getFolder create the path again in the new store.
                                objMadeFolders.Clear();
                            }
                            // For EML and MSG output every item is built in the scratch store's
                            // root, since only the saved file is kept.
                            RDOFolder objFolder = p_iOption > 2 ? objStore.IPMRootFolder : getFolder(objStore, objMadeFolders, objPair.Key);
                            RDOMail objMail = convertItem(objReader, objItem, objFolder);
                            if (p_iOption == 3)
                            {
                                objMail.SaveAs(uniquePath(strDir, objItem.Subject, ".eml"), rdoSaveAsType.olRFC822);
                            }
                            else if (p_iOption == 4)
                            {
                                objMail.SaveAs(uniquePath(strDir, objItem.Subject, ".msg"), rdoSaveAsType.olMSG);
                            }
                            else
                            {
                                objMail.Save();
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Fatal(ex.Message);
                            m_objLogFile.Fatal(ex.StackTrace);
                        }
                        // Example: the 3rd of 7 items gives 300 / 7 = 42; the last item would give
                        // 100 but is capped at 99, leaving 100 for the completion message.
                        reportProgress("Exporting...", Math.Min(99, ++iDone * 100 / iTotal));
                    }
                }
                objSession.Logoff();
                // Cleared so the finally block does not log off a second time.
                objSession = null;
                raiseStatus("Export completed successfully.", 100);
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
                // A failure before or between items ends the whole export, reported with 100 so
                // the progress display finishes.
                raiseStatus("Export failed: " + ex.Message, 100);
            }
            finally
            {
                if (objSession != null)
                {
                    objSession.Logoff();
                }
                if (p_iOption > 2)
                {
                    File.Delete(strStorePath);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        string splitStorePath(string p_strDir, int p_iStoreNo)
        {
            // The split stores sit in p_strDir and are named after the scanned file, not after the
            // target.
            return Path.Combine(p_strDir, Path.GetFileNameWithoutExtension(m_strFilePath) + "_" + p_iStoreNo + ".pst");
        }

        // The folder at p_strNames under the store's root, made with its parents when missing.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static RDOFolder getFolder(RDOStore p_objStore, Dictionary<string, RDOFolder> p_objMadeFolders, string[] p_strNames)
        {
            // The cache is the only check for existing folders: a path is added to the store once,
            // and two checked folders with the same name path share one folder.
            RDOFolder objFolder = p_objStore.IPMRootFolder;
            string strKey = "";
            foreach (string strName in p_strNames)
            {
                // Keys are the names joined with a leading backslash, e.g. ["Inbox", "Projects"]
                // gives "\Inbox", then "\Inbox\Projects".
                strKey += "\\" + strName;
                RDOFolder objChild;
                if (!p_objMadeFolders.TryGetValue(strKey, out objChild))
                {
                    objChild = objFolder.Folders.Add(strName);
                    p_objMadeFolders.Add(strKey, objChild);
                }
                objFolder = objChild;
            }
            return objFolder;
        }

        // A new item of the item's message class in p_objFolder, filled by the reader's conversion of its kind.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static RDOMail convertItem(PSTReaderManager p_objReader, OutlookItem p_objItem, RDOFolder p_objFolder)
        {
            // Items with no message class are created as "IPM.Note".
            RDOMail objMail = p_objFolder.Items.Add(string.IsNullOrEmpty(p_objItem.MessageClass) ? "IPM.Note" : p_objItem.MessageClass);
            // A draft (message flag unsent) keeps its unsent state.
            p_objReader.ItemToRDOItem(p_objItem, objMail, (p_objItem.Flags & 8) != 0);
            return objMail;
        }

        // A file name from the subject, invalid characters replaced.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string safeName(string p_strName)
        {
            // Blank or white-space names become "No Subject"; for example "Re: Plan?" becomes "Re_
            // Plan_". It also names the folders built for EML and MSG output.
            string strName = string.IsNullOrWhiteSpace(p_strName) ? "No Subject" : Regex.Replace(p_strName.Trim(), @"[\\/:*?""<>|\x00-\x1f]", "_");
            // The 100-character cap applies before an extension or counter is added.
            return strName.Length > 100 ? strName.Substring(0, 100) : strName;
        }

        // A path in p_strDir not yet taken: "name.ext", else "name (1).ext", "name (2).ext", ...
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string uniquePath(string p_strDir, string p_strSubject, string p_strExt)
        {
            string strName = safeName(p_strSubject);
            string strPath = Path.Combine(p_strDir, strName + p_strExt);
            // Counts up until a free name is found, so an earlier file is never overwritten; the
            // cap in safeName does not count the " (n)" suffix.
            for (int i = 1; File.Exists(strPath); i++)
            {
                strPath = Path.Combine(p_strDir, strName + " (" + i + ")" + p_strExt);
            }
            return strPath;
        }
    }
}
