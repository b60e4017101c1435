/*
 * Export tab page: three edits mirror the report's export file name, dialog caption and dialog
 * message string attributes, and a button runs the export. LoadEdits copies attributes into the
 * edits and SetReportAttributes copies them back under the same IDs. EnableControls enables the
 * inputs only while the report is valid. Export first makes the owning dialog commit every tab's
 * values, then exports.
 */
using System;
using System.Runtime.InteropServices;
using XSharp;
using Classmate;

namespace ReportPro3
{
    public class rpAXExportTab : rpAXBaseTab
    {
        private const uint RPAI_DLGCAPTION = 11006u;
        private const uint RPAI_FILENAME = 11007u;
        private const uint RPAI_DLGMSG = 11008u;
        private const int IDC_FILETEXT = 100;
        private const int IDC_FILEEDIT = 101;
        private const int IDC_DLGCAPTIONTEXT = 102;
        private const int IDC_DLGCAPTIONEDIT = 103;
        private const int IDC_DLGMSGTEXT = 104;
        private const int IDC_DLGMSGEDIT = 105;
        private const int IDC_EXPORTBTN = 106;

        public cTextControl oDCFileText;
        public cSingleLineEdit oDCFileEdit;
        public cTextControl oDCDlgCaptionText;
        public cSingleLineEdit oDCDlgCaptionEdit;
        public cTextControl oDCDlgMsgText;
        public cSingleLineEdit oDCDlgMsgEdit;
        public cPushButton oCCExportBtn;

        #region Constructor / Destructor

        public rpAXExportTab(__Usual[] args) : base(args)
        {
            // Resource IDs below are resolved against this module's instance, where the tab's
            // dialog template lives.
            IntPtr hInstance = Marshal.GetHINSTANCE(typeof(ReportPro3_ActiveX.Functions).Module);

            oDCFileText = new cTextControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_FILETEXT, hInstance })) });
            oDCFileEdit = new cSingleLineEdit(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_FILEEDIT, hInstance })) });
            oDCDlgCaptionText = new cTextControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_DLGCAPTIONTEXT, hInstance })) });
            oDCDlgCaptionEdit = new cSingleLineEdit(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_DLGCAPTIONEDIT, hInstance })) });
            oDCDlgMsgText = new cTextControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_DLGMSGTEXT, hInstance })) });
            oDCDlgMsgEdit = new cSingleLineEdit(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_DLGMSGEDIT, hInstance })) });
            oCCExportBtn = new cPushButton(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_EXPORTBTN, hInstance })) });
            // The symbol names the handler run when the button is pressed, ExportBtn below.
            oCCExportBtn.InvokeMethod = Symbols._exportbtn;

            // Called last, because PostInit writes captions into the controls created above and
            // would meet null fields if run earlier.
            this.PostInit(oAXCfgDlg, default(__Usual));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the edits and the button follow IsValid; the caption labels stay enabled.
        /// </summary>
        public override void EnableControls(rpReport oReport)
        {
            bool lFlag;
            lFlag = oReport.IsValid;
            oDCFileEdit.Enabled = lFlag;
            oDCDlgCaptionEdit.Enabled = lFlag;
            oDCDlgMsgEdit.Enabled = lFlag;
            oCCExportBtn.Enabled = lFlag;
        }

        public virtual void ExportBtn()
        {
            rpReport oReport;

            oReport = this.Report;

            if (oReport.IsValid)
            {
                // Commits the edits of all four tabs, not just this one, so the export uses what
                // is on screen even if OK was never pressed.
                oAXCfgDlg.SetReportAttributes();

                oReport.PrintExport();
            }
        }

        /// <summary>
        /// The attribute IDs read here must match those written in SetReportAttributes, or values
        /// would move between fields on a round trip.
        /// </summary>
        public override void LoadEdits(rpReport oReport)
        {
            // The same buffer receives each of the three attributes in turn.
            string cString = "";

            if (oReport.IsValid)
            {
                oReport.GetReportStringAttribute(RPAI_FILENAME, ref cString);
                oDCFileEdit.TextValue = cString;

                oReport.GetReportStringAttribute(RPAI_DLGCAPTION, ref cString);
                oDCDlgCaptionEdit.TextValue = cString;

                oReport.GetReportStringAttribute(RPAI_DLGMSG, ref cString);
                oDCDlgMsgEdit.TextValue = cString;
            }
            else
            {
                // With no valid report, all three edits are cleared.
                oDCFileEdit.TextValue = "";
                oDCDlgCaptionEdit.TextValue = "";
                oDCDlgMsgEdit.TextValue = "";
            }
        }

        /// <summary>
        /// Ignores both parameters; it only sets localized captions and returns this tab. The
        /// button caption uses string 4289, the same string the dialog uses as this tab's title.
        /// </summary>
        public override cWindow PostInit(cWindow oParent, __Usual uExtra)
        {
            oDCFileText.Caption = ReportPro3_Rdd.Functions.rpLangString(4311u);

            oDCDlgCaptionText.Caption = ReportPro3_Rdd.Functions.rpLangString(4312u);

            oDCDlgMsgText.Caption = ReportPro3_Rdd.Functions.rpLangString(4313u);

            oCCExportBtn.Caption = ReportPro3_Rdd.Functions.rpLangString(4289u);

            return this;
        }

        /// <summary>
        /// Nothing is written when the report is invalid, so edits made while no report is loaded
        /// are dropped.
        /// </summary>
        public override void SetReportAttributes(rpReport oReport)
        {
            if (oReport.IsValid)
            {
                oReport.SetReportStringAttribute(RPAI_FILENAME, oDCFileEdit.TextValue);

                oReport.SetReportStringAttribute(RPAI_DLGCAPTION, oDCDlgCaptionEdit.TextValue);

                oReport.SetReportStringAttribute(RPAI_DLGMSG, oDCDlgMsgEdit.TextValue);
            }
        }

        #endregion
    }
}
