/*
 * Design-time ActiveX control that shows an icon and holds an embedded report. It saves the
 * report's file name and print settings as one delimited string and restores them from it. Saving
 * fails as a whole if any attribute cannot be read. Restoring loads the file, then reapplies the
 * print settings. Its primary and properties verbs open the configuration dialog on the same
 * report and commit the edits only when OK is pressed.
 */
using System;
using XSharp;
using Classmate;

namespace ReportPro3
{
    public class rpActiveXControl : cCustomControl
    {
        private const uint RPAI_REPORTFILE = 10002u;
        private const uint RPAI_PRINTDLGCAPTION = 11020u;
        private const uint RPAI_PRINTJOB = 11021u;
        private const uint RPAI_PRINTDLGMSG = 11022u;

        private const int OLEIVERB_PRIMARY = 0;
        private const int OLEIVERB_PROPERTIES = -7;
        private const int NO_ERROR = 0;
        private const int OLEOBJ_S_INVALIDVERB = 0x00040180;

        protected cActiveXControl oAXControl;
        protected cIcon oIcon;

        #region Constructor / Destructor

        public rpActiveXControl(__Usual[] args) : base(args)
        {
            // args[1] must hold the cActiveXControl whose oReport all methods here use; the cast
            // throws otherwise.
            oAXControl = (cActiveXControl)args[1].Value;
            // The icon is loaded from the assembly's embedded resource stream, not from a file.
            oIcon = new cIcon(new __Usual[] { new __Usual(typeof(rpActiveXControl).Assembly.GetManifestResourceStream("rpActiveXControl.ico")) });
            // The control's area is 32x32, the size of the drawn icon.
            WindowArea = new cBoundingBox(new __Usual[] { 0, 0, 32, 32 });
        }

        #endregion

        #region Methods

        public virtual string BuildDataString()
        {
            string cString = "";
            string cField = "";

            cString = "";

            // ReportFile
            if (!oAXControl.oReport.GetReportStringAttribute(RPAI_REPORTFILE, ref cField))
            {
                return "";
            }
            cString += cField + "\u0001";

            // PrintJob
            if (!oAXControl.oReport.GetReportStringAttribute(RPAI_PRINTJOB, ref cField))
            {
                return "";
            }
            cString += cField + "\u0001";

            // PrintDlgCaption
            if (!oAXControl.oReport.GetReportStringAttribute(RPAI_PRINTDLGCAPTION, ref cField))
            {
                return "";
            }
            cString += cField + "\u0001";

            // PrintDlgMsg
            if (!oAXControl.oReport.GetReportStringAttribute(RPAI_PRINTDLGMSG, ref cField))
            {
                return "";
            }
            cString += cField + "\u0001";

            // placeholder field
            cString = Classmate_Function.Functions.Int2Str(0) + "\u0001" + cString;
            // The placeholder is prepended after the other fields are built, so it comes first in
            // the string.
            return cString;
        }

        /// <summary>
        /// Reads tokens in the same order BuildDataString writes them, so the two must change
        /// together. The first token is taken and converted but not applied.
        /// </summary>
        public virtual bool ParseDataString(string cString)
        {
            int nFileType;

            ReportPro3_Rdd.Functions.TokenInit(ref cString, "\u0001", false);

            // placeholder field
            nFileType = (int)XSharp.RT.Functions.Val(ReportPro3_Rdd.Functions.TokenNext(ref cString));

            // Load file
            oAXControl.oReport.LoadReport(ReportPro3_Rdd.Functions.TokenNext(ref cString));

            // Print attributes are set after LoadReport, so they apply to the freshly loaded
            // report.
            oAXControl.oReport.SetReportStringAttribute(RPAI_PRINTJOB, ReportPro3_Rdd.Functions.TokenNext(ref cString));

            oAXControl.oReport.SetReportStringAttribute(RPAI_PRINTDLGCAPTION, ReportPro3_Rdd.Functions.TokenNext(ref cString));

            oAXControl.oReport.SetReportStringAttribute(RPAI_PRINTDLGMSG, ReportPro3_Rdd.Functions.TokenNext(ref cString));

            // Returns true whatever the load or the attribute calls did.
            return true;
        }

        /// <summary>
        /// Both the primary and the properties verb open the configuration dialog; every other verb
        /// returns OLEOBJ_S_INVALIDVERB.
        /// </summary>
        public override unsafe int OnActiveXDoVerb(int nVerb, VO._winMSG* sMsg, void* oActiveSite, int nIndex, void* hwndParent, VO._winRECT* sPosRect)
        {
            switch (nVerb)
            {
                case OLEIVERB_PROPERTIES:
                case OLEIVERB_PRIMARY:
                    rpActiveXCfgDlg oDlg;
                    // The dialog's owner wraps the container's parent window handle with a null
                    // control, so that owner fires no report events.
                    oDlg = new rpActiveXCfgDlg(new __Usual[] { new __Usual(new rpReportOwner(new __Usual[] { (IntPtr)hwndParent, new __Usual((object)null) })) });
                    // Attributes are committed only when the dialog ended with OK; on Cancel the
                    // tabs' values are not written here.
                    if (oDlg.InitParams(oAXControl.oReport))
                    {
                        oDlg.SetReportAttributes();
                    }
                    return NO_ERROR;

                default:
                    return OLEOBJ_S_INVALIDVERB;
            }
        }

        public override unsafe bool OnActiveXGetData(ref void* pBuffer, ref uint nBytes)
        {
            string cString = "";

            cString = BuildDataString();
            // The buffer is a native copy of the string from StringAlloc, and its length in bytes
            // is reported beside it.
            pBuffer = (void*)XSharp.RT.Functions.StringAlloc(cString);
            nBytes = XSharp.Core.Functions.SLen(cString);
            return true;
        }

        public override unsafe bool OnActiveXInitFromData(void* pBuffer, uint nBytes)
        {
            string cString = "";
            // Copies exactly nBytes from the container's buffer into a string before parsing.
            cString = XSharp.RT.Functions.Mem2String((IntPtr)pBuffer, nBytes);
            ParseDataString(cString);
            return false;
        }

        public override void OnActiveXSetSize(cDimension oSize)
        {
        }

        public override int OnDestroy(cEvent oEvent)
        {
            // Drops the icon reference before the base destroy logic runs.
            oIcon = null;
            return base.OnDestroy(oEvent);
        }

        public override unsafe void OnDraw(cHDC oDC, cBoundingBox oBB)
        {
            // Draws the icon at the top-left corner of the given box, at the icon's own size.
            VOWin32APILibrary.Functions.DrawIcon(oDC.hDC, oBB.Left, oBB.Top, oIcon.Handle());
        }

        #endregion
    }
}
