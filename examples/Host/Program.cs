// An OLE container's part, and no more: makes the ReportPro control, scripts it, asks for its picture, opens its
// properties verb and closes it.   usage: Host <report file> <print job>
using System;
using System.Runtime.InteropServices;
using Classmate;
using ReportPro3;
using VO;

internal static unsafe class Program
{
    private const uint RPAI_COPIES = 11002u;
    private const uint RPAI_PRINTJOB = 11021u;
    private const ushort CF_BITMAP = 2;
    private const uint DVASPECT_CONTENT = 1u;
    private const uint TYMED_GDI = 16u;
    private const int OLEIVERB_PROPERTIES = -7;
    private const uint OLECLOSE_NOSAVE = 1u;

    [STAThread]
    private static void Main(string[] args)
    {
        // as the class factory makes it
        cActiveXControl oControl = new cActiveXControl();
        IRpRuntime oRuntime = oControl;
        bool lResult;
        int nCopies;

        // Each string goes over as a BSTR and is freed as soon as the call returns, so it is valid
        // only for the length of that call.
        void* pFile = (void*)Marshal.StringToBSTR(args[0]);
        Console.WriteLine("LoadReport: " + oRuntime.LoadReport(pFile, &lResult) + ", " + lResult);
        Marshal.FreeBSTR((IntPtr)pFile);

        void* pJob = (void*)Marshal.StringToBSTR(args[1]);
        Console.WriteLine("SetReportStringAttribute: " + oRuntime.SetReportStringAttribute(RPAI_PRINTJOB, pJob, &lResult) + ", " + lResult);
        Marshal.FreeBSTR((IntPtr)pJob);

        Console.WriteLine("GetReportIntAttribute: " + oRuntime.GetReportIntAttribute(RPAI_COPIES, &nCopies) + ", copies " + nCopies);

        // An lindex of -1 asks for the whole content, and the default null ptd asks for no
        // particular device; TYMED_GDI asks for the picture as a GDI handle, which for CF_BITMAP
        // is an HBITMAP.
        _WINFORMATETC sFormatEtc = new _WINFORMATETC { cfFormat = CF_BITMAP, dwAspect = DVASPECT_CONTENT, lindex = -1, tymed = TYMED_GDI };
        _WINSTGMEDIUM sMedium;
        _winBITMAP sBitmap;
        int nResult = ((xIDataObject)oControl).GetData(&sFormatEtc, &sMedium);
        // GetObject fills a BITMAP header from the handle in the medium's union, which gives the
        // picture's width and height in pixels.
        VOWin32APILibrary.Functions.GetObject(sMedium.u.hGlobal, sizeof(_winBITMAP), &sBitmap);
        Console.WriteLine("GetData(CF_BITMAP): " + nResult + ", " + sBitmap.bmWidth + "x" + sBitmap.bmHeight);

        xIOleObject oOleObject = oControl;
        // The verb is called with no message, site, parent window or rectangle, so the control is
        // given nothing to place a window on.
        Console.WriteLine("DoVerb(OLEIVERB_PROPERTIES): " + oOleObject.DoVerb(OLEIVERB_PROPERTIES, null, null, 0, null, null));
        Console.WriteLine("Close(OLECLOSE_NOSAVE): " + oOleObject.Close(OLECLOSE_NOSAVE));
    }
}
