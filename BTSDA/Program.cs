using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BTSDALib;
using Common;

namespace BTSDA
{
    /// <summary>
    /// The start: opens the test named on the command line (or chosen in an open-file dialog) in a
    /// ChildFrame, and each data-filter result in another, and runs until the last one closes;
    /// then it saves the settings.
    /// </summary>
    public static class Program
    {
        private static readonly ApplicationContext _context = new ApplicationContext();
        private static SysConfigParam _sysConfig;

        /// <summary>
        /// The open test windows.
        /// </summary>
        public static List<ChildFrame> Frames { get; } = new List<ChildFrame>();

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string strPath = args.Length > 0 ? args[0] : AskForFile();
            if (string.IsNullOrEmpty(strPath))
            {
                return;
            }
            Open(strPath);
            Application.Run(_context);
        }

        /// <summary>
        /// Shows the test at strPath (.nda, .ndax, .ndf or .ndc) in a new ChildFrame.
        /// </summary>
        public static ChildFrame Open(string strPath)
        {
            if (_sysConfig == null)
            {
                _sysConfig = new SysConfigParam();
                _sysConfig.Load();
            }
            var frame = new ChildFrame();
            frame.SysConfig = _sysConfig;
            frame.FilePathName = Path.GetFullPath(strPath);
            if (Path.GetExtension(strPath).ToLower() == ".ndc")
            {
                frame.BTSDataa.SetFilePathType(BTSData.OpenFileType.ndc);
            }
            frame.Text = Path.GetFileName(strPath);
            frame.OnOpenNewFile += (sender, e) => Open(e.FilePath);
            frame.OnConfigChanged += (sender, e) => Frames.ForEach(f => f.OnConfigInfoChanged(e));
            frame.OpenNdcFinished += (sender, e) => frame.Text = frame.BTSDataa.FileName();
            frame.FormClosed += (sender, e) =>
            {
                Frames.Remove(frame);
                if (Frames.Count == 0)
                {
                    // The settings changed in the windows (the log lights, ...) are kept for the next start.
                    _sysConfig.Save();
                    _context.ExitThread();
                }
            };
            Frames.Add(frame);
            frame.Show();
            return frame;
        }

        private static string AskForFile()
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "Test files (*.ndax;*.nda;*.ndf;*.ndc)|*.ndax;*.nda;*.ndf;*.ndc|All files (*.*)|*.*";
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }
    }
}
