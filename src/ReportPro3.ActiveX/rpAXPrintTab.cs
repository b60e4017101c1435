/*
 * Print tab page: edits for the print job name, print dialog caption and message, and a masked
 * edit with a spinner for the copy count, all mapped to report attributes. LoadEdits fills the
 * controls from the report, or uses blank text and one copy when the report is invalid.
 * SetReportAttributes writes them back. The print button commits all tabs through the owning
 * dialog, asks the report to show its print dialog, and prints only when that call returns true.
 */
using System;
using System.Runtime.InteropServices;
using XSharp;
using Classmate;

namespace ReportPro3
{
    public class rpAXPrintTab : rpAXBaseTab
    {
        private const uint RPAI_COPIES = 11002u;
        private const uint RPAI_PRINTDLGCAPTION = 11020u;
        private const uint RPAI_PRINTJOB = 11021u;
        private const uint RPAI_PRINTDLGMSG = 11022u;
        private const int IDC_PRINTJOBTEXT = 100;
        private const int IDC_PRINTJOBEDIT = 101;
        private const int IDC_DLGCAPTIONTEXT = 102;
        private const int IDC_DLGCAPTIONEDIT = 103;
        private const int IDC_DLGMSGTEXT = 104;
        private const int IDC_DLGMSGEDIT = 105;
        private const int IDC_COPIESTEXT = 106;
        private const int IDC_COPIESEDIT = 107;
        private const int IDC_COPIESSPINNER = 108;
        private const int IDC_PRINTBTN = 109;

        public cTextControl oDCPrintJobText;
        public cSingleLineEdit oDCPrintJobEdit;
        public cTextControl oDCDlgCaptionText;
        public cSingleLineEdit oDCDlgCaptionEdit;
        public cTextControl oDCDlgMsgText;
        public cSingleLineEdit oDCDlgMsgEdit;
        public cTextControl oDCCopiesText;
        public cMaskedEdit oDCCopiesEdit;
        public cVerticalSpinner oDCCopiesSpinner;
        public cPushButton oCCPrintBtn;

        #region Constructor / Destructor

