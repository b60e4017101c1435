// Stand-in for the ReportPro 3 engine (ReportPro3, ReportPro3_Rdd, ReportPro3_Designer): a plain stand-in, not a
// report engine. rpReport keeps the attributes by number; Print, Preview and PrintExport tell the owner that the
// report starts and ends and write one line with the attributes that they would use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Classmate;
using XSharp;

namespace ReportPro3
{
    public class rpReport
    {
        private const uint RPAI_REPORTFILE = 10002u;
        private const uint RPAI_COPIES = 11002u;
        private const uint RPAI_DLGCAPTION = 11006u;
        private const uint RPAI_FILENAME = 11007u;
        private const uint RPAI_DLGMSG = 11008u;
        private const uint RPAI_PREVIEW_DLGCAPTION = 11015u;
        private const uint RPAI_PREVIEW_ZOOMMODE = 11017u;
        private const uint RPAI_PREVIEW_NPAGES = 11018u;
        private const uint RPAI_PREVIEWMODE = 11019u;
        private const uint RPAI_PRINTDLGCAPTION = 11020u;
        private const uint RPAI_PRINTJOB = 11021u;
        private const uint RPAI_PRINTDLGMSG = 11022u;

        private readonly cWindow oOwner;
        private Dictionary<uint, string> aStrings;      // null while no report is loaded
        private Dictionary<uint, int> aInts;

        // { oOwner }
        public rpReport(__Usual[] args) { oOwner = (cWindow)args[0].Value; }

        public bool IsValid => aStrings != null;

        /// <summary>
        /// Only checks that the file exists and never reads it, unlike a report engine's loader:
        /// any existing file loads, and only the file name, one copy and one preview page are set.
        /// </summary>
        public bool LoadReport(string cFile)
        {
            if (!File.Exists(cFile))
                return false;
            aStrings = new Dictionary<uint, string> { [RPAI_REPORTFILE] = cFile };
            aInts = new Dictionary<uint, int> { [RPAI_COPIES] = 1, [RPAI_PREVIEW_NPAGES] = 1 };
            return true;
        }

        public bool CloseReport()
        {
            aStrings = null;
            aInts = null;
            return true;
        }

        public bool GetReportStringAttribute(uint nAttribute, ref string cValue)
        {
            if (!IsValid)
                return false;
            cValue = aStrings.ContainsKey(nAttribute) ? aStrings[nAttribute] : "";
            return true;
        }

        public bool GetReportIntAttribute(uint nAttribute, ref int nValue)
        {
            if (!IsValid)
                return false;
            nValue = aInts.ContainsKey(nAttribute) ? aInts[nAttribute] : 0;
            return true;
        }

        public bool SetReportStringAttribute(uint nAttribute, string cValue)
        {
            if (!IsValid)
                return false;
            aStrings[nAttribute] = cValue;
            return true;
        }

        public bool SetReportIntAttribute(uint nAttribute, int nValue)
        {
            if (!IsValid)
                return false;
            aInts[nAttribute] = nValue;
            return true;
        }

        // the print dialog: OK or Cancel
        public bool ShowPrintDlg(int nFlags) => MessageBox.Show(Str(RPAI_PRINTDLGMSG), Str(RPAI_PRINTDLGCAPTION), MessageBoxButtons.OKCancel) == DialogResult.OK;

        public void Print() => Run("Print", "job=" + Str(RPAI_PRINTJOB) + " copies=" + Int(RPAI_COPIES));

        public void Preview() => Run("Preview", "caption=" + Str(RPAI_PREVIEW_DLGCAPTION) + " mode=" + Int(RPAI_PREVIEWMODE) + " zoom=" + Str(RPAI_PREVIEW_ZOOMMODE) + " pages=" + Int(RPAI_PREVIEW_NPAGES));

        public void PrintExport() => Run("PrintExport", "to=" + Str(RPAI_FILENAME) + " caption=" + Str(RPAI_DLGCAPTION) + " message=" + Str(RPAI_DLGMSG));

        private void Run(string cJob, string cAttributes)
        {
            oOwner.OnReportStart(this);
            Console.WriteLine("rpReport:" + cJob + " file=" + Str(RPAI_REPORTFILE) + " " + cAttributes);
            oOwner.OnReportEnd(this);
        }

        private string Str(uint nAttribute)
        {
            string cValue = "";
            GetReportStringAttribute(nAttribute, ref cValue);
            return cValue;
        }

        private int Int(uint nAttribute)
        {
            int nValue = 0;
            GetReportIntAttribute(nAttribute, ref nValue);
            return nValue;
        }
    }

    // a child dialog page
    public class rpDialog : cWindow
    {
        // { oOwner }
        public rpDialog(__Usual[] args) : base(args)
        {
            Attach(new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true });
        }
    }
}

namespace ReportPro3_Rdd
{
    public static class Functions
    {
        private static readonly Dictionary<uint, string> aStrings = new Dictionary<uint, string>
        {
            [4002u] = "Cancel", [4005u] = "OK",
            [4285u] = "ReportPro Control Properties", [4286u] = "Report", [4287u] = "Print", [4288u] = "Preview", [4289u] = "Export",
            [4290u] = "Report file:", [4291u] = "Title:", [4292u] = "Description:",
            [4293u] = "Open Report", [4294u] = "ReportPro reports (*.rpt)", [4295u] = "*.rpt",
            [4296u] = "The current report could not be closed.", [4297u] = "Close Report",
            [4298u] = "The report could not be loaded.", [4299u] = "Load Report",
            [4300u] = "Print job:", [4301u] = "Print dialog caption:", [4302u] = "Print dialog message:", [4303u] = "Copies:",
            [4304u] = "Preview caption:", [4305u] = "Zoom mode:", [4306u] = "Zoom", [4307u] = "Two pages",
            [4308u] = "Whole page", [4309u] = "Page width", [4310u] = "Actual size",
            [4311u] = "Export file:", [4312u] = "Export dialog caption:", [4313u] = "Export dialog message:",
        };

        private static string cTokenDelimiters = "";
        private static int nTokenPos;

        public static string rpLangString(uint nString) => aStrings.ContainsKey(nString) ? aStrings[nString] : "";

        public static void ErrorMsg(__Usual oOwner, string cText, string cCaption) => MessageBox.Show(cText, cCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);

        // splits cString at any of cDelimiters, keeping empty tokens (the only caller passes lSkipEmpty false)
        public static void TokenInit(ref string cString, string cDelimiters, bool lSkipEmpty)
        {
            cTokenDelimiters = cDelimiters;
            nTokenPos = 0;
        }

        // the next token; "" past the end
        public static string TokenNext(ref string cString)
        {
            if (nTokenPos >= cString.Length)
                return "";
            int nEnd = cString.IndexOfAny(cTokenDelimiters.ToCharArray(), nTokenPos);
            if (nEnd < 0)
                nEnd = cString.Length;
            string cToken = cString.Substring(nTokenPos, nEnd - nTokenPos);
            nTokenPos = nEnd + 1;
            return cToken;
        }
    }
}

namespace ReportPro3_Designer
{
    public static class Functions
    {
        public static void ReportProInit() { }

        public static void ReportProUnInit() { }
    }
}
