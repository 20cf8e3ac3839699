/*
 * Drives the application's main form on a separate STA thread and checks its startup state, menus,
 * dialogs, links, recent-file list and prerequisite checks. OnUiThread is the hub: every test runs
 * its UI code inside it, and a timer on that thread answers each modal box with the next scripted
 * step and records the text shown. The test asserts on those texts after the thread ends. Private
 * controls and protected event methods are reached through reflection with the Any flags, by way
 * of Field and Click. Tests that start a browser or help viewer put stubs/IExplore first on PATH
 * and read the log file named by IEXPLORE_LOG.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PrinoVex.Gadgets;
using PrinoVex.Recovery.PST;
using PrinoVex.UIFramework;
using Xunit;

// The application's window, dialogs, settings and recent files (run under Xvfb).
public class AppTests
{
    /// <summary>
    /// Includes Static as well as Instance, so the same flags find the form's private fields and
    /// static members such as ConfigurationManager's internal property.
    /// </summary>
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>
    /// Reads a field by name, private or not; for a name that does not exist GetField returns null,
    /// and the call throws, failing the test there.
    /// </summary>
    static object Field(object p_obj, string p_strName)
    {
        return p_obj.GetType().GetField(p_strName, Any).GetValue(p_obj);
    }

    // Runs p_action on a UI thread of its own; a timer there answers each modal box in turn with
    // the next step of p_steps (the box and the text it shows) and records the texts.
    static List<string> OnUiThread(Action p_action, params Action<Form>[] p_steps)
    {
        // Filled by the timer on the UI thread and read only after Join, so the caller sees the
        // complete list.
        var objSeen = new List<string>();
        Exception objError = null;
        var objThread = new Thread(() =>
        {
            // A Windows Forms timer ticks on the thread that created it and keeps ticking inside
            // the modal loop of ShowDialog or MessageBox, which lets it answer boxes that block
            // p_action.
            var objTimer = new System.Windows.Forms.Timer { Interval = 100 };
            objTimer.Tick += delegate
            {
                Form objModal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                // Tag marks a box already handled, so a box still open on the next tick is neither
                // recorded nor answered twice.
                if (objModal == null || objModal.Tag != null) return;
                objModal.Tag = "answered";
                // A box with a private msgbox_text field is recorded by that text; any other modal
                // form is recorded by its title.
                FieldInfo objText = objModal.GetType().GetField("msgbox_text", Any);
                objSeen.Add(objText == null ? objModal.Text : (string)objText.GetValue(objModal));
                // Box n gets step n, and every box past the last step gets the last step again:
                // with the single step Answer(OK) each box is answered OK, and with five steps the
                // fifth box gets p_steps[4].
                p_steps[Math.Min(objSeen.Count, p_steps.Length) - 1](objModal);
            };
            objTimer.Start();
            // Only an exception from p_action is carried out of the thread; it is rethrown,
            // wrapped, on the test thread after Join.
            try { p_action(); } catch (Exception ex) { objError = ex; }
            objTimer.Dispose();
        });
        objThread.SetApartmentState(ApartmentState.STA);
        objThread.Start();
        // A thread still running after 60 s, for example because of a box that no step closed,
        // fails the test here.
        Assert.True(objThread.Join(60000));
        if (objError != null) throw new Exception("UI thread failed", objError);
        return objSeen;
    }

    static Action<Form> Answer(DialogResult p_result)
    {
        // Setting DialogResult on a modal form closes it and makes ShowDialog return that value.
        return f => f.DialogResult = p_result;
    }

    static void Click(object p_objForm, string p_strItem)
    {
        ((ToolStripItem)Field(p_objForm, p_strItem)).PerformClick();
    }

    // Pumps the messages until the file being opened is closed again.
    static void WaitForClose(FrmMain p_objForm)
    {
        // Holds the MainControl present at the call. The loop ends once that control is disposed,
        // or after about 60 s (6000 × 10 ms) without failing, which leaves it to later assertions
        // to catch a file that never closed.
        Control objControl = p_objForm.Controls.Find("MainControl", true)[0];
        for (int i = 0; i < 6000 && !objControl.IsDisposed; i++)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    [Fact]
    public void Starts_AsDemo_HintsOnHover_RefusesKey_ExitAsks()
    {
        FrmMain objForm = null;
        var objSeen = OnUiThread(() =>
        {
            objForm = new FrmMain();
            objForm.Show();
            // Pumps pending messages so the form's startup work runs before its title and menus
            // are checked.
            Application.DoEvents();
            Assert.Equal("PrinoVex Test Recovery 9.8 - Demo Version", objForm.Text);
            foreach (string strItem in new[] { "MenuItemSaveAs", "saveScanToolStripMenuItem", "splitPSTToolStripMenuItem", "closeToolStripMenuItem", "Menu_ExportPST", "Menu_Close" })
            {
                Assert.False(((ToolStripItem)Field(objForm, strItem)).Enabled, strItem);
            }
            Assert.IsType<WelCome>(((Panel)Field(objForm, "panelForUsrControl")).Controls[0]);
            var objItem = (ToolStripItem)Field(objForm, "openPSTToolStripMenuItem");
            // OnMouseEnter is protected, so it is invoked through reflection to act as a hover
            // over the Open PST item.
            typeof(ToolStripItem).GetMethod("OnMouseEnter", Any).Invoke(objItem, new object[] { EventArgs.Empty });
            Assert.Equal("Click to open pst file.", ((ToolStripItem)Field(objForm, "progressStatusLabel")).Text);
            // The second step types a key into the activation dialog, the third answers the box
            // saying it could not be verified, and the program stays a demo.
            Click(objForm, "activateToolStripMenuItem");
            Assert.False(Util.IsFullVersion());
            Assert.Contains("Demo Version", objForm.Text);
            // The fourth step answers the first exit with No, so the form stays; the fifth answers
            // the second exit with Yes, so the form is disposed.
            Click(objForm, "exitToolStripMenuItem");
            Assert.False(objForm.IsDisposed);
            Click(objForm, "exitToolStripMenuItem");
            Assert.True(objForm.IsDisposed);
        },
            Answer(DialogResult.OK),
            f => { f.Controls.OfType<TextBox>().Single().Text = "ABCD-EFGH-1234"; f.DialogResult = DialogResult.OK; },
            Answer(DialogResult.OK), Answer(DialogResult.No), Answer(DialogResult.Yes));
        // Exactly the five scripted boxes appeared; objSeen[1] is the activation form's title,
        // because that form is not a message box.
        Assert.Equal(5, objSeen.Count);
        Assert.StartsWith("This is demo version of PrinoVex Test Recovery.", objSeen[0]);
        Assert.Equal("Activate PrinoVex Test Recovery", objSeen[1]);
        Assert.Contains("could not be verified", objSeen[2]);
    }

    [Fact]
    public void Starts_UnderQuareNor_WithTheMainControlAndNoHelpContents()
    {
        // The brand set in the configuration Mono's ConfigurationManager keeps for the run.
        object objSystem = typeof(System.Configuration.ConfigurationManager).GetProperty("ConfigurationSystem", Any).GetValue(null);
        var objSettings = ((System.Configuration.Configuration)objSystem.GetType().GetProperty("Configuration", Any).GetValue(objSystem)).AppSettings.Settings;
        objSettings["BrandName"].Value = "QuareNor";
        // The setting is changed in memory only, and the finally block puts the default brand back
        // for the tests that follow.
        try
        {
            OnUiThread(() =>
            {
                var objForm = new FrmMain();
                Control.ControlCollection objPanel = ((Panel)Field(objForm, "panelForUsrControl")).Controls;
                // Under this brand the panel holds exactly one control, MainControl, where the
                // default brand shows WelCome.
                Assert.IsType<MainControl>(Assert.Single(objPanel));
                Assert.False(((ToolStripItem)Field(objForm, "helpContentsToolStripMenuItem")).Available);
                Assert.False(((ToolStripItem)Field(objForm, "Menu_Help")).Available);
                objForm.Dispose();
            }, Answer(DialogResult.OK));
        }
        finally
        {
            objSettings["BrandName"].Value = "PrinoVex";
        }
    }

    [Fact]
    public void EveryFormHandler_IsWiredToItsControl()
    {
        var objCounts = new Dictionary<string, int>();
        OnUiThread(() =>
        {
            var objForm = new FrmMain();
            // Takes every field of the form that holds a Component, plus the form itself; Distinct
            // keeps a component held by two fields from being counted twice.
            IEnumerable<object> objComponents = typeof(FrmMain).GetFields(Any).Select(f => f.GetValue(objForm)).Where(o => o is System.ComponentModel.Component);
            foreach (object objComponent in objComponents.Concat(new[] { objForm }).Distinct())
            {
                // Component keeps its handlers in this protected EventHandlerList, keyed by static
                // object fields.
                var objEvents = (System.ComponentModel.EventHandlerList)typeof(System.ComponentModel.Component).GetProperty("Events", Any).GetValue(objComponent);
                // An event key is declared on the class that defines the event, so each base type
                // is searched in turn.
                for (Type objType = objComponent.GetType(); objType != null; objType = objType.BaseType)
                {
                    foreach (FieldInfo objKey in objType.GetFields(Any | BindingFlags.DeclaredOnly).Where(f => f.IsStatic && f.FieldType == typeof(object)))
                    {
                        // A static object field that is not an event key finds no entry and gives
                        // null, which adds nothing.
                        Delegate objHandler = objEvents[objKey.GetValue(null)];
                        foreach (Delegate objOne in objHandler == null ? new Delegate[0] : objHandler.GetInvocationList())
                        {
                            if (objOne.Method.DeclaringType == typeof(FrmMain))
                                objCounts[objOne.Method.Name] = objCounts.TryGetValue(objOne.Method.Name, out int i) ? i + 1 : 1;
                        }
                    }
                }
            }
            objForm.Dispose();
        }, Answer(DialogResult.OK));
        // Wired in code, or MainControl's, or reached through another handler only.
        var objElsewhere = new[] { "openLink_clicked", "helpLink_clicked", "update_Status", "closeFileExplicitly", "contentGrid_CellPainting", "contentGrid_MouseEnter", "contentGrid_MouseLeave", "exportToolStripMenuItem_Click" };
        var objHandlers = typeof(FrmMain).GetMethods(Any).Where(m => m.DeclaringType == typeof(FrmMain) && m.GetParameters().Length == 2
            && typeof(EventArgs).IsAssignableFrom(m.GetParameters()[1].ParameterType) && !objElsewhere.Contains(m.Name)).Select(m => m.Name).ToList();
        // Guards against the reflection above finding almost no handlers, in which case the loop
        // below would pass without checking anything.
        Assert.True(objHandlers.Count > 90);
        foreach (string strHandler in objHandlers)
        {
            // Save scan has one handler for its menu item and its tool bar button.
            Assert.True((strHandler == "Menu_SaveScan_Click" ? 2 : 1) == (objCounts.TryGetValue(strHandler, out int i) ? i : 0), strHandler);
        }
    }

    [Fact]
    public void HelpAndWebPages_ReachTheViewerAndTheBrowser()
    {
        string strDir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(strDir, "PrinoVex.slnx"))) strDir = Path.GetDirectoryName(strDir);
        string strStandIn = Path.Combine(strDir, "stubs", "IExplore"), strLog = Path.GetTempFileName();
        // Puts the stub folder first, with ':' as the Unix PATH separator, so programs started by
        // name are found there first.
        Environment.SetEnvironmentVariable("PATH", strStandIn + ":" + Environment.GetEnvironmentVariable("PATH"));
        Environment.SetEnvironmentVariable("IEXPLORE_LOG", strLog);
        // The browser stand-in records what the help viewer is given, too.
        Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", Path.Combine(strStandIn, "IExplore.exe"));
        OnUiThread(() =>
        {
            var objForm = new FrmMain();
            foreach (string strItem in new[] { "visitWebsiteToolStripMenuItem", "Menu_ContactSupport", "buyOnline", "helpContentsToolStripMenuItem" })
            {
                Click(objForm, strItem);
            }
            objForm.Dispose();
        }, Answer(DialogResult.OK));
        // Polls for up to 10 s (100 × 100 ms) until four lines are logged, since each launch runs
        // in a process of its own.
        for (int i = 0; i < 100 && File.ReadAllLines(strLog).Length < 4; i++) Thread.Sleep(100);
        // The lines are compared sorted, so the order in which the launches write them does not
        // matter.
        Assert.Equal(new[] { "Help.chm", "http://www.brand-one.example/t", "http://www.brand-one.example/t/buy", "http://www.brand-one.example/t/support" }, File.ReadAllLines(strLog).OrderBy(s => s));
        File.Delete(strLog);
    }

    [Fact]
    public void RecentFiles_KeepTheLastFiveAcrossRuns_AndOpenOnClick()
    {
        string strHome = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "recent-" + Guid.NewGuid().ToString("N"))).FullName;
        // On Mono the per-user application data folder follows XDG_CONFIG_HOME, so this points it
        // at the empty folder made above.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", strHome);
        string[] arrFiles = new[] { "a", "b", "c", "d", "e", "f" }.Select(p => Path.Combine(strHome, p + ".pst")).ToArray();
        foreach (string strFile in arrFiles) File.WriteAllText(strFile, "not an Outlook data file");
        var objListed = new List<string[]>();
        OnUiThread(() =>
        {
            // Opened as File > Recent files opens them, each file is refused and closed.
            var objForm = new FrmMain();
            objForm.Show();
            foreach (string strFile in arrFiles)
            {
                objForm.RecentFiles_Click(strFile);
                // Waits until the refused file is closed before opening the next one.
                WaitForClose(objForm);
            }
            objForm.Dispose();
            // The next run lists the last five, newest first; a click opens one again.
            objForm = new FrmMain();
            objForm.Show();
            var objMenu = (ToolStripMenuItem)Field(objForm, "toolStripMenuItemRecentFiles");
            Func<string[]> Listed = () => objMenu.DropDownItems.Cast<ToolStripItem>().Select(o => Path.GetFileNameWithoutExtension(o.Text)).ToArray();
            objListed.Add(Listed());
            // Index 3 is c in the list f, e, d, c, b; opening it moves c to the front, giving c,
            // f, e, d, b.
            objMenu.DropDownItems[3].PerformClick();
            WaitForClose(objForm);
            objListed.Add(Listed());
            objForm.Dispose();
        }, Answer(DialogResult.OK));
        // Six files were opened, a first, so a falls off and the list keeps the last five, newest
        // first.
        Assert.Equal(new[] { new[] { "f", "e", "d", "c", "b" }, new[] { "c", "f", "e", "d", "b" } }, objListed);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
        Directory.Delete(strHome, true);
    }

    [Fact]
    public void CheckPrerequisite_ReportsOnlyFailures_WhenCheckingOnce()
    {
        bool bFileSystem = true, bAll = true;
        var objSeen = OnUiThread(() =>
        {
            bFileSystem = Util.CheckPrerequisite(new Requisite { AccessToFileSystem = true }, true);
            bAll = Util.CheckPrerequisite(new Requisite { AccessToFileSystem = true, Redemption = true, Outlook = true, OutlookConfigured = true }, true);
        }, Answer(DialogResult.OK));
        Assert.True(bFileSystem);
        Assert.False(bAll);
        // Exactly one box appeared in all: the passing call showed nothing, and the failing call's
        // report lists the passed check as well as the failed ones.
        Assert.Contains("Access to the file system: OK", Assert.Single(objSeen));
        Assert.Contains("Microsoft Outlook: not found", objSeen[0]);
    }

    [Fact]
    public void AboutUs_NamesTheProductAndVersion_AndItsLinkReachesTheBrowser()
    {
        string strDir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(strDir, "PrinoVex.slnx"))) strDir = Path.GetDirectoryName(strDir);
        string strLog = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("PATH", Path.Combine(strDir, "stubs", "IExplore") + ":" + Environment.GetEnvironmentVariable("PATH"));
        Environment.SetEnvironmentVariable("IEXPLORE_LOG", strLog);
        string strAbout = null;
        var objSeen = OnUiThread(() =>
        {
            var objForm = new FrmMain();
            Click(objForm, "aboutUsToolStripMenuItem");
            objForm.Dispose();
        }, Answer(DialogResult.OK), f =>
        {
            // The first Label of the About form, whose text holds the product name and the version
            // on two lines.
            strAbout = f.Controls.OfType<Label>().First().Text;
            LinkLabel objLink = f.Controls.OfType<LinkLabel>().Single();
            // OnLinkClicked is protected, so it is invoked through reflection to act as a click on
            // the first link.
            typeof(LinkLabel).GetMethod("OnLinkClicked", Any).Invoke(objLink, new object[] { new LinkLabelLinkClickedEventArgs(objLink.Links[0]) });
            f.DialogResult = DialogResult.OK;
        });
        // objSeen[0] is whatever box the first step answered; the About form comes second and is
        // recorded by its title.
        Assert.Equal("About PrinoVex", objSeen[1]);
        Assert.Contains("PrinoVex Test Recovery\nVersion 9.8", strAbout);
        for (int i = 0; i < 100 && File.ReadAllText(strLog) == ""; i++) Thread.Sleep(100);
        Assert.Equal("www.brand-one.example", File.ReadAllText(strLog).Trim());
        File.Delete(strLog);
    }

    [Fact]
    public void RegisterPrerequisite_TellsCleanlyWhenRegisteringFails()
    {
        // Run in a folder of its own: under Mono the handler's Windows folders are relative names.
        string strOldDir = Environment.CurrentDirectory, strDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "register-" + Guid.NewGuid().ToString("N"))).FullName;
        // The working directory is process-wide, so it is restored in the finally block even when
        // the UI thread fails.
        Environment.CurrentDirectory = strDir;
        List<string> objSeen;
        try
        {
            objSeen = OnUiThread(() =>
            {
                var objForm = new FrmMain();
                Click(objForm, "registerPreRequisiteToolStripMenuItem");
                objForm.Dispose();
            }, Answer(DialogResult.OK));
        }
        finally
        {
            Environment.CurrentDirectory = strOldDir;
            // rm: Mono's Directory.Delete takes the backslashes in those names for separators.
            System.Diagnostics.Process.Start("rm", "-rf " + strDir).WaitForExit();
        }
        // The first box is not checked; after it, exactly one box may appear, and it must be the
        // failure message.
        Assert.Equal(new[] { "The Outlook component could not be registered." }, objSeen.Skip(1));
    }
}
