/*
 * Builds a white welcome panel with a fixed-position title, two bold link labels and a description
 * label under each, and turns clicks on the links into its own events. The first link's caption
 * and both descriptions come from write-only properties, while the second link always reads Help.
 * A click on the first link raises SendProductLinkEvent and a click on the second raises
 * SendHelpLinkEvent. Each event passes the panel as sender and a new, empty LinkEventArgs.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace PrinoVex.UIFramework
{
    /// <summary>
    /// Arguments of the welcome panel's link events.
    /// </summary>
    public class LinkEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The welcome panel: a link that starts the product's work and a link to the help.
    /// </summary>
    public class WelCome : UserControl
    {
        public delegate void SendEventHandler(object sender, LinkEventArgs e);

        public event SendEventHandler SendProductLinkEvent;
        public event SendEventHandler SendHelpLinkEvent;

        private LinkLabel m_objFirstLink = new LinkLabel();
        private Label m_objFirstLinkText = new Label();
        private LinkLabel m_objSecondLink = new LinkLabel();
        private Label m_objSecondLinkText = new Label();

        /// <summary>
        /// Write-only; the first link stays empty until a caller sets it.
        /// </summary>
        public string FirstLink
        {
            set { m_objFirstLink.Text = value; }
        }

        public string FirstLinkText
        {
            set { m_objFirstLinkText.Text = value; }
        }

        public string SecondLinkText
        {
            set { m_objSecondLinkText.Text = value; }
        }

        public WelCome()
        {
            Label objTitle = new Label();
            objTitle.Text = "Welcome";
            objTitle.Font = new Font(Font.FontFamily, 16F, FontStyle.Bold);
            objTitle.SetBounds(40, 30, 400, 34);
            // Both links share one 11-point bold font object.
            m_objFirstLink.Font = m_objSecondLink.Font = new Font(Font.FontFamily, 11F, FontStyle.Bold);
            m_objFirstLink.SetBounds(40, 90, 400, 22);
            // Each description sits 20 pixels to the right of its link and 24 pixels below it.
            m_objFirstLinkText.SetBounds(60, 114, 600, 20);
            m_objSecondLink.Text = "Help";
            m_objSecondLink.SetBounds(40, 160, 400, 22);
            m_objSecondLinkText.SetBounds(60, 184, 600, 20);
            m_objFirstLink.LinkClicked += new LinkLabelLinkClickedEventHandler(firstLink_LinkClicked);
            m_objSecondLink.LinkClicked += new LinkLabelLinkClickedEventHandler(secondLink_LinkClicked);
            BackColor = Color.White;
            Controls.AddRange(new Control[] { objTitle, m_objFirstLink, m_objFirstLinkText, m_objSecondLink, m_objSecondLinkText });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void firstLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Nothing is raised when no handler is subscribed.
            if (SendProductLinkEvent != null)
            {
                SendProductLinkEvent(this, new LinkEventArgs());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void secondLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Uses the same check as the first link, so a click with no subscriber does nothing.
            if (SendHelpLinkEvent != null)
            {
                SendHelpLinkEvent(this, new LinkEventArgs());
            }
        }
    }
}
