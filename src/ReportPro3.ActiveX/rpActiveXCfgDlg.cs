/*
 * Modal configuration dialog for a report, holding a tab control with Report, Print, Preview and
 * Export pages. InitParams stores the report and runs the dialog modally. OnInitDialog builds the
 * buttons and tabs, then fills and enables them from that report. LoadEdits, EnableControls and
 * SetReportAttributes fan out to each tab. OK, Cancel and the system Close command end the dialog
 * with 1, 0 and 0. The caller decides whether to commit with SetReportAttributes after a result of
 * 1.
 */
using System;
using System.Runtime.InteropServices;
using XSharp;
using Classmate;

namespace ReportPro3
{
    public class rpActiveXCfgDlg : cModalDialog
    {
        private const int TAB_1 = 100;
        private const int IDC_OKBTN = 101;
        private const int IDC_CANCELBTN = 102;
        private const uint SC_CLOSE = 0xF060u;

        protected cTabControl oDCTabControl;
        protected cPushButton oCCOKBtn;
        protected cPushButton oCCCancelBtn;
        protected rpAXReportTab oRptTab;
        protected rpAXPrintTab oPrintTab;
        protected rpAXPreviewTab oPreviewTab;
        protected rpAXExportTab oExportTab;
        public rpReport oReport;

        #region Constructor / Destructor

        /// <summary>
        /// Does nothing; all controls and tabs are created in OnInitDialog, so those fields stay
        /// null until the dialog window exists.
        /// </summary>
        public rpActiveXCfgDlg(__Usual[] args) : base(args)
        {
        }

        #endregion

        #region Methods

        public virtual void CancelBtn()
        {
            this.EndDialog(0);
        }

        public virtual void EnableControls()
        {
            // Visits each page by index; every page must derive from rpAXBaseTab or the cast
            // throws. The four added in OnInitDialog all do.
            for (int dwI = 0; dwI <= oDCTabControl.TabCount - 1; dwI++)
            {
                ((rpAXBaseTab)oDCTabControl.GetPageFromIndex((uint)dwI)).EnableControls(oReport);
            }
        }

        public virtual bool InitParams(rpReport oReport)
        {
            // oReport must be set before Show, because OnInitDialog loads and enables the tabs
            // from it.
            this.oReport = oReport;
            this.Show(1);
            // Show blocks until EndDialog. Only a result of 1, from OK, returns true; Cancel and
            // Close return false.
            return this.Result == 1;
        }

        public virtual void LoadEdits()
        {
            // Each tab reads the shared oReport; tabs with no LoadEdits override do nothing.
            for (int dwI = 0; dwI <= oDCTabControl.TabCount - 1; dwI++)
            {
                ((rpAXBaseTab)oDCTabControl.GetPageFromIndex((uint)dwI)).LoadEdits(oReport);
            }
        }

        public virtual void OKBtn()
        {
            // Ends with 1 but commits nothing; the caller must call SetReportAttributes.
            this.EndDialog(1);
        }

        public override int OnHelp(cEvent oEvent)
        {
            // Invoke HTML Help
            Classmate_Gui.Functions.HelpShowTopic(this, XSharp.Core.Functions.WorkDir() + "AxDevGuide", "Configuration Dialog");
            return 1;
        }

        /// <summary>
        /// Creation order matters: the tab control must exist before tabs are added. LoadEdits and
        /// EnableControls must come after all four AddTab calls, or their loops would miss pages.
        /// </summary>
        public override int OnInitDialog(cEvent oEvent)
        {
            IntPtr hInstance = Marshal.GetHINSTANCE(typeof(ReportPro3_ActiveX.Functions).Module);

            oDCTabControl = new cTabControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { TAB_1, hInstance })) });
            oCCOKBtn = new cPushButton(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_OKBTN, hInstance })) });
            oCCOKBtn.InvokeMethod = Symbols._okbtn;
            oCCCancelBtn = new cPushButton(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_CANCELBTN, hInstance })) });
            oCCCancelBtn.InvokeMethod = Symbols._cancelbtn;
            this.Caption = ReportPro3_Rdd.Functions.rpLangString(4285u);
            oCCOKBtn.Caption = ReportPro3_Rdd.Functions.rpLangString(4005u);
            oCCCancelBtn.Caption = ReportPro3_Rdd.Functions.rpLangString(4002u);
            // Each tab gets this dialog as args[0], which rpAXBaseTab casts back to
            // rpActiveXCfgDlg.
            oRptTab = new rpAXReportTab(new __Usual[] { new __Usual(this) });
            oDCTabControl.AddTab(ReportPro3_Rdd.Functions.rpLangString(4286u), oRptTab, -1);
            oPrintTab = new rpAXPrintTab(new __Usual[] { new __Usual(this) });
            oDCTabControl.AddTab(ReportPro3_Rdd.Functions.rpLangString(4287u), oPrintTab, -1);
            oPreviewTab = new rpAXPreviewTab(new __Usual[] { new __Usual(this) });
            oDCTabControl.AddTab(ReportPro3_Rdd.Functions.rpLangString(4288u), oPreviewTab, -1);
            oExportTab = new rpAXExportTab(new __Usual[] { new __Usual(this) });
            oDCTabControl.AddTab(ReportPro3_Rdd.Functions.rpLangString(4289u), oExportTab, -1);
            this.LoadEdits();
            this.EnableControls();
            return base.OnInitDialog(oEvent);
        }

        /// <summary>
        /// Handles window-menu commands such as the title-bar close box.
        /// </summary>
        public override int OnSysCommand(cEvent oEvent)
        {
            uint dwCode = oEvent.wParam;

            // Win32 reserves the low four bits of wParam, so they are masked off before comparing
            // with SC_CLOSE (0xF060). Close is handled like Cancel, and returning 1 skips the base
            // handling.
            if ((dwCode & 0xFFF0u) == SC_CLOSE)
            {
                this.EndDialog(0);
                return 1;
            }
            return base.OnSysCommand(oEvent);
        }

        /// <summary>
        /// Writes the tabs in a fixed order, and each tab skips writing when the report is invalid.
        /// </summary>
        public virtual void SetReportAttributes()
        {
            oRptTab.SetReportAttributes(oReport);
            oPrintTab.SetReportAttributes(oReport);
            oPreviewTab.SetReportAttributes(oReport);
            oExportTab.SetReportAttributes(oReport);
        }

        #endregion
    }
}
