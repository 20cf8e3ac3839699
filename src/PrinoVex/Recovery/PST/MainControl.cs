using System;
using System.Windows.Forms;

namespace PrinoVex.Recovery.PST
{
    // PLACEHOLDER with the members CONTRACTS.md fixes, so the application builds and starts; the
    // real MainControl (issue 6, branch mainctl) replaces this file.
    public class MainControl : UserControl
    {
        public delegate void StatusHandler(object sender, StatusEventArgs se);
        public delegate void CloseFileEventHandler(object sender, EventArgs e);
        public event StatusHandler Status;
        public event CloseFileEventHandler CloseFile;
        public TreeView folderTree = new TreeView();

        public MainControl(string p_strFilePath, FrmMain p_FrmMainObj)
        {
            Name = "MainControl";
            folderTree.CheckBoxes = true;
            folderTree.Dock = DockStyle.Fill;
            Controls.Add(folderTree);
            p_FrmMainObj.CancelExport += delegate { };
        }

        public static bool checkAnySelectedNode(TreeNode p_objNode)
        {
            return false;
        }

        public void Init()
        {
        }

        public void RecoverAs(int p_iOption, string p_strPath)
        {
        }
    }

    public class StatusEventArgs : EventArgs
    {
        public string StrStatus;
        public int StatusPercent;
    }

    public class CancelExportEventArgs : EventArgs
    {
    }
}
