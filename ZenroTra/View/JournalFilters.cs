using System.Windows.Forms;

namespace ZenroTra.View
{
    /// <summary>
    /// Date filter dialog. ISFilterApplied is true only after OK; the presenters read the pickers.
    /// </summary>
    public class JournalFilters : Form
    {
        #region Variables

        public bool ISFilterApplied = false;
        public CheckBox chkIncldDate = new CheckBox { Text = "Include journals by date" };
        public DateTimePicker dtFrom = PanelLayout.Date();
        public DateTimePicker dtTo = PanelLayout.Date(true);

        #endregion

        public JournalFilters()
        {
            Text = "Journal Filters";
            Width = 420;
            Height = 170;
            FlowLayoutPanel objStack = PanelLayout.Stack(this);
            PanelLayout.Row(objStack, chkIncldDate);
            PanelLayout.Row(objStack, PanelLayout.Text("From"), dtFrom, PanelLayout.Text("To"), dtTo);
            PanelLayout.OkCancel(this, objStack, delegate { ISFilterApplied = true; });
        }
    }
}
