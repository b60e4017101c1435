// Stand-in for the VO Win32 API library's functions: windows through Windows Forms, a small GDI on System.Drawing
// (its bitmaps are real), OLE memory and BSTR calls through Marshal, a stand-in OLE property frame. Only the calls
// that ReportPro3.ActiveX makes, and GetObject, with which a host reads a bitmap back.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VO;
using XSharp;

namespace VOWin32APILibrary
{
    public static unsafe class Functions
    {
        private const int S_OK = 0;
        private const int E_NOTIMPL = unchecked((int)0x80004001);
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;

        // A device context: a memory DC draws on the bitmap selected into it, a metafile DC records its drawing
        private sealed class GdiDC
        {
            public IntPtr hSelected;
            public List<Action<Graphics>> aRecords;
        }

        private static readonly Dictionary<IntPtr, object> aGdiObjects = new Dictionary<IntPtr, object>();
        private static int nLastHandle = 0x1000;

        internal static void* GdiAdd(object oObject)
        {
            // Handles are counters from 0x1001 up that key this table, not Win32 handles, so they
            // mean nothing to real GDI calls.
            IntPtr hObject = (IntPtr)(++nLastHandle);
            aGdiObjects[hObject] = oObject;
            return (void*)hObject;
        }

        private static T GdiGet<T>(void* hObject) where T : class
        {
            object oObject;
            aGdiObjects.TryGetValue((IntPtr)hObject, out oObject);
            return oObject as T;
        }

        private static bool GdiRemove(void* hObject) => aGdiObjects.Remove((IntPtr)hObject);

        // Windows
        public static void* CreateWindow(__Psz pszClassName, __Psz pszWindowName, uint dwStyle, int x, int y, int nWidth, int nHeight, void* hWndParent, void* hMenu, void* hInstance, void* pParam)
        {
            // Unlike Win32 CreateWindow, this ignores the class name, title, style, parent, menu
            // and pParam and gives a hidden plain control with only the given bounds.
            Control oWindow = new Control { Visible = false, Bounds = new Rectangle(x, y, nWidth, nHeight) };
            return (void*)oWindow.Handle;
        }

        public static void* SetParent(void* hWndChild, void* hWndNewParent)
        {
            Control oChild = Control.FromHandle((IntPtr)hWndChild);
            void* hWndOld = oChild.Parent == null ? null : (void*)oChild.Parent.Handle;
            oChild.Parent = Control.FromHandle((IntPtr)hWndNewParent);
            return hWndOld;
        }

        public static void* GetFocus()
        {
            Control oWindow = Form.ActiveForm;
            while (oWindow is ContainerControl oContainer && oContainer.ActiveControl != null)
                oWindow = oContainer.ActiveControl;
            return oWindow == null ? null : (void*)oWindow.Handle;
        }

        // GDI
        public static void* GetDC(void* hWnd) => GdiAdd(new GdiDC());

        public static int ReleaseDC(void* hWnd, void* hDC) => GdiRemove(hDC) ? 1 : 0;

        public static void* CreateCompatibleDC(void* hDC) => GdiAdd(new GdiDC());

        public static bool DeleteDC(void* hDC) => GdiRemove(hDC);

        public static void* CreateCompatibleBitmap(void* hDC, int nWidth, int nHeight)
        {
            return nWidth > 0 && nHeight > 0 ? GdiAdd(new Bitmap(nWidth, nHeight)) : null;
        }

        public static void* SelectObject(void* hDC, void* hObject)
        {
            GdiDC oDC = GdiGet<GdiDC>(hDC);
            IntPtr hOld = oDC.hSelected;
            oDC.hSelected = (IntPtr)hObject;
            return (void*)hOld;
        }

