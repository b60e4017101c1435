using Classmate;

namespace ReportPro3
{
    public class rpReportOwner : cWindow
    {
        private const int RPAXEV_ONREPORTSTART = 1;
        private const int RPAXEV_ONREPORTEND = 2;

        protected cActiveXControl oControl;

        #region Methods

        public override unsafe void OnReportEnd(object oReport)
        {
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
