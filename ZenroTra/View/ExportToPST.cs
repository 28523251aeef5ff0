using System.Windows.Forms;
using ZenroTra.Classes;
using ZenroTra.Presenter;

namespace ZenroTra.View
{
    /// <summary>
    /// Step-2 options of the PST target: destination, hierarchy, split or merge, advanced options,
    /// date filters and duplicate-contact fields (the dialogs run through ExportToPSTPresenter).
    /// </summary>
    public class ExportToPST : ExportPanel
    {
        #region Variables

        private ExportToPSTPresenter m_objPresenter;
        public CheckBox chkAdvSettings;
        public RadioButton rdBtnMailFilters;
        public RadioButton rdBtnCalFilters;
        public RadioButton rdBtnTaskFilters;
        public RadioButton rdBtnJournalFilters;
        public CheckBox chkBoxExcldDupContacts;
        public CheckBox chkMergePST = new CheckBox { Text = "Merge all into one PST" };
        public CheckBox chkSplitPST = new CheckBox { Text = "Split PST at" };
        public NumericUpDown numSplitLimit = new NumericUpDown { Minimum = 1, Maximum = 100000, Value = 5, Width = 70 };
        public ComboBox cmbSplitType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 60 };

        #endregion

        public ExportToPST()
        {
            m_objPresenter = new ExportToPSTPresenter(this);
            chkAdvSettings = Check("Advanced settings", m_objPresenter.AdvSettings, delegate { m_ISAdvSettings = false; });
            rdBtnMailFilters = Toggle("Mail filter", () => m_ISEmailFilter, m_objPresenter.SetMailFilter, delegate { m_ISEmailFilter = false; });
            rdBtnCalFilters = Toggle("Calendar filter", () => m_ISCalFilter, m_objPresenter.SetCalFilter, delegate { m_ISCalFilter = false; });
            rdBtnTaskFilters = Toggle("Task filter", () => m_ISTaskFilter, m_objPresenter.SetTaskFilter, delegate { m_ISTaskFilter = false; });
            rdBtnJournalFilters = Toggle("Journal filter", () => m_ISJournalFilter, m_objPresenter.SetJournalFilter, delegate { m_ISJournalFilter = false; });
            chkBoxExcldDupContacts = Check("Exclude duplicate contacts", m_objPresenter.SetContFilter, delegate { m_ISDupContFields = false; });
            cmbSplitType.Items.AddRange(new object[] { "MB", "GB" });
            cmbSplitType.SelectedIndex = 1;

            FlowLayoutPanel objStack = PanelLayout.Stack(this);
            AddDestRow(objStack);
            PanelLayout.Row(objStack, chkMaintainHierarchy, chkMergePST);
            PanelLayout.Row(objStack, chkSplitPST, numSplitLimit, cmbSplitType);
            PanelLayout.Row(objStack, rdBtnMailFilters, rdBtnCalFilters, rdBtnTaskFilters, rdBtnJournalFilters);
            PanelLayout.Row(objStack, chkBoxExcldDupContacts, chkAdvSettings);
        }

        #region Methods

        public override FilterOptions GetFilterOptions()
        {
            FilterOptions objOptions = base.GetFilterOptions();
            objOptions.ISMergePST = chkMergePST.Checked;
            objOptions.ISSplitPST = chkSplitPST.Checked;
            objOptions.SplitType = cmbSplitType.SelectedItem.ToString();
            objOptions.Splitlimit = (int)numSplitLimit.Value;
            return objOptions;
        }

        #endregion
    }
}
