// Stand-in for Classmate's GUI classes, handed on to Windows Forms: windows, the modal dialog and the small
// classes around them. Only the members that ReportPro3.ActiveX calls or overrides.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VO;
using XSharp;

namespace Classmate
{
    public class cEvent
    {
        public readonly uint wParam;

        public cEvent(uint wParam) { this.wParam = wParam; }
    }

    // { nID, hInstance }: there are no dialog templates here to look it up in
    public class cResourceID
    {
        public cResourceID(__Usual[] args) { }
    }

    // { nWidth, nHeight }: nothing here reads it
    public class cDimension
    {
        public cDimension(__Usual[] args) { }
    }

    public unsafe class cBoundingBox
    {
        public int Left, Top, Width, Height;

        // { } or { left, top, width, height }
        public cBoundingBox(__Usual[] args)
        {
            if (args.Length == 4)
            {
                Left = (int)args[0]; Top = (int)args[1]; Width = (int)args[2]; Height = (int)args[3];
            }
        }

        public void GetRect(_winRECT* sRect)
        {
            Left = sRect->left; Top = sRect->top; Width = sRect->right - sRect->left; Height = sRect->bottom - sRect->top;
        }
    }

    public unsafe class cHDC
    {
        public readonly void* hDC;

        public cHDC(__Usual[] args) { hDC = (void*)(IntPtr)args[0]; }
    }

    // an icon read from a stream ({ oStream })
    public unsafe class cIcon
    {
        private readonly void* hIcon;

        /// <summary>
        /// The handle is a key in the GDI table of the VOWin32APILibrary stub, not a Win32 HICON,
        /// so only that stub's DrawIcon can draw it, while a real icon handle works with any GDI
        /// call.
        /// </summary>
        public cIcon(__Usual[] args) { hIcon = VOWin32APILibrary.Functions.GdiAdd(new Icon((Stream)args[0].Value)); }

        public void* Handle() => hIcon;
    }

    public unsafe class cBaseWindow
    {
        protected internal Control oWnd;        // the Windows Forms control of the window, if it has one
        private IntPtr hWndOwn;

        public IntPtr hWnd
        {
            get { return oWnd != null ? oWnd.Handle : hWndOwn; }
            set { hWndOwn = value; }
        }

        public void* Handle(int nHandleType) => (void*)hWnd;
    }

    public unsafe class cWindow : cBaseWindow
    {
        private const int OLEOBJ_S_INVALIDVERB = 0x00040180;

        protected cWindow oOwner;
        public void* pIOleControlSite;

        // { [oOwner] }
        public cWindow(__Usual[] args)
        {
            if (args.Length > 0)
                oOwner = args[0].Value as cWindow;
        }

        public static implicit operator __Usual(cWindow oWindow) => new __Usual(oWindow);

        // where child controls join, in creation order
        protected internal virtual Control Surface => oWnd ?? Control.FromHandle(hWnd);

        protected void Attach(Control oControl)
        {
            oWnd = oControl;
            oWnd.HandleDestroyed += (s, e) => OnDestroy(new cEvent(0));
        }

        public string Caption
        {
            get { return oWnd.Text; }
            set { oWnd.Text = value; }
        }

        public cBoundingBox WindowArea
        {
            set { oWnd.Bounds = new Rectangle(value.Left, value.Top, value.Width, value.Height); }
        }

        public cBoundingBox CanvasArea => new cBoundingBox(new __Usual[] { 0, 0, oWnd.ClientSize.Width, oWnd.ClientSize.Height });

        public virtual void Show(int kShowState) => oWnd.Show();

        public void Hide() => oWnd.Hide();

        public void SetFocus() => oWnd.Focus();

        public void UpdateWindow() => oWnd.Update();

        public void EndWindow()
        {
            if (oWnd != null)
                oWnd.Dispose();
        }

        public virtual int OnActiveXDoVerb(int nVerb, _winMSG* sMsg, void* oActiveSite, int nIndex, void* hwndParent, _winRECT* sPosRect) => OLEOBJ_S_INVALIDVERB;

        public virtual bool OnActiveXGetData(ref void* pBuffer, ref uint nBytes) => false;

        public virtual bool OnActiveXInitFromData(void* pBuffer, uint nBytes) => false;

        public virtual void OnActiveXSetSize(cDimension oSize) { }

        public virtual int OnDestroy(cEvent oEvent) => 0;

        public virtual void OnDraw(cHDC oDC, cBoundingBox oBB) { }

        public virtual void OnReportStart(object oReport) { }

        public virtual void OnReportEnd(object oReport) { }

        public virtual cWindow PostInit(cWindow oParent, __Usual uExtra) => this;
    }

    // A modal dialog on a Form: Show runs OnInitDialog, then shows it modally until EndDialog
    public class cModalDialog : cWindow
    {
        private const uint SC_CLOSE = 0xF060u;

        private readonly FlowLayoutPanel oSurface = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown };
        private bool lEnded;

        public int Result;

        public cModalDialog(__Usual[] args) : base(args)
        {
            Form oForm = new Form { AutoSize = true, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, KeyPreview = true, StartPosition = FormStartPosition.CenterScreen };
            oForm.Controls.Add(oSurface);
            // the close box: a system command
            oForm.FormClosing += (s, e) =>
            {
                if (!lEnded)
                {
                    e.Cancel = true;
                    OnSysCommand(new cEvent(SC_CLOSE));
                }
            };
            oForm.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.F1)
                    OnHelp(new cEvent(0));
            };
            Attach(oForm);
        }

        protected internal override Control Surface => oSurface;

        public override void Show(int kShowState)
        {
            lEnded = false;
            OnInitDialog(new cEvent(0));
            ((Form)oWnd).ShowDialog();
        }

        public void EndDialog(int nResult)
        {
            Result = nResult;
            lEnded = true;
            ((Form)oWnd).Close();
        }

        public virtual int OnInitDialog(cEvent oEvent) => 1;

        public virtual int OnSysCommand(cEvent oEvent) => 0;

        public virtual int OnHelp(cEvent oEvent) => 0;
    }
}
