/*
 * Shows a dialog where the user picks a 32-bit or 64-bit file format, which callers read back
 * through FileFormat. Checking either radio button records the format code and unlocks closing.
 * Until then, the OK button only shows an alert and the FormClosing handler cancels every attempt
 * to close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrinoVex.UIFramework;
using PrinoVex.Gadgets;

namespace PrinoVex.Recovery.PST
{
    public partial class FileFormatSelector : Form
    {
        /// <summary>
        /// Starts false and becomes true only in the radio handlers. While it is false, every close
        /// is cancelled, including the title-bar close button.
        /// </summary>
        bool m_AllowClose;
        string Company_Name;
        private IContainer components;
        private TableLayoutPanel mainTableLayout;
        private Panel panel1;
        private Button OKButton;
        private Panel panel2;
        private RadioButton rad64BitFormat;
        private RadioButton rad32BitFormat;
        private Label label1;

        #region Properties Region
        /// <summary>
        /// Stays 0 until a choice is made, then becomes 1 for 32-bit or 2 for 64-bit.
        /// </summary>
        private int m_iFileFormat;
        public int FileFormat
        {
            get
            {
                return m_iFileFormat;
            }
            set
            {
                m_iFileFormat = value;
            }
        }
        #endregion

        #region Constructor Region
        public FileFormatSelector()
        {
            Company_Name = "";
            // Reads the brand name before InitializeComponent and later passes it as the alert's
            // first argument.
            Company_Name = PrinoVex.UIFramework.Settings.GetSettingValue("BrandName"); InitializeComponent();
        }
        #endregion

        #region Event Handling Region
        
        void rad32BitFormat_CheckedChanged(object sender, EventArgs e)
        {
            m_iFileFormat = 1;
            m_AllowClose = true;
        }

        void rad64BitFormat_CheckedChanged(object sender, EventArgs e)
        {
            m_iFileFormat = 2;
            m_AllowClose = true;
        }

        void OKButton_Click(object sender, EventArgs e)
        {
            // With no choice yet, the alert is shown and Close still runs, but FormClosing cancels
            // it, so the dialog stays open.
            if (!m_AllowClose)
            {
                PrinoVex.Gadgets.Util.ShowAlert(Company_Name, PrinoVex.UIFramework.Settings.GetSettingValue("AppName"), "Please select file format first", Choice.OK, IconType.INFORMATION);
            }
            Close();
        }        
        #endregion

        #region Validation Handling

        void FileFormatSelector_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!m_AllowClose)
            {
                e.Cancel = true;
            }
        }
        #endregion

        #region Dispose Resources

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

    }
}
