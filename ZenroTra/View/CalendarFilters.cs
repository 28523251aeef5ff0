using System.Windows.Forms;

namespace ZenroTra.View
{
    /// <summary>
    /// Date filter dialog. ISFilterApplied is true only after OK; the presenters read the pickers.
    /// </summary>
    public class CalendarFilters : Form
    {
        #region Variables

        public bool ISFilterApplied = false;
        public CheckBox chkBoxIncldDate = new CheckBox { Text = "Include calendar entries by date" };
        public DateTimePicker dtFrom = PanelLayout.Date();
        public DateTimePicker dtTo = PanelLayout.Date(true);

        #endregion

        public CalendarFilters()
        {
            Text = "Calendar Filters";
            Width = 420;
            Height = 170;
            FlowLayoutPanel objStack = PanelLayout.Stack(this);
            PanelLayout.Row(objStack, chkBoxIncldDate);
            PanelLayout.Row(objStack, PanelLayout.Text("From"), dtFrom, PanelLayout.Text("To"), dtTo);
            PanelLayout.OkCancel(this, objStack, delegate { ISFilterApplied = true; });
        }
    }
}
