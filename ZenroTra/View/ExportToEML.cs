using System.Windows.Forms;
using ZenroTra.Presenter;

namespace ZenroTra.View
{
    /// <summary>
    /// Step-2 options of the EML target: destination, hierarchy and the mail date filter (through
    /// ExportToEMLPresenter).
    /// </summary>
    public class ExportToEML : ExportPanel
    {
        #region Variables

        private ExportToEMLPresenter m_objPresenter;
        public RadioButton rdBtnMailFilters;

        #endregion

        public ExportToEML()
        {
            m_objPresenter = new ExportToEMLPresenter(this);
            rdBtnMailFilters = Toggle("Mail filter", () => m_ISEmailFilter, m_objPresenter.SetMailFilter, delegate { m_ISEmailFilter = false; });
            FlowLayoutPanel objStack = PanelLayout.Stack(this);
            AddDestRow(objStack);
            PanelLayout.Row(objStack, chkMaintainHierarchy, rdBtnMailFilters);
        }
    }
}
