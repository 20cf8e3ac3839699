/*
 * Asks for a size in a numeric box and hands it out through the static PSTSize field. A button
 * click stores the value, marks the click and closes the form, while any other close sets PSTSize
 * to -1 and flags a cancel. Callers read PSTSize and m_bIsCancled after the form closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using PrinoVex.UIFramework;
using PrinoVex.Gadgets;

namespace PrinoVex.Recovery.PST
{
    public partial class SpiltBySize : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnSpilt;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblGB;
        private System.Windows.Forms.Label lblForSize;
        private NumericUpDown numericSizeBox;
        /// <summary>
        /// Being static, the chosen size is shared by every instance and outlives the form; the
        /// constructor resets it to 0.
        /// </summary>
        public static int PSTSize;

        public bool m_bIsCancled;
        private string m_strSenderEventName;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public SpiltBySize()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // A name that is still null at closing is what marks the close as a cancel.
            m_strSenderEventName = null;
            PSTSize = 0;
            m_bIsCancled = false;
        }

        private void btnSpilt_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The cast truncates the decimal value, so 2.7 becomes 2.
                PSTSize = (int)numericSizeBox.Value;
                m_bIsCancled = false;
                m_strSenderEventName = "btnSpilt_Click";
                this.Close();
            }
            catch (Exception)
            {
                Gadgets.Util.ShowAlert(Settings.GetSettingValue("BrandName"), Settings.GetSettingValue("AppName"), "Please enter valid PST size.", Gadgets.Choice.OK, IconType.INFORMATION);
            }
        }

        private void SpiltBySize_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Reached for any close that was not preceded by a button click.
            if (m_strSenderEventName == null)
            {
                PSTSize = -1;
                m_bIsCancled = true;
            }
            Dispose();
        }
    }
}