        public rpAXPrintTab(__Usual[] args) : base(args)
        {
            // Every control is bound by resource ID against this module's instance.
            IntPtr hInstance = Marshal.GetHINSTANCE(typeof(ReportPro3_ActiveX.Functions).Module);

            oDCPrintJobText = new cTextControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_PRINTJOBTEXT, hInstance })) });
            oDCPrintJobEdit = new cSingleLineEdit(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_PRINTJOBEDIT, hInstance })) });
            oDCDlgCaptionText = new cTextControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_DLGCAPTIONTEXT, hInstance })) });
            oDCDlgCaptionEdit = new cSingleLineEdit(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_DLGCAPTIONEDIT, hInstance })) });
            oDCDlgMsgText = new cTextControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_DLGMSGTEXT, hInstance })) });
            oDCDlgMsgEdit = new cSingleLineEdit(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_DLGMSGEDIT, hInstance })) });
            oDCCopiesText = new cTextControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_COPIESTEXT, hInstance })) });
            oDCCopiesEdit = new cMaskedEdit(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_COPIESEDIT, hInstance })) });
            oDCCopiesSpinner = new cVerticalSpinner(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_COPIESSPINNER, hInstance })) });
            oCCPrintBtn = new cPushButton(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_PRINTBTN, hInstance })) });
            // The symbol names the handler PrintBtn below.
            oCCPrintBtn.InvokeMethod = Symbols._printbtn;

            // Runs after the controls exist, because PostInit sets their captions.
            this.PostInit(oAXCfgDlg, default(__Usual));
        }

        #endregion

        #region Methods

        /// <summary>
        /// The masked edit and the spinner both follow IsValid, so the copy count cannot be changed
        /// while no report is loaded.
        /// </summary>
        public override void EnableControls(rpReport oReport)
        {
            bool lFlag;
            lFlag = oReport.IsValid;
            oDCPrintJobEdit.Enabled = lFlag;
            oDCDlgCaptionEdit.Enabled = lFlag;
            oDCDlgMsgEdit.Enabled = lFlag;
            oDCCopiesEdit.Enabled = lFlag;
            oDCCopiesSpinner.Enabled = lFlag;
            oCCPrintBtn.Enabled = lFlag;
        }

        /// <summary>
        /// The three string attributes share one buffer, read in turn.
        /// </summary>
        public override void LoadEdits(rpReport oReport)
        {
            string cString = "";
            int iVal = 0;

            if (oReport.IsValid)
            {
                oReport.GetReportStringAttribute(RPAI_PRINTJOB, ref cString);
                oDCPrintJobEdit.TextValue = cString;

                oReport.GetReportStringAttribute(RPAI_PRINTDLGCAPTION, ref cString);
                oDCDlgCaptionEdit.TextValue = cString;

                oReport.GetReportStringAttribute(RPAI_PRINTDLGMSG, ref cString);
                oDCDlgMsgEdit.TextValue = cString;

                oReport.GetReportIntAttribute(RPAI_COPIES, ref iVal);
                // The copy count goes to both the masked edit and the spinner so they show the
                // same number.
                oDCCopiesEdit.Value = iVal;
                // Position is a short, so counts above 32767 wrap when cast.
                oDCCopiesSpinner.Position = (short)iVal;
            }
            else
            {
                oDCPrintJobEdit.TextValue = "";
                oDCDlgCaptionEdit.TextValue = "";
                oDCDlgMsgEdit.TextValue = "";
                // Without a report, one copy is shown as the default.
                oDCCopiesEdit.Value = 1;
                oDCCopiesSpinner.Position = 1;
            }
        }

        /// <summary>
        /// Ignores its parameters and sets captions only. String 4287 labels the print button and
        /// also this tab in the dialog.
        /// </summary>
        public override cWindow PostInit(cWindow oParent, __Usual uExtra)
        {
            oDCPrintJobText.Caption = ReportPro3_Rdd.Functions.rpLangString(4300u);

            oDCDlgCaptionText.Caption = ReportPro3_Rdd.Functions.rpLangString(4301u);

            oDCDlgMsgText.Caption = ReportPro3_Rdd.Functions.rpLangString(4302u);

            oDCCopiesText.Caption = ReportPro3_Rdd.Functions.rpLangString(4303u);

            oCCPrintBtn.Caption = ReportPro3_Rdd.Functions.rpLangString(4287u);

            return this;
        }

        public virtual void PrintBtn()
        {
            rpReport oReport;

            oReport = this.Report;

            if (oReport.IsValid)
            {
                // All four tabs are committed to the report before the print dialog opens.
                oAXCfgDlg.SetReportAttributes();

                // If ShowPrintDlg returns false, nothing is printed, though the attributes written
                // just above remain in the report.
                if (oReport.ShowPrintDlg(0))
                {
                    oReport.Print();
                }
            }
        }

        /// <summary>
        /// Attributes are written only for a valid report.
        /// </summary>
        public override void SetReportAttributes(rpReport oReport)
        {
            if (oReport.IsValid)
            {
                oReport.SetReportStringAttribute(RPAI_PRINTJOB, oDCPrintJobEdit.TextValue);

                oReport.SetReportStringAttribute(RPAI_PRINTDLGCAPTION, oDCDlgCaptionEdit.TextValue);

                oReport.SetReportStringAttribute(RPAI_PRINTDLGMSG, oDCDlgMsgEdit.TextValue);

                // The copy count is taken from the masked edit's numeric value, not from the
                // spinner position.
                oReport.SetReportIntAttribute(RPAI_COPIES, (int)oDCCopiesEdit.NumericValue);
            }
        }

        #endregion
    }
}
