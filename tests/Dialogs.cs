/*
 * Test helpers that drive the modal dialog of Program.Main from inside its own message loop and
 * reach the dialog's private members by reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The forms share Application's state under Mono: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PicBatProcess.Tests
{
    /// <summary>
    /// 测试辅助：启动Program.Main，并在其对话框打开后操作它。
    /// </summary>
    internal static class Dialogs
    {
        public static void RunMain(string[] args, Action<Form> act)
        {
            // The WinForms timer fires on this thread while Main's modal dialog pumps messages, so
            // the callback can act on the dialog even though Invoke below blocks until Main
            // returns.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    if (Application.OpenForms.Count == 0)
                    {
                        return;
                    }
                    // Stopped before acting so the callback runs only once, even if act opens
                    // another form.
                    timer.Stop();
                    act(Application.OpenForms[0]);
                };
                timer.Start();
                typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
            }
        }

        public static T Field<T>(Form frm, string name)
        {
            return (T)frm.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
        }

        public static void Click(Form frm, string handler)
        {
            // Handlers are called directly with a null sender, so they must not use it.
            frm.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { null, EventArgs.Empty });
        }

        public static string NewFolder()
        {
            string strPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strPath);
            return strPath;
        }
    }
}
