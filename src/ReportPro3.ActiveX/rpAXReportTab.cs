/*
 * Report tab page: shows the report file, title and description, and lets the user load a
 * different report file. LoadEdits reads the three string attributes. There is no
 * SetReportAttributes or EnableControls override, so the base no-ops run: these edits are never
 * written back, and the file button stays usable with no report loaded. The file button closes the
 * current report, loads the chosen file, then has the owning dialog refresh and re-enable every
 * tab.
 */
using System;
using System.Runtime.InteropServices;
using XSharp;
using Classmate;

namespace ReportPro3
{
    public class rpAXReportTab : rpAXBaseTab
    {
        private const uint RPAI_DESCRIPTION = 10001u;
        private const uint RPAI_REPORTFILE = 10002u;
        private const uint RPAI_TITLE = 10003u;
        private const int IDC_RPTFILETEXT = 100;
        private const int IDC_RPTFILEEDIT = 101;
        private const int IDC_RPTFILEBTN = 102;
        private const int IDC_TITLETEXT = 103;
        private const int IDC_TITLEEDIT = 104;
        private const int IDC_DESCRIPTIONTEXT = 105;
        private const int IDC_DESCRIPTIONEDIT = 106;

        public cTextControl oDCRptFileText;
        public cSingleLineEdit oDCRptFileEdit;
        public cSpeedButton oCCRptFileBtn;
        public cTextControl oDCTitleText;
        public cSingleLineEdit oDCTitleEdit;
        public cTextControl oDCDescriptionText;
        public cMultiLineEdit oDCDescriptionEdit;

        #region Constructor / Destructor

        public rpAXReportTab(__Usual[] args) : base(args)
        {
            IntPtr hInstance = Marshal.GetHINSTANCE(typeof(ReportPro3_ActiveX.Functions).Module);

            oDCRptFileText = new cTextControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_RPTFILETEXT, hInstance })) });
            oDCRptFileEdit = new cSingleLineEdit(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_RPTFILEEDIT, hInstance })) });
            oCCRptFileBtn = new cSpeedButton(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_RPTFILEBTN, hInstance })) });
            // The symbol names the handler RptFileBtn below.
            oCCRptFileBtn.InvokeMethod = Symbols._rptfilebtn;
            oDCTitleText = new cTextControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_TITLETEXT, hInstance })) });
            oDCTitleEdit = new cSingleLineEdit(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_TITLEEDIT, hInstance })) });
            oDCDescriptionText = new cTextControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_DESCRIPTIONTEXT, hInstance })) });
            oDCDescriptionEdit = new cMultiLineEdit(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_DESCRIPTIONEDIT, hInstance })) });

            // Runs after the controls exist, because PostInit sets their captions.
            this.PostInit(oAXCfgDlg, default(__Usual));
        }

        #endregion

        #region Methods

        /// <summary>
        /// All three values are read into one shared buffer in turn.
        /// </summary>
        public override void LoadEdits(rpReport oReport)
        {
            string cString = "";

            if (oReport.IsValid)
            {
                oReport.GetReportStringAttribute(RPAI_REPORTFILE, ref cString);
                oDCRptFileEdit.TextValue = cString;

                oReport.GetReportStringAttribute(RPAI_TITLE, ref cString);
                oDCTitleEdit.TextValue = cString;

                oReport.GetReportStringAttribute(RPAI_DESCRIPTION, ref cString);
                oDCDescriptionEdit.TextValue = cString;
            }
            else
            {
                // With no valid report, the edits are blanked.
                oDCRptFileEdit.TextValue = "";
                oDCTitleEdit.TextValue = "";
                oDCDescriptionEdit.TextValue = "";
            }
        }

        /// <summary>
        /// Sets label captions only. The file button gets no caption here.
        /// </summary>
        public override cWindow PostInit(cWindow oParent, __Usual uExtra)
        {
            oDCRptFileText.Caption = ReportPro3_Rdd.Functions.rpLangString(4290u);

            oDCTitleText.Caption = ReportPro3_Rdd.Functions.rpLangString(4291u);

            oDCDescriptionText.Caption = ReportPro3_Rdd.Functions.rpLangString(4292u);

            return this;
        }

        public virtual void RptFileBtn()
        {
            cOpenFileDialog oDlg;
            rpReport oReport;

            oDlg = new cOpenFileDialog(new __Usual[] { new __Usual(this) });
            oDlg.Caption = ReportPro3_Rdd.Functions.rpLangString(4293u);
            // Filters is an array with one entry, a pair of localized description and pattern
            // strings.
            oDlg.Filters = new __Array(new __Usual[] { new __Array(new __Usual[] { ReportPro3_Rdd.Functions.rpLangString(4294u), ReportPro3_Rdd.Functions.rpLangString(4295u) }) });
            // If the dialog returns false, for example when the user cancels, the current report
            // is left untouched.
            if (!oDlg.Show(1))
            {
                return;
            }

            // Repaints the tab before the close and load steps run.
            this.UpdateWindow();

            // Close current report
            oReport = this.Report;
            // If the old report will not close, an error is shown and the new file is not loaded,
            // so the old report stays active.
            if (!oReport.CloseReport())
            {
                ReportPro3_Rdd.Functions.ErrorMsg(new __Usual(this), ReportPro3_Rdd.Functions.rpLangString(4296u), ReportPro3_Rdd.Functions.rpLangString(4297u));
                return;
            }

            // Load the report
            oReport.LoadReport(oDlg.File);

            // Refresh the dialog
            oAXCfgDlg.LoadEdits();
            // All tabs are refreshed before the validity check, so after a failed load they
            // already show blank, disabled fields.
            oAXCfgDlg.EnableControls();

            // Did it load correctly?
            if (!oReport.IsValid)
            {
                // A load that leaves the report invalid is closed again before the error is shown.
                oReport.CloseReport();
                ReportPro3_Rdd.Functions.ErrorMsg(new __Usual(this), ReportPro3_Rdd.Functions.rpLangString(4298u), ReportPro3_Rdd.Functions.rpLangString(4299u));
                return;
            }
        }

        #endregion
    }
}
