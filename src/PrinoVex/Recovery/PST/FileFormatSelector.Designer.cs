using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrinoVex.Recovery.PST
{
    partial class FileFormatSelector
    {
        /// <summary>
        /// The dialog's controls, their layout and their events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainTableLayout = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.OKButton = new Button();
            this.panel2 = new Panel();
            this.rad64BitFormat = new RadioButton();
            this.rad32BitFormat = new RadioButton();
            this.label1 = new Label();
            this.mainTableLayout.SuspendLayout();
            this.SuspendLayout();
            //
            // mainTableLayout
            //
            this.mainTableLayout.ColumnCount = 1;
            this.mainTableLayout.RowCount = 2;
            this.mainTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mainTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mainTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 44F));
            this.mainTableLayout.Controls.Add(this.panel2, 0, 0);
            this.mainTableLayout.Controls.Add(this.panel1, 0, 1);
            this.mainTableLayout.Dock = DockStyle.Fill;
            //
            // panel2
            //
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Controls.AddRange(new Control[] { this.label1, this.rad32BitFormat, this.rad64BitFormat });
            this.label1.Text = "The format of this PST file cannot be read from the file. Please select its format:";
            this.label1.SetBounds(10, 10, 370, 36);
            this.rad32BitFormat.Text = "32-bit (ANSI, Outlook 97-2002)";
            this.rad32BitFormat.SetBounds(20, 52, 340, 24);
            this.rad32BitFormat.CheckedChanged += new EventHandler(this.rad32BitFormat_CheckedChanged);
            this.rad64BitFormat.Text = "64-bit (Unicode, Outlook 2003 and later)";
            this.rad64BitFormat.SetBounds(20, 80, 340, 24);
            this.rad64BitFormat.CheckedChanged += new EventHandler(this.rad64BitFormat_CheckedChanged);
            //
            // panel1
            //
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Controls.Add(this.OKButton);
            this.OKButton.Text = "OK";
            this.OKButton.SetBounds(290, 8, 85, 26);
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            //
            // FileFormatSelector
            //
            this.AcceptButton = this.OKButton;
            this.ClientSize = new Size(390, 160);
            this.Controls.Add(this.mainTableLayout);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "FileFormatSelector";
            this.Text = "Select PST file format";
            this.FormClosing += new FormClosingEventHandler(this.FileFormatSelector_FormClosing);
            this.mainTableLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
