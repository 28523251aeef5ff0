using System.Collections;
using System.Windows.Forms;

namespace ZenroTra.View
{
    /// <summary>
    /// Picks the contact fields that make two contacts duplicates. After OK, ISFilterApplied is
    /// true and m_objArrList holds the names of the ticked fields.
    /// </summary>
    public class DupContactsFields : Form
    {
        #region Variables

        public bool ISFilterApplied = false;
        public ArrayList m_objArrList = new ArrayList();

        public CheckBox chkBoxFullName = new CheckBox { Text = "Full Name", Checked = true, Tag = "FullName" };
        public CheckBox chkBoxMailAddr = new CheckBox { Text = "Email Address", Checked = true, Tag = "Email1Address" };
        public CheckBox chkBoxMobileNo = new CheckBox { Text = "Mobile Number", Checked = true, Tag = "MobileTelephoneNumber" };
        public CheckBox chkBoxJobTitle = new CheckBox { Text = "Job Title", Tag = "JobTitle" };
        public CheckBox chkBusinessAddr = new CheckBox { Text = "Business Address", Tag = "BusinessAddress" };
        public CheckBox chkBoxHomePhNo = new CheckBox { Text = "Home Phone", Tag = "HomeTelephoneNumber" };
        public CheckBox chkBoxLocation = new CheckBox { Text = "Location", Tag = "Location" };
        public CheckBox chkBoxCategories = new CheckBox { Text = "Categories", Tag = "Categories" };
        public CheckBox chkBoxCompany = new CheckBox { Text = "Company", Tag = "CompanyName" };
        public CheckBox chkBoxBirthDay = new CheckBox { Text = "Birthday", Tag = "Birthday" };
        public CheckBox chkBoxBussinessFaxNo = new CheckBox { Text = "Business Fax", Tag = "BusinessFaxNumber" };
        public CheckBox chkBoxBussinessPhNo = new CheckBox { Text = "Business Phone", Tag = "BusinessTelephoneNumber" };

        #endregion

        public DupContactsFields()
        {
            Text = "Duplicate Contact Fields";
            Width = 420;
            Height = 260;
            FlowLayoutPanel objStack = PanelLayout.Stack(this);
            CheckBox[] objBoxes = { chkBoxFullName, chkBoxMailAddr, chkBoxMobileNo, chkBoxJobTitle, chkBusinessAddr, chkBoxHomePhNo,
                chkBoxLocation, chkBoxCategories, chkBoxCompany, chkBoxBirthDay, chkBoxBussinessFaxNo, chkBoxBussinessPhNo };
            for (int i = 0; i < objBoxes.Length; i += 3)
                PanelLayout.Row(objStack, objBoxes[i], objBoxes[i + 1], objBoxes[i + 2]);
            PanelLayout.OkCancel(this, objStack, delegate
            {
                ISFilterApplied = true;
                m_objArrList = new ArrayList();
                foreach (CheckBox objBox in objBoxes)
                    if (objBox.Checked)
                        m_objArrList.Add(objBox.Tag);
            });
        }
    }
}
