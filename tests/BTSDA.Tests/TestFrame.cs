using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BTSDALib;
using Xunit;

// The settings classes keep the last loaded file in static state and the windows share one
// display, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BTSDA.Tests
{
    /// <summary>
    /// Opens a test in a ChildFrame as the program does (Program.Open) and waits for its load.
    /// The settings go to a folder of the test run's own.
    /// </summary>
    internal static class TestFrame
    {
        static TestFrame()
        {
            string dir = Path.Combine(Path.GetTempPath(), "BTSDA.Tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        }

        /// <summary>
        /// A copy of one of the program's example tests, in a folder of its own; "example.ndc" is
        /// the main .ndc file of the example as it lies in its .ndax.
        /// </summary>
        public static string Example(string name = "example.ndax")
        {
            if (name == "example.ndc")
            {
                string err = string.Empty;
                return Common.Ndax.OpenFile(Example(), null, ref err).FullFilePathMain;
            }
            string dir = Path.Combine(Path.GetTempPath(), "BTSDA.Example-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "examples", name), path);
            return path;
        }

        public static ChildFrame Open(string path)
        {
            ChildFrame frame = Program.Open(path);
            WaitLoaded(frame);
            return frame;
        }

        public static void WaitLoaded(ChildFrame frame)
        {
            WaitUntil(() => !Get<bool>(frame, "_isLoading") && frame.BTSDataa.CycleList.Count > 0);
        }

        public static void WaitUntil(Func<bool> condition, int timeoutMs = 30000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                {
                    throw new TimeoutException();
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Application.DoEvents();
        }

        /// <summary>
        /// A private field of the window (its controls and state).
        /// </summary>
        public static T Get<T>(object obj, string field)
        {
            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (info != null)
                {
                    return (T)info.GetValue(obj);
                }
            }
            throw new MissingFieldException(obj.GetType().Name, field);
        }

        /// <summary>A control of the window by its name, at any depth.</summary>
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>When a modal dialog of type T shows, act on it (set its inputs, press OK).</summary>
        public static void OnDialog<T>(Action<T> act) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }
    }
}
