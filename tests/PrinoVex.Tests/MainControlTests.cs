using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PrinoVex.Recovery.Email;
using PrinoVex.Recovery.PST;
using Xunit;

// The main window for real (under Xvfb): its modal boxes (the demo notice, alerts, questions) are
// answered Yes/OK by a timer on the test's thread, which pumps the messages while it waits.
public class MainControlTests : IDisposable
{
    readonly System.Windows.Forms.Timer m_objCloser = new System.Windows.Forms.Timer { Interval = 100 };
    readonly List<string> m_objBoxes = new List<string>();
    readonly List<StatusEventArgs> m_objStatus = new List<StatusEventArgs>();
    readonly string m_strTemp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mainctl-" + Guid.NewGuid())).FullName;
    readonly FrmMain m_objForm;
    MainControl m_objControl;

    public MainControlTests()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_strTemp);
        m_objCloser.Tick += delegate
        {
            foreach (Form objBox in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
            {
                m_objBoxes.Add(objBox.Text);
                objBox.DialogResult = DialogResult.Yes;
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
        SpiltBySize.PSTSize = 0;
        MainControl.m_lBytesPerGB = 1L << 30;
        Directory.Delete(m_strTemp, true);
    }

    internal static string Sample(string p_strName)
    {
        string strDir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(strDir, "PrinoVex.slnx")))
        {
            strDir = Path.GetDirectoryName(strDir.TrimEnd('/'));
        }
        return Path.Combine(strDir, "..", "shared", "samples", p_strName);
    }

    static void Pump(Func<bool> p_Done)
    {
        Stopwatch objWatch = Stopwatch.StartNew();
        while (!p_Done())
        {
            Assert.True(objWatch.Elapsed.TotalSeconds < 120, "timed out");
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    T Find<T>(string p_strName) where T : Control
    {
        return (T)m_objControl.Controls.Find(p_strName, true)[0];
    }

    // Opens the file as File > Recent files does and waits for the scan's end or the file's close.
    void Open(string p_strPath)
    {
        m_objForm.RecentFiles_Click(p_strPath);
        m_objControl = (MainControl)m_objForm.Controls.Find("MainControl", true)[0];
        m_objControl.Status += (s, e) => m_objStatus.Add(e);
        Pump(() => m_objControl.IsDisposed || m_objStatus.Any(e => e.StatusPercent == 100));
    }

    TreeNode Node(string p_strName)
    {
        return m_objControl.folderTree.Nodes.Find(p_strName, true)[0];
    }

    // Checks the named folders, runs RecoverAs and waits for its end.
    void Recover(int p_iOption, string p_strPath, params string[] p_strFolders)
    {
        Open(Sample("support.pst"));
        foreach (string strFolder in p_strFolders)
        {
            Node(strFolder).Checked = true;
        }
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
        Assert.Same(FrmMain.pstReaderGenericObj.RootFolder, m_objControl.folderTree.Nodes[0].Tag);
        Assert.Contains(Sample("support.pst"), File.ReadAllText(Path.Combine(m_strTemp, "PrinoVex", "RecentFiles.txt")));
        m_objControl.folderTree.SelectedNode = Node("Posta inviata");
        DataGridView objGrid = Find<DataGridView>("contentGrid");
        Assert.Equal(11, objGrid.Rows.Count);
        Assert.Equal("IPM.Note", objGrid.Rows[0].Cells[0].Value);
        m_objControl.folderTree.SelectedNode = Node("Bozze");
        Assert.Equal(6, objGrid.Rows.Count);
        objGrid.CurrentCell = objGrid.Rows[1].Cells[2];
        OutlookItem objItem = (OutlookItem)objGrid.Rows[1].Tag;
        Assert.Contains("Subject: " + objItem.Subject, Find<Label>("previewHeader").Text);
        string strBody = Find<TextBox>("previewBody").Text;
        Assert.True(strBody.Length > 10);
        Assert.DoesNotContain("<", strBody);
    }

    [Fact]
    public void NotAPstIsRefusedAndClosed()
    {
        string strPath = Path.Combine(m_strTemp, "notes.pst");
        File.WriteAllText(strPath, "just some text, not an Outlook data file");

        Open(strPath);

        Assert.True(m_objControl.IsDisposed);
        Assert.Empty(m_objStatus.Where(e => e.StatusPercent == 100));
        Assert.Equal(2, m_objBoxes.Count);
        Assert.Empty(m_objForm.Controls.Find("MainControl", true));
    }

    [Fact]
    public void SaveAndOpenScanRoundTrip()
    {
        Open(Sample("support.pst"));
        string strScan = Path.Combine(m_strTemp, "support.ssf");
        m_objForm.saveScan(FrmMain.pstReaderGenericObj, strScan);
        PSTReaderManager objLoaded = m_objForm.loadScan(strScan);
        File.WriteAllText(strScan, "no scan");

        Assert.Null(m_objForm.loadScan(strScan));
        Assert.Equal(FrmMain.pstReaderGenericObj.GetType(), objLoaded.GetType());
        MainControl objShown = new MainControl("", m_objForm);
        objShown.Init(objLoaded);
        Assert.Equal(Paths(m_objControl.folderTree.Nodes), Paths(objShown.folderTree.Nodes));
        Assert.Same(objLoaded, FrmMain.pstReaderGenericObj);
    }

    static IEnumerable<string> Paths(TreeNodeCollection p_objNodes)
    {
        return p_objNodes.Cast<TreeNode>().SelectMany(n => new[] { n.FullPath + ":" + ((Folder)n.Tag).Items.Count }.Concat(Paths(n.Nodes)));
    }
}
