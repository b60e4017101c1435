/*
 * Preview tab page: maps a caption edit, a three-entry zoom-mode combo and two check boxes onto
 * the report's preview attributes. LoadEdits converts stored values into control states.
 * SetReportAttributes converts them back, storing zoom as "Y"/"N" and the two-page flag as a page
 * count of 2 or 1. The preview button commits every tab through the owning dialog, then previews
 * the report.
 */
using System;
using System.Runtime.InteropServices;
using XSharp;
using Classmate;

namespace ReportPro3
{
    public class rpAXPreviewTab : rpAXBaseTab
    {
        private const uint RPAI_PREVIEW_DLGCAPTION = 11015u;
        private const uint RPAI_PREVIEW_ZOOMMODE = 11017u;
        private const uint RPAI_PREVIEW_NPAGES = 11018u;
        private const uint RPAI_PREVIEWMODE = 11019u;
        private const int IDC_DLGCAPTIONTEXT = 100;
        private const int IDC_DLGCAPTIONEDIT = 101;
        private const int IDC_ZOOMMODETEXT = 102;
        private const int IDC_ZOOMMODECOMBO = 103;
        private const int IDC_ZOOMBTN = 104;
        private const int IDC_TWOPAGEBTN = 105;
        private const int IDC_PREVIEWBTN = 106;

        public cTextControl oDCDlgCaptionText;
        public cSingleLineEdit oDCDlgCaptionEdit;
        public cTextControl oDCZoomModeText;
        public cComboBox oDCZoomModeCombo;
        public cCheckBox oDCZoomBtn;
        public cCheckBox oDCTwoPageBtn;
        public cPushButton oCCPreviewBtn;

        #region Constructor / Destructor

