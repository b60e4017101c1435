/*
 * Report owner window that wraps an existing window handle instead of creating one, and relays
 * report start and end to an ActiveX control. Each notification fires a runtime event through
 * IID_rpIRuntimeEvents with id 1 for start or 2 for end, with no arguments. When no control is
 * given, both notifications do nothing.
 */
using System;
using XSharp;
using Classmate;

namespace ReportPro3
{
    public class rpReportOwner : cWindow
    {
        private const int RPAXEV_ONREPORTSTART = 1;
        private const int RPAXEV_ONREPORTEND = 2;

        protected cActiveXControl oControl;

        #region Constructor / Destructor

        public rpReportOwner(__Usual[] args) : base(new __Usual[0])
        {
            // args[0] is taken as the window handle and args[1] as the control, which may be null.
            hWnd = (IntPtr)args[0];
            oControl = (cActiveXControl)args[1].Value;
        }

        #endregion

        #region Methods

        public override unsafe void OnReportEnd(object oReport)
        {
            // rpActiveXControl creates this owner with a null control for its configuration
            // dialog, so no events fire there.
            if (oControl != null)
            {
                oControl.FireEvent(ReportPro3_ActiveX.Functions.IID_rpIRuntimeEvents, RPAXEV_ONREPORTEND, null);
            }
        }

        public override unsafe void OnReportStart(object oReport)
        {
            if (oControl != null)
            {
                oControl.FireEvent(ReportPro3_ActiveX.Functions.IID_rpIRuntimeEvents, RPAXEV_ONREPORTSTART, null);
            }
        }

        #endregion
    }
}
