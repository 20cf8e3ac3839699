using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrinoVex.Recovery.PST
{
    partial class SpiltBySize
    {
        /// <summary>
        /// The dialog's controls, their layout and their events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.btnSpilt = new Button();
            this.panel2 = new Panel();
            this.lblForSize = new Label();
            this.numericSizeBox = new NumericUpDown();
            this.lblGB = new Label();
            ((System.ComponentModel.ISupportInitialize)this.numericSizeBox).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 44F));
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            //
            // panel2: the size in GB (0 is taken, and refused by the caller)
            //
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Controls.AddRange(new Control[] { this.lblForSize, this.numericSizeBox, this.lblGB });
            this.lblForSize.Text = "Size of each PST file:";
            this.lblForSize.SetBounds(10, 22, 150, 20);
            this.numericSizeBox.Minimum = 0;
            this.numericSizeBox.Maximum = 50;
            this.numericSizeBox.Value = 1;
            this.numericSizeBox.SetBounds(165, 20, 70, 22);
            this.lblGB.Text = "GB";
            this.lblGB.SetBounds(240, 22, 40, 20);
            //
            // panel1
            //
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Controls.Add(this.btnSpilt);
            this.btnSpilt.Text = "Split";
            this.btnSpilt.SetBounds(210, 8, 85, 26);
            this.btnSpilt.Click += new EventHandler(this.btnSpilt_Click);
            //
            // SpiltBySize
            //
            this.AcceptButton = this.btnSpilt;
            this.ClientSize = new Size(310, 110);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "SpiltBySize";
            this.Text = "Split PST by size";
            this.FormClosing += new FormClosingEventHandler(this.SpiltBySize_FormClosing);
            ((System.ComponentModel.ISupportInitialize)this.numericSizeBox).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
