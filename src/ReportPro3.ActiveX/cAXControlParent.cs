/*
 * Creates a 10x10 native popup window of the system STATIC class, tied to this assembly's module
 * instance, and stores its handle in the inherited hWnd. No visible style is given, so the window
 * starts hidden.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using XSharp;
using XSharp.Internal;
using Classmate;

namespace ReportPro3
{
    public class cAXControlParent : cWindow
    {
        private const uint WS_POPUP = 0x80000000u;

        #region Constructor / Destructor

        public unsafe cAXControlParent() : base(new __Usual[0])
        {
            // Collects the native strings that String2Psz allocates for the call.
            List<IntPtr> aPszList = new List<IntPtr>();
            try
            {
                hWnd = (IntPtr)VOWin32APILibrary.Functions.CreateWindow(new __Psz(CompilerServices.String2Psz("STATIC", aPszList)), default(__Psz), WS_POPUP, 0, 0, 10, 10, null, null, (void*)Marshal.GetHINSTANCE(typeof(ReportPro3_ActiveX.Functions).Module), null);
            }
            finally
            {
                // Runs only after CreateWindow has returned, because the class-name pointer must
                // stay valid during the call. Being in finally, it also frees the strings if the
                // call throws.
                CompilerServices.String2PszRelease(aPszList);
            }
        }

        #endregion
    }
}
