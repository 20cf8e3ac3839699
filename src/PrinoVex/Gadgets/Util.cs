/*
 * Shows message boxes and builds small fixed-size about and licence-key dialogs in code. It also
 * holds the licence state set by activation, checks prerequisites against the file system and
 * registry, and registers the Redemption DLL with regsvr32. newDialog, addLabel and addButton work
 * together: buttons are placed from the dialog's client height, so the form must be sized before
 * they are added. m_bIsFullVersion is process-wide static state. It stays false until
 * LicenceServer.Activate returns true, and each later activation overwrites it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using PrinoVex.Licensing;
using PrinoVex.UIFramework;

namespace PrinoVex.Gadgets
{
    /// <summary>
    /// Alerts, the about and activation dialogs, the licence state and the prerequisites.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Messages here are logged under a fixed logger name rather than under this type.
        /// </summary>
        private static readonly log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EmailRecoveryPSTUI");

        // Set only by an activation the licence server accepted.
        private static bool m_bIsFullVersion = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsFullVersion()
        {
            // A plain read of the static field, with no locking around it.
            return m_bIsFullVersion;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult ShowAlert(string p_strBrand, string p_strAppName, string p_strText, Choice p_choice, IconType p_iconType)
        {
            // Only YESNO and QUESTION select their own button set and icon; every other choice
            // shows OK with the information icon.
            return MessageBox.Show(p_strText, getTitle(p_strBrand, p_strAppName), p_choice == Choice.YESNO ? MessageBoxButtons.YesNo : MessageBoxButtons.OK,
                p_iconType == IconType.QUESTION ? MessageBoxIcon.Question : MessageBoxIcon.Information);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowAboutUs(string p_strBrand, string p_strAppName, string p_strVersion, string p_strUrl)
        {
            // The using block disposes the form and its controls once the modal ShowDialog
            // returns. 170 is the client height, so the OK button lands 35 pixels above it.
            using (Form objDialog = newDialog("About " + p_strBrand, 170))
            {
                // Setting AcceptButton lets Enter close the dialog, and the button's DialogResult
                // closes it when clicked.
                objDialog.AcceptButton = addButton(objDialog, "OK", DialogResult.OK, 320);
                addLabel(objDialog, getTitle(p_strBrand, p_strAppName) + "\nVersion " + p_strVersion + "\nCopyright \u00A9 " + p_strBrand, 15, 60);
                LinkLabel objLink = new LinkLabel();
                objLink.Text = p_strUrl;
                objLink.SetBounds(15, 85, 390, 20);
                // The handler runs on each click. A failed launch is only logged and nothing is
                // shown to the user.
                objLink.LinkClicked += delegate
                {
                    try
                    {
                        Process.Start("IExplore.exe", p_strUrl);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Fatal(ex.Message);
                        m_objLogFile.Fatal(ex.StackTrace);
                    }
                };
                objDialog.Controls.Add(objLink);
                objDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Asks for a licence key and has the vendor's licence server check it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ActivateProduct(string p_strBrand, string p_strAppName)
        {
            using (Form objDialog = newDialog("Activate " + getTitle(p_strBrand, p_strAppName), 130))
            {
                addLabel(objDialog, "Enter the licence key you received with your purchase:", 15, 20);
                TextBox objKey = new TextBox();
                objKey.SetBounds(15, 45, 390, 22);
                objDialog.Controls.Add(objKey);
                objDialog.AcceptButton = addButton(objDialog, "Activate", DialogResult.OK, 230);
                objDialog.CancelButton = addButton(objDialog, "Cancel", DialogResult.Cancel, 320);
                // Cancel, Escape or closing the window return here and leave the licence state
                // unchanged.
                if (objDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // The key is read after the dialog closes but before the using block disposes it.
                // A failed later activation turns an earlier full version back into demo.
                m_bIsFullVersion = LicenceServer.Activate(p_strBrand, p_strAppName, objKey.Text.Trim());
                ShowAlert(p_strBrand, p_strAppName, m_bIsFullVersion ? "Thank you. The product is now activated to the full version."
                    : "The licence key could not be verified. The product stays in demo version.", Choice.OK, IconType.INFORMATION);
            }
        }

        /// <summary>
        /// Checks what the Requisite asks for and reports it; with p_bCheckOnce only a failure is shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckPrerequisite(Requisite p_objRequisite, bool p_bCheckOnce)
        {
            StringBuilder objReport = new StringBuilder();
            // Starts true, so a Requisite with no flags returns true. With p_bCheckOnce that case
            // shows nothing; otherwise it shows a report with an empty list.
            bool bAllFound = true;
            if (p_objRequisite.AccessToFileSystem)
            {
                addResult(objReport, "Access to the file system", canWriteFileSystem(), ref bAllFound);
            }
            if (p_objRequisite.Redemption)
            {
                // The component counts as present only when the key exists and has at least one
                // subkey; an empty key fails.
                addResult(objReport, "Redemption (Outlook component)", hasSubKeys(Registry.ClassesRoot, "Redemption.RDOSession"), ref bAllFound);
            }
            if (p_objRequisite.Outlook)
            {
                addResult(objReport, "Microsoft Outlook", hasSubKeys(Registry.ClassesRoot, "Outlook.Application"), ref bAllFound);
            }
            if (p_objRequisite.OutlookConfigured)
            {
                addResult(objReport, "Outlook profile configured", isOutlookConfigured(), ref bAllFound);
            }
            // With p_bCheckOnce true and every check passing, no alert appears. Any failure always
            // shows the full report.
            if (!bAllFound || !p_bCheckOnce)
            {
                ShowAlert(Settings.GetSettingValue("BrandName"), Settings.GetSettingValue("AppName"), "Prerequisites:\n\n" + objReport, Choice.OK, IconType.INFORMATION);
            }
            return bAllFound;
        }

        /// <summary>
        /// Registers the Redemption COM server with regsvr32.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterOutlookComponent(string p_strCompany, string p_strAppName)
        {
            try
            {
                // The DLL is expected in a Common Apps folder under the 32-bit Common Program
                // Files folder.
                string strDll = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), "Common Apps", "Redemption.dll");
                // /s suppresses regsvr32's own message boxes, and the quotes keep a path with
                // spaces as one argument.
                Process objProcess = Process.Start("regsvr32.exe", "/s \"" + strDll + "\"");
                // This blocks the calling thread until regsvr32 ends. A nonzero exit code is
                // thrown so that it reaches the same log-and-alert catch as a failed launch.
                objProcess.WaitForExit();
                if (objProcess.ExitCode != 0)
                {
                    throw new Exception("regsvr32 failed with exit code " + objProcess.ExitCode + ".");
                }
                ShowAlert(p_strCompany, p_strAppName, "The Outlook component is registered.", Choice.OK, IconType.INFORMATION);
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
                ShowAlert(p_strCompany, p_strAppName, "The Outlook component could not be registered.", Choice.OK, IconType.INFORMATION);
            }
        }

        static string getTitle(string p_strBrand, string p_strAppName)
        {
            // Contains is case-sensitive. Brand "Brand" with app "Brand Mail" gives "Brand Mail",
            // and with app "Mail" gives "Brand Mail" as well.
            return p_strAppName.Contains(p_strBrand) ? p_strAppName : p_strBrand + " " + p_strAppName;
        }

        static Form newDialog(string p_strTitle, int p_iHeight)
        {
            Form objDialog = new Form();
            objDialog.Text = p_strTitle;
            objDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
            // The chained assignment sets all three flags to false.
            objDialog.MaximizeBox = objDialog.MinimizeBox = objDialog.ShowInTaskbar = false;
            objDialog.StartPosition = FormStartPosition.CenterScreen;
            // The width of 420 fits the 390-wide controls placed 15 pixels from the left.
            objDialog.ClientSize = new Size(420, p_iHeight);
            return objDialog;
        }

        static void addLabel(Form p_objDialog, string p_strText, int p_iTop, int p_iHeight)
        {
            Label objLabel = new Label();
            objLabel.Text = p_strText;
            objLabel.SetBounds(15, p_iTop, 390, p_iHeight);
            p_objDialog.Controls.Add(objLabel);
        }

        static Button addButton(Form p_objDialog, string p_strText, DialogResult p_result, int p_iLeft)
        {
            Button objButton = new Button();
            objButton.Text = p_strText;
            objButton.DialogResult = p_result;
            // Buttons sit 35 pixels above the bottom of the client area, so ClientSize must
            // already be final when this runs.
            objButton.SetBounds(p_iLeft, p_objDialog.ClientSize.Height - 35, 85, 25);
            p_objDialog.Controls.Add(objButton);
            return objButton;
        }

        static void addResult(StringBuilder p_objReport, string p_strName, bool p_bFound, ref bool p_bAllFound)
        {
            p_objReport.AppendLine(p_strName + ": " + (p_bFound ? "OK" : "not found"));
            // The &= keeps the overall result false once any check has failed.
            p_bAllFound &= p_bFound;
        }

        static bool canWriteFileSystem()
        {
            try
            {
                // GetTempFileName creates the file in the user's temp folder, so this only proves
                // write and delete access there. Any exception is logged and counts as a failure.
                string strFile = Path.GetTempFileName();
                File.WriteAllText(strFile, "test");
                File.Delete(strFile);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Fatal(ex.Message);
                return false;
            }
        }

        static bool hasSubKeys(RegistryKey p_objRoot, string p_strKey)
        {
            // OpenSubKey returns null for a missing key, which the using statement and the null
            // check both handle.
            using (RegistryKey objKey = p_objRoot.OpenSubKey(p_strKey))
            {
                return objKey != null && objKey.SubKeyCount > 0;
            }
        }

        // A mail profile, in the key of Outlook 2013 and later or in the older Windows Messaging one.
        static bool isOutlookConfigured()
        {
            using (RegistryKey objOffice = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office"))
            {
                // Each subkey under Office is tried as a version, e.g. 16.0\Outlook\Profiles. A
                // missing Office key skips straight to the fallback.
                foreach (string strVersion in objOffice == null ? new string[0] : objOffice.GetSubKeyNames())
                {
                    if (hasSubKeys(objOffice, strVersion + @"\Outlook\Profiles"))
                    {
                        return true;
                    }
                }
            }
            // The fallback is reached only when no version key has profiles.
            return hasSubKeys(Registry.CurrentUser, @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles");
        }
    }
}
