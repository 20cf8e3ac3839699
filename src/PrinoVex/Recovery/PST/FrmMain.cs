/*
 * Main window of a PST recovery tool. It opens a PST file or a saved scan, hands it to a
 * MainControl hosted in panelForUsrControl, and starts that control's exports while mirroring its
 * progress on the status bar. Opening sets m_StrFilePath and builds a new MainControl. Closing
 * clears the path, raises CancelExport, disposes the control and shows the panel's first control
 * again. Each toolbar button and duplicate menu item forwards to one handler per action, and those
 * handlers refuse to start while m_bWorkInProgressFlag is set. Saved scans are written as a format
 * number followed by the PSTReaderManager, and read back through a binder that admits only a fixed
 * set of types.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Configuration;
using System.Runtime.CompilerServices;

using PrinoVex.UIFramework;
using PrinoVex.Gadgets;
using PrinoVex.Recovery.Email;

namespace PrinoVex.Recovery.PST
{
	public partial class FrmMain : System.Windows.Forms.Form
    {
        #region CancelExportEventHandler EventHandling Code
        
        /// <summary>
        /// Signature for CancelExport subscribers. closeToolStripMenuItem_Click raises the event
        /// whenever a MainControl exists, with a new plain object as sender and empty
        /// CancelExportEventArgs, so handlers must not rely on the sender's identity.
        /// </summary>
        public delegate void CancelExportEventHandler(object sender, CancelExportEventArgs ce);

        // Define the event.
        public event CancelExportEventHandler CancelExport;

        #endregion

        #region Private Variables
        /// <summary>
        /// Designer container released in Dispose; a null container is skipped there.
        /// </summary>
        private IContainer components;
        private MenuStrip mainMenu;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openPSTToolStripMenuItem;
        private ToolStripMenuItem saveScanToolStripMenuItem;
        private ToolStripMenuItem closeToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem optionToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutUsToolStripMenuItem;
        private ToolStripMenuItem helpContentsToolStripMenuItem;
        private ToolStripMenuItem activateToolStripMenuItem;
        private ToolStripMenuItem visitWebsiteToolStripMenuItem;
        private StatusStrip statusBar;
        private ToolStrip mainToolBar;
        private ToolStripButton Menu_OpenPST;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton Menu_OpenScan;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton Menu_SaveScan;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton Menu_Help;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton Menu_Exit;
        private ImageList mainImages2;
        private ToolStripMenuItem openScanToolStripMenuItem;
        private ToolStripMenuItem exportToolStripMenuItem1;
        private ToolStripStatusLabel progressPercentLabel;
        private ToolStripStatusLabel progressStatusLabel;
        /// <summary>
        /// Shared log4net logger. Every catch block in the form writes the exception message and
        /// then its stack trace at Fatal level and carries on instead of rethrowing, so failures
        /// show up only in the log unless a handler also shows an alert.
        /// </summary>
        private static readonly log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EmailRecoveryPSTUI");
        private ToolStripMenuItem contactToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButton Menu_ContactSupport;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripButton Menu_Close;
        /// <summary>
        /// Image list read by contentGrid_CellPainting through image keys such as "Contacts.ico".
        /// The keys must match the names used in the drawing code, or IndexOfKey finds nothing.
        /// Declared internal, so it is reachable across the assembly.
        /// </summary>
        internal ImageList mainImages;
        private ToolStripMenuItem checkPrerequisiteToolStripMenuItem;
        private ToolStripButton Menu_ExportAsEML;
        private ToolStripButton Menu_ExportAsMSG;
        private ToolStripMenuItem recoverAsEMLToolStripMenuItem1;
        private ToolStripMenuItem recoverAsMSGToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem MenuItem_SaveAsPST;
        private ToolStripMenuItem saveAsMSGToolStripMenuItem;
        private ToolStripMenuItem saveAsEMLToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem buyOnlineToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripButton buyOnline;
        private ToolStripProgressBar progressBar;
        private ToolStripMenuItem MenuItemSaveAs;
        private ToolStripButton Menu_ExportPST;
        private ToolStripMenuItem registerPreRequisiteToolStripMenuItem;
        private Panel imagePanel;
        private Panel panel1;
        private ToolStripMenuItem toolStripMenuItemRecentFiles;
        private ToolStripSeparator toolStripSeparator15;
        private ToolStripButton Menu_SplitPST;
        private ToolStripSeparator toolStripSeparator5;
        /// <summary>
        /// Set true by update_Status on every progress report and false at the start of
        /// closeToolStripMenuItem_Click.
        /// </summary>
        private bool mainControlFlag = false;
        private bool isopenflag = false;
        private Panel panelForUsrControl;
        /// <summary>
        /// Brand name from settings. It starts as an empty string so ToUpper calls are valid before
        /// the constructor assigns it. The upper-cased value is compared with two brand strings to
        /// choose the startup panel content, the prompts on close and the visible menu items.
        /// </summary>
        private String Company_Name = "";
        private ToolStripMenuItem splitPSTToolStripMenuItem;
        /// <summary>
        /// Path of the PST currently open. An empty string means no file is open; Open PST and Open
        /// Scan both require that before opening another. browse or a loaded scan sets it, and the
        /// close handler resets it to "".
        /// </summary>
        private String m_StrFilePath = "";
        /// <summary>
        /// Non-null only while RecentFiles_Click runs. browse takes this path instead of showing
        /// the open dialog.
        /// </summary>
        private String m_strRecentFilePath = null;

        /// <summary>
        /// One shared slot. Each MouseEnter handler saves the current status text here before
        /// showing its hint, and the matching MouseLeave puts it back, so only the most recent
        /// enter is remembered.
        /// </summary>
        private String m_strStatusBeforeMouseEnter;
        /// <summary>
        /// Export kind passed to MainControl.RecoverAs: 1 is a single PST, 2 is a split PST into a
        /// folder, 3 is EML into a folder and 4 is MSG into a folder. Reset to -1 each time a new
        /// MainControl is built.
        /// </summary>
        private int m_iSelectedOption = -1, m_iItemCount = 0;
        /// <summary>
        /// Checked by every open, save-scan and export handler before they do anything. While set,
        /// the close handler and form closing ask about cancelling the activity. Cleared on close
        /// and when the form closes.
        /// </summary>
        private bool m_bWorkInProgressFlag = false;

        /// <summary>
        /// Delegate handed to RecentFiles.Init so that choosing a recent entry calls
        /// RecentFiles_Click; the field keeps it for the form's lifetime.
        /// </summary>
        RecentFiles.MethodToCall m_method;
        /// <summary>
        /// MainControl that currently fills the panel, or null after a close. The export handlers
        /// read its folderTree, so they need it to be non-null.
        /// </summary>
        MainControl m_objMainCntrl;
        /// <summary>
        /// True only while closeFileExplicitly runs the close handler for a MainControl request.
        /// Reset to false whenever a new MainControl is created.
        /// </summary>
        private bool m_bClosefileExplicitly = false;

        /// <summary>
        /// Welcome control for the welcome-screen brand; stays null for the other brand.
        /// initUserControl hides it rather than removing it, and the close handler makes the
        /// panel's first control visible again.
        /// </summary>
        WelCome m_objWelcomeCntrl = null;
        #endregion

        #region Public Properties
        /// <summary>
        /// Reader that Menu_SaveScan_Click passes to saveScan. It is static, so there is one per
        /// process rather than one per form instance.
        /// </summary>
        internal static PSTReaderManager pstReaderGenericObj = null;


        #endregion
   
        //Constructor
        public FrmMain()
        {
            // The splash blocks this thread for about three seconds before any part of the form is
            // built.
            doSplash();
            
            // The brand must be known before showDemoMessage, which uses it as the alert caption
            // and to decide whether full builds run the prerequisite check.
            Company_Name = Settings.GetSettingValue("BrandName");
            showDemoMessage();
            // Set logger objects
            log4net.Config.XmlConfigurator.Configure();

            // Controls exist only after InitializeComponent, so the brand-specific hiding and
            // panel setup below must come after it.
            InitializeComponent();

            // For this brand the help menu entry, the help button and its separator are hidden,
            // and an idle MainControl fills the panel at once instead of a welcome screen.
            if (Company_Name.ToUpper() == "QUARENOR")
            {
                helpContentsToolStripMenuItem.Visible = false;
                Menu_Help.Visible = false;
                toolStripSeparator8.Visible = false;

                initForQuareNor();
            }


            // The other brand starts on the welcome control, whose two links open a PST or the
            // help file.
            if (Company_Name.ToUpper() == "PRINOVEX")
            {
                initWelcomeCntrl();
            }

            // Add Method to call from RecentFiles Class
            m_method = new RecentFiles.MethodToCall(this.RecentFiles_Click);

            // Initializing RecentFiles
            RecentFiles.Init(this.toolStripMenuItemRecentFiles, this.m_method);
        }

        /// <summary>
        /// Disposes the designer components, then lets the base form release its own resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Clears the panel and fills it with a MainControl built with an empty path, wired to
        /// update_Status. The close handler calls this again for the same brand, so each close
        /// leaves a fresh idle control in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void initForQuareNor()
        {
            m_objMainCntrl = new MainControl("", this);
            m_objMainCntrl.Status += new MainControl.StatusHandler(update_Status);
            m_objMainCntrl.Dock = DockStyle.Fill;
            panelForUsrControl.Controls.Clear();
            panelForUsrControl.Controls.Add(m_objMainCntrl);
        }

        /// <summary>
        /// show messageBox dialog box for demo message
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void showDemoMessage()
        {
            // Demo builds show an information alert at startup. Full builds of the welcome-screen
            // brand run the prerequisite check with checkOnce true instead; other full builds show
            // nothing.
            if (!Util.IsFullVersion())
            {
                Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "This is demo version of " + Settings.GetSettingValue("AppName") + ". It allows you to preview the emails.", Choice.OK, IconType.INFORMATION);
            }
            else
            {
                if (Company_Name.ToUpper() == "PRINOVEX")
                {
                    checkPrerequisite(true);
                }
            }
        }

        #region WelCome Control Link Event Handlers

        /// <summary>
        /// The welcome control's first link starts the same flow as File &gt; Open PST, with all of
        /// its guards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void openLink_clicked(object sender, LinkEventArgs e)
        {
            openPSTToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// The second link opens the help file through the same handler as the Help menu.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void helpLink_clicked(object sender, LinkEventArgs e)
        {
            helpContentsToolStripMenuItem_Click(sender, e);
        }

        #endregion

        //Initialize the welcome control for the brand
        [MethodImpl(MethodImplOptions.NoInlining)]
        void initWelcomeCntrl()
        {
            // Builds the welcome control, sets its link texts and wires its two link events. It is
            // added to an empty panel, so it becomes Controls[0], the index that initUserControl
            // hides and the close handler shows again.
            m_objWelcomeCntrl = new WelCome();

            m_objWelcomeCntrl.FirstLink = "Scan PST";

            m_objWelcomeCntrl.FirstLinkText = "Scan corrupt PST file using PrinoVex Corruption Recovery Engine.";

            m_objWelcomeCntrl.SecondLinkText = "Read about PrinoVex Outlook Recovery tool and its usage.";

            m_objWelcomeCntrl.SendProductLinkEvent += new WelCome.SendEventHandler(openLink_clicked);

            m_objWelcomeCntrl.SendHelpLinkEvent += new WelCome.SendEventHandler(helpLink_clicked);

            m_objWelcomeCntrl.Dock = DockStyle.Fill;

            panelForUsrControl.Controls.Add(m_objWelcomeCntrl);
        }

        //To initialize the User Control
        [MethodImpl(MethodImplOptions.NoInlining)]
        void initUserControl(PSTReaderManager p_objLoadedReader = null)
        {
            try
            {
                // The welcome control is hidden rather than removed, so the close handler can show
                // it again. Controls[0] is assumed to be the welcome control because it was added
                // first.
                if (panelForUsrControl.Controls.IndexOf(m_objWelcomeCntrl) != -1)
                {
                    panelForUsrControl.Controls[0].Visible = false;
                }
                // A new MainControl is built for every opened file. Status feeds the progress bar,
                // and CloseFile lets the control ask the form to close the file from any thread.
                m_objMainCntrl = new MainControl(m_StrFilePath, this);
                m_objMainCntrl.Status += new MainControl.StatusHandler(update_Status);

                m_objMainCntrl.CloseFile += new MainControl.CloseFileEventHandler(closeFileExplicitly);
                m_bClosefileExplicitly = false;

                m_objMainCntrl.Dock = DockStyle.Fill;
                // Added after the hidden welcome control, it becomes Controls[1], the index the
                // close handler disposes.
                panelForUsrControl.Controls.Add(m_objMainCntrl);
                // Export and close items stay disabled until update_Status sees 100 percent.
                disableAllControls();
                // For a saved scan, Init receives the deserialized reader; for a fresh scan of
                // m_StrFilePath it receives null.
                m_objMainCntrl.Init(p_objLoadedReader);
                m_iSelectedOption = -1;
            }
            catch (Exception ex)
            {
                // A failure is only logged. The panel keeps whatever was added before the
                // exception, and m_StrFilePath stays set, so Open refuses until the user closes.
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }                        
        }

        //To update the current status
        [MethodImpl(MethodImplOptions.NoInlining)]
        void update_Status(Object sender, StatusEventArgs se)
        {
            mainControlFlag = true;
            // A finished export closes the file at once, through the same handler as the Close
            // menu item. That handler sets m_objMainCntrl to null, so the sender test below
            // compares against the state after the close. When that test passes, only the message
            // text is kept and the progress bar is left alone.
            if (se.StrStatus == "Export completed successfully.")
            {
                closeToolStripMenuItem_Click(sender, new EventArgs());
                if (sender != m_objMainCntrl)
                {
                    progressStatusLabel.Text = se.StrStatus;
                    return;
                }
            }
            if (!progressBar.Visible)
            {
                progressBar.Visible = true;
            }
            if (!progressPercentLabel.Visible)
            {
                progressPercentLabel.Visible = true;
            }
            // StatusPercent goes straight into the bar. ToolStripProgressBar.Value throws when the
            // value falls outside Minimum..Maximum, which is 0..100 unless the designer changed
            // it.
            progressBar.Value = se.StatusPercent;
            // The percentage label shows the raw number: for example, 40 sets the bar to 40 and
            // the label to "40%".
            progressPercentLabel.Text = se.StatusPercent.ToString() + "%";
            // At 100 the percent text clears, the status text is set, the bar hides and the export
            // and close items are enabled. This is the only place in the form that enables them
            // after a scan.
            if (se.StatusPercent == 100)
            {
                progressPercentLabel.Text = "";
                progressStatusLabel.Text = se.StrStatus;
                progressBar.Visible = false;
                enableAllControls();
            }
            // At 0 the bar also hides and the percent clears, but the items stay disabled.
            if (se.StatusPercent == 0)
            {
                progressPercentLabel.Text = "";
                progressStatusLabel.Text = se.StrStatus;
                progressBar.Visible = false;
            }
            // Any non-negative percent also writes the status text, so a negative value leaves the
            // previous status message in place.
            if (se.StatusPercent >= 0)
            {
                progressStatusLabel.Text = se.StrStatus;
            }
        }

        //Close the current file
        [MethodImpl(MethodImplOptions.NoInlining)]
        void closeFileExplicitly(Object sender, EventArgs e)
        {
            // MainControl may raise CloseFile off the UI thread. Invoke runs this same method on
            // the UI thread and waits for it, so the control code below runs only on the UI
            // thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new MainControl.CloseFileEventHandler(closeFileExplicitly), new object[] { sender, e });
                return;
            }
            // The flag is true only while this request passes through the close handler.
            m_bClosefileExplicitly = true;
            //Close the current file
            closeToolStripMenuItem_Click(sender, e);
            m_bClosefileExplicitly = false;
        }

        //Set the Header title of the form 
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetHeaderTitle()
        {
            // The title is AppName, Version, the edition and the bare file name, for example
            // "<AppName> <Version> - Full Version  (mail.pst)". The close handler later cuts the
            // title at the first "(" to drop the file part.
            if (Util.IsFullVersion())
                this.Text = Settings.GetSettingValue("AppName") + " " + Settings.GetSettingValue("Version") + " - Full Version  (" + Path.GetFileName(m_StrFilePath) + ")";
            else
                this.Text = Settings.GetSettingValue("AppName") + " " + Settings.GetSettingValue("Version") + " - Demo Version (" + Path.GetFileName(m_StrFilePath) + ")";
        }

        //Check whether the folder is valid for the folder tree view
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool checkAnyValidFolder(Folder p_ParentFolderObj)
        {
            int iCounter = 0;
            bool bFlag = true;
            // Match is unanchored, and the digits are optional. Any name that contains "Recovered
            // folder " or "Orphan folder " counts: for example, "Old Recovered folder 3" matches,
            // and so does "Orphan folder " with no number.
            System.Text.RegularExpressions.Regex recoveredFolderRegexObj = new System.Text.RegularExpressions.Regex(@"(Recovered folder )[0-9]*");
            System.Text.RegularExpressions.Regex orphanFolderRegexObj = new System.Text.RegularExpressions.Regex(@"(Orphan folder )[0-9]*");

            try
            {
                // A named folder that matches neither pattern keeps bFlag true and is always
                // shown. Only recovered and orphan folders must prove they hold something.
                if (p_ParentFolderObj != null && !string.IsNullOrEmpty(p_ParentFolderObj.Name))
                {
                    if (recoveredFolderRegexObj.Match(p_ParentFolderObj.Name).Success
                        || orphanFolderRegexObj.Match(p_ParentFolderObj.Name).Success)
                    {
                        // A recovered or orphan folder is valid if it has recoverable emails
                        // itself, or if any subfolder is valid when checked the same way. The loop
                        // stops at the first valid subfolder, and indexes that GetFolder cannot
                        // fill are skipped. For example, 0 emails with subfolders [an empty orphan
                        // folder, a recovered folder with 5 emails] gives false and then true, so
                        // the result is true.
                        bFlag = false;
                        iCounter = 0;
                        if (p_ParentFolderObj.TotalRecoverableEmails > 0)
                        {
                            bFlag = true;
                        }

                        while (iCounter < p_ParentFolderObj.TotalRecoverableSubfolders && !bFlag)
                        {
                            Folder iterFolder = null;
                            if (p_ParentFolderObj.GetFolder(iCounter, out iterFolder))
                            {
                                bFlag = checkAnyValidFolder(iterFolder);
                            }

                            iCounter++;
                        }


                    }
                }
                // A null folder, or one with an empty or null name, is never valid, even if the
                // branch above set the flag.
                if (p_ParentFolderObj == null || string.IsNullOrEmpty(p_ParentFolderObj.Name))
                {
                    bFlag = false;
                }

                return bFlag;
            }
            catch (Exception ex)
            {
                // On an exception the flag is returned as last set. That value is true for an
                // ordinary folder and may be either value for one that was mid-check.
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
                return bFlag;
            }
        }

        //Fill function for folder tree view
        //(Function is called recusively to display sub folder as well)
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool addFolder(Folder p_ParentFolderObj, TreeNode parentNode)
        {
            Folder childFolderObj = null;
            int iCounter;
            String imgTag;
            TreeNode tChildFolder;

            try
            {
                // The loop ends at the first index GetFolder cannot fill, or once the index
                // reaches TotalRecoverableSubfolders. checkAnyValidFolder skips a failed index and
                // moves on, whereas this loop stops, so later subfolders are not added.
                for (iCounter = 0; p_ParentFolderObj != null && p_ParentFolderObj.GetFolder(iCounter, out childFolderObj)
                                                                    && iCounter < p_ParentFolderObj.TotalRecoverableSubfolders; iCounter++)
                {
                    childFolderObj.TotalRecoverableEmails.ToString();
                    if (childFolderObj != null)
                    {
                        imgTag = getFolderImageTag(childFolderObj);
                        // A folder that fails checkAnyValidFolder is skipped together with its
                        // whole subtree, because the recursion below never runs for it.
                        if (!checkAnyValidFolder(childFolderObj))
                        {
                            continue;
                        }

                        // Stored names escape "/", "\" and "%" as %2F, %5C and %25, and the
                        // escapes are undone for the node key, its text and its tooltip. %25 is
                        // replaced last, so "A%2FB" shows as "A/B" while "%252F" shows as "%2F"
                        // and not "/".
                        tChildFolder = parentNode.Nodes.Add(childFolderObj.Name.Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%"), childFolderObj.Name.Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%"), imgTag, imgTag);
                        tChildFolder.Nodes.Clear();
                        // The node's Tag holds the Folder object, so code that handles a selected
                        // node can reach the folder directly.
                        tChildFolder.Tag = childFolderObj;
                        tChildFolder.ToolTipText = childFolderObj.Name.Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%");

                        // The recursion fills the subtree. Its return value is ignored, so an
                        // exception deep down is logged in that call and only that branch comes
                        // out incomplete.
                        addFolder(childFolderObj, tChildFolder);
                    }
                }
                // Returns true even when no subfolder was added. It returns false only when an
                // exception escaped the loop at this level.
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
                return false;
            }
        }

        //To get the image related to folder type
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static String getFolderImageTag(Folder p_folderObj)
        {
            String folderName = p_folderObj.Name;
            String folderType = "";
            String imgTag = "";
            // Exact, case-sensitive English display names pick their icon first. Any other name
            // falls back to the folder's container class. For example, a folder "Clients" of class
            // "IPF.Contact" gets Contacts.ico, and a folder of an unlisted class gets Folders.ico.
            switch (folderName)
            {
                case "Inbox":
                    imgTag = "Inbox.ico";
                    break;
                case "Outbox":
                    imgTag = "Outbox.ico";
                    break;
                case "Sent Items":
                    imgTag = "SentItems.ico";
                    break;
                case "Drafts":
                    imgTag = "drafts.gif";
                    break;
                case "Junk E-mail":
                    imgTag = "JunkEmail.ico";
                    break;
                case "Deleted Items":
                    imgTag = "DeletedItems.ico";
                    break;
                case "Contacts":
                    imgTag = "Contacts.ico";
                    break;
                case "Journal":
                    imgTag = "Journals.ico";
                    break;
                case "Notes":
                    imgTag = "Notes.ico";
                    break;
                case "Tasks":
                    imgTag = "Tasks.ico";
                    break;
                case "Calendar":
                    imgTag = "Calendar.ico";
                    break;
                case "Search Root":
                    imgTag = "SearchFolders.ico";
                    break;
                default:
                    folderType = p_folderObj.DefaultFolderType;
                    switch (folderType)
                    {
                        case "IPF.Note":
                            imgTag = "Folders.ico";
                            break;
                        case "IPF.Contact":
                            imgTag = "Contacts.ico";
                            break;
                        case "IPF.Journal":
                            imgTag = "Journals.ico";
                            break;
                        case "IPF.StickyNote":
                            imgTag = "Notes.ico";
                            break;
                        case "IPF.Task":
                            imgTag = "Tasks.ico";
                            break;
                        case "IPF.Appointment":
                            imgTag = "Calendar.ico";
                            break;
                        default:
                            imgTag = "Folders.ico";
                            break;
                    }
                    break;
            }
            return imgTag;
        }

        //Browse the scan file
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void openPSTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Refused while work is in progress or while a file is already open; the user must
            // close the current file first.
            if (m_bWorkInProgressFlag)
            {
                Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Another work in progress, Please wait till it finish.", Choice.OK, IconType.INFORMATION);
                return;
            }
            if (!string.IsNullOrEmpty(m_StrFilePath))
            {
                Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Please close the currently scanned file first.", Choice.OK, IconType.INFORMATION);
                return;
            }
            // browse returns false when no path is chosen, leaving the form state untouched.
            if (browse())
            {
                // For this brand the panel still holds the idle MainControl from initForQuareNor.
                // It is cleared so the new control is the only one, and with no welcome control
                // initUserControl hides nothing.
                if (Company_Name.ToUpper() == "QUARENOR")
                {
                    panelForUsrControl.Controls.Clear();
                }

                initUserControl();
            }
        }

        //Pick the PST file to scan (the file chosen under Recent files, else from a dialog)
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool browse()
        {
            // A path preset by RecentFiles_Click skips the dialog. The path is not checked for
            // existence here.
            string strFilePath = m_strRecentFilePath;
            if (string.IsNullOrEmpty(strFilePath))
            {
                OpenFileDialog openPSTDialogObj = new OpenFileDialog();
                openPSTDialogObj.Filter = "MS Outlook file(*.pst)|*.pst";
                openPSTDialogObj.Title = "Open PST File";
                if (openPSTDialogObj.ShowDialog() == DialogResult.OK)
                {
                    strFilePath = openPSTDialogObj.FileName;
                }
                openPSTDialogObj.Dispose();
            }
            if (string.IsNullOrEmpty(strFilePath))
            {
                return false;
            }
            // Only on success is the path stored, shown in the title and added to the recent list.
            // The caller builds the MainControl afterwards.
            m_StrFilePath = strFilePath;
            SetHeaderTitle();
            RecentFiles.Add(m_StrFilePath);
            return true;
        }

        //Scan a file chosen under Recent files, as Open PST does
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RecentFiles_Click(string p_strFilePath)
        {
            // The path travels through a field because the open handler takes no path argument. It
            // is cleared afterwards so a later Open PST shows the dialog again; if opening was
            // refused, the chosen path is simply dropped.
            m_strRecentFilePath = p_strFilePath;
            openPSTToolStripMenuItem_Click(this, EventArgs.Empty);
            m_strRecentFilePath = null;
        }

        //Menu option for open scan
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void openScanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The same two guards as Open PST apply here, checked before any dialog is shown.
            if (m_bWorkInProgressFlag)
            {
                Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Another work in progress, Please wait till it finish.", Choice.OK, IconType.INFORMATION);
                return;
            }
            if (!string.IsNullOrEmpty(m_StrFilePath))
            {
                Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Please close the currently scanned file first.", Choice.OK, IconType.INFORMATION);
                return;
            }
            OpenFileDialog openScanDialogObj = new OpenFileDialog();
            openScanDialogObj.Filter = "Saved scan(*.ssf)|*.ssf";
            openScanDialogObj.Title = "Open Scan";
            if (openScanDialogObj.ShowDialog() == DialogResult.OK)
            {
                // loadScan returns null for any read, type or cast failure, which this handler
                // reports as an invalid saved scan.
                PSTReaderManager pstReaderObj = loadScan(openScanDialogObj.FileName);
                if (pstReaderObj == null)
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "The selected file is not a valid saved scan.", Choice.OK, IconType.INFORMATION);
                }
                else
                {
                    // The file path comes from the reader stored in the scan, not from the .ssf
                    // name, so the title shows the PST the scan was made from.
                    m_StrFilePath = pstReaderObj.FilePath;
                    SetHeaderTitle();
                    if (Company_Name.ToUpper() == "QUARENOR")
                    {
                        panelForUsrControl.Controls.Clear();
                    }
                    // The reader is passed to initUserControl so MainControl.Init can use the
                    // saved results instead of scanning the PST again.
                    initUserControl(pstReaderObj);
                }
            }
            openScanDialogObj.Dispose();
        }

        //To Load the Scan file
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PSTReaderManager loadScan(string fileName)
        {
            if (m_bWorkInProgressFlag)
            {
                Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Another work in progress, Please wait till it finish.", Choice.OK, IconType.INFORMATION);
                return null;
            }
            Stream stream = null;
            PSTReaderManager pstReaderObj = null;
            try
            {
                // A saved scan holds two serialized objects in this order: an int format number,
                // then the PSTReaderManager, the same order saveScan writes. The number is read
                // only to get past it.
                System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The binder is consulted for type names in the stream. It throws for any type
                // outside the allowed set, which lands in the catch below and yields null.
                formatter.Binder = new ScanBinder();
                // FileShare.None makes the open fail if another process already has the file open,
                // and that failure also yields null.
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                int iFileFormat = (int)formatter.Deserialize(stream);
                // A root object of any other type makes the cast throw; the exception is caught
                // and null is returned.
                pstReaderObj = (PSTReaderManager)formatter.Deserialize(stream);
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
            finally
            {
                // The stream is closed on every path, including when Deserialize throws.
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return pstReaderObj;
        }

        //A saved scan may hold only the scan's own classes, their lists and plain values: any other type in the file is refused before it is made
        private sealed class ScanBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Resolves each type named in the stream from its assembly and type name. A name that
            /// cannot be resolved, or a type that isScanType rejects, raises SerializationException
            /// and ends the whole load.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType(string) returns null for a name it cannot find, which is treated
                // the same as a rejected type.
                Type objType = Type.GetType(typeName + ", " + assemblyName);
                if (objType == null || !isScanType(objType))
                {
                    throw new System.Runtime.Serialization.SerializationException("Not a type of a saved scan: " + typeName);
                }
                return objType;
            }

            /// <summary>
            /// A type is accepted if it is primitive (int, bool, double and the like) or lives in
            /// PSTReaderManager's assembly. A generic type is accepted only if it is List&lt;T&gt;
            /// and T is accepted in turn, checked recursively. For example,
            /// List&lt;List&lt;int&gt;&gt; passes, while Dictionary&lt;string,int&gt; fails on its
            /// generic definition.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static bool isScanType(Type p_objType)
            {
                if (p_objType.IsGenericType)
                {
                    return p_objType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) && isScanType(p_objType.GetGenericArguments()[0]);
                }
                return p_objType.IsPrimitive || p_objType.Assembly == typeof(PSTReaderManager).Assembly;
            }
        }


        //Save current scan to disk
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void saveScan(PSTReaderManager p_pstReaderObj, string fileName)
        {
            if (m_bWorkInProgressFlag)
            {
                Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Another work in progress, Please wait till it finish.", Choice.OK, IconType.INFORMATION);
                return;
            }
            // Writes the format number, then the reader, in the order loadScan reads them.
            // FileMode.Create replaces any existing file at that path.
            Stream stream = null;
            try
            {
                System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
                formatter.Serialize(stream, p_pstReaderObj.FileFormat);
                formatter.Serialize(stream, p_pstReaderObj);
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
                // Any failure, including a null reader throwing on FileFormat, is logged and
                // reported to the user; the exception does not propagate.
                Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "The scan could not be saved.", Choice.OK, IconType.INFORMATION);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        //To save as pst file
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {                      

            // Full builds only; demo builds get the upgrade alert instead.
            if (Util.IsFullVersion())
            {
                if (m_bWorkInProgressFlag)
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Another work in progress, Please wait till it finish.", Choice.OK, IconType.INFORMATION);
                    return;
                }
                if (m_StrFilePath == null && m_iSelectedOption == -1)
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Please load/scan the PST file before using the selected export option.", Choice.OK, IconType.INFORMATION);
                    return;
                }



                // The first root node of the MainControl folder tree stands for the mailbox.
                // Export goes on only if that node, or any node below it according to
                // checkAnySelectedNode, is checked. This needs m_objMainCntrl to exist with at
                // least one root node.
                TreeNode mailBoxNode = m_objMainCntrl.folderTree.Nodes[0];
                if (!mailBoxNode.Checked && !MainControl.checkAnySelectedNode(mailBoxNode))
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Please select a folder to export.", Choice.OK, IconType.INFORMATION);
                    return;
                }

                SaveFileDialog savepstDialogObj = new SaveFileDialog();
                savepstDialogObj.DefaultExt = "pst";
                savepstDialogObj.Filter = "MS Outlook file(*.pst)|*.pst";
                savepstDialogObj.AddExtension = true;
                savepstDialogObj.RestoreDirectory = true;
                savepstDialogObj.Title = "Export File";
                if (savepstDialogObj.ShowDialog() == DialogResult.OK)
                {            
                    // Option 1 makes RecoverAs write one PST at the chosen file. The items stay
                    // disabled until update_Status reports 100.
                    m_iSelectedOption = 1;
                    disableAllControls();
                    m_objMainCntrl.RecoverAs(m_iSelectedOption, savepstDialogObj.FileName);
                }
                else
                {
                    // A cancelled dialog re-enables the items, so the menus are usable again.
                    enableAllControls();
                }

                savepstDialogObj.Dispose();
			    savepstDialogObj = null;
            }
            else
            {
                Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "You are currently using the demo version of the product. Please upgrade to full version by clicking the Buy button from menu.", Choice.OK, IconType.INFORMATION);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Menu_SplitPST_Click(object sender, EventArgs e)
        {
            if (Util.IsFullVersion())
            {
                if (m_bWorkInProgressFlag)
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Another work in progress, Please wait till it finish.", Choice.OK, IconType.INFORMATION);
                    return;
                }
                if (m_StrFilePath == null && m_iSelectedOption == -1)
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Please load/scan the PST file before using the selected export option.", Choice.OK, IconType.INFORMATION);
                    return;
                }

                TreeNode mailBoxNode = m_objMainCntrl.folderTree.Nodes[0];
                if (!mailBoxNode.Checked && !MainControl.checkAnySelectedNode(mailBoxNode))
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Please select a folder to export.", Choice.OK, IconType.INFORMATION);
                    return;
                }

                // The dialog reports its result through the static PSTSize and the instance field
                // m_bIsCancled. A negative size together with a cancel returns silently, and a
                // positive size asks for a target folder. Anything else, such as PSTSize 0 or a
                // negative size without a cancel, gets the invalid-size alert.
                SpiltBySize splitBySizeDialogObj = new SpiltBySize();
                splitBySizeDialogObj.ShowDialog(this);

                if ((SpiltBySize.PSTSize < 0) && splitBySizeDialogObj.m_bIsCancled)
                {
                    return;
                }
                else if (SpiltBySize.PSTSize > 0)
                {
                    FolderBrowserDialog selectFolderDialogObj = new FolderBrowserDialog();
                    selectFolderDialogObj.RootFolder = Environment.SpecialFolder.MyComputer;
                    selectFolderDialogObj.ShowNewFolderButton = true;
                    if (selectFolderDialogObj.ShowDialog() == DialogResult.OK)
                    {

                        // Option 2 gives RecoverAs a folder rather than a file. The size entered
                        // in the split dialog is not passed here, only the option and the path.
                        m_iSelectedOption = 2;
                        disableAllControls();
                        m_objMainCntrl.RecoverAs(m_iSelectedOption, selectFolderDialogObj.SelectedPath);
                    }
                    else
                    {
                        enableAllControls();
                    }

                    selectFolderDialogObj.Dispose();
                    selectFolderDialogObj = null;
                }
                else 
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Please enter valid PST size.", Choice.OK, IconType.INFORMATION);
                    return;
                }
            }
            else
            {
                Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "You are currently using the demo version of the product. Please upgrade to full version by clicking the Buy button from menu.", Choice.OK, IconType.INFORMATION);
            }
        }
        
        //To save as EML file
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void recoverAsEMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Util.IsFullVersion())
            {
                if (m_bWorkInProgressFlag)
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Another work in progress, Please wait till it finish.", Choice.OK, IconType.INFORMATION);
                    return;
                }
                if (m_StrFilePath == null && m_iSelectedOption == -1)
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Please load/scan the PST file before using the selected export option.", Choice.OK, IconType.INFORMATION);
                    return;
                }


                // The same mailbox-root selection test as the PST export; at least one folder must
                // be checked.
                TreeNode mailBoxNode = m_objMainCntrl.folderTree.Nodes[0];
                if (!mailBoxNode.Checked && !MainControl.checkAnySelectedNode(mailBoxNode))
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Please select a folder to export.", Choice.OK, IconType.INFORMATION);
                    return;
                }

                FolderBrowserDialog saveEMLDialogObj = new FolderBrowserDialog();
                saveEMLDialogObj.RootFolder = Environment.SpecialFolder.MyComputer;
                saveEMLDialogObj.ShowNewFolderButton = true;
                if (saveEMLDialogObj.ShowDialog() == DialogResult.OK)
                {
                
                    // Option 3 writes EML output into the chosen folder.
                    m_iSelectedOption = 3;
                    disableAllControls();
                    m_objMainCntrl.RecoverAs(m_iSelectedOption, saveEMLDialogObj.SelectedPath);
                }
                else
                {
                    enableAllControls();
                }
                saveEMLDialogObj.Dispose();
			    saveEMLDialogObj = null;
            }
            else
            {
                Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "You are currently using the demo version of the product. Please upgrade to full version by clicking the Buy button from menu.", Choice.OK, IconType.INFORMATION);
            }
        }

        //To save as MSG file
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void recoverAsMSGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Util.IsFullVersion())
            {
                if (m_bWorkInProgressFlag)
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Another work in progress, Please wait till it finish.", Choice.OK, IconType.INFORMATION);
                    return;
                }
                if (m_StrFilePath == null && m_iSelectedOption == -1)
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Please load/scan the PST file before using the selected export option.", Choice.OK, IconType.INFORMATION);
                    return;
                }


                // The same mailbox-root selection test as the other exports.
                TreeNode mailBoxNode = m_objMainCntrl.folderTree.Nodes[0];
                if (!mailBoxNode.Checked && !MainControl.checkAnySelectedNode(mailBoxNode))
                {
                    Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Please select a folder to export.", Choice.OK, IconType.INFORMATION);
                    return;
                }

                FolderBrowserDialog saveMSGDialogObj = new FolderBrowserDialog();
                saveMSGDialogObj.RootFolder = Environment.SpecialFolder.MyComputer;
                saveMSGDialogObj.ShowNewFolderButton = true;
                if (saveMSGDialogObj.ShowDialog() == DialogResult.OK)
                {
                    // Option 4 writes MSG output into the chosen folder.
                    m_iSelectedOption = 4;
                    disableAllControls();
                    m_objMainCntrl.RecoverAs(m_iSelectedOption, saveMSGDialogObj.SelectedPath);
                }
                else
                {
                    enableAllControls();
                }
                saveMSGDialogObj.Dispose();
			    saveMSGDialogObj = null;
            }
            else
            {
                Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "You are currently using the demo version of the product. Please upgrade to full version by clicking the Buy button from menu.", Choice.OK, IconType.INFORMATION);
            }
        }
        
        //Close the current scan file
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {

            mainControlFlag = false;
            // While work is in progress, the user must first agree to cancel it; answering No
            // leaves everything as it is.
            if (m_bWorkInProgressFlag)
            {
                if (Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Are you sure you would like to cancel the current activity and close the application? Click Yes to close the product else No to continue.", Choice.YESNO, IconType.QUESTION) == DialogResult.No)
                {
                    return;
                }
            }
            // A second prompt asks before closing an open file. The welcome-screen brand asks only
            // while the welcome control is hidden, meaning a file is shown; the other brand always
            // asks. There is no prompt when the sender is this form or its ToString() is "Open",
            // so FrmMain_FormClosing, which passes the form, closes without asking again.
            if (Company_Name.ToUpper() == "PRINOVEX" && panelForUsrControl.Controls[0].Visible == false)
            {
                if (sender.ToString().CompareTo("Open") != 0 && sender != this)
                {
                    if (Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Are you sure you would like to close currently scanned file? Click Yes to close or No to continue.", Choice.YESNO, IconType.QUESTION) == DialogResult.No)
                    {
                        return;
                    }
                }
            }
            else if (Company_Name.ToUpper() == "QUARENOR")
            {
                if (sender.ToString().CompareTo("Open") != 0 && sender != this)
                {
                    if (Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Are you sure you would like to close currently scanned file? Click Yes to close or No to continue.", Choice.YESNO, IconType.QUESTION) == DialogResult.No)
                    {
                        return;
                    }
                }
            }
            // An empty path is what lets Open PST and Open Scan run again.
            m_StrFilePath = "";
            progressBar.Value = 0;
            progressPercentLabel.Text = "0 %";
            // ToolStripItem.ToString returns the item's Text, so "Ready" appears only when the
            // sender is an item captioned "Close". Other senders leave the last status text in
            // place.
            if (sender.ToString().CompareTo("Close") == 0)
            {
                progressStatusLabel.Text = "Ready";
            }
            progressBar.Visible = false;
            progressPercentLabel.Visible = false;

            // The in-progress flag is dropped only after any confirmation, so a refused close
            // leaves the work flag as it was.
            m_bWorkInProgressFlag = false;
            if (m_objMainCntrl != null)
            {
                // CancelExport subscribers are told to stop any running export, but only while a
                // MainControl exists.
                CancelExport(new object(), new CancelExportEventArgs());
            }
            if (sender.ToString() != "Open")
            {
                // The file part is cut from the title, but only while the Close item is still
                // enabled, which is before disableAllControls below. For example, "<AppName>
                // <Version> - Full Version  (mail.pst)" becomes "<AppName> <Version> - Full
                // Version  " with its trailing spaces.
                int ind = this.Text.IndexOf("(");
                if (ind != -1 && closeToolStripMenuItem.Enabled)
                {
                    this.Text = this.Text.Substring(0, ind);
                }
            }
            // Export and close items are disabled for the no-file state.
            disableAllControls();
            if (m_objMainCntrl != null)
            {

                // With the welcome control at index 0, the MainControl sits at index 1 and is
                // disposed, which also removes it from the panel. Whatever is then at index 0 is
                // made visible again.
                if (panelForUsrControl.Controls.Count >= 2)
                {
                    panelForUsrControl.Controls[1].Dispose();
                }
                if (panelForUsrControl.Controls.Count >= 1)
                {
                    panelForUsrControl.Controls[0].Visible = true;                    
                }
                // Dropping the reference makes later closes skip the CancelExport raise and the
                // panel cleanup.
                m_objMainCntrl = null;
            }

            // For this brand a fresh idle MainControl replaces the old one unless the sender reads
            // "Open". The lookup needs a control named "MainControl" in the panel before
            // initForQuareNor clears it.
            if (Company_Name.ToUpper() == "QUARENOR" && sender.ToString().CompareTo("Open") != 0)
            {
                panelForUsrControl.Controls["MainControl"].Visible = true;
                initForQuareNor();
            }


        }

        //To exit the product
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, so FrmMain_FormClosing asks for confirmation and can still
            // cancel.
            Close();
        }

        //To display status messages
        [MethodImpl(MethodImplOptions.NoInlining)]
        void buyOnlineToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            // The menu item and the toolbar button share one hint, so both save and restore
            // through the same slot.
            buyOnline_MouseEnter(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void buyOnlineToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            buyOnline_MouseLeave(sender, e);
        }        

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MenuItemSaveAs_MouseEnter(object sender, EventArgs e)
        {
            // Every hint pair below works the same way: MouseEnter saves the current status text
            // and shows a hint, and MouseLeave restores the saved text. If update_Status writes a
            // new message while the pointer hovers, leaving puts back the older text.
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to save currently scanned file.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MenuItemSaveAs_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void fileToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click file menu.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void fileToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void openPSTToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to open pst file.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void openPSTToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void openScanToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to open saved scan(*.ssf) from file.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void openScanToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void saveScanToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to save current scan to file(*.ssf).";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void saveScanToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void exportToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to recover corrupt file and save on desired destination.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void exportToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void recoverAsEMLToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to recover corrupt file and save on desired destination in EML format.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void recoverAsEMLToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void recoverAsMSGToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to recover corrupt file and save on desired destination in MSG format.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void recoverAsMSGToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void closeToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to close currently scanned file.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void closeToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void exitToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to exit program.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void exitToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void buyOnline_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to buy full version online.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void buyOnline_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void aboutUsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The brand decides which website About shows. AppName and Version are read from
            // ConfigurationManager.AppSettings here, while most of the form reads them through
            // Settings.GetSettingValue.
            if (Company_Name.ToUpper() == "QUARENOR")
            {
                Util.ShowAboutUs(Company_Name, ConfigurationManager.AppSettings["AppName"], ConfigurationManager.AppSettings["Version"], "http://www.brand-two.example/");
            }
            else
            {
                Util.ShowAboutUs(Company_Name, ConfigurationManager.AppSettings["AppName"], ConfigurationManager.AppSettings["Version"], "www.brand-one.example");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void helpContentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, "Help.chm");
        }        

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void activateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // After activation the title and the activate item show the current edition. This
            // title format puts Version after the edition and carries no file name, unlike
            // SetHeaderTitle.
            Util.ActivateProduct(Company_Name, Settings.GetSettingValue("AppName"));
            if (Util.IsFullVersion())
            {
                this.Text = System.Configuration.ConfigurationManager.AppSettings["AppName"] + " - Full Version" + System.Configuration.ConfigurationManager.AppSettings["Version"];
                activateToolStripMenuItem.Enabled = false;
            }
            else
            {
                this.Text = System.Configuration.ConfigurationManager.AppSettings["AppName"] + " - Demo Version" + System.Configuration.ConfigurationManager.AppSettings["Version"];
                activateToolStripMenuItem.Enabled = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void visitWebsiteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Website, support and buy addresses come from settings and are opened by starting
            // IExplore.exe with the address as its argument.
            System.Diagnostics.Process.Start("IExplore.exe", Settings.GetSettingValue("VisitWebsite"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void contactSupportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("IExplore.exe", Settings.GetSettingValue("OnlineSupport"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buyOnlineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("IExplore.exe", Settings.GetSettingValue("BuyOnline"));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buyOnline_Click(object sender, EventArgs e)
        {
            buyOnlineToolStripMenuItem_Click(sender, e);
        }


     
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkPrerequisiteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu check passes checkOnce false, unlike the startup check in showDemoMessage,
            // which passes true.
            checkPrerequisite(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void helpToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click help menu.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void helpToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void aboutUsToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to see about us.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void aboutUsToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void helpContentsToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to see help file.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void helpContentsToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void activateToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to activate product to full version.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void activateToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void visitWebsiteToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to visit PST recovery homepage.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void visitWebsiteToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void contactToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            // BrandName is read from settings again rather than taken from Company_Name.
            progressStatusLabel.Text = "Click to contact " + Settings.GetSettingValue("BrandName") + " online support";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void contactToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void checkPrerequisiteToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to check prerequisite.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void checkPrerequisiteToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void registerPreRequisiteToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to register prerequisite.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void registerPreRequisiteToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        //Events from toolstrip menu items

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_OpenPST_Click(object sender, EventArgs e)
        {
            // Toolbar buttons forward to the menu handlers, so both paths share the same guards
            // and dialogs.
            openPSTToolStripMenuItem_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_OpenScan_Click(object sender, EventArgs e)
        {
            openScanToolStripMenuItem_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_SaveScan_Click(object sender, EventArgs e)
        {
            // No open-file check runs before the dialog. saveScan refuses only during work in
            // progress, and it always serializes the static pstReaderGenericObj rather than
            // anything taken from the current MainControl.
            SaveFileDialog saveScanDialogObj = new SaveFileDialog();
            saveScanDialogObj.DefaultExt = "ssf";
            saveScanDialogObj.Filter = "Saved scan(*.ssf)|*.ssf";
            saveScanDialogObj.AddExtension = true;
            saveScanDialogObj.Title = "Save Scan";
            if (saveScanDialogObj.ShowDialog() == DialogResult.OK)
            {
                saveScan(pstReaderGenericObj, saveScanDialogObj.FileName);
            }
            saveScanDialogObj.Dispose();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_ExportPST_Click(object sender, EventArgs e)
        {
            // The toolbar Export button and the Save As PST item both run the single-PST export.
            exportToolStripMenuItem_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void splitPSTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Menu_SplitPST_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MenuItem_SaveAsPST_Click(object sender, EventArgs e)
        {
            exportToolStripMenuItem_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_ExportAsEML_Click(object sender, EventArgs e)
        {
            recoverAsEMLToolStripMenuItem_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void saveAsEMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            recoverAsEMLToolStripMenuItem_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_ExportAsMSG_Click(object sender, EventArgs e)
        {
            recoverAsMSGToolStripMenuItem_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void saveAsMSGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            recoverAsMSGToolStripMenuItem_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_Close_Click(object sender, EventArgs e)
        {
            closeToolStripMenuItem_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_ContactSupport_Click(object sender, EventArgs e)
        {
            contactSupportToolStripMenuItem_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_Help_Click(object sender, EventArgs e)
        {
            helpContentsToolStripMenuItem_Click(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_Exit_Click(object sender, EventArgs e)
        {
            exitToolStripMenuItem_Click(sender, e);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_OpenPST_MouseEnter(object sender, EventArgs e)
        {
            openPSTToolStripMenuItem_MouseEnter(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_OpenPST_MouseLeave(object sender, EventArgs e)
        {
            openPSTToolStripMenuItem_MouseLeave(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_ExportPST_MouseEnter(object sender, EventArgs e)
        {
            exportToolStripMenuItem_MouseEnter(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_ExportPST_MouseLeave(object sender, EventArgs e)
        {
            exportToolStripMenuItem_MouseLeave(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_SplitPST_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to split recovered PST file into multiple PST files.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_SplitPST_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void splitPSTToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            Menu_SplitPST_MouseEnter(sender, e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void splitPSTToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            Menu_SplitPST_MouseLeave(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_ExportAsEML_MouseEnter(object sender, EventArgs e)
        {
            recoverAsEMLToolStripMenuItem_MouseEnter(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_ExportAsEML_MouseLeave(object sender, EventArgs e)
        {
            recoverAsEMLToolStripMenuItem_MouseLeave(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_ExportAsMSG_MouseEnter(object sender, EventArgs e)
        {
            recoverAsMSGToolStripMenuItem_MouseEnter(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_ExportAsMSG_MouseLeave(object sender, EventArgs e)
        {
            recoverAsMSGToolStripMenuItem_MouseLeave(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_Close_MouseEnter(object sender, EventArgs e)
        {
            closeToolStripMenuItem_MouseEnter(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_Close_MouseLeave(object sender, EventArgs e)
        {
            closeToolStripMenuItem_MouseLeave(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_Help_MouseEnter(object sender, EventArgs e)
        {
            helpContentsToolStripMenuItem_MouseEnter(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_Help_MouseLeave(object sender, EventArgs e)
        {
            helpContentsToolStripMenuItem_MouseLeave(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_ContactSupport_MouseEnter(object sender, EventArgs e)
        {
            contactToolStripMenuItem_MouseEnter(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_ContactSupport_MouseLeave(object sender, EventArgs e)
        {
            contactToolStripMenuItem_MouseLeave(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_Exit_MouseEnter(object sender, EventArgs e)
        {
            exitToolStripMenuItem_MouseEnter(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Menu_Exit_MouseLeave(object sender, EventArgs e)
        {
            exitToolStripMenuItem_MouseLeave(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MenuItem_SaveAsPST_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to recover corrupt file and save on desired destination in PST format.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MenuItem_SaveAsPST_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void recoverAsEMLToolStripMenuItem_MouseEnter_1(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to recover corrupt file and save on desired destination in EML format.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void recoverAsEMLToolStripMenuItem_MouseLeave_1(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void recoverAsMSGToolStripMenuItem_MouseEnter_1(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            progressStatusLabel.Text = "Click to recover corrupt file and save on desired destination in MSG format.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void recoverAsMSGToolStripMenuItem_MouseLeave_1(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Either prompt can stop the form from closing by setting e.Cancel.
                if (m_bWorkInProgressFlag == true)
                {
                    if (Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Are you sure you would like to cancel the current activity and close the application? Click Yes to close the product else No to continue.", Choice.YESNO, IconType.QUESTION) == DialogResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else
                {
                    if (Util.ShowAlert(Company_Name, Settings.GetSettingValue("AppName"), "Are you sure you would like to close the application? Click Yes to close or No to continue.", Choice.YESNO, IconType.QUESTION) == DialogResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                // Before the form goes, Settings encrypts the appSettings section. Any exception
                // here or in the close below is logged, and the form still closes.
                Settings.encryptConfigSection("appSettings");
                // Cleared first so the close handler does not ask about in-progress work a second
                // time. With the form as sender, it also skips the close-file prompt.
                m_bWorkInProgressFlag = false;
                closeToolStripMenuItem_Click(sender, e);
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void doSplash()
        {
            try
            {
                // The splash is shown, painted once with Update, and held for 3000 ms on the
                // calling thread, which is the constructor's. No messages are pumped meanwhile, so
                // the main window appears at least three seconds later.
                SplashScreen splash = new SplashScreen();
                splash.Show();
                splash.Opacity = 1;
                splash.Update();
                System.Threading.Thread.Sleep(3000);
                splash.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void checkPrerequisite(Boolean checkOnce)
        {
            try
            {
                // Util checks file-system access, Redemption, Outlook and an Outlook setup in one
                // call. checkOnce is passed through: true at startup and false from the menu.
                // Failures are only logged.
                Util.CheckPrerequisite(new Requisite()
                {
                    AccessToFileSystem = true,
                    Redemption = true,
                    Outlook = true,
                    OutlookConfigured = true,
                }, checkOnce);
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void FrmMain_Load(object sender, EventArgs e)
        {
            // For this brand the register-prerequisite item is hidden.
            if (Company_Name.ToUpper() == "QUARENOR")
            {
                registerPreRequisiteToolStripMenuItem.Visible = false;
            }
            // Export and close items start disabled because no file is open yet.
            disableAllControls();
            try
            {
                if (Util.IsFullVersion())
                {
                    this.Text = Settings.GetSettingValue("AppName") + " " + Settings.GetSettingValue("Version") + " - Full Version";
                    // Full builds disable both buy entries, the menu item and the toolbar button.
                    buyOnlineToolStripMenuItem.Enabled = false;
                    buyOnline.Enabled = false;
                }
                else
                {
                    this.Text = Settings.GetSettingValue("AppName") + " " + Settings.GetSettingValue("Version") + " - Demo Version";
                    
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
        }

        //Disable all the controls
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool disableAllControls()
        {
            try
            {
                // Mirrors enableAllControls item for item. Open PST, Open Scan, help and exit are
                // never touched, so they stay usable throughout. Returns true even after an
                // exception.
                MenuItemSaveAs.Enabled = false;
                MenuItem_SaveAsPST.Enabled = false;
                splitPSTToolStripMenuItem.Enabled = false;
                saveAsEMLToolStripMenuItem.Enabled = false;
                saveAsMSGToolStripMenuItem.Enabled = false;
                saveScanToolStripMenuItem.Enabled = false;
                exportToolStripMenuItem1.Enabled = false;
                closeToolStripMenuItem.Enabled = false;
                recoverAsEMLToolStripMenuItem1.Enabled = false;
                recoverAsMSGToolStripMenuItem1.Enabled = false;

                Menu_SaveScan.Enabled = false;
                Menu_ExportPST.Enabled = false;
                Menu_SplitPST.Enabled = false;
                Menu_ExportAsEML.Enabled = false;
                Menu_ExportAsMSG.Enabled = false;
                Menu_Close.Enabled = false;

                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
                return true;
            }
        }

        //Enable all the controls
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool enableAllControls()
        {
            try
            {
                // Turns on every item that disableAllControls turns off; update_Status calls it
                // when a report reaches 100 percent.
                MenuItemSaveAs.Enabled = true;
                MenuItem_SaveAsPST.Enabled = true;
                splitPSTToolStripMenuItem.Enabled = true;
                saveAsEMLToolStripMenuItem.Enabled = true;
                saveAsMSGToolStripMenuItem.Enabled = true;
                saveScanToolStripMenuItem.Enabled = true;
                exportToolStripMenuItem1.Enabled = true;
                recoverAsEMLToolStripMenuItem1.Enabled = true;
                recoverAsMSGToolStripMenuItem1.Enabled = true;
                closeToolStripMenuItem.Enabled = true;

                Menu_SaveScan.Enabled = true;
                Menu_ExportPST.Enabled = true;
                Menu_SplitPST.Enabled = true;
                Menu_ExportAsEML.Enabled = true;
                Menu_ExportAsMSG.Enabled = true;
                Menu_Close.Enabled = true;

                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
                return true;
            }
        }


        //To Paint the columns of data grid with icons
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void contentGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only body cells of column 0 are painted here. Headers have RowIndex -1, and together
            // with other columns they keep the default painting.
            if (e.ColumnIndex == 0 && e.RowIndex >= 0)
            {
                e.PaintBackground(e.ClipBounds, false);
                Point pt = e.CellBounds.Location;


                // The icon is centred horizontally and drawn 1 px below the top of the cell. For
                // example, a 60 px wide cell with 16 px images gives an offset of (60 - 16) / 2 =
                // 22.
                int iWidthDiff = (e.CellBounds.Width - mainImages.ImageSize.Width) / 2;
                pt.X += iWidthDiff;
                pt.Y += 1;
 
                // The cell value is the item's message class. A null value falls through to the
                // default icon, and a non-string value makes this cast throw.
                string strContentType = (string)e.Value;

                if (strContentType == "IPM.Contact")
                {
                    mainImages.Draw(e.Graphics, pt, mainImages.Images.IndexOfKey("Contacts.ico"));
                }
                else if (strContentType == "IPM.Appointment")
                {
                    mainImages.Draw(e.Graphics, pt, mainImages.Images.IndexOfKey("Calendar.ico"));
                }
                else if (strContentType == "IPM.StickyNote")
                {
                    mainImages.Draw(e.Graphics, pt, mainImages.Images.IndexOfKey("Notes.ico"));
                }
                else if (strContentType == "IPM.Task")
                {
                    mainImages.Draw(e.Graphics, pt, mainImages.Images.IndexOfKey("Tasks.ico"));
                }
                else if (strContentType == "IPM.Journal")
                {
                    mainImages.Draw(e.Graphics, pt, mainImages.Images.IndexOfKey("Journals.ico"));
                }
                else if (strContentType == "IPM.DistList")
                {
                    mainImages.Draw(e.Graphics, pt, mainImages.Images.IndexOfKey("Groups.ico"));
                }
                else
                {
                    // Every other class, including null, gets icon2.ico.
                    mainImages.Draw(e.Graphics, pt, mainImages.Images.IndexOfKey("icon2.ico"));
                }
                // Handled stops the grid from painting the cell's default content over the icon.
                e.Handled = true;
            }
        }

        #region Status Change Events

        [MethodImpl(MethodImplOptions.NoInlining)]
        void imagePanel_MouseEnter(object sender, EventArgs e)
        {
            m_strStatusBeforeMouseEnter = progressStatusLabel.Text;
            // The product-line hint is built from AppName in settings and follows the same
            // save-and-restore pattern.
            progressStatusLabel.Text = Settings.GetSettingValue("AppName") + " : One click recovery of personal storage table (pst) file.";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void imagePanel_MouseLeave(object sender, EventArgs e)
        {
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void contentGrid_MouseEnter(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void contentGrid_MouseLeave(object sender, EventArgs e)
        {
            // Restores the text saved by the most recent MouseEnter handler of any item, since the
            // grid's enter handler saves nothing.
            progressStatusLabel.Text = m_strStatusBeforeMouseEnter;
        }

        #endregion

        /// <summary>
        /// Copy Redemption.dll to the common files folder if missing and register the Outlook component
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void registerPreRequisiteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string strProgramFilesDir = null;
                // The Program Files folder is chosen by whether the "(x86)" folder exists, so a
                // machine that has it uses the 32-bit folder. Both paths are fixed to drive C.
                if (Directory.Exists("C:\\Program Files (x86)"))
                {
                    strProgramFilesDir = "C:\\Program Files (x86)";

                }
                else
                {
                    strProgramFilesDir = "C:\\Program Files";
                }

                try
                {



                    // Redemption.dll is copied from the application's folder, named by AppName
                    // under Program Files, only when it is missing under Common Files\Common Apps.
                    // An existing copy is never replaced.
                    if (!File.Exists(strProgramFilesDir + @"\Common Files\Common Apps\Redemption.dll"))
                    {
                        if (!Directory.Exists(strProgramFilesDir + @"\Common Files\Common Apps"))
                        {
                            Directory.CreateDirectory(strProgramFilesDir + @"\Common Files\Common Apps");
                        }


                        File.Copy(strProgramFilesDir + @"\" + Settings.GetSettingValue("AppName") + @"\Redemption.dll", strProgramFilesDir + @"\Common Files\Common Apps\Redemption.dll");
                    }


                    // Registration runs whether or not a copy was needed.
                    Util.RegisterOutlookComponent(Settings.GetSettingValue("CompanyName"), Settings.GetSettingValue("AppName"));
                }
                catch (Exception ex)
                {
                    m_objLogFile.Fatal(ex.Message);
                    m_objLogFile.Fatal(ex.StackTrace);
                    // If the copy step failed, registration is attempted anyway. An exception from
                    // this second attempt reaches the outer catch and is logged there.
                    Util.RegisterOutlookComponent(Settings.GetSettingValue("CompanyName"), Settings.GetSettingValue("AppName"));
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void mainToolBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }
    }


}
