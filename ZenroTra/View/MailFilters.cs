using System;
using System.Windows.Forms;

namespace ZenroTra.View
{
    /// <summary>
    /// Mail date filter dialog. ISFilterApplied is true only after OK; EmailFrom/EmailTo then hold
    /// the chosen range, from the start of the first day to the end of the last.
    /// </summary>
    public class MailFilters : Form
    {
        #region Variables

        public bool ISFilterApplied = false;
        public DateTime EmailFrom;
        public DateTime EmailTo;
        public CheckBox chkBoxIncldDate = new CheckBox { Text = "Include mails by date" };
        public DateTimePicker dtEmailFrom = PanelLayout.Date();
        public DateTimePicker dtEmailTo = PanelLayout.Date();

        #endregion

        public MailFilters()
        {
            Text = "Mail Filters";
            Width = 420;
            Height = 170;
            FlowLayoutPanel objStack = PanelLayout.Stack(this);
            PanelLayout.Row(objStack, chkBoxIncldDate);
            PanelLayout.Row(objStack, PanelLayout.Text("From"), dtEmailFrom, PanelLayout.Text("To"), dtEmailTo);
            PanelLayout.OkCancel(this, objStack, delegate
            {
                ISFilterApplied = true;
                EmailFrom = dtEmailFrom.Value.Date;
                EmailTo = dtEmailTo.Value.Date.AddDays(1).AddTicks(-1);
            });
        }
    }
}