        public static bool DrawIcon(void* hDC, int x, int y, void* hIcon)
        {
            GdiDC oDC = GdiGet<GdiDC>(hDC);
            Icon oIcon = GdiGet<Icon>(hIcon);
            if (oDC == null || oIcon == null)
                return false;

            Action<Graphics> oDraw = oGraphics => oGraphics.DrawIcon(oIcon, x, y);
            if (oDC.aRecords != null)
            {
                oDC.aRecords.Add(oDraw);
                return true;
            }
            Bitmap oBitmap = GdiGet<Bitmap>((void*)oDC.hSelected);
            if (oBitmap == null)
                return false;
            using (Graphics oGraphics = Graphics.FromImage(oBitmap))
                oDraw(oGraphics);
            return true;
        }

        /// <summary>
        /// Gives a fixed 96 for both logical-pixel indexes and 0 for any other index, where Win32
        /// reports the device's own values.
        /// </summary>
        public static int GetDeviceCaps(void* hDC, int nIndex) => nIndex == LOGPIXELSX || nIndex == LOGPIXELSY ? 96 : 0;

        public static void* CreateMetaFile(__Psz pszFile) => GdiAdd(new GdiDC { aRecords = new List<Action<Graphics>>() });

        public static void* CloseMetaFile(void* hDC)
        {
            GdiDC oDC = GdiGet<GdiDC>(hDC);
            if (oDC == null || oDC.aRecords == null)
                return null;
            GdiRemove(hDC);
            // Hands back a handle to the recorded drawing actions rather than a Win32 metafile, so
            // only this table can replay it.
            return GdiAdd(oDC.aRecords);
        }

        public static int GetObject(void* hObject, int nBytes, void* pObject)
        {
            Bitmap oBitmap = GdiGet<Bitmap>(hObject);
            if (oBitmap == null || nBytes < sizeof(_winBITMAP))
                return 0;
            _winBITMAP* sBitmap = (_winBITMAP*)pObject;
            sBitmap->bmType = 0;
            sBitmap->bmWidth = oBitmap.Width;
            sBitmap->bmHeight = oBitmap.Height;
            sBitmap->bmWidthBytes = oBitmap.Width * 4;
            sBitmap->bmPlanes = 1;
            sBitmap->bmBitsPixel = 32;
            sBitmap->bmBits = null;
            return sizeof(_winBITMAP);
        }

        // Memory
        public static void* GlobalAlloc(uint uFlags, uint nBytes) => (void*)XSharp.RT.Functions.MemAlloc(nBytes);

        /// <summary>
        /// Gives back hMem unchanged, and GlobalAlloc ignores uFlags, so a block is never really
        /// locked; in Win32 the handle and the pointer are the same only for GMEM_FIXED blocks.
        /// </summary>
        public static void* GlobalLock(void* hMem) => hMem;

        public static bool GlobalUnlock(void* hMem) => false;

        public static void SysFreeString(void* pBStr) => Marshal.FreeBSTR((IntPtr)pBStr);

        public static void CoTaskMemFree(void* pMem) => Marshal.FreeCoTaskMem((IntPtr)pMem);

        // OLE
        public static uint GetUserDefaultLCID() => (uint)CultureInfo.CurrentCulture.LCID;

        // The OLE property frame is a system dialog over property pages that COM creates: say what it would show
        public static int OleCreatePropertyFrame(void* hwndOwner, uint x, uint y, void* pszCaption, uint cObjects, void** ppUnk, uint cPages, _WINGUID* pPageClsID, uint lcid, uint dwReserved, void* pvReserved)
        {
            Console.WriteLine("OleCreatePropertyFrame: " + Marshal.PtrToStringBSTR((IntPtr)pszCaption) + ", " + cPages + " pages");
            return S_OK;
        }

        // nothing registers MiscStatus here
        public static int OleRegGetMiscStatus(_WINGUID* sCLSID, uint nAspect, uint* pnStatus)
        {
            *pnStatus = 0u;
            return S_OK;
        }

        // there is no COM running object table here
        public static int GetRunningObjectTable(uint nReserved, void* ppROT)
        {
            *(void**)ppROT = null;
            return E_NOTIMPL;
        }
    }
}