        public rpAXPreviewTab(__Usual[] args) : base(args)
        {
            // Controls are bound to resource IDs in this module's dialog template.
            IntPtr hInstance = Marshal.GetHINSTANCE(typeof(ReportPro3_ActiveX.Functions).Module);

            oDCDlgCaptionText = new cTextControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_DLGCAPTIONTEXT, hInstance })) });
            oDCDlgCaptionEdit = new cSingleLineEdit(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_DLGCAPTIONEDIT, hInstance })) });
            oDCZoomModeText = new cTextControl(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_ZOOMMODETEXT, hInstance })) });
            oDCZoomModeCombo = new cComboBox(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_ZOOMMODECOMBO, hInstance })) });
            oDCZoomBtn = new cCheckBox(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_ZOOMBTN, hInstance })) });
            // The check boxes also get handler symbols, although no ZoomBtn or TwoPageBtn methods
            // appear in this class.
            oDCZoomBtn.InvokeMethod = Symbols._zoombtn;
            oDCTwoPageBtn = new cCheckBox(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_TWOPAGEBTN, hInstance })) });
            oDCTwoPageBtn.InvokeMethod = Symbols._twopagebtn;
            oCCPreviewBtn = new cPushButton(new __Usual[] { new __Usual(this), new __Usual(new cResourceID(new __Usual[] { IDC_PREVIEWBTN, hInstance })) });
            oCCPreviewBtn.InvokeMethod = Symbols._previewbtn;

            // Must follow the control creation above, since PostInit fills the combo and writes
            // captions into those controls.
            this.PostInit(oAXCfgDlg, default(__Usual));
        }

        #endregion

        #region Methods

        /// <summary>
        /// The caption labels are left enabled; only the inputs and the button depend on IsValid.
        /// </summary>
        public override void EnableControls(rpReport oReport)
        {
            bool lFlag;
            lFlag = oReport.IsValid;
            oDCDlgCaptionEdit.Enabled = lFlag;
            oDCZoomModeCombo.Enabled = lFlag;
            oDCZoomBtn.Enabled = lFlag;
            oDCTwoPageBtn.Enabled = lFlag;
            oCCPreviewBtn.Enabled = lFlag;
        }

        /// <summary>
        /// cString is reused, first for the caption and then for the zoom flag.
        /// </summary>
        public override void LoadEdits(rpReport oReport)
        {
            string cString = "";
            int iVal = 0;

            if (oReport.IsValid)
            {
                oReport.GetReportStringAttribute(RPAI_PREVIEW_DLGCAPTION, ref cString);
                oDCDlgCaptionEdit.TextValue = cString;

                oReport.GetReportIntAttribute(RPAI_PREVIEWMODE, ref iVal);
                // Selects the combo entry whose value equals the stored mode; PostInit adds only
                // the values 0, 1 and 2.
                oDCZoomModeCombo.CurrentItemValue = iVal;

                oReport.GetReportStringAttribute(RPAI_PREVIEW_ZOOMMODE, ref cString);
                // Only the exact string "Y" checks the box. "y", "N" or "" all leave it unchecked.
                oDCZoomBtn.Checked = cString == "Y";

                oReport.GetReportIntAttribute(RPAI_PREVIEW_NPAGES, ref iVal);
                // Any page count above 1 checks the box: 2 or 5 checks it, while 0 or 1 leaves it
                // clear.
                oDCTwoPageBtn.Checked = iVal > 1;
            }
            else
            {
                oDCDlgCaptionEdit.TextValue = "";
                // With no report the combo falls back to the entry with value 0.
                oDCZoomModeCombo.CurrentItemValue = 0;
                oDCZoomBtn.Checked = false;
                oDCTwoPageBtn.Checked = false;
            }
        }

        /// <summary>
        /// Parameters are ignored. The combo's item values 0, 1 and 2 are the integers stored as
        /// the preview mode, so their order must stay in step with LoadEdits and
        /// SetReportAttributes.
        /// </summary>
        public override cWindow PostInit(cWindow oParent, __Usual uExtra)
        {
            oDCDlgCaptionText.Caption = ReportPro3_Rdd.Functions.rpLangString(4304u);

            oDCZoomModeText.Caption = ReportPro3_Rdd.Functions.rpLangString(4305u);

            oDCZoomBtn.Caption = ReportPro3_Rdd.Functions.rpLangString(4306u);

            oDCTwoPageBtn.Caption = ReportPro3_Rdd.Functions.rpLangString(4307u);

            oDCZoomModeCombo.AddItem(ReportPro3_Rdd.Functions.rpLangString(4308u), 0);

            oDCZoomModeCombo.AddItem(ReportPro3_Rdd.Functions.rpLangString(4309u), 1);

            oDCZoomModeCombo.AddItem(ReportPro3_Rdd.Functions.rpLangString(4310u), 2);

            // String 4288 is also this tab's title in the configuration dialog.
            oCCPreviewBtn.Caption = ReportPro3_Rdd.Functions.rpLangString(4288u);

            return this;
        }

        public virtual void PreviewBtn()
        {
            rpReport oReport;

            oReport = this.Report;

            if (oReport.IsValid)
            {
                // Pushes every tab's current values into the report before the preview starts.
                oAXCfgDlg.SetReportAttributes();

                oReport.Preview();
            }
        }

        /// <summary>
        /// Invalid reports receive nothing.
        /// </summary>
        public override void SetReportAttributes(rpReport oReport)
        {
            if (oReport.IsValid)
            {
                oReport.SetReportStringAttribute(RPAI_PREVIEW_DLGCAPTION, oDCDlgCaptionEdit.TextValue);

                // The selected entry's value (0 to 2) is cast to int and stored as the preview
                // mode.
                oReport.SetReportIntAttribute(RPAI_PREVIEWMODE, (int)oDCZoomModeCombo.CurrentItemValue);

                oReport.SetReportStringAttribute(RPAI_PREVIEW_ZOOMMODE, oDCZoomBtn.Checked ? "Y" : "N");

                // A stored count of 5 loads as checked and is saved back as 2, so counts above 2
                // do not survive a round trip.
                oReport.SetReportIntAttribute(RPAI_PREVIEW_NPAGES, oDCTwoPageBtn.Checked ? 2 : 1);
            }
        }

        #endregion
    }
}
