/*
 * Base class for the configuration dialog's tab pages. It keeps the owning dialog and defines
 * no-op hooks that the dialog calls on every tab, each with the shared report.
 */
using XSharp;
using Classmate;

namespace ReportPro3
{
    public class rpAXBaseTab : rpDialog
    {
        protected rpActiveXCfgDlg oAXCfgDlg;

        #region Constructor / Destructor

        public rpAXBaseTab(__Usual[] args) : base(args)
        {
            // args[0] must hold an rpActiveXCfgDlg; any other value makes the cast throw.
            oAXCfgDlg = (rpActiveXCfgDlg)args[0].Value;
        }

        #endregion

        #region Methods

        public virtual void EnableControls(rpReport oReport)
        {
        }

        public virtual void LoadEdits(rpReport oReport)
        {
        }

        public virtual void SetReportAttributes(rpReport oReport)
        {
        }

        #endregion

        #region Properties

        public virtual rpReport Report
        {
            // Reads the dialog's oReport on each access, so a tab always sees the report the
            // dialog currently holds.
            get { return oAXCfgDlg.oReport; }
        }

        #endregion
    }
}
