/*
 * Declares the control's COM interfaces: a class factory, the scripting interface the host calls
 * and an events interface. All three are IUnknown-based, and every method uses PreserveSig, so it
 * returns its HRESULT as an int and writes any other result through a pointer argument.
 */
using System.Runtime.InteropServices;

namespace ReportPro3
{
    // The control's class factory interface
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface IRpRuntimeCF
    {
        [PreserveSig] int CreateInstance(void* pUnkOuter, void* RIID, void** pObject);
        [PreserveSig] int LockServer(bool lLock);
    }

    // The control's scripting interface
    [Guid("7610B482-BE49-11D0-877E-00609726A5CE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface IRpRuntime
    {
        [PreserveSig] int LoadReport(void* pFile, bool* pResult);
        [PreserveSig] int GetReportIntAttribute(uint nAttribute, int* pResult);
        [PreserveSig] int SetReportStringAttribute(uint nAttribute, void* pValue, bool* plResult);
    }

    // The control's events
    [Guid("7610B483-BE49-11D0-877E-00609726A5CE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface IRpRuntimeEvents
    {
        [PreserveSig] int OnReportStart(void* pReport);
        [PreserveSig] int OnReportEnd(void* pReport);
    }
}
