namespace PrinoVex.Recovery.PST
{
    partial class MainControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer mainSplit;
        private System.Windows.Forms.SplitContainer itemSplit;
        public System.Windows.Forms.TreeView folderTree;
        private System.Windows.Forms.DataGridView contentGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn colType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFrom;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSubject;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDate;
        private System.Windows.Forms.Label previewHeader;
        private System.Windows.Forms.TextBox previewBody;
        private System.Windows.Forms.Label previewAttachments;

        private void InitializeComponent()
        {
            this.mainSplit = new System.Windows.Forms.SplitContainer();
            this.itemSplit = new System.Windows.Forms.SplitContainer();
            this.folderTree = new System.Windows.Forms.TreeView();
            this.contentGrid = new System.Windows.Forms.DataGridView();
            this.colType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSubject = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.previewHeader = new System.Windows.Forms.Label();
            this.previewBody = new System.Windows.Forms.TextBox();
            this.previewAttachments = new System.Windows.Forms.Label();
            this.mainSplit.Panel1.SuspendLayout();
            this.mainSplit.Panel2.SuspendLayout();
            this.mainSplit.SuspendLayout();
            this.itemSplit.Panel1.SuspendLayout();
            this.itemSplit.Panel2.SuspendLayout();
            this.itemSplit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.contentGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // mainSplit
            // 
            this.mainSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplit.Name = "mainSplit";
            this.mainSplit.Panel1.Controls.Add(this.folderTree);
            this.mainSplit.Panel2.Controls.Add(this.itemSplit);
            this.mainSplit.Size = new System.Drawing.Size(800, 500);
            this.mainSplit.SplitterDistance = 240;
            // 
            // folderTree
            // 
            this.folderTree.CheckBoxes = true;
            this.folderTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.folderTree.HideSelection = false;
            this.folderTree.Name = "folderTree";
            this.folderTree.ShowNodeToolTips = true;
            this.folderTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.folderTree_AfterCheck);
            this.folderTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.folderTree_AfterSelect);
            // 
            // itemSplit
            // 
            this.itemSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.itemSplit.Name = "itemSplit";
            this.itemSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.itemSplit.Panel1.Controls.Add(this.contentGrid);
            this.itemSplit.Panel2.Controls.Add(this.previewBody);
            this.itemSplit.Panel2.Controls.Add(this.previewAttachments);
            this.itemSplit.Panel2.Controls.Add(this.previewHeader);
            this.itemSplit.Size = new System.Drawing.Size(556, 500);
            this.itemSplit.SplitterDistance = 200;
            // 
            // contentGrid
            // 
            this.contentGrid.AllowUserToAddRows = false;
            this.contentGrid.AllowUserToDeleteRows = false;
            this.contentGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.contentGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.contentGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colType, this.colFrom, this.colSubject, this.colDate });
            this.contentGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentGrid.MultiSelect = false;
            this.contentGrid.Name = "contentGrid";
            this.contentGrid.ReadOnly = true;
            this.contentGrid.RowHeadersVisible = false;
            this.contentGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.contentGrid.SelectionChanged += new System.EventHandler(this.contentGrid_SelectionChanged);
            // 
            // columns: the message class (painted as an icon), from, subject, date
            // 
            this.colType.FillWeight = 8F;
            this.colType.HeaderText = "";
            this.colType.Name = "colType";
            this.colFrom.FillWeight = 25F;
            this.colFrom.HeaderText = "From";
            this.colFrom.Name = "colFrom";
            this.colSubject.FillWeight = 47F;
            this.colSubject.HeaderText = "Subject";
            this.colSubject.Name = "colSubject";
            this.colDate.FillWeight = 20F;
            this.colDate.HeaderText = "Date";
            this.colDate.Name = "colDate";
            // 
            // previewHeader
            // 
            this.previewHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.previewHeader.Name = "previewHeader";
            this.previewHeader.Padding = new System.Windows.Forms.Padding(4);
            this.previewHeader.Height = 84;
            // 
            // previewAttachments
            // 
            this.previewAttachments.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.previewAttachments.Name = "previewAttachments";
            this.previewAttachments.Padding = new System.Windows.Forms.Padding(4);
            this.previewAttachments.Height = 24;
            // 
            // previewBody
            // 
            this.previewBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewBody.Multiline = true;
            this.previewBody.Name = "previewBody";
            this.previewBody.ReadOnly = true;
            this.previewBody.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // MainControl
            // 
            this.Controls.Add(this.mainSplit);
            this.Name = "MainControl";
            this.Size = new System.Drawing.Size(800, 500);
            this.mainSplit.Panel1.ResumeLayout(false);
            this.mainSplit.Panel2.ResumeLayout(false);
            this.mainSplit.ResumeLayout(false);
            this.itemSplit.Panel1.ResumeLayout(false);
            this.itemSplit.Panel2.ResumeLayout(false);
            this.itemSplit.Panel2.PerformLayout();
            this.itemSplit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.contentGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
