// Stand-in for the VO Win32 API library's structures (namespace VO), with their Win32 layouts: those ReportPro3.ActiveX uses.
using System.Runtime.InteropServices;

namespace VO
{
    public struct _winRECT { public int left, top, right, bottom; }

    public struct _winSIZE { public int cx, cy; }

    public struct _winPOINT { public int x, y; }

    public unsafe struct _winMSG { public void* hwnd; public uint message; public void* wParam; public void* lParam; public uint time; public _winPOINT pt; }

    public unsafe struct _winLOGPALETTE { public ushort palVersion; public ushort palNumEntries; public fixed byte palPalEntry[4]; }

    public struct _WINULARGE_INTEGER { public ulong QuadPart; }

    public struct _winDVASPECTINFO { public uint cb; public uint dwFlags; }

    public unsafe struct _WINDVTARGETDEVICE { public uint tdSize; public ushort tdDriverNameOffset, tdDeviceNameOffset, tdPortNameOffset, tdExtDevmodeOffset; public fixed byte tdData[1]; }

    public unsafe struct _WINGUID { public uint Data1; public ushort Data2, Data3; public fixed byte Data4[8]; }

    public unsafe struct _WINCAUUID { public uint cElems; public _WINGUID* pElems; }

    public unsafe struct _winOLEINPLACEFRAMEINFO { public uint cb; public int fMDIApp; public void* hwndFrame; public void* haccel; public uint cAccelEntries; }

    public unsafe struct _winCONTROLINFO { public uint cb; public void* hAccel; public ushort cAccel; public uint dwFlags; }

    [StructLayout(LayoutKind.Explicit, Size = 12)]
    public struct _winLICINFO { [FieldOffset(0)] public int cbLicInfo; [FieldOffset(4)] public bool fRuntimeKeyAvail; [FieldOffset(8)] public bool fLicVerified; }

    public unsafe struct _WINFORMATETC { public ushort cfFormat; public _WINDVTARGETDEVICE* ptd; public uint dwAspect; public int lindex; public uint tymed; }

    /// <summary>
    /// Win32's STGMEDIUM union holds a handle, a string or an interface pointer, chosen by tymed;
    /// all are pointer-sized, so this single field keeps the layout, and each kind is read through
    /// hGlobal.
    /// </summary>
    public unsafe struct _winSTGMEDIUM_U { public void* hGlobal; }

    public unsafe struct _WINSTGMEDIUM { public uint tymed; public _winSTGMEDIUM_U u; public void* pUnkForRelease; }

    public unsafe struct _winMETAFILEPICT { public int mm; public int xExt; public int yExt; public void* hMF; }

    public unsafe struct _winBITMAP { public int bmType, bmWidth, bmHeight, bmWidthBytes; public ushort bmPlanes, bmBitsPixel; public void* bmBits; }
}
