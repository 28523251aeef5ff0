using System;
using System.Windows.Forms;

namespace ZenroTra.View
{
    /// <summary>
    /// Lays the target panels and option dialogs out as a stack of rows, so they need no designer
    /// coordinates.
    /// </summary>
    internal static class PanelLayout
    {
        #region Methods

        internal static FlowLayoutPanel Stack(Control p_objOwner)
        {
            FlowLayoutPanel objStack = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            p_objOwner.Controls.Add(objStack);
            return objStack;
        }

        internal static void Row(FlowLayoutPanel p_objStack, params Control[] p_objCtrls)
        {
            FlowLayoutPanel objRow = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0) };
            foreach (Control objCtrl in p_objCtrls)
            {
                if (objCtrl is ButtonBase || objCtrl is Label)
                    objCtrl.AutoSize = true;
                objRow.Controls.Add(objCtrl);
            }
            p_objStack.Controls.Add(objRow);
        }

        internal static Label Text(string p_strText)
        {
            return new Label { Text = p_strText, AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
        }

        /// <summary>
        /// Adds OK and Cancel to a modal dialog. OK runs p_objOnOk (which sets the dialog's result
        /// flag) and closes; Cancel and the close box leave the flag false.
        /// </summary>
        internal static void OkCancel(Form p_objForm, FlowLayoutPanel p_objStack, Action p_objOnOk)
        {
            Button btnOk = new Button { Name = "btnOk", Text = "OK" };
            Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnOk.Click += delegate { p_objOnOk(); p_objForm.DialogResult = DialogResult.OK; p_objForm.Close(); };
            Row(p_objStack, btnOk, btnCancel);
            p_objForm.AcceptButton = btnOk;
            p_objForm.CancelButton = btnCancel;
            p_objForm.StartPosition = FormStartPosition.CenterParent;
            p_objForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            p_objForm.MaximizeBox = false;
            p_objForm.MinimizeBox = false;
            p_objForm.ShowInTaskbar = false;
        }

        /// <summary>
        /// A date picker set to today; an end picker keeps the last second of the day, which a
        /// picked date keeps, so the range includes its last day.
        /// </summary>
        internal static DateTimePicker Date(bool p_IsEnd = false)
        {
            return new DateTimePicker { Format = DateTimePickerFormat.Short, Value = p_IsEnd ? DateTime.Today.AddDays(1).AddSeconds(-1) : DateTime.Today, Width = 110 };
        }

        #endregion
    }
}
