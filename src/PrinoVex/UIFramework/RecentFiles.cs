/*
 * Keeps a most-recent-first list of at most five file paths and mirrors it into a menu whose items
 * call back with their own path. The list is stored one path per line in a text file under the
 * user's application data folder. Init must run before Add, since it sets the menu and callback
 * that fillMenu uses. Each Add moves the path to the front, trims the list, saves it and rebuilds
 * the menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace PrinoVex.UIFramework
{
    /// <summary>
    /// The last opened PST files, kept across runs in the user's application data folder and
    /// listed under File > Recent files; clicking one calls the method given to Init.
    /// </summary>
    public static class RecentFiles
    {
        public delegate void MethodToCall(string p_strFilePath);

        private static readonly log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EmailRecoveryPSTUI");
        /// <summary>
        /// Add enforces this cap, but Init does not when it loads the file.
        /// </summary>
        private const int m_iMaxFiles = 5;
        private static ToolStripMenuItem m_objMenu;
        private static MethodToCall m_method;
        private static List<string> m_objFiles = new List<string>();

        static string ListPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PrinoVex", "RecentFiles.txt"); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init(ToolStripMenuItem p_objMenu, MethodToCall p_method)
        {
            m_objMenu = p_objMenu;
            m_method = p_method;
            // Lines are taken as stored, so a file with more than five lines shows all of them
            // until the next Add trims it.
            m_objFiles = File.Exists(ListPath) ? new List<string>(File.ReadAllLines(ListPath)) : new List<string>();
            fillMenu();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Add(string p_strFilePath)
        {
            // Removing first keeps paths unique under exact, case-sensitive matching and moves a
            // reopened file to the top; with five entries, a new path makes six and RemoveRange(5,
            // 1) drops the oldest.
            m_objFiles.Remove(p_strFilePath);
            m_objFiles.Insert(0, p_strFilePath);
            if (m_objFiles.Count > m_iMaxFiles)
            {
                m_objFiles.RemoveRange(m_iMaxFiles, m_objFiles.Count - m_iMaxFiles);
            }
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ListPath));
                File.WriteAllLines(ListPath, m_objFiles);
            }
            catch (Exception ex)
            {
                // A failed save is only logged, and the in-memory list and the menu are still
                // updated.
                m_objLogFile.Fatal(ex.Message);
                m_objLogFile.Fatal(ex.StackTrace);
            }
            fillMenu();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void fillMenu()
        {
            m_objMenu.DropDownItems.Clear();
            foreach (string strFilePath in m_objFiles)
            {
                // Each item's click handler captures its own copy of the path.
                string strPath = strFilePath;
                m_objMenu.DropDownItems.Add(strPath, null, delegate { m_method(strPath); });
            }
            m_objMenu.Enabled = m_objFiles.Count > 0;
        }
    }
}
