// Stand-in for the maker's SysFramework.Tools library (not served by any registry): the alert box the
// program shows. A modal WinForms message box with the caller's title, text, buttons and icon,
// returning the user's choice.
using System.Windows.Forms;

namespace SysFramework.Tools
{
    public enum Choice
    {
        OK,
        YESNO,
        ok = OK
    }

    public enum IconType
    {
        Info,
        Information = Info,
        ERROR,
        ALERT,
        warning = ALERT
    }

    public static class SysUtil
    {
        public static DialogResult ShowAlert(string p_strTitle, string p_strText)
        {
            return ShowAlert(p_strTitle, p_strText, Choice.OK, IconType.Info);
        }

        public static DialogResult ShowAlert(string p_strTitle, string p_strText, Choice p_objChoice, IconType p_objIcon)
        {
            MessageBoxButtons objButtons = p_objChoice == Choice.YESNO ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;
            MessageBoxIcon objIcon = p_objIcon == IconType.ERROR ? MessageBoxIcon.Error
                : p_objIcon == IconType.ALERT ? MessageBoxIcon.Warning : MessageBoxIcon.Information;
            return MessageBox.Show(p_strText, p_strTitle, objButtons, objIcon);
        }
    }
}
