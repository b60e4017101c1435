/*
 * Holds process-wide COM state: four GUIDs kept in unmanaged memory, plus helpers that register
 * and revoke an object in the Windows Running Object Table. RPGUIDInit must run before any GUID
 * pointer is read, since the pointers are null until then, and RpGUIDUninit frees them afterwards.
 * Each table helper obtains the table, wraps it as a typed interface, makes its call, then
 * releases the raw pointer. A registration cookie written by RegisterAsRunning is what
 * RevokeAsRunning later takes.
 */
using Classmate;
using Classmate_Gui;
using Classmate_Ole;
using ReportPro3;
using System;
using System.Runtime.InteropServices;
using VOWin32APILibrary;
using XSharp.RT;

namespace ReportPro3_ActiveX {
    public static class Functions {
    public static cAXControlParent oAXControlParent;
    public static int nObjCount;
    public static unsafe cGUID* CLSID_rpRuntime;
    public static unsafe cGUID* IID_rpIRuntime;
    public static unsafe cGUID* IID_rpIRuntimeEvents;
    public static unsafe cGUID* IID_rpIRuntimeTL;
    /// <summary>
    /// Allocates one cGUID-sized block per pointer before filling it; the four values differ only
    /// in the first field.
    /// </summary>
    public static unsafe void RPGUIDInit() {
      CLSID_rpRuntime = (cGUID*)XSharp.RT.Functions.MemAlloc((uint)sizeof(cGUID));
      IID_rpIRuntime = (cGUID*)XSharp.RT.Functions.MemAlloc((uint)sizeof(cGUID));
      IID_rpIRuntimeTL = (cGUID*)XSharp.RT.Functions.MemAlloc((uint)sizeof(cGUID));
      IID_rpIRuntimeEvents = (cGUID*)XSharp.RT.Functions.MemAlloc((uint)sizeof(cGUID));
      Classmate_Ole.Functions.CreateGUID(IID_rpIRuntimeTL, 0x7610B480U, 0xBE49U, 0x11D0U, 0x87U, 0x7EU, 0x00U, 0x60U, 0x97U, 0x26U, 0xA5U, 0xCEU);
      Classmate_Ole.Functions.CreateGUID(CLSID_rpRuntime, 0x7610B481U, 0xBE49U, 0x11D0U, 0x87U, 0x7EU, 0x00U, 0x60U, 0x97U, 0x26U, 0xA5U, 0xCEU);
      Classmate_Ole.Functions.CreateGUID(IID_rpIRuntime, 0x7610B482U, 0xBE49U, 0x11D0U, 0x87U, 0x7EU, 0x00U, 0x60U, 0x97U, 0x26U, 0xA5U, 0xCEU);
      Classmate_Ole.Functions.CreateGUID(IID_rpIRuntimeEvents, 0x7610B483U, 0xBE49U, 0x11D0U, 0x87U, 0x7EU, 0x00U, 0x60U, 0x97U, 0x26U, 0xA5U, 0xCEU);
    }
    public static unsafe void RpGUIDUninit() {
      Classmate_Ole.Functions.FreeGUID(IID_rpIRuntimeTL);
      Classmate_Ole.Functions.FreeGUID(CLSID_rpRuntime);
      Classmate_Ole.Functions.FreeGUID(IID_rpIRuntime);
      Classmate_Ole.Functions.FreeGUID(IID_rpIRuntimeEvents);
    }
    /// <summary>
    /// nRegRot is the cookie that RegisterAsRunning wrote; if the table cannot be obtained, nothing
    /// is revoked.
    /// </summary>
    public static unsafe void RevokeAsRunning(uint nRegRot) {
      void* pIRunningObjectTable;
      if (Classmate_Gui.Functions.OLESuccess(VOWin32APILibrary.Functions.GetRunningObjectTable(0U, &pIRunningObjectTable))) {
        xIRunningObjectTable rot = (xIRunningObjectTable)Marshal.GetTypedObjectForIUnknown((IntPtr)pIRunningObjectTable, typeof(xIRunningObjectTable));
        rot.Revoke(nRegRot);
        Marshal.Release((IntPtr)pIRunningObjectTable);
      }
    }
    public static unsafe void RegisterAsRunning(void* pIUnknown, void* pIMoniker, uint nFlags, uint* pdwReg) {
      // A null for any of the three pointers makes this a no-op, leaving *pdwReg untouched.
      if (pIUnknown != null && pIMoniker != null && pdwReg != null) {
        // The old cookie is saved first because Register overwrites *pdwReg with the new one.
        uint nRegRotIDOld = *pdwReg;
        void* pIRunningObjectTable;
        if (Classmate_Gui.Functions.OLEFailed(VOWin32APILibrary.Functions.GetRunningObjectTable(0U, &pIRunningObjectTable)))
          return;
        xIRunningObjectTable rot = (xIRunningObjectTable)Marshal.GetTypedObjectForIUnknown((IntPtr)pIRunningObjectTable, typeof(xIRunningObjectTable));
        int result = rot.Register(nFlags, pIUnknown, pIMoniker, pdwReg);
        // When Register returns this success code and an earlier cookie was nonzero, the earlier
        // entry is revoked, so a caller reusing the same pdwReg keeps only the new registration.
        if (result == 262631 && nRegRotIDOld != 0U)
          rot.Revoke(nRegRotIDOld);
        // Balances the reference GetRunningObjectTable handed out; it is reached only after the
        // table was obtained.
        Marshal.Release((IntPtr)pIRunningObjectTable);
      }
    }
    public static void InitProcs() {
    }
    public static void ExitProcs() {
    }
  }
}
