using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrinoVex.Recovery.PST
{
    partial class FrmMain
    {
        /// <summary>
        /// The form's controls, their layout and their events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.openPSTToolStripMenuItem = new ToolStripMenuItem();
            this.openScanToolStripMenuItem = new ToolStripMenuItem();
            this.saveScanToolStripMenuItem = new ToolStripMenuItem();
            this.MenuItemSaveAs = new ToolStripMenuItem();
            this.MenuItem_SaveAsPST = new ToolStripMenuItem();
            this.saveAsEMLToolStripMenuItem = new ToolStripMenuItem();
            this.saveAsMSGToolStripMenuItem = new ToolStripMenuItem();
            this.splitPSTToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItemRecentFiles = new ToolStripMenuItem();
            this.closeToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.optionToolStripMenuItem = new ToolStripMenuItem();
            this.exportToolStripMenuItem1 = new ToolStripMenuItem();
            this.recoverAsEMLToolStripMenuItem1 = new ToolStripMenuItem();
            this.recoverAsMSGToolStripMenuItem1 = new ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.helpContentsToolStripMenuItem = new ToolStripMenuItem();
            this.aboutUsToolStripMenuItem = new ToolStripMenuItem();
            this.activateToolStripMenuItem = new ToolStripMenuItem();
            this.checkPrerequisiteToolStripMenuItem = new ToolStripMenuItem();
            this.registerPreRequisiteToolStripMenuItem = new ToolStripMenuItem();
            this.visitWebsiteToolStripMenuItem = new ToolStripMenuItem();
            this.contactToolStripMenuItem = new ToolStripMenuItem();
            this.buyOnlineToolStripMenuItem = new ToolStripMenuItem();
            this.mainToolBar = new ToolStrip();
            this.Menu_OpenPST = new ToolStripButton();
            this.Menu_OpenScan = new ToolStripButton();
            this.Menu_SaveScan = new ToolStripButton();
            this.Menu_ExportPST = new ToolStripButton();
            this.Menu_SplitPST = new ToolStripButton();
            this.Menu_ExportAsEML = new ToolStripButton();
            this.Menu_ExportAsMSG = new ToolStripButton();
            this.Menu_Close = new ToolStripButton();
            this.Menu_Help = new ToolStripButton();
            this.Menu_ContactSupport = new ToolStripButton();
            this.buyOnline = new ToolStripButton();
            this.Menu_Exit = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.toolStripSeparator8 = new ToolStripSeparator();
            this.toolStripSeparator9 = new ToolStripSeparator();
            this.toolStripSeparator10 = new ToolStripSeparator();
            this.toolStripSeparator11 = new ToolStripSeparator();
            this.toolStripSeparator12 = new ToolStripSeparator();
            this.toolStripSeparator13 = new ToolStripSeparator();
            this.toolStripSeparator14 = new ToolStripSeparator();
            this.toolStripSeparator15 = new ToolStripSeparator();
            this.statusBar = new StatusStrip();
            this.progressStatusLabel = new ToolStripStatusLabel();
            this.progressBar = new ToolStripProgressBar();
            this.progressPercentLabel = new ToolStripStatusLabel();
            this.mainImages = new ImageList(this.components);
            this.mainImages2 = new ImageList(this.components);
            this.imagePanel = new Panel();
            this.panel1 = new Panel();
            this.panelForUsrControl = new Panel();
            this.mainMenu.SuspendLayout();
            this.mainToolBar.SuspendLayout();
            this.statusBar.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            //
            // mainMenu
            //
            this.mainMenu.Items.AddRange(new ToolStripItem[] { this.fileToolStripMenuItem, this.optionToolStripMenuItem, this.helpToolStripMenuItem });
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.openPSTToolStripMenuItem, this.openScanToolStripMenuItem,
                this.saveScanToolStripMenuItem, this.toolStripSeparator9, this.MenuItemSaveAs, this.splitPSTToolStripMenuItem, this.toolStripSeparator10,
                this.toolStripMenuItemRecentFiles, this.toolStripSeparator11, this.closeToolStripMenuItem, this.toolStripSeparator1, this.exitToolStripMenuItem });
            this.MenuItemSaveAs.DropDownItems.AddRange(new ToolStripItem[] { this.MenuItem_SaveAsPST, this.saveAsEMLToolStripMenuItem, this.saveAsMSGToolStripMenuItem });
            this.optionToolStripMenuItem.DropDownItems.Add(this.exportToolStripMenuItem1);
            this.exportToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] { this.recoverAsEMLToolStripMenuItem1, this.recoverAsMSGToolStripMenuItem1 });
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.helpContentsToolStripMenuItem,
                this.aboutUsToolStripMenuItem, this.activateToolStripMenuItem, this.toolStripSeparator12, this.checkPrerequisiteToolStripMenuItem,
                this.registerPreRequisiteToolStripMenuItem, this.toolStripSeparator13, this.visitWebsiteToolStripMenuItem, this.contactToolStripMenuItem,
                this.buyOnlineToolStripMenuItem });
            this.fileToolStripMenuItem.Text = "&File";
            this.fileToolStripMenuItem.MouseEnter += new EventHandler(this.fileToolStripMenuItem_MouseEnter);
            this.fileToolStripMenuItem.MouseLeave += new EventHandler(this.fileToolStripMenuItem_MouseLeave);
            this.openPSTToolStripMenuItem.Text = "&Open PST";
            this.openPSTToolStripMenuItem.Click += new EventHandler(this.openPSTToolStripMenuItem_Click);
            this.openPSTToolStripMenuItem.MouseEnter += new EventHandler(this.openPSTToolStripMenuItem_MouseEnter);
            this.openPSTToolStripMenuItem.MouseLeave += new EventHandler(this.openPSTToolStripMenuItem_MouseLeave);
            this.openScanToolStripMenuItem.Text = "Open &scan";
            this.openScanToolStripMenuItem.Click += new EventHandler(this.openScanToolStripMenuItem_Click);
            this.openScanToolStripMenuItem.MouseEnter += new EventHandler(this.openScanToolStripMenuItem_MouseEnter);
            this.openScanToolStripMenuItem.MouseLeave += new EventHandler(this.openScanToolStripMenuItem_MouseLeave);
            this.saveScanToolStripMenuItem.Text = "Sa&ve scan";
            this.saveScanToolStripMenuItem.Click += new EventHandler(this.Menu_SaveScan_Click);
            this.saveScanToolStripMenuItem.MouseEnter += new EventHandler(this.saveScanToolStripMenuItem_MouseEnter);
            this.saveScanToolStripMenuItem.MouseLeave += new EventHandler(this.saveScanToolStripMenuItem_MouseLeave);
            this.MenuItemSaveAs.Text = "Save &as";
            this.MenuItemSaveAs.MouseEnter += new EventHandler(this.MenuItemSaveAs_MouseEnter);
            this.MenuItemSaveAs.MouseLeave += new EventHandler(this.MenuItemSaveAs_MouseLeave);
            this.MenuItem_SaveAsPST.Text = "&PST";
            this.MenuItem_SaveAsPST.Click += new EventHandler(this.MenuItem_SaveAsPST_Click);
            this.MenuItem_SaveAsPST.MouseEnter += new EventHandler(this.MenuItem_SaveAsPST_MouseEnter);
            this.MenuItem_SaveAsPST.MouseLeave += new EventHandler(this.MenuItem_SaveAsPST_MouseLeave);
            this.saveAsEMLToolStripMenuItem.Text = "&EML";
            this.saveAsEMLToolStripMenuItem.Click += new EventHandler(this.saveAsEMLToolStripMenuItem_Click);
            this.saveAsEMLToolStripMenuItem.MouseEnter += new EventHandler(this.recoverAsEMLToolStripMenuItem_MouseEnter);
            this.saveAsEMLToolStripMenuItem.MouseLeave += new EventHandler(this.recoverAsEMLToolStripMenuItem_MouseLeave);
            this.saveAsMSGToolStripMenuItem.Text = "&MSG";
            this.saveAsMSGToolStripMenuItem.Click += new EventHandler(this.saveAsMSGToolStripMenuItem_Click);
            this.saveAsMSGToolStripMenuItem.MouseEnter += new EventHandler(this.recoverAsMSGToolStripMenuItem_MouseEnter);
            this.saveAsMSGToolStripMenuItem.MouseLeave += new EventHandler(this.recoverAsMSGToolStripMenuItem_MouseLeave);
            this.splitPSTToolStripMenuItem.Text = "Sp&lit PST";
            this.splitPSTToolStripMenuItem.Click += new EventHandler(this.splitPSTToolStripMenuItem_Click);
            this.splitPSTToolStripMenuItem.MouseEnter += new EventHandler(this.splitPSTToolStripMenuItem_MouseEnter);
            this.splitPSTToolStripMenuItem.MouseLeave += new EventHandler(this.splitPSTToolStripMenuItem_MouseLeave);
            this.toolStripMenuItemRecentFiles.Text = "&Recent files";
            this.closeToolStripMenuItem.Text = "&Close";
            this.closeToolStripMenuItem.Click += new EventHandler(this.closeToolStripMenuItem_Click);
            this.closeToolStripMenuItem.MouseEnter += new EventHandler(this.closeToolStripMenuItem_MouseEnter);
            this.closeToolStripMenuItem.MouseLeave += new EventHandler(this.closeToolStripMenuItem_MouseLeave);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            this.exitToolStripMenuItem.MouseEnter += new EventHandler(this.exitToolStripMenuItem_MouseEnter);
            this.exitToolStripMenuItem.MouseLeave += new EventHandler(this.exitToolStripMenuItem_MouseLeave);
            this.optionToolStripMenuItem.Text = "O&ption";
            this.exportToolStripMenuItem1.Text = "&Export";
            this.exportToolStripMenuItem1.MouseEnter += new EventHandler(this.exportToolStripMenuItem_MouseEnter);
            this.exportToolStripMenuItem1.MouseLeave += new EventHandler(this.exportToolStripMenuItem_MouseLeave);
            this.recoverAsEMLToolStripMenuItem1.Text = "Recover as &EML";
            this.recoverAsEMLToolStripMenuItem1.Click += new EventHandler(this.recoverAsEMLToolStripMenuItem_Click);
            this.recoverAsEMLToolStripMenuItem1.MouseEnter += new EventHandler(this.recoverAsEMLToolStripMenuItem_MouseEnter_1);
            this.recoverAsEMLToolStripMenuItem1.MouseLeave += new EventHandler(this.recoverAsEMLToolStripMenuItem_MouseLeave_1);
            this.recoverAsMSGToolStripMenuItem1.Text = "Recover as &MSG";
            this.recoverAsMSGToolStripMenuItem1.Click += new EventHandler(this.recoverAsMSGToolStripMenuItem_Click);
            this.recoverAsMSGToolStripMenuItem1.MouseEnter += new EventHandler(this.recoverAsMSGToolStripMenuItem_MouseEnter_1);
            this.recoverAsMSGToolStripMenuItem1.MouseLeave += new EventHandler(this.recoverAsMSGToolStripMenuItem_MouseLeave_1);
            this.helpToolStripMenuItem.Text = "&Help";
            this.helpToolStripMenuItem.MouseEnter += new EventHandler(this.helpToolStripMenuItem_MouseEnter);
            this.helpToolStripMenuItem.MouseLeave += new EventHandler(this.helpToolStripMenuItem_MouseLeave);
            this.helpContentsToolStripMenuItem.Text = "&Help contents";
            this.helpContentsToolStripMenuItem.Click += new EventHandler(this.helpContentsToolStripMenuItem_Click);
            this.helpContentsToolStripMenuItem.MouseEnter += new EventHandler(this.helpContentsToolStripMenuItem_MouseEnter);
            this.helpContentsToolStripMenuItem.MouseLeave += new EventHandler(this.helpContentsToolStripMenuItem_MouseLeave);
            this.aboutUsToolStripMenuItem.Text = "&About us";
            this.aboutUsToolStripMenuItem.Click += new EventHandler(this.aboutUsToolStripMenuItem_Click);
            this.aboutUsToolStripMenuItem.MouseEnter += new EventHandler(this.aboutUsToolStripMenuItem_MouseEnter);
            this.aboutUsToolStripMenuItem.MouseLeave += new EventHandler(this.aboutUsToolStripMenuItem_MouseLeave);
            this.activateToolStripMenuItem.Text = "A&ctivate";
            this.activateToolStripMenuItem.Click += new EventHandler(this.activateToolStripMenuItem_Click);
            this.activateToolStripMenuItem.MouseEnter += new EventHandler(this.activateToolStripMenuItem_MouseEnter);
            this.activateToolStripMenuItem.MouseLeave += new EventHandler(this.activateToolStripMenuItem_MouseLeave);
            this.checkPrerequisiteToolStripMenuItem.Text = "Check &prerequisite";
            this.checkPrerequisiteToolStripMenuItem.Click += new EventHandler(this.checkPrerequisiteToolStripMenuItem_Click);
            this.checkPrerequisiteToolStripMenuItem.MouseEnter += new EventHandler(this.checkPrerequisiteToolStripMenuItem_MouseEnter);
            this.checkPrerequisiteToolStripMenuItem.MouseLeave += new EventHandler(this.checkPrerequisiteToolStripMenuItem_MouseLeave);
            this.registerPreRequisiteToolStripMenuItem.Text = "&Register prerequisite";
            this.registerPreRequisiteToolStripMenuItem.Click += new EventHandler(this.registerPreRequisiteToolStripMenuItem_Click);
            this.registerPreRequisiteToolStripMenuItem.MouseEnter += new EventHandler(this.registerPreRequisiteToolStripMenuItem_MouseEnter);
            this.registerPreRequisiteToolStripMenuItem.MouseLeave += new EventHandler(this.registerPreRequisiteToolStripMenuItem_MouseLeave);
            this.visitWebsiteToolStripMenuItem.Text = "&Visit website";
            this.visitWebsiteToolStripMenuItem.Click += new EventHandler(this.visitWebsiteToolStripMenuItem_Click);
            this.visitWebsiteToolStripMenuItem.MouseEnter += new EventHandler(this.visitWebsiteToolStripMenuItem_MouseEnter);
            this.visitWebsiteToolStripMenuItem.MouseLeave += new EventHandler(this.visitWebsiteToolStripMenuItem_MouseLeave);
            this.contactToolStripMenuItem.Text = "C&ontact support";
            this.contactToolStripMenuItem.Click += new EventHandler(this.contactSupportToolStripMenuItem_Click);
            this.contactToolStripMenuItem.MouseEnter += new EventHandler(this.contactToolStripMenuItem_MouseEnter);
            this.contactToolStripMenuItem.MouseLeave += new EventHandler(this.contactToolStripMenuItem_MouseLeave);
            this.buyOnlineToolStripMenuItem.Text = "&Buy online";
            this.buyOnlineToolStripMenuItem.Click += new EventHandler(this.buyOnlineToolStripMenuItem_Click);
            this.buyOnlineToolStripMenuItem.MouseEnter += new EventHandler(this.buyOnlineToolStripMenuItem_MouseEnter);
            this.buyOnlineToolStripMenuItem.MouseLeave += new EventHandler(this.buyOnlineToolStripMenuItem_MouseLeave);
            this.toolStripMenuItemRecentFiles.Enabled = false;
            //
            // mainToolBar
            //
            this.mainToolBar.Items.AddRange(new ToolStripItem[] { this.Menu_OpenPST, this.toolStripSeparator2, this.Menu_OpenScan, this.toolStripSeparator6,
                this.Menu_SaveScan, this.toolStripSeparator3, this.Menu_ExportPST, this.Menu_SplitPST, this.toolStripSeparator14, this.Menu_ExportAsEML, this.Menu_ExportAsMSG,
                this.toolStripSeparator15, this.Menu_Close, this.toolStripSeparator5, this.Menu_Help, this.toolStripSeparator8, this.Menu_ContactSupport,
                this.toolStripSeparator7, this.buyOnline, this.toolStripSeparator4, this.Menu_Exit });
            this.mainToolBar.ItemClicked += new ToolStripItemClickedEventHandler(this.mainToolBar_ItemClicked);
            this.Menu_OpenPST.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_OpenPST.Text = "Open PST";
            this.Menu_OpenPST.Click += new EventHandler(this.Menu_OpenPST_Click);
            this.Menu_OpenPST.MouseEnter += new EventHandler(this.Menu_OpenPST_MouseEnter);
            this.Menu_OpenPST.MouseLeave += new EventHandler(this.Menu_OpenPST_MouseLeave);
            this.Menu_OpenScan.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_OpenScan.Text = "Open Scan";
            this.Menu_OpenScan.Click += new EventHandler(this.Menu_OpenScan_Click);
            this.Menu_SaveScan.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_SaveScan.Text = "Save Scan";
            this.Menu_SaveScan.Click += new EventHandler(this.Menu_SaveScan_Click);
            this.Menu_ExportPST.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_ExportPST.Text = "Save PST";
            this.Menu_ExportPST.Click += new EventHandler(this.Menu_ExportPST_Click);
            this.Menu_ExportPST.MouseEnter += new EventHandler(this.Menu_ExportPST_MouseEnter);
            this.Menu_ExportPST.MouseLeave += new EventHandler(this.Menu_ExportPST_MouseLeave);
            this.Menu_SplitPST.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_SplitPST.Text = "Split PST";
            this.Menu_SplitPST.Click += new EventHandler(this.Menu_SplitPST_Click);
            this.Menu_SplitPST.MouseEnter += new EventHandler(this.Menu_SplitPST_MouseEnter);
            this.Menu_SplitPST.MouseLeave += new EventHandler(this.Menu_SplitPST_MouseLeave);
            this.Menu_ExportAsEML.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_ExportAsEML.Text = "Save EML";
            this.Menu_ExportAsEML.Click += new EventHandler(this.Menu_ExportAsEML_Click);
            this.Menu_ExportAsEML.MouseEnter += new EventHandler(this.Menu_ExportAsEML_MouseEnter);
            this.Menu_ExportAsEML.MouseLeave += new EventHandler(this.Menu_ExportAsEML_MouseLeave);
            this.Menu_ExportAsMSG.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_ExportAsMSG.Text = "Save MSG";
            this.Menu_ExportAsMSG.Click += new EventHandler(this.Menu_ExportAsMSG_Click);
            this.Menu_ExportAsMSG.MouseEnter += new EventHandler(this.Menu_ExportAsMSG_MouseEnter);
            this.Menu_ExportAsMSG.MouseLeave += new EventHandler(this.Menu_ExportAsMSG_MouseLeave);
            this.Menu_Close.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_Close.Text = "Close";
            this.Menu_Close.Click += new EventHandler(this.Menu_Close_Click);
            this.Menu_Close.MouseEnter += new EventHandler(this.Menu_Close_MouseEnter);
            this.Menu_Close.MouseLeave += new EventHandler(this.Menu_Close_MouseLeave);
            this.Menu_Help.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_Help.Text = "Help";
            this.Menu_Help.Click += new EventHandler(this.Menu_Help_Click);
            this.Menu_Help.MouseEnter += new EventHandler(this.Menu_Help_MouseEnter);
            this.Menu_Help.MouseLeave += new EventHandler(this.Menu_Help_MouseLeave);
            this.Menu_ContactSupport.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_ContactSupport.Text = "Support";
            this.Menu_ContactSupport.Click += new EventHandler(this.Menu_ContactSupport_Click);
            this.Menu_ContactSupport.MouseEnter += new EventHandler(this.Menu_ContactSupport_MouseEnter);
            this.Menu_ContactSupport.MouseLeave += new EventHandler(this.Menu_ContactSupport_MouseLeave);
            this.buyOnline.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.buyOnline.Text = "Buy";
            this.buyOnline.Click += new EventHandler(this.buyOnline_Click);
            this.buyOnline.MouseEnter += new EventHandler(this.buyOnline_MouseEnter);
            this.buyOnline.MouseLeave += new EventHandler(this.buyOnline_MouseLeave);
            this.Menu_Exit.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_Exit.Text = "Exit";
            this.Menu_Exit.Click += new EventHandler(this.Menu_Exit_Click);
            this.Menu_Exit.MouseEnter += new EventHandler(this.Menu_Exit_MouseEnter);
            this.Menu_Exit.MouseLeave += new EventHandler(this.Menu_Exit_MouseLeave);
            //
            // statusBar
            //
            this.statusBar.Items.AddRange(new ToolStripItem[] { this.progressStatusLabel, this.progressBar, this.progressPercentLabel });
            this.progressStatusLabel.Spring = true;
            this.progressStatusLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.progressStatusLabel.Text = "Ready";
            this.progressBar.Size = new Size(200, 16);
            this.progressBar.Visible = false;
            this.progressPercentLabel.Visible = false;
            //
            // mainImages: blank placeholders under the keys the tree and the item list ask for
            //
            foreach (string strKey in new string[] { "Inbox.ico", "Outbox.ico", "SentItems.ico", "drafts.gif", "JunkEmail.ico", "DeletedItems.ico",
                "Contacts.ico", "Journals.ico", "Notes.ico", "Tasks.ico", "Calendar.ico", "SearchFolders.ico", "Folders.ico", "Groups.ico", "icon2.ico" })
            {
                this.mainImages.Images.Add(strKey, new Bitmap(16, 16));
            }
            //
            // imagePanel: the banner
            //
            Bitmap objBanner = new Bitmap(900, 56);
            using (Graphics objGraphics = Graphics.FromImage(objBanner))
            {
                objGraphics.Clear(Color.SteelBlue);
                objGraphics.DrawString(PrinoVex.UIFramework.Settings.GetSettingValue("AppName"), new Font(FontFamily.GenericSansSerif, 18F, FontStyle.Bold), Brushes.White, 16, 12);
            }
            this.imagePanel.BackgroundImage = objBanner;
            this.imagePanel.BackgroundImageLayout = ImageLayout.None;
            this.imagePanel.BackColor = Color.SteelBlue;
            this.imagePanel.Dock = DockStyle.Top;
            this.imagePanel.Height = 56;
            this.imagePanel.MouseEnter += new EventHandler(this.imagePanel_MouseEnter);
            this.imagePanel.MouseLeave += new EventHandler(this.imagePanel_MouseLeave);
            //
            // panel1, panelForUsrControl: the welcome panel or the main control
            //
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Controls.Add(this.panelForUsrControl);
            this.panelForUsrControl.Dock = DockStyle.Fill;
            //
            // FrmMain
            //
            this.ClientSize = new Size(1000, 640);
            this.MinimumSize = new Size(640, 480);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MainMenuStrip = this.mainMenu;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.imagePanel);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.mainToolBar);
            this.Controls.Add(this.mainMenu);
            this.Name = "FrmMain";
            this.Load += new EventHandler(this.FrmMain_Load);
            this.FormClosing += new FormClosingEventHandler(this.FrmMain_FormClosing);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.mainToolBar.ResumeLayout(false);
            this.mainToolBar.PerformLayout();
            this.statusBar.ResumeLayout(false);
            this.statusBar.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
