/*
 * Drives the real main window through whole user flows. These are opening PST files by the
 * recent-files path, previewing items, saving and loading scans, and exporting checked folders as
 * PST, split PST, EML or MSG. The outputs are read back with Redemption, MimeKit and MsgReader.
 * The constructor points XDG_CONFIG_HOME at a per-test temp folder, starts the box-answering timer
 * and shows the form. Open and Export pump window messages until a status of 100 arrives, after
 * clearing earlier statuses. Dispose restores the static split size and bytes-per-GB the split
 * test changes, then deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using MimeKit;
using PrinoVex.Recovery.Email;
using PrinoVex.Recovery.PST;
using Redemption;
using Xunit;
using MsgMessage = MsgReader.Outlook.Storage.Message;

// The main window for real (under Xvfb): its modal boxes (the demo notice, alerts, questions) are
// answered (Yes/OK unless a test says No) by a timer on the test's thread, which pumps the messages while it waits.
public class MainControlTests : IDisposable
{
    /// <summary>
    /// WinForms timer ticks from the message loop, so it also runs inside a modal box's own loop,
    /// not only during Pump.
    /// </summary>
    readonly System.Windows.Forms.Timer m_objCloser = new System.Windows.Forms.Timer { Interval = 100 };
    /// <summary>
    /// Text of each answered box, read by reflection from msgbox_text; null for a box without that
    /// field.
    /// </summary>
    readonly List<string> m_objBoxes = new List<string>();
    readonly List<StatusEventArgs> m_objStatus = new List<StatusEventArgs>();
    /// <summary>
    /// Answer given to boxes; tests switch it to No and back.
    /// </summary>
    DialogResult m_eAnswer = DialogResult.Yes;
    /// <summary>
    /// Per-test temp folder, made at construction; it is the config home and the export target.
    /// </summary>
    readonly string m_strTemp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mainctl-" + Guid.NewGuid())).FullName;
    readonly FrmMain m_objForm;
    MainControl m_objControl;

    public MainControlTests()
    {
        // Config, including PrinoVex/RecentFiles.txt, goes to the temp folder, where the open test
        // reads it.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_strTemp);
        m_objCloser.Tick += delegate
        {
            // ToArray snapshots the open forms, since closing a box changes Application.OpenForms.
            foreach (Form objBox in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
            {
                m_objBoxes.Add((string)objBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(objBox));
                // Setting DialogResult on a modal form closes it with that answer.
                objBox.DialogResult = m_eAnswer;
            }
        };
        m_objCloser.Start();
        m_objForm = new FrmMain();
        m_objForm.Show();
    }

    public void Dispose()
    {
        m_objForm.Dispose();
        m_objCloser.Dispose();
        // Static values the split test changes; restored so other tests see the defaults, 1L << 30
        // being bytes in a GiB.
        SpiltBySize.PSTSize = 0;
        MainControl.m_lBytesPerGB = 1L << 30;
        Directory.Delete(m_strTemp, true);
    }

    internal static string Sample(string p_strName)
    {
        // ../shared/samples beside the repo root (for a worktree: beside a folder above it).
        string strDir = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(strDir, "..", "shared", "samples")))
        {
            // TrimEnd('/') makes GetDirectoryName go up a level even when BaseDirectory ends in a
            // slash.
            strDir = Path.GetDirectoryName(strDir.TrimEnd('/'));
        }
        return Path.GetFullPath(Path.Combine(strDir, "..", "shared", "samples", p_strName));
    }

    static void Pump(Func<bool> p_Done)
    {
        Stopwatch objWatch = Stopwatch.StartNew();
        // Polls the condition, running DoEvents so the timer and progress callbacks get handled;
        // fails after 120 seconds.
        while (!p_Done())
        {
            Assert.True(objWatch.Elapsed.TotalSeconds < 120, "timed out");
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    T Find<T>(string p_strName) where T : Control
    {
        // Searches all descendants and takes the first match; throws if none is found.
        return (T)m_objControl.Controls.Find(p_strName, true)[0];
    }

    // Opens the file as File > Recent files does and waits for the scan's end or the file's close.
    void Open(string p_strPath)
    {
        m_objStatus.Clear();
        // The control is looked up after the click, then Status is subscribed. The pump ends on
        // disposal (the file was refused) or on a status of 100.
        m_objForm.RecentFiles_Click(p_strPath);
        m_objControl = (MainControl)m_objForm.Controls.Find("MainControl", true)[0];
        m_objControl.Status += (s, e) => m_objStatus.Add(e);
        Pump(() => m_objControl.IsDisposed || m_objStatus.Any(e => e.StatusPercent == 100));
    }

    T Field<T>(string p_strName)
    {
        // Reads a private field of the form by name.
        return (T)typeof(FrmMain).GetField(p_strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_objForm);
    }

    TreeNode Node(string p_strName)
    {
        // Nodes.Find with searchAllChildren matches the node's Name key.
        return m_objControl.folderTree.Nodes.Find(p_strName, true)[0];
    }

    // Opens support.pst and exports the named folders.
    void Recover(int p_iOption, string p_strPath, params string[] p_strFolders)
    {
        Open(Sample("support.pst"));
        Export(p_iOption, p_strPath, p_strFolders);
    }

    // Checks the named folders, runs RecoverAs and waits for its end.
    void Export(int p_iOption, string p_strPath, params string[] p_strFolders)
    {
        foreach (string strFolder in p_strFolders)
        {
            Node(strFolder).Checked = true;
        }
        // Clearing first makes the pump wait for this export's 100, not the scan's.
        m_objStatus.Clear();
        m_objControl.RecoverAs(p_iOption, p_strPath);
        Pump(() => m_objStatus.Any(e => e.StatusPercent == 100));
        Assert.Equal("Export completed successfully.", m_objStatus.Last().StrStatus);
    }

    [Fact]
    public void OpenScansListsAndPreviews()
    {
        Open(Sample("support.pst"));

        Assert.Equal("Scan completed successfully.", m_objStatus.Last().StrStatus);
        // The root node's Tag is the scanned root folder held by the form's static reader.
        Assert.Same(FrmMain.pstReaderGenericObj.RootFolder, m_objControl.folderTree.Nodes[0].Tag);
        Assert.Contains(Sample("support.pst"), File.ReadAllText(Path.Combine(m_strTemp, "PrinoVex", "RecentFiles.txt")));
        m_objControl.folderTree.SelectedNode = Node("Sent Messages");
        DataGridView objGrid = Find<DataGridView>("contentGrid");
        Assert.Equal(11, objGrid.Rows.Count);
        Assert.Equal("IPM.Note", objGrid.Rows[0].Cells[0].Value);
        m_objControl.folderTree.SelectedNode = Node("Drafts");
        Assert.Equal(6, objGrid.Rows.Count);
        // Making a cell of row 1 current selects that draft and fills the preview.
        objGrid.CurrentCell = objGrid.Rows[1].Cells[2];
        OutlookItem objItem = (OutlookItem)objGrid.Rows[1].Tag;
        Assert.Contains("Subject: " + objItem.Subject, Find<Label>("previewHeader").Text);
        string strBody = Find<TextBox>("previewBody").Text;
        Assert.True(strBody.Length > 10);
        // The preview body is expected to hold text with no tag character.
        Assert.DoesNotContain("<", strBody);

        // Close answered No keeps the file: neither Open PST nor Open Scan opens another behind it.
        m_eAnswer = DialogResult.No;
        Field<ToolStripMenuItem>("closeToolStripMenuItem").PerformClick();
        m_objForm.RecentFiles_Click(Sample("sample2.pst"));
        typeof(FrmMain).GetMethod("openScanToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_objForm, new object[] { m_objForm, EventArgs.Empty });
        // Both attempts show the same box; Skip keeps only the last two texts.
        Assert.Equal(new[] { "Please close the currently scanned file first.", "Please close the currently scanned file first." }, m_objBoxes.Skip(m_objBoxes.Count - 2));
        Assert.Single(m_objForm.Controls.Find("MainControl", true));
        Assert.Contains("(support.pst)", m_objForm.Text);

        // A meeting, a contact and a list show their details.
        m_eAnswer = DialogResult.Yes;
        Field<ToolStripMenuItem>("closeToolStripMenuItem").PerformClick();
        Open(Sample("dist-list.pst"));
        m_objControl.folderTree.SelectedNode = Node("Calendar");
        objGrid = Find<DataGridView>("contentGrid");
        AppointmentItem objAppt = (AppointmentItem)objGrid.Rows[0].Tag;
        // The appointment preview shows Start and End in the current culture's full date/time
        // pattern f.
        Assert.Contains("Start: " + objAppt.Start.ToString("f") + Environment.NewLine + "End: " + objAppt.End.ToString("f"), Find<TextBox>("previewBody").Text);
        m_objControl.folderTree.SelectedNode = Node("Contacts");
        objGrid.CurrentCell = objGrid.Rows.Cast<DataGridViewRow>().First(r => r.Tag is ContactItem).Cells[2];
        Assert.Contains("Name: contact name 1" + Environment.NewLine, Find<TextBox>("previewBody").Text);
        Assert.Contains("E-mail: contact1@rjohnson.id.au" + Environment.NewLine, Find<TextBox>("previewBody").Text);
        objGrid.CurrentCell = objGrid.Rows.Cast<DataGridViewRow>().First(r => r.Tag is DistListItem).Cells[2];
        Assert.Contains("Member: dist name 2 <dist2@rjohnson.id.au>", Find<TextBox>("previewBody").Text);
    }

    [Fact]
    public void NotAPstIsRefusedAndClosed()
    {
        // A text file with a .pst extension.
        string strPath = Path.Combine(m_strTemp, "notes.pst");
        File.WriteAllText(strPath, "just some text, not an Outlook data file");

        Open(strPath);

        Assert.True(m_objControl.IsDisposed);
        // The scan never reached 100.
        Assert.DoesNotContain(m_objStatus, e => e.StatusPercent == 100);
        Assert.Equal("The selected file is not a valid PST file.", m_objBoxes.Last());
        Assert.Empty(m_objForm.Controls.Find("MainControl", true));
    }

    [Fact]
    public void SaveAndOpenScanRoundTrip()
    {
        Open(Sample("support.pst"));
        string strScan = Path.Combine(m_strTemp, "support.ssf");
        // Save then load gives back a reader; after the file is overwritten with text, loadScan
        // returns null rather than throwing.
        m_objForm.saveScan(FrmMain.pstReaderGenericObj, strScan);
        PSTReaderManager objLoaded = m_objForm.loadScan(strScan);
        File.WriteAllText(strScan, "no scan");

        Assert.Null(m_objForm.loadScan(strScan));
        // A file holding a class that is no part of a scan is refused before that class is made.
        using (FileStream objStream = File.Create(strScan))
        {
            var objFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // An int followed by an object of a type loadScan does not accept.
            objFormatter.Serialize(objStream, 2);
            objFormatter.Serialize(objStream, new NotAScan());
        }
        Assert.Null(m_objForm.loadScan(strScan));
        // OnDeserialized never ran, so the object was never built.
        Assert.False(NotAScan.Made);
        Assert.Equal(FrmMain.pstReaderGenericObj.GetType(), objLoaded.GetType());
        // A second control built from the loaded reader shows the same folder paths and item
        // counts, and Init makes it the form's static reader.
        MainControl objShown = new MainControl("", m_objForm);
        objShown.Init(objLoaded);
        Assert.Equal(Paths(m_objControl.folderTree.Nodes), Paths(objShown.folderTree.Nodes));
        Assert.Same(objLoaded, FrmMain.pstReaderGenericObj);
        // The loaded scan's items still save.
        objShown.CreateControl();
        objShown.Status += (s, e) => m_objStatus.Add(e);
        objShown.folderTree.Nodes.Find("Drafts", true)[0].Checked = true;
        m_objStatus.Clear();
        objShown.RecoverAs(1, Path.Combine(m_strTemp, "loaded.pst"));
        Pump(() => m_objStatus.Any(e => e.StatusPercent == 100));
        Assert.Equal("Export completed successfully.", m_objStatus.Last().StrStatus);
        // The file named loaded.pst is read as XML and holds six Item elements, one per draft.
        Assert.Equal(6, XDocument.Load(Path.Combine(m_strTemp, "loaded.pst")).Descendants("Item").Count());
    }

    // "folder path:item count" of every folder of a PST store below its root.
    static IEnumerable<string> StorePaths(RDOFolder p_objFolder, string p_strPath)
    {
        // Depth-first, parent before children; path parts are joined with /.
        return p_objFolder.Folders.Cast<RDOFolder>().SelectMany(f => new[] { p_strPath + f.Name + ":" + f.Items.Count }.Concat(StorePaths(f, p_strPath + f.Name + "/")));
    }

    [Fact]
    public void RecoverAsPstMakesTheCheckedFoldersWithTheirItems()
    {
        string strPst = Path.Combine(m_strTemp, "out.pst");

        Recover(1, strPst, "Drafts", "Sent Messages");

        // A finished export disposes the control and disables Save as PST.
        Assert.True(m_objControl.IsDisposed);
        Assert.False(Field<ToolStripItem>("MenuItem_SaveAsPST").Enabled);
        Assert.Equal("Export completed successfully.", Field<ToolStripItem>("progressStatusLabel").Text);
        Assert.Equal("2", (string)XElement.Load(strPst).Attribute("Format"));
        // RDO collections are 1-based; the IPM root's first folder is the top folder.
        RDOFolder objTop = new RDOSession().LogonPstStore(strPst).IPMRootFolder.Folders[1];
        Assert.Equal(new[] { "Top of Personal Folders:0", "Top of Personal Folders/Drafts:6", "Top of Personal Folders/Sent Messages:11" }, StorePaths(objTop.m_objStore.IPMRootFolder, ""));
        // Folders keep their checked order: Drafts first with Sent false, Sent Messages second
        // with Sent true.
        Assert.All(objTop.Folders[1].Items.Cast<RDOMail>(), m => Assert.False(m.Sent));
        Assert.All(objTop.Folders[2].Items.Cast<RDOMail>(), m => Assert.True(m.Sent));
        Assert.Contains("Release 9.1.3", objTop.Folders[2].Items.Cast<RDOMail>().Select(m => m.Subject));
    }

    [Fact]
    public void SplitBeginsANewStoreOnceTheCurrentHasReachedTheSize()
    {
        // A split size of 1 GB at 20000 bytes per GB makes each part about 20000 bytes.
        SpiltBySize.PSTSize = 1;
        MainControl.m_lBytesPerGB = 20000;

        // The second run into the same folder: every part starts empty.
        Recover(2, m_strTemp, "Sent Messages");
        Recover(2, m_strTemp, "Sent Messages");

        // Sorting by path length then ordinal puts support_2 before support_10.
        string[] arrStores = Directory.GetFiles(m_strTemp, "support_*.pst").OrderBy(f => f.Length).ThenBy(f => f, StringComparer.Ordinal).ToArray();
        Assert.True(arrStores.Length >= 2);
        // All 11 items are spread over the parts.
        Assert.Equal(11, arrStores.Sum(f => new RDOSession().LogonPstStore(f).IPMRootFolder.Folders[1].Folders[1].Items.Count));
        // Each part but the last reached the size before a new one began, and stayed under twice
        // it.
        Assert.All(arrStores.Take(arrStores.Length - 1), f => Assert.InRange(new FileInfo(f).Length, 20000, 40000));
    }

    [Fact]
    public void CloseStopsTheExportInProgress()
    {
        Open(Sample("support.pst"));
        // Checking the root node checks the whole tree.
        m_objControl.folderTree.Nodes[0].Checked = true;
        m_objStatus.Clear();

        // MSG export to the temp folder, closed at once; DoEvents then runs for about a second so
        // pending work can surface.
        m_objControl.RecoverAs(4, m_strTemp);
        m_objForm.closeToolStripMenuItem_Click(m_objForm, EventArgs.Empty);
        for (int i = 0; i < 100; i++)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }

        Assert.True(m_objControl.IsDisposed);
        // No status and no .msg file: the export stopped before writing.
        Assert.Empty(m_objStatus);
        Assert.Empty(Directory.GetFiles(m_strTemp, "*.msg", SearchOption.AllDirectories));
    }

    [Theory]
    [InlineData(3, ".eml")]
    [InlineData(4, ".msg")]
    public void RecoverAsEmlOrMsgWritesAFileForEachItemInTheFoldersTree(int p_iOption, string p_strExt)
    {
        Recover(p_iOption, m_strTemp, "Drafts", "Sent Messages");

        string strTop = Path.Combine(m_strTemp, "Top of Personal Folders");
        Assert.Equal(new[] { "Drafts", "Sent Messages" }, Directory.GetDirectories(strTop).Select(Path.GetFileName).OrderBy(n => n));
        // Drafts without a subject are named No Subject, with (1) and (2) for repeats.
        Assert.Equal(new[] { "Desktop exploits suspension notice", "No Subject", "No Subject (1)", "No Subject (2)", "Release 9.5.2", "[TEST] Release 9.5.2" },
            Directory.GetFiles(Path.Combine(strTop, "Drafts"), "*" + p_strExt).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal));
        Assert.Equal(11, Directory.GetFiles(Path.Combine(strTop, "Sent Messages"), "*" + p_strExt).Length);
        Assert.True(File.Exists(Path.Combine(strTop, "Sent Messages", "IMPORTANT_ Support portal downtime for maintenance" + p_strExt)));
        string strFile = Path.Combine(strTop, "Drafts", "[TEST] Release 9.5.2" + p_strExt);
        string[] arrRead;
        // EML output is read with MimeKit and MSG with MsgReader into the same four values.
        if (p_iOption == 3)
        {
            MimeMessage objEml = MimeMessage.Load(strFile);
            arrRead = new[] { objEml.Subject, objEml.From.ToString(), objEml.Headers[HeaderId.To], objEml.HtmlBody };
        }
        else
        {
            using (MsgMessage objMsg = new MsgMessage(strFile))
            {
                arrRead = new[] { objMsg.Subject, objMsg.Sender.DisplayName, string.Join(";", objMsg.Recipients.Select(r => r.DisplayName)), objMsg.BodyHtml };
            }
        }
        Assert.Equal("[TEST] Release 9.5.2", arrRead[0]);
        Assert.Contains("RCS Support", arrRead[1]);
        Assert.Contains("Daniele Milan", arrRead[2]);
        Assert.Contains("9.5.2", arrRead[3]);
    }

    [Fact]
    public void RecoverAsEmlKeepsExchangeAddressesAsTheyCame()
    {
        Open(Sample("32-bit.pst"));
        m_objControl.folderTree.SelectedNode = Node("Calendar");
        DataGridView objGrid = Find<DataGridView>("contentGrid");
        // Cell 3 holds the date as text; the header shows it in pattern f.
        Assert.Contains("Date: " + DateTime.Parse((string)objGrid.Rows[0].Cells[3].Value).ToString("f"), Find<Label>("previewHeader").Text);

        Export(3, m_strTemp, "Calendar");

        MimeMessage objEml = MimeMessage.Load(Directory.GetFiles(m_strTemp, "*.eml", SearchOption.AllDirectories).Single());
        // Exchange (EX) addresses are expected unchanged in angle brackets in From, To and Cc.
        Assert.Equal("\"Cyndy Foulkrod\" </O=INRS/OU=FIRST ADMINISTRATIVE GROUP/CN=RECIPIENTS/CN=CFOULKRO>", objEml.Headers[HeaderId.From]);
        Assert.Contains("\"Patty Fukasawa\" </O=INRS/OU=FIRST ADMINISTRATIVE GROUP/CN=RECIPIENTS/CN=Pfukasaw>", objEml.Headers[HeaderId.To]);
        Assert.Contains("\"Vince Raso\" </O=INRS/OU=FIRST ADMINISTRATIVE GROUP/CN=RECIPIENTS/CN=Vraso>", objEml.Headers[HeaderId.Cc]);
    }

    static IEnumerable<string> Paths(TreeNodeCollection p_objNodes)
    {
        // Tree path with item count for each node, parent before children; each Tag holds a
        // Folder.
        return p_objNodes.Cast<TreeNode>().SelectMany(n => new[] { n.FullPath + ":" + ((Folder)n.Tag).Items.Count }.Concat(Paths(n.Nodes)));
    }
}

// A class that is no part of a scan; it notes when a file makes it.
[Serializable]
public class NotAScan
{
    /// <summary>
    /// Set when deserialization finishes; SaveAndOpenScanRoundTrip reads it.
    /// </summary>
    public static bool Made;

    [System.Runtime.Serialization.OnDeserialized]
    void Deserialized(System.Runtime.Serialization.StreamingContext p_objContext)
    {
        Made = true;
    }
}
