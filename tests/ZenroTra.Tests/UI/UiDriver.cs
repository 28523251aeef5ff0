using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SYSLocalLibrary;

namespace ZenroTra.Tests.UI
{
    /// <summary>
    /// Answers the program's modal windows under Xvfb: the licence dialog is closed unanswered (so
    /// the copy stays a demo), an open-file dialog gets the queued file names (a queued null cancels it), a folder dialog the folder to pick, every alert box is
    /// recorded (text and icon) and answered with its first button.
    /// </summary>
    internal sealed class UiDriver : IDisposable
    {
        private readonly Timer m_objTimer = new Timer { Interval = 100 };
        public readonly Queue<string[]> FilesToOpen = new Queue<string[]>();
        public string FolderToPick;
        public readonly List<string> Alerts = new List<string>();
        /// <summary>Mono's alert kind of each box (e.g. "Error", "Information").</summary>
        public readonly List<string> AlertIcons = new List<string>();
        public int LicenceDialogs;

        public UiDriver()
        {
            if (ResourceFile.ResourceStrManager == null)
                ResourceFile.ResourceStrManager = new ClassResourceManager("ZenroTra.MailMigrationWizard", typeof(MainForm).Assembly);
            m_objTimer.Tick += delegate { Answer(); };
            m_objTimer.Start();
        }

        private void Answer()
        {
            foreach (Form objForm in Application.OpenForms.Cast<Form>().ToArray())
            {
                string strType = objForm.GetType().Name;
                if (strType == "LicenseActivationForm")
                {
                    LicenceDialogs++;
                    objForm.Close();
                }
                else if (strType == "DialogForm" && objForm.Text == "Open" && FilesToOpen.Count > 0 && FilesToOpen.Peek() == null)
                {
                    FilesToOpen.Dequeue();
                    objForm.Controls.OfType<Button>().First(b => b.Text == "Cancel").PerformClick();
                }
                else if (strType == "DialogForm" && objForm.Text == "Open" && FilesToOpen.Count > 0)
                {
                    ComboBox cmbFileName = objForm.Controls.OfType<ComboBox>().ElementAt(1);
                    cmbFileName.Text = string.Join(" ", FilesToOpen.Dequeue().Select(f => "\"" + f + "\""));
                    objForm.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                }
                else if (strType == "DialogForm" && objForm.Text == "Browse For Folder" && FolderToPick != null)
                {
                    TreeView objTree = objForm.Controls.OfType<TreeView>().First();
                    ((FolderBrowserDialog)Field(objTree, "parentDialog")).SelectedPath = FolderToPick;
                    FolderToPick = null;
                    objForm.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                }
                else if (strType == "MessageBoxForm")
                {
                    Alerts.Add((string)Field(objForm, "msgbox_text"));
                    AlertIcons.Add(Field(objForm, "alert_type").ToString());
                    objForm.Controls.OfType<Button>().First().PerformClick();
                }
            }
        }

        private static object Field(object p_obj, string p_strName)
        {
            return p_obj.GetType().GetField(p_strName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p_obj);
        }

        /// <summary>Pumps the UI until the condition holds (false after the timeout).</summary>
        public static bool WaitFor(Func<bool> p_objCondition, int p_iSeconds = 60)
        {
            DateTime dtEnd = DateTime.Now.AddSeconds(p_iSeconds);
            while (!p_objCondition())
            {
                if (DateTime.Now > dtEnd) return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }

        public void Dispose()
        {
            m_objTimer.Stop();
            m_objTimer.Dispose();
        }
    }
}
