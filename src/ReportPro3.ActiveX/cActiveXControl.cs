/*
 * Implements a COM control object that lets a host load a report and read or set report
 * attributes, while also answering the OLE embedding interfaces. Most interface entry points in
 * the second half log a trace line and forward to a matching OnXxx hook, so behaviour is changed
 * by overriding the hooks, and most hooks simply return E_FAIL. The working path runs like this:
 * the constructor creates the control window under a shared parent window and builds the report
 * object. SetClientSite stores the host site, DoVerb drives InPlaceActivate and UIActivate to
 * reparent and show the window, GetData renders the window as a bitmap or metafile, and Close
 * hides the window and hands it back to the shared parent. Native interface pointers held in
 * fields are AddRef'd and released by hand, and the finalizer releases them and tears down shared
 * state once the instance count reaches zero.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Classmate;
using VO;
using XSharp;
using static XSharp.RT.Functions;
using Ole = Classmate_Ole.Functions;
using Gui = Classmate_Gui.Functions;
using Win32 = VOWin32APILibrary.Functions;
using AX = ReportPro3_ActiveX.Functions;
using Designer = ReportPro3_Designer.Functions;

namespace ReportPro3
{
	[Guid("7610B481-BE49-11D0-877E-00609726A5CE"), ClassInterface(ClassInterfaceType.None), ProgId("ReportPro")]
	public unsafe partial class cActiveXControl : xIClassFactory, xIClassFactory2, xIConnectionPointContainer, xIDataObject, xIOleControl, xIOleInPlaceActiveObject, xIOleInPlaceObject, xIOleObject, xIPersistStorage, xIPersistStream, xIRunnableObject, xIViewObject2, xIProvideClassInfo, IRpRuntimeCF, IRpRuntime, IRpRuntimeEvents
	{
		// Result codes and OLE constants
		private const int S_OK = 0;
		/// <summary>
		/// Standard COM HRESULT failure codes; the casts are unchecked because each has the high
		/// bit set and would otherwise not fit in int.
		/// </summary>
		private const int E_FAIL = unchecked((int)0x80004005);
		private const int E_POINTER = unchecked((int)0x80004003);
		private const int E_NOINTERFACE = unchecked((int)0x80004002);
		private const int E_NOTIMPL = unchecked((int)0x80004001);
		private const int E_INVALIDARG = unchecked((int)0x80070057);
		private const int E_OUTOFMEMORY = unchecked((int)0x8007000E);
		private const int E_UNEXPECTED = unchecked((int)0x8000FFFF);
		private const int DV_E_FORMATETC = unchecked((int)0x80040064);
		/// <summary>
		/// A success-class code: DoVerb starts from it, so a verb that no branch handles returns it
		/// instead of a failure.
		/// </summary>
		private const int OLEOBJ_S_INVALIDVERB = 0x00040180;

		/// <summary>
		/// Predefined OLE verb numbers that DoVerb branches on; any other verb number goes to the
		/// control window's OnActiveXDoVerb.
		/// </summary>
		private const int OLEIVERB_PRIMARY = 0;
		private const int OLEIVERB_SHOW = -1;
		private const int OLEIVERB_HIDE = -3;
		private const int OLEIVERB_UIACTIVATE = -4;
		private const int OLEIVERB_INPLACEACTIVATE = -5;
		private const int OLEIVERB_PROPERTIES = -7;

		/// <summary>
		/// Close saves a dirty object only when the save option equals one of these two values.
		/// </summary>
		private const uint OLECLOSE_SAVEIFDIRTY = 0u;
		private const uint OLECLOSE_PROMPTSAVE = 2u;
		/// <summary>
		/// Aspect, clipboard format and storage medium kinds checked and filled in by GetData,
		/// RenderOnBitmap and RenderOnMetaFilePict.
		/// </summary>
		private const uint DVASPECT_CONTENT = 1u;
		private const uint CF_BITMAP = 2u;
		private const uint CF_METAFILEPICT = 3u;
		private const uint TYMED_NULL = 0u;
		private const uint TYMED_GDI = 16u;
		private const uint TYMED_MFPICT = 32u;
		/// <summary>
		/// Mapping mode and device-cap indexes used when RenderOnMetaFilePict converts pixel size
		/// to HIMETRIC extent.
		/// </summary>
		private const int MM_ANISOTROPIC = 8;
		private const int LOGPIXELSX = 88;
		private const int LOGPIXELSY = 90;
		/// <summary>
		/// Allocation flags for the global block that carries the METAFILEPICT header back to the
		/// caller.
		/// </summary>
		private const uint GMEM_MOVEABLE = 2u;
		private const uint GMEM_SHARE = 0x2000u;
		/// <summary>
		/// Advise flag the finalizer passes with its last data-change notification.
		/// </summary>
		private const uint ADVF_DATAONSTOP = 64u;
		private const int SW_SHOW = 5;

		// Variable description
		protected cWindow oControl;						// Visual object that implements the control
		/// <summary>
		/// Created in the constructor; on destruction every item's pData is treated as a COM
		/// pointer and released before the list is destroyed.
		/// </summary>
		protected cmLinkedList* sCPList;				// List of IConnection Callbacks
		protected __Symbol symControlClass;				// Class of API Parent Service
		protected cGUID* sCLSID;						// GUID of control
		protected int nLCID;							// LCID of control
		/// <summary>
		/// LockServer raises it on lock and lowers it on unlock.
		/// </summary>
		protected int nServerLocks;						// Number of calls to LockServer

		/// <summary>
		/// Released and zeroed by the finalizer when non-zero.
		/// </summary>
		protected IntPtr pDefIUnknown;					// Public IUnknown
		/// <summary>
		/// SetAdvise forwards any aspect other than DVASPECT_CONTENT to this object, and the
		/// finalizer releases it.
		/// </summary>
		protected IntPtr pDefIViewObject2;				// IViewObject2 native pointer
		/// <summary>
		/// While this is zero, SendDataChangeNotification returns false at once, so the IsDirty
		/// setter and the finalizer make no COM call.
		/// </summary>
		protected IntPtr pIDataAdviseHolder;			// IDataAdviseHolder native pointer
		/// <summary>
		/// Close uses it to send SendOnSave after a save and SendOnClose on every close when it is
		/// non-zero.
		/// </summary>
		protected IntPtr pIOleAdviseHolder;				// IOleAdviseHolder native pointer
		/// <summary>
		/// Non-zero means the control is in-place active: InPlaceActivate then only UI-activates,
		/// and the SHOW verb skips activation.
		/// </summary>
		protected IntPtr pIOleIPSite;					// IOleInPlaceSite native pointer
		/// <summary>
		/// Both this and pIOleIPUIWindow are filled from GetWindowContext during InPlaceActivate
		/// and are used by UIActivate for border space and menus.
		/// </summary>
		protected IntPtr pIOleIPFrame;					// IOleInPlaceFrame native pointer
		protected IntPtr pIOleIPUIWindow;				// IOleInPlaceUIWindow native pointer
		/// <summary>
		/// Holds a reference of its own, taken in SetClientSite and dropped when the site is
		/// replaced or the object is finalized.
		/// </summary>
		protected IntPtr pIOleClientSite;				// IOleClientSite native pointer
		/// <summary>
		/// Replaced by SetAdvise, which releases the old sink and AddRefs the new one.
		/// </summary>
		protected IntPtr pIAdviseSink;					// IAdviseSink native pointer
		/// <summary>
		/// Obtained by querying the client site in SetClientSite; InPlaceActivate passes it on to
		/// the control window, and DoVerb asks it to show the property frame.
		/// </summary>
		protected IntPtr pIOleControlSite;				// IOleControlSite native pointer

		/// <summary>
		/// When set, Close asks the container to unlock and then clears it.
		/// </summary>
		protected bool lLockContainer;					// Is container locked indefinitely?

		protected uint nRegRot;							// Running Object Table descriptor
		protected uint nAdviseAspects;					// Current IViewObject Advise aspects
		protected uint nAdviseFlags;					// Current IViewObject Advise flags

		protected void* hMenuShared;					// Active menu
		protected void* hOLEMenu;						// OLE Menu handle

		/// <summary>
		/// Read by Close to decide on saving; the IsDirty setter also sends a data-change
		/// notification.
		/// </summary>
		protected bool lIsDirty;						// Has data changed since last load/save?
		protected bool lFreezeEvents;					// Are events currently frozen?
		protected bool lDesignMode;						// Is container controlling the design mode?
		protected bool lUIDead;							// Disable UI mode?

		/// <summary>
		/// Built in the constructor; LoadReport and the attribute calls forward to it.
		/// </summary>
		public rpReport oReport;						// Report object

		// API Description
		public virtual bool FireEvent(cGUID* sIID, int nDISPID, __Array aParams)
		{
			return false;
		}

		/// <summary>
		/// Default hooks for the start and end of a report return 0 and do nothing else.
		/// </summary>
		public virtual int OnReportStart(void* pReport)
		{
			return 0;
		}

		public virtual int OnReportEnd(void* pReport)
		{
			return 0;
		}

		//**********************************************************************
		// Ole Implementation Methods ******************************************
		//**********************************************************************
		public virtual int OnIConnectionPointContainer_EnumConnectionPoints(void** pResult)
		{
			// Builds an enumerator over one connection point: this object's own pointer for the
			// runtime-events interface, placed in a fresh linked list that the enumerator
			// receives.
			QOut("cActiveXControl:OnIConnectionPointContainer_EnumConnectionPoints");

			if (pResult == null)
				return E_POINTER;

			cIEnumConnectionPoints oIECP;
			cmLinkedList* sList;
			cmLinkedListItem* sItem;
			IntPtr pIUnkOwn, pIECP;
			// The events interface IID that this object is queried for; the resulting pointer
			// becomes the single connection point in the list.
			Guid sRIID = Ole.cGuidToGuid(AX.IID_rpIRuntimeEvents);

			pIUnkOwn = Marshal.GetIUnknownForObject(this);
			pIECP = IntPtr.Zero;
			// The QueryInterface result is not checked, so if the query fails pIECP stays zero and
			// a zero pointer is what goes into the list item.
			Marshal.QueryInterface(pIUnkOwn, ref sRIID, out pIECP);

			// Create a list for our IEnumConnectionPoints instance that contains
			// just our default COM callback
			sList = (cmLinkedList*)Ole.cmLLCreate();
			sItem = (cmLinkedListItem*)Ole.cmLLAddItem(sList, 0u);
			// The list item keeps the reference that QueryInterface added to this object.
			sItem->pData = (void*)pIECP;

			oIECP = new cIEnumConnectionPoints(this, sList);
			if (oIECP == null)
			{
				*pResult = null;
				return E_OUTOFMEMORY;
			}

			// pIECP is reused to hold the enumerator's IUnknown; the reference
			// GetIUnknownForObject adds passes to the caller through pResult.
			pIECP = Marshal.GetIUnknownForObject(oIECP);
			*pResult = (void*)pIECP;

			// Drops only the temporary self reference taken for the query; the events pointer
			// stored in the list keeps its own reference.
			Marshal.Release(pIUnkOwn);

			QOut("cActiveXControl:OnIConnectionPointContainer_EnumConnectionPoints:S_OK");

			return S_OK;
		}

		/// <summary>
		/// Answers a connection point request by querying this object for the requested IID, so
		/// only interfaces this object implements can be returned, and the object itself acts as
		/// the connection point.
		/// </summary>
		public virtual int OnIConnectionPointContainer_FindConnectionPoint(cGUID* sRefID, void** pResult)
		{
			QOut("cActiveXControl:OnIConnectionPointContainer_FindConnectionPointK");

			if (sRefID == null || pResult == null)
				return E_POINTER;

			// NULL output parameter on failure
			*pResult = null;
			// Cleared before the lookup so that every failure path leaves the caller with null.
			int iRes;

			Guid sRIID = Ole.cGuidToGuid(sRefID);
			IntPtr pIUnkOwn = Marshal.GetIUnknownForObject(this);

			IntPtr pIUnknown = IntPtr.Zero;
			iRes = Marshal.QueryInterface(pIUnkOwn, ref sRIID, out pIUnknown);
			// The self reference is released right after the query; on success the reference
			// QueryInterface added goes to the caller.
			Marshal.Release(pIUnkOwn);

			// Return the interface if we support it
			if (iRes == S_OK)
			{
				*pResult = (void*)pIUnknown;
				QOut("cActiveXControl:OnIConnectionPointContainer_FindConnectionPointK:S_OK");
				return S_OK;
			}

			QOut("cActiveXControl:OnIConnectionPointContainer_FindConnectionPointK:E_NOINTERFACE");
			return E_NOINTERFACE;
		}

		//**********************************************************************
		// IDataObject Methods *************************************************
		//**********************************************************************
		public virtual int OnIDataObject_GetData(_WINFORMATETC* sFormatEtc, _WINSTGMEDIUM* sMedium)
		{
			// Fills a storage medium with a rendering of the control window; the format is chosen
			// by clipboard format alone, and only requests that include the content aspect are
			// served.
			QOut("cActiveXControl:OnIDataObject_GetData");

			// nullify storage medium for errors
			sMedium->tymed = 0u;
			// The medium is cleared first, so a format or aspect error never hands back a stale
			// handle or release object.
			sMedium->u.hGlobal = null;
			sMedium->pUnkForRelease = null;

			// We only deal with primary views at this time!
			if ((sFormatEtc->dwAspect & DVASPECT_CONTENT) != DVASPECT_CONTENT)
				return DV_E_FORMATETC;

			// Stays DV_E_FORMATETC for any format the switch does not match; for example a request
			// for a text format returns that code with an empty medium.
			int iRes = DV_E_FORMATETC;
			uint uClipboardFormat = sFormatEtc->cfFormat;

			// CF_METAFILEPICT (3) produces a TYMED_MFPICT handle and CF_BITMAP (2) a TYMED_GDI
			// bitmap; the requested tymed is not compared with what is produced.
			switch (uClipboardFormat)
			{
				case CF_METAFILEPICT:
					iRes = RenderOnMetaFilePict(sMedium);
					break;

				case CF_BITMAP:
					iRes = RenderOnBitmap(sMedium);
					break;
			}

			QOut("cActiveXControl:OnIDataObject_GetData:" + iRes.ToString());

			return iRes;
		}

		public virtual int OnIDataObject_DAdvise(_WINFORMATETC* sFormatetc, uint dwFlags, void* oAdvSink, uint* pdwConnection)
		{
			// Data advise registration is refused, so pIDataAdviseHolder is never filled through
			// this path.
			QOut("cActiveXControl:OnIDataObject_DAdvise:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIDataObject_DUnadvise(uint dwConnection)
		{
			QOut("cActiveXControl:OnIDataObject_DUnadvise:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIDataObject_EnumDAdvise(void** poIEnumAdvise)
		{
			QOut("cActiveXControl:OnIDataObject_EnumDAdvise:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIDataObject_EnumFormatEtc(uint dwDirection, void** pEnumFormatetc)
		{
			QOut("cActiveXControl:OnIDataObject_EnumFormatEtc:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIDataObject_GetCanonicalFormatEtc(_WINFORMATETC* sFormatetcIn, _WINFORMATETC* sFormatetcOut)
		{
			QOut("cActiveXControl:OnIDataObject_GetCanonicalFormatEtc:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIDataObject_GetDataHere(_WINFORMATETC* pFormatetc, _WINSTGMEDIUM* pmedium)
		{
			QOut("cActiveXControl:OnIDataObject_GetDataHere:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIDataObject_QueryGetData(_WINFORMATETC* sFormatetc)
		{
			QOut("cActiveXControl:OnIDataObject_QueryGetData:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIDataObject_SetData(_WINFORMATETC* sFormatetc, _WINSTGMEDIUM* sMedium, bool lRelease)
		{
			QOut("cActiveXControl:OnIDataObject_SetData:E_FAIL");

			return E_FAIL;
		}

		//**********************************************************************
		// IOleControl Methods *************************************************
		//**********************************************************************
		public virtual int OnIOleControl_FreezeEvents(bool lFreeze)
		{
			QOut("cActiveXControl:OnIOleControl_FreezeEvents:E_FAIL");

			return E_FAIL;
		}

		/// <summary>
		/// Reports no accelerator table and no flags, so the container routes no mnemonics to the
		/// control; a null structure gives E_POINTER.
		/// </summary>
		public virtual int OnIOleControl_GetControlInfo(_winCONTROLINFO* sCI)
		{
			QOut("cActiveXControl:OnIOleControl_GetControlInfo");

			if (sCI == null)
				return E_POINTER;

			sCI->hAccel = null;
			sCI->cAccel = 0;
			sCI->dwFlags = 0u;

			QOut("cActiveXControl:OnIOleControl_GetControlInfo:S_OK");

			return S_OK;
		}

		public virtual int OnIOleControl_OnAmbientPropertyChange(uint nDispID)
		{
			QOut("cActiveXControl:OnIOleControl_OnAmbientPropertyChange:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleControl_OnMnemonic(_winMSG* sMsg)
		{
			QOut("cActiveXControl:OnIOleControl_OnMnemonic:E_FAIL");

			return E_FAIL;
		}

		//**********************************************************************
		// IOleInPlaceActiveObject Methods *************************************
		//**********************************************************************
		public virtual int OnIOleInPlaceActiveObject_EnableModeless(bool lEnable)
		{
			QOut("cActiveXControl:OnIOleInPlaceActiveObject_EnableModeless:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleInPlaceActiveObject_OnDocWindowActivate(bool lActivate)
		{
			QOut("cActiveXControl:OnIOleInPlaceActiveObject_OnDocWindowActivate:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleInPlaceActiveObject_OnFrameWindowActivate(bool lActivate)
		{
			QOut("cActiveXControl:OnIOleInPlaceActiveObject_OnFrameWindowActivate:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleInPlaceActiveObject_ResizeBorder(_winRECT* sBorder, void* oUIWindow, bool lFrameWindow)
		{
			QOut("cActiveXControl:OnIOleInPlaceActiveObject_ResizeBorder:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleInPlaceActiveObject_TranslateAccelerator(_winMSG* sMsg)
		{
			QOut("cActiveXControl:OnIOleInPlaceActiveObject_TranslateAccelerator:E_FAIL");

			return E_FAIL;
		}

		//**********************************************************************
		// IOleInPlaceObject Methods *******************************************
		//**********************************************************************
		public virtual int OnIOleInPlaceObject_InPlaceDeactivate()
		{
			QOut("cActiveXControl:OnIOleInPlaceObject_InPlaceDeactivate:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleInPlaceObject_ReactivateAndUndo()
		{
			QOut("cActiveXControl:OnIOleInPlaceObject_ReactivateAndUndo:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleInPlaceObject_SetObjectRects(_winRECT* sPosRect, _winRECT* sClipRect)
		{
			QOut("cActiveXControl:OnIOleInPlaceObject_SetObjectRects:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleInPlaceObject_UIDeactivate()
		{
			QOut("cActiveXControl:OnIOleInPlaceObject_UIDeactivate:E_FAIL");

			return E_FAIL;
		}

		//**********************************************************************
		// IOleObject Methods **************************************************
		//**********************************************************************
		public virtual int OnIOleObject_Advise(void* pAdvSink, uint* pdwConnection)
		{
			QOut("cActiveXControl:OnIOleObject_Advise:E_FAIL");

			return E_FAIL;
		}

		/// <summary>
		/// Closes the embedded object: it may save, unlocks the container, hides the window,
		/// notifies advise sinks, moves the window back under the shared parent, and tells the
		/// client site the window is gone.
		/// </summary>
		public virtual int OnIOleObject_Close(uint nSaveOption)
		{
			QOut("cActiveXControl:OnIOleObject_Close");

			xIOleClientSite oIOleClientSite = null;
			xIOleAdviseHolder oIOleAdviseHolder;

			// A dirty object is saved only for the two save options; SaveObject asks the client
			// site to persist it, and the flag is cleared only when a client site exists.
			if (lIsDirty && (nSaveOption == OLECLOSE_SAVEIFDIRTY || nSaveOption == OLECLOSE_PROMPTSAVE))
			{
				if (pIOleClientSite != IntPtr.Zero)
				{
					oIOleClientSite = (xIOleClientSite)Marshal.GetTypedObjectForIUnknown(pIOleClientSite, typeof(xIOleClientSite));
					oIOleClientSite.SaveObject();
					lIsDirty = false;
				}
				if (pIOleAdviseHolder != IntPtr.Zero)
				{
					oIOleAdviseHolder = (xIOleAdviseHolder)Marshal.GetTypedObjectForIUnknown(pIOleAdviseHolder, typeof(xIOleAdviseHolder));
					oIOleAdviseHolder.SendOnSave();
				}
			}

			// oIOleClientSite is non-null only when the save branch above fetched it, so the
			// container is unlocked only when a save was attempted in this call.
			if (lLockContainer && pIOleClientSite != IntPtr.Zero && oIOleClientSite != null)
			{
				void* ppContainer = null;

				if (Gui.OLESuccess(oIOleClientSite.GetContainer(&ppContainer)))
				{
					xIOleContainer oContainer = (xIOleContainer)Marshal.GetTypedObjectForIUnknown((IntPtr)ppContainer, typeof(xIOleContainer));
					oContainer.LockContainer(false);
					// GetContainer returned an AddRef'd pointer, which is released once the unlock
					// call is done.
					Marshal.Release((IntPtr)ppContainer);

					lLockContainer = false;
				}
			}

			// Reuses the HIDE verb, which hides the window and tells the client site; the null
			// arguments are fine because that branch reads none of them.
			OnIOleObject_DoVerb(OLEIVERB_HIDE, null, null, -1, null, null);

			if (pIOleAdviseHolder != IntPtr.Zero)
			{
				oIOleAdviseHolder = (xIOleAdviseHolder)Marshal.GetTypedObjectForIUnknown(pIOleAdviseHolder, typeof(xIOleAdviseHolder));
				oIOleAdviseHolder.SendOnClose();
			}

			// Reparent our window so the Active X Control parent doesn't go down with us
			if (oControl != null)
			{
				// The shared parent window must exist here; it is created by the first instance's
				// constructor and cleared when the last instance is finalized.
				Win32.SetParent(oControl.Handle(0), AX.oAXControlParent.Handle(0));
			}

			if (pIOleClientSite != IntPtr.Zero)
			{
				oIOleClientSite = (xIOleClientSite)Marshal.GetTypedObjectForIUnknown(pIOleClientSite, typeof(xIOleClientSite));
				oIOleClientSite.OnShowWindow(false);
			}

			QOut("cActiveXControl:OnIOleObject_Close:S_OK");

			return S_OK;
		}

		/// <summary>
		/// Dispatches an OLE verb; HIDE, SHOW, INPLACEACTIVATE and UIACTIVATE are handled here,
		/// PRIMARY and PROPERTIES try a property page frame, and any other verb goes to the control
		/// window.
		/// </summary>
		public virtual int OnIOleObject_DoVerb(int nVerb, _winMSG* sMsg, void* pActiveSite, int nIndex, void* hwndParent, _winRECT* sPosRect)
		{
			QOut("OnIOleObject_DoVerb:" + nVerb.ToString());

			// Left unchanged when no branch applies, which happens only for an unlisted verb while
			// oControl is null.
			int hr = OLEOBJ_S_INVALIDVERB;
			IntPtr pIUnknown;
			xISpecifyPropertyPages oISpecifyPropertyPages;
			_WINCAUUID sPages;
			void* pCaption;
			xIOleClientSite oIOleClientSite;

			if (nVerb == OLEIVERB_HIDE)
			{
				// Hide the contained object
				if (oControl != null)
				{
					oControl.Hide();
				}

				if (pIOleClientSite != IntPtr.Zero)
				{
					oIOleClientSite = (xIOleClientSite)Marshal.GetTypedObjectForIUnknown(pIOleClientSite, typeof(xIOleClientSite));
					oIOleClientSite.OnShowWindow(false);
				}

				hr = S_OK;
			}
			else if (nVerb == OLEIVERB_SHOW)
			{
				// SHOW activates in place with UI only on the first call; once pIOleIPSite is set
				// it just reports S_OK and asks the site to show the object again.
				if (pIOleIPSite == IntPtr.Zero)
					hr = InPlaceActivate(pActiveSite, true);
				else
					hr = S_OK;

				if (pIOleClientSite != IntPtr.Zero)
				{
					oIOleClientSite = (xIOleClientSite)Marshal.GetTypedObjectForIUnknown(pIOleClientSite, typeof(xIOleClientSite));
					oIOleClientSite.ShowObject();
				}
			}
			else if (nVerb == OLEIVERB_INPLACEACTIVATE)
			{
				// INPLACEACTIVATE and UIACTIVATE differ only in lShowUI; for example UIACTIVATE on
				// an already active control goes straight to UIActivate from inside
				// InPlaceActivate.
				hr = InPlaceActivate(pActiveSite, false);
			}
			else if (nVerb == OLEIVERB_UIACTIVATE)
			{
				hr = InPlaceActivate(pActiveSite, true);
			}
			else if (nVerb == OLEIVERB_PRIMARY || nVerb == OLEIVERB_PROPERTIES)
			{
				xIOleControlSite oIOleControlSite;
				// PRIMARY and PROPERTIES use property pages only if this object answers
				// ISpecifyPropertyPages; otherwise the verb falls through to the control window.
				Guid sISPP = Ole.cGuidToGuid(Ole.IID_ISpecifyPropertyPages);
				IntPtr pIUnkOwn = Marshal.GetIUnknownForObject(this);
				pIUnknown = IntPtr.Zero;
				hr = Marshal.QueryInterface(pIUnkOwn, ref sISPP, out pIUnknown);

				if (Gui.OLESuccess(hr))
				{
					// Reset to failure so that, with no control site, the code below builds the
					// property frame itself.
					hr = E_FAIL;

					// Let the control site show the property frame first
					if (pIOleControlSite != IntPtr.Zero)
					{
						oIOleControlSite = (xIOleControlSite)Marshal.GetTypedObjectForIUnknown(pIOleControlSite, typeof(xIOleControlSite));
						hr = oIOleControlSite.ShowPropertyFrame();
					}

					if (Gui.OLEFailed(hr))
					{
						// Runs when the control site is absent or fails to show a frame: the pages
						// listed by GetPages are shown in a modal frame with this object as the
						// single target object.
						oISpecifyPropertyPages = (xISpecifyPropertyPages)Marshal.GetTypedObjectForIUnknown(pIUnknown, typeof(xISpecifyPropertyPages));
						if (Gui.OLESuccess(hr = oISpecifyPropertyPages.GetPages(&sPages)))
						{
							pCaption = Gui.VOStr2BStr(oControl.Caption);
							// The frame receives the address of pIUnknown as its one-object array
							// and nLCID as its locale; the caption comes from the control window.
							hr = Win32.OleCreatePropertyFrame(hwndParent, 0u, 0u, pCaption, 1u, (void**)&pIUnknown, sPages.cElems, sPages.pElems, (uint)nLCID, 0u, null);
							Win32.SysFreeString(pCaption);
							// GetPages allocates the CLSID array with the task allocator, so
							// CoTaskMemFree releases it after the frame closes.
							Win32.CoTaskMemFree(sPages.pElems);
						}
					}
					// Releases the ISpecifyPropertyPages reference from the query above; the self
					// reference pIUnkOwn taken for that query is not released in this branch.
					Marshal.Release(pIUnknown);
				}
				else
				{
					hr = oControl.OnActiveXDoVerb(nVerb, sMsg, pActiveSite, nIndex, hwndParent, sPosRect);
				}
			}
			else if (oControl != null)	// Other verbs
			{
				hr = oControl.OnActiveXDoVerb(nVerb, sMsg, pActiveSite, nIndex, hwndParent, sPosRect);
			}

			return hr;
		}

		public virtual int OnIOleObject_EnumAdvise(void** poIEnumAdvise)
		{
			QOut("cActiveXControl:OnIOleObject_EnumAdvise:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleObject_EnumVerbs(void** poIEnumOleVerb)
		{
			QOut("cActiveXControl:OnIOleObject_EnumVerbs");

			// Verb enumeration is delegated to a helper that is keyed by the control's CLSID.
			return Ole.OleRegEnumVerbsEx(sCLSID, poIEnumOleVerb);
		}

		public virtual int OnIOleObject_GetClientSite(void** poIClientSite)
		{
			QOut("cActiveXControl:OnIOleObject_GetClientSite:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleObject_GetClipboardData(uint nReserved, void** poIDataObject)
		{
			QOut("cActiveXControl:OnIOleObject_GetClipboardData:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleObject_GetExtent(uint nDrawAspect, _winSIZE* sSize)
		{
			QOut("cActiveXControl:OnIOleObject_GetExtent:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleObject_GetMiscStatus(uint nAspect, uint* pnStatus)
		{
			QOut("cActiveXControl:OnIOleObject_GetMiscStatus");

			// Misc status bits are looked up for this object's CLSID and the requested aspect with
			// the OLE registry helper; its HRESULT is passed straight back.
			int r = Win32.OleRegGetMiscStatus((_WINGUID*)sCLSID, nAspect, pnStatus);

			QOut("cActiveXControl:OnIOleObject_GetMiscStatus:" + r.ToString());

			return r;
		}

		public virtual int OnIOleObject_GetMoniker(uint nAssign, uint nWhichMoniker, void** poIMk)
		{
			QOut("cActiveXControl:OnIOleObject_GetMoniker:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleObject_GetUserClassID(void* pClassID)
		{
			QOut("cActiveXControl:OnIOleObject_GetUserClassID:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleObject_GetUserType(uint nFormOfType, void** ppUserType)
		{
			QOut("cActiveXControl:OnIOleObject_GetUserType:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleObject_InitFromData(void* oDataObject, bool lCreation, uint nReserved)
		{
			QOut("cActiveXControl:OnIOleObject_InitFromData:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleObject_IsUpToDate()
		{
			QOut("cActiveXControl:OnIOleObject_IsUpToDate:E_FAIL");

			return E_FAIL;
		}

		/// <summary>
		/// Swaps in a new client site: the old control site and client site references are dropped,
		/// the new site is AddRef'd and queried for IOleControlSite; a null site leaves both fields
		/// cleared.
		/// </summary>
		public virtual int OnIOleObject_SetClientSite(void* pClientSite)
		{
			QOut("cActiveXControl:OnIOleObject_SetClientSite");

			// Let go of the old site
			if (pIOleControlSite != IntPtr.Zero)
			{
				Marshal.Release(pIOleControlSite);
				pIOleControlSite = IntPtr.Zero;
			}

			if (pIOleClientSite != IntPtr.Zero)
			{
				Marshal.Release(pIOleClientSite);
			}

			// Keep the new one, and its control site
			pIOleClientSite = (IntPtr)pClientSite;

			if (pIOleClientSite != IntPtr.Zero)
			{
				Marshal.AddRef(pIOleClientSite);

				Guid sIID = Ole.cGuidToGuid(Ole.IID_IOleControlSite);
				// The result of the query is ignored; on failure the control site field does not
				// become usable and DoVerb then builds its own property frame.
				Marshal.QueryInterface(pIOleClientSite, ref sIID, out pIOleControlSite);
			}

			QOut("cActiveXControl:OnIOleObject_SetClientSite:S_OK");

			return S_OK;
		}

		public virtual int OnIOleObject_SetColorScheme(_winLOGPALETTE* sLogpal)
		{
			QOut("cActiveXControl:OnIOleObject_SetColorScheme:E_FAIL");

			return E_FAIL;
		}

		/// <summary>
		/// Resizes the control window from a HIMETRIC size; other aspects, or no window, are
		/// accepted with S_OK and change nothing.
		/// </summary>
		public virtual int OnIOleObject_SetExtent(uint nDrawAspect, _winSIZE* sSize)
		{
			QOut("cActiveXControl:OnIOleObject_SetExtent");

			if (oControl == null || nDrawAspect != DVASPECT_CONTENT)
				return S_OK;

			_winSIZE sNewSize;
			// HIMETRIC units are hundredths of a millimetre; the helper converts them to device
			// pixels, and the null third argument leaves the choice of device to it.
			Ole.XLateHiMetricSizeToDevice(sSize, &sNewSize, null);

			// The pixel width and height are wrapped as a dimension object for the window's own
			// resize handler.
			cDimension oNewSize = new cDimension(new __Usual[] { sNewSize.cx, sNewSize.cy });
			oControl.OnActiveXSetSize(oNewSize);

			QOut("cActiveXControl:OnIOleObject_SetExtent:S_OK");
			return S_OK;
		}

		public virtual int OnIOleObject_SetHostNames(void* szContainerApp, void* szContainerObj)
		{
			QOut("cActiveXControl:OnIOleObject_SetHostNames:S_OK");

			// We don't care about this at all
			return S_OK;
		}

		public virtual int OnIOleObject_SetMoniker(uint dwWhichMoniker, void* oIMk)
		{
			QOut("cActiveXControl:OnIOleObject_SetMoniker:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleObject_Unadvise(uint nConnection)
		{
			QOut("cActiveXControl:OnIOleObject_Unadvise:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleObject_Update()
		{
			QOut("cActiveXControl:OnIOleObject_Update:S_OK");

			// This doesn't mean a whole lot, really...
			return S_OK;
		}

		//**********************************************************************
		// IOleWindow Methods **************************************************
		//**********************************************************************
		public virtual int OnIOleWindow_ContextSensitiveHelp(bool lEnterMode)
		{
			QOut("cActiveXControl:OnIOleWindow_ContextSensitiveHelp:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIOleWindow_GetWindow(void** pHWnd)
		{
			QOut("cActiveXControl:OnIOleWindow_GetWindow:E_FAIL");

			return E_FAIL;
		}

		//**********************************************************************
		// IPersist Methods ****************************************************
		//**********************************************************************
		public virtual int OnIPersist_GetClassID(void* pClassID)
		{
			QOut("cActiveXControl:OnIPersist_GetClassID:E_FAIL");

			return E_FAIL;
		}

		//**********************************************************************
		// IPersistStorage Methods *********************************************
		//**********************************************************************
		public virtual int OnIPersistStorage_HandsOffStorage()
		{
			QOut("cActiveXControl:OnIPersistStorage_HandsOffStorage:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIPersistStorage_InitNew(void* pStg)
		{
			QOut("cActiveXControl:OnIPersistStorage_InitNew:S_OK");

			return S_OK;
		}

		public virtual int OnIPersistStorage_Load(void* pStg)
		{
			QOut("cActiveXControl:OnIPersistStorage_Load:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIPersistStorage_Save(void* pStg, bool lSameAsLoad)
		{
			QOut("cActiveXControl:OnIPersistStorage_Save:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIPersistStorage_SaveCompleted(void* pStgNew)
		{
			QOut("cActiveXControl:OnIPersistStorage_SaveCompleted:E_FAIL");

			return E_FAIL;
		}

		//**********************************************************************
		// IPersistStream Methods **********************************************
		//**********************************************************************
		public virtual int OnIPersistStream_GetSizeMax(_WINULARGE_INTEGER* sSize)
		{
			QOut("cActiveXControl:OnIPersistStream_GetSizeMax:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIPersistStream_IsDirty()
		{
			QOut("cActiveXControl:OnIPersistStream_IsDirty:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIPersistStream_Load(void* oStm)
		{
			QOut("cActiveXControl:OnIPersistStream_Load:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIPersistStream_Save(void* oStm, bool lClearDirty)
		{
			QOut("cActiveXControl:OnIPersistStream_Save:E_FAIL");

			return E_FAIL;
		}

		public virtual int OnIPersistStreamInit_InitNew()
		{
			QOut("cActiveXControl:OnIPersistStreamInit_InitNew:E_FAIL");

			return E_FAIL;
		}

		//**********************************************************************
		// IRunnableObject Methods *********************************************
		//**********************************************************************
		public virtual int OnIRunnableObject_Run(void* pIBindCtx)
		{
			// Creates the control window on first use, parented to the shared parent window and
			// given this object; later calls find oControl set and return S_OK at once.
			if (oControl != null)
			{
				QOut("S_OK1");
				return S_OK;
			}
			oControl = new rpActiveXControl(new __Usual[] { AX.oAXControlParent, new __Usual(this) });
			if (oControl == null)
			{
				return E_OUTOFMEMORY;
			}

			QOut("S_OK2");

			return S_OK;
		}

		public virtual int OnIRunnableObject_GetRunningClass(cGUID* sCLSID)
		{
			return E_FAIL;
		}

		public virtual bool OnIRunnableObject_IsRunning()
		{
			// Running means exactly that the control window exists, which the constructor ensures
			// through OnIRunnableObject_Run.
			if (oControl == null)
			{
				QOut("False");
				return false;
			}
			QOut("True");
			return true;
		}

		public virtual int OnIRunnableObject_LockRunning(bool lLock, bool lLastUnlockCloses)
		{
			return E_FAIL;
		}

		public virtual int OnIRunnableObject_SetContainedObject(bool lContained)
		{
			QOut("S_OK");

			return S_OK;
		}

		//**********************************************************************
		// IViewObject Methods *************************************************
		//**********************************************************************
		public virtual int OnIViewObject_Draw(uint nAspect, int nIndex, _winDVASPECTINFO* sAspectInfo, _WINDVTARGETDEVICE* sTD, void* hicTargetDev, void* hDC, _winRECT* sBounds, _winRECT* sWBounds, void* pfnContinue, uint nContinue)
		{
			return E_FAIL;
		}

		public virtual int OnIViewObject_Freeze(uint nAspect, int nIndex, _winDVASPECTINFO* sAspectInfo, uint* pdwFreeze)
		{
			return E_FAIL;
		}

		public virtual int OnIViewObject_GetAdvise(uint* pnAspect, uint* pnAdviseFlags, void** poIAdvSink)
		{
			return E_FAIL;
		}

		public virtual int OnIViewObject_GetColorSet(uint nAspect, int nIndex, _winDVASPECTINFO* sAspectInfo, _WINDVTARGETDEVICE* sTD, void* hicTargetDev, void** ppColorSet)
		{
			QOut("E_NOTIMPL");
			// We don't care about this either, so return E_NOTIMPL
			return E_NOTIMPL;
		}

		/// <summary>
		/// Stores a single view advise sink and its aspect and flags; a non-content aspect is first
		/// passed on to the default view object, then recorded here as well.
		/// </summary>
		public virtual int OnIViewObject_SetAdvise(uint nAspect, uint nAdviseFlags, void* pAdvSink)
		{
			if (nAspect != DVASPECT_CONTENT)
			{
				// Pass this off...
				xIViewObject2 oIViewObject2;
				oIViewObject2 = (xIViewObject2)Marshal.GetTypedObjectForIUnknown(pDefIViewObject2, typeof(xIViewObject2));
				oIViewObject2.SetAdvise(nAspect, nAdviseFlags, pAdvSink);
			}

			// The previous sink's reference is dropped before the new pointer is stored, so at
			// most one sink is held at a time.
			if (pIAdviseSink != IntPtr.Zero)
			{
				Marshal.Release(pIAdviseSink);
			}
			pIAdviseSink = (IntPtr)pAdvSink;

			// Keep the Advisory data here...
			nAdviseAspects = nAspect;
			this.nAdviseFlags = nAdviseFlags;

			if (pIAdviseSink != IntPtr.Zero)
			{
				// The caller keeps its own reference, so a separate one is added for the stored
				// copy; a null sink simply clears the slot.
				Marshal.AddRef(pIAdviseSink);
			}

			QOut("S_OK");
			return S_OK;
		}

		public virtual int OnIViewObject_Unfreeze(uint dwFreeze)
		{
			return E_FAIL;
		}

		//**********************************************************************
		// IViewObject2 Methods ************************************************
		//**********************************************************************
		public virtual int OnIViewObject2_GetExtent(uint nAspect, int nIndex, _WINDVTARGETDEVICE* sTD, _winSIZE* sSize)
		{
			return E_FAIL;
		}

		//**********************************************************************
		// ReportPro Methods ***************************************************
		//**********************************************************************

		public virtual int LoadReport(void* pFile, bool* pResult)
		{
			*pResult = oReport.LoadReport(Marshal.PtrToStringBSTR((IntPtr)pFile));
			// The load outcome goes back through *pResult, while the HRESULT is S_OK even when the
			// report fails to load, so callers must check the flag.
			return S_OK;
		}

		public virtual int GetReportIntAttribute(uint nAttribute, int* pResult)
		{
			int iVal = 0;
			// The report fills a local through ref, which is then copied to the caller's out
			// pointer; the local starts at 0, so 0 comes back if the report leaves it untouched.
			oReport.GetReportIntAttribute(nAttribute, ref iVal);
			*pResult = iVal;
			return S_OK;
		}

		public virtual int SetReportStringAttribute(uint nAttribute, void* pValue, bool* plResult)
		{
			*plResult = oReport.SetReportStringAttribute(nAttribute, Marshal.PtrToStringBSTR((IntPtr)pValue));
			// The BSTR value is copied into a managed string before the call; success is reported
			// in *plResult, not in the return code.
			return S_OK;
		}

		//**********************************************************************
		// Helper Methods ******************************************************
		//**********************************************************************
		public virtual int InPlaceActivate(void* pIActiveSite, bool lShowUI)
		{
			// Makes the control in-place active inside pIActiveSite: the site is asked for
			// permission, the window is reparented into the site's window, sized to the site's
			// rectangle and shown, and the frame and UI window are told this object is active.
			QOut("cActiveXControl:InPlaceActivate");

			// The active site is required, and so is the control window, because the window is
			// what gets reparented and shown.
			if (pIActiveSite == null)
				return E_INVALIDARG;

			if (oControl == null)
				return E_UNEXPECTED;

			int hr;

			IntPtr pIUnkOwn;
			IntPtr pIUnknown;

			xIOleInPlaceSite oIOleInPlaceSite;
			xIOleInPlaceUIWindow oIOleInPlaceUIWindow;
			xIOleInPlaceFrame oIOleInPlaceFrame;
			xIOleClientSite oIOleClientSite;

			_winOLEINPLACEFRAMEINFO sIPFInfo;
			_winRECT sRect;
			_winRECT sClipRect;

			cBoundingBox oBBox;

			void* pIOleWndInPlace;
			void* pCaption;

			// Initialize return value
			hr = S_OK;

			// If we already have our in-place site, move along...
			if (pIOleIPSite != IntPtr.Zero)
			{
				// Already in place: only the UI step is left to do, and only when asked for.
				if (lShowUI)
					hr = UIActivate();
				return hr;
			}

			// See if we should allow activation
			Guid sIID = Ole.cGuidToGuid(Ole.IID_IOleInPlaceActiveObject);
			pIUnkOwn = Marshal.GetIUnknownForObject(this);
			pIUnknown = IntPtr.Zero;

			// The IOleInPlaceActiveObject pointer obtained here is held until SetActiveObject
			// below and released only after both SetActiveObject calls.
			hr = Marshal.QueryInterface(pIUnkOwn, ref sIID, out pIUnknown);
			Marshal.Release(pIUnkOwn);

			if (Gui.OLEFailed(hr))
				return E_UNEXPECTED;

			// Get the new active site pointer
			hr = S_OK;
			sIID = Ole.cGuidToGuid(Ole.IID_IOleInPlaceSite);
			// On success pIOleIPSite holds an added reference to the site, which also marks the
			// control as in-place active from now on.
			if (Gui.OLEFailed(hr = Marshal.QueryInterface((IntPtr)pIActiveSite, ref sIID, out pIOleIPSite)))
				return hr;

			// Get the OLEInPlaceSite interface to the client so we can let them know
			// that we are about to go in-place active...
			oIOleInPlaceSite = (xIOleInPlaceSite)Marshal.GetTypedObjectForIUnknown(pIOleIPSite, typeof(xIOleInPlaceSite));

			// No in-place activity for now
			if (oIOleInPlaceSite.CanInPlaceActivate() != S_OK)
			{
				// If the site refuses activation, both references are dropped and the site field
				// is zeroed, so a later call starts activation afresh.
				Marshal.Release(pIUnknown);
				Marshal.Release(pIOleIPSite);
				pIOleIPSite = IntPtr.Zero;
				return E_FAIL;
			}
			// The site must be told about activation before its window and window context are
			// requested.
			oIOleInPlaceSite.OnInPlaceActivate();

			// Now, get the window...
			oIOleInPlaceSite.GetWindow(&pIOleWndInPlace);

			// Now, get the new window context for the active site object...
			void* pFrame = null;
			void* pUIWindow = null;
			// The cb field must be set to the structure size before GetWindowContext fills the
			// frame information.
			sIPFInfo.cb = (uint)sizeof(_winOLEINPLACEFRAMEINFO);
			oIOleInPlaceSite.GetWindowContext(&pFrame, &pUIWindow, &sRect, &sClipRect, &sIPFInfo);
			// The frame and UI window pointers returned are kept for UIActivate and released by
			// the finalizer; a second activation would overwrite them.
			pIOleIPFrame = (IntPtr)pFrame;
			pIOleIPUIWindow = (IntPtr)pUIWindow;

			// Connect us to our parent
			Win32.SetParent(oControl.Handle(0), pIOleWndInPlace);
			// The control window receives the control site pointer as it is now; SetClientSite
			// must have run first for this to be non-zero.
			oControl.pIOleControlSite = (void*)pIOleControlSite;

			// Size and show it.
			oBBox = new cBoundingBox(new __Usual[0]);
			// sRect is the position rectangle from GetWindowContext, copied into a bounding box
			// that becomes the window area.
			oBBox.GetRect(&sRect);
			oControl.WindowArea = oBBox;
			oControl.Show(SW_SHOW);

			if (pIOleClientSite != IntPtr.Zero)
			{
				oIOleClientSite = (xIOleClientSite)Marshal.GetTypedObjectForIUnknown(pIOleClientSite, typeof(xIOleClientSite));
				oIOleClientSite.ShowObject();
			}

			// Now, move Windows focus to the control...
			oControl.SetFocus();

			// Set us in-place active...
			pCaption = Gui.VOStr2BStr(oControl.Caption);

			// Frame and UI window each get this object as the active object under the window
			// caption; the caption BSTR is freed once both calls are done.
			if (pIOleIPFrame != IntPtr.Zero)
			{
				oIOleInPlaceFrame = (xIOleInPlaceFrame)Marshal.GetTypedObjectForIUnknown(pIOleIPFrame, typeof(xIOleInPlaceFrame));
				oIOleInPlaceFrame.SetActiveObject((void*)pIUnknown, pCaption);
			}

			if (pIOleIPUIWindow != IntPtr.Zero)
			{
				oIOleInPlaceUIWindow = (xIOleInPlaceUIWindow)Marshal.GetTypedObjectForIUnknown(pIOleIPUIWindow, typeof(xIOleInPlaceUIWindow));
				oIOleInPlaceUIWindow.SetActiveObject((void*)pIUnknown, pCaption);
			}

			// Don't keep a ref on the control's IOleInPlaceActiveObject...
			Win32.SysFreeString(pCaption);
			Marshal.Release(pIUnknown);

			// UI activation happens before DiscardUndoState, so hr carries UIActivate's result
			// when lShowUI is set and S_OK otherwise.
			if (lShowUI)
				hr = UIActivate();

			// No undo buffer, so just call DiscardUndoState
			oIOleInPlaceSite = (xIOleInPlaceSite)Marshal.GetTypedObjectForIUnknown(pIOleIPSite, typeof(xIOleInPlaceSite));
			// The site is fetched again for this last call; the object has no undo state to keep.
			oIOleInPlaceSite.DiscardUndoState();

			QOut("cActiveXControl:InPlaceActivate:" + hr.ToString());

			return hr;
		}

		/// <summary>
		/// Renders the control window into a new device-dependent bitmap sized to its canvas and
		/// hands it back as a GDI handle.
		/// </summary>
		public virtual int RenderOnBitmap(_WINSTGMEDIUM* sMedium)
		{
			// NULL this before returning in any way!
			sMedium->u.hGlobal = null;
			sMedium->tymed = TYMED_NULL;
			sMedium->pUnkForRelease = null;

			if (oControl == null)
				return E_FAIL;

			// The canvas area sets both the bitmap size and the area passed to OnDraw; for example
			// a 400 by 300 canvas gives a 400 by 300 bitmap.
			cBoundingBox oCanvasArea = oControl.CanvasArea;
			void* hDC = Win32.GetDC(oControl.Handle(0));
			void* hMemoryDC = Win32.CreateCompatibleDC(hDC);
			void* hOldBitmap;
			void* hBitmap;

			// The bitmap is made compatible with the window DC, not the memory DC, so it gets the
			// screen's colour format instead of the monochrome default of a new memory DC.
			if ((hBitmap = Win32.CreateCompatibleBitmap(hDC, oCanvasArea.Width, oCanvasArea.Height)) != null)
			{
				hOldBitmap = Win32.SelectObject(hMemoryDC, hBitmap);
				cHDC oHDC = new cHDC(new __Usual[] { (__Usual)hMemoryDC });
				oControl.OnDraw(oHDC, oCanvasArea);
				// The old bitmap is selected back before the memory DC is deleted, so the new
				// bitmap is no longer selected when it is handed to the caller.
				Win32.SelectObject(hMemoryDC, hOldBitmap);
			}
			Win32.DeleteDC(hMemoryDC);
			Win32.ReleaseDC(oControl.Handle(0), hDC);

			// The bitmap handle goes into the union slot shared with hGlobal; pUnkForRelease stays
			// null, so the receiver owns and deletes the bitmap.
			sMedium->tymed = TYMED_GDI;
			sMedium->u.hGlobal = hBitmap;

			return S_OK;
		}

		/// <summary>
		/// Records the control's drawing into a memory metafile and returns it in a global
		/// METAFILEPICT block sized in HIMETRIC.
		/// </summary>
		public virtual int RenderOnMetaFilePict(_WINSTGMEDIUM* sMedium)
		{
			// NULL this before returning in any way!
			sMedium->u.hGlobal = null;
			sMedium->tymed = TYMED_NULL;
			sMedium->pUnkForRelease = null;

			if (oControl == null)
				return E_FAIL;

			cBoundingBox oCanvasArea = oControl.CanvasArea;
			void* hDC = Win32.GetDC(oControl.Handle(0));
			// A default filename creates the metafile in memory instead of on disk.
			void* hMetaDC = Win32.CreateMetaFile(default(__Psz));
			void* hMF;
			void* hMFPict;
			_winMETAFILEPICT* sMFPict;

			cHDC oHDC = new cHDC(new __Usual[] { (__Usual)hMetaDC });
			oControl.OnDraw(oHDC, oCanvasArea);
			// Closing the metafile DC yields the metafile handle; drawing must be complete before
			// this call.
			hMF = Win32.CloseMetaFile(hMetaDC);

			// Hand the metafile back with its extent in HIMETRIC
			hMFPict = Win32.GlobalAlloc(GMEM_MOVEABLE | GMEM_SHARE, (uint)sizeof(_winMETAFILEPICT));
			// The block is locked only while the header is filled and is unlocked before the
			// handle is handed out.
			sMFPict = (_winMETAFILEPICT*)Win32.GlobalLock(hMFPict);
			sMFPict->mm = MM_ANISOTROPIC;
			// Pixels become HIMETRIC at 2540 units per inch; for example a 400 pixel width at 96
			// dpi gives 400 * 2540 / 96 = 10583 after integer division.
			sMFPict->xExt = oCanvasArea.Width * 2540 / Win32.GetDeviceCaps(hDC, LOGPIXELSX);
			sMFPict->yExt = oCanvasArea.Height * 2540 / Win32.GetDeviceCaps(hDC, LOGPIXELSY);
			// The header owns the metafile handle, so whoever frees the returned global block is
			// also responsible for the metafile.
			sMFPict->hMF = hMF;
			Win32.GlobalUnlock(hMFPict);
			Win32.ReleaseDC(oControl.Handle(0), hDC);

			sMedium->tymed = TYMED_MFPICT;
			sMedium->u.hGlobal = hMFPict;

			return S_OK;
		}

		/// <summary>
		/// Moves an in-place object into UI-active state: it tells the site, makes sure the window
		/// has focus, and clears border space and the shared menu.
		/// </summary>
		public virtual int UIActivate()
		{
			QOut("cActiveXControl:UIActivate");

			if (oControl == null)
				return E_FAIL;

			if (pIOleIPSite != IntPtr.Zero)
			{
				xIOleInPlaceSite oIOleInPlaceSite = (xIOleInPlaceSite)Marshal.GetTypedObjectForIUnknown(pIOleIPSite, typeof(xIOleInPlaceSite));
				oIOleInPlaceSite.OnUIActivate();
			}

			// Focus is moved only when another window holds it.
			if (Win32.GetFocus() != oControl.Handle(0))
			{
				oControl.SetFocus();
			}

			xIOleInPlaceFrame oIOleInPlaceFrame;
			if (pIOleIPFrame != IntPtr.Zero)
			{
				oIOleInPlaceFrame = (xIOleInPlaceFrame)Marshal.GetTypedObjectForIUnknown(pIOleIPFrame, typeof(xIOleInPlaceFrame));
				// A null border-space request means the control places no toolbars on the frame or
				// document window.
				oIOleInPlaceFrame.SetBorderSpace(null);
			}

			if (pIOleIPUIWindow != IntPtr.Zero)
			{
				xIOleInPlaceUIWindow oIOleInPlaceUIWindow = (xIOleInPlaceUIWindow)Marshal.GetTypedObjectForIUnknown(pIOleIPUIWindow, typeof(xIOleInPlaceUIWindow));
				oIOleInPlaceUIWindow.SetBorderSpace(null);
			}

			if (pIOleIPFrame != IntPtr.Zero)
			{
				oIOleInPlaceFrame = (xIOleInPlaceFrame)Marshal.GetTypedObjectForIUnknown(pIOleIPFrame, typeof(xIOleInPlaceFrame));
				// Null menu handles with the control's window handle install no shared menu.
				oIOleInPlaceFrame.SetMenu(null, null, oControl.Handle(0));
			}

			QOut("cActiveXControl:UIActivate:S_OK");

			return S_OK;
		}

		//**********************************************************************
		// Shared methods ******************************************************
		//**********************************************************************
		public virtual bool IsDirty
		{
			get
			{
				// Reads the flag that Close consults before saving.
				return lIsDirty;
			}
			set
			{
				// The flag is set first, then the data advise holder is notified; with no holder
				// the notification is skipped without error.
				lIsDirty = value;
				SendDataChangeNotification();
			}
		}

		//**********************************************************************
		// Constructors and Destructors ****************************************
		//**********************************************************************
		public cActiveXControl()
		{
			QOut("Constructor");

			// Check for initialization of shared variables and helper classes
			if (AX.nObjCount == 0)
			{
				// Runs only for the first live instance: GUIDs and the report engine are
				// initialized once and the shared parent window is created.
				AX.RPGUIDInit();
				Designer.ReportProInit();

				// All control windows are created under this parent, and Close moves a window back
				// under it when the host lets go.
				AX.oAXControlParent = new cAXControlParent();
			}

			// Set shared class members
			symControlClass = Symbols._rpactivexcontrol;
			sCLSID = AX.CLSID_rpRuntime;
			// The user's default locale becomes the locale for property frames opened from DoVerb.
			nLCID = (int)Win32.GetUserDefaultLCID();

			// Setup initial data members
			nServerLocks = 0;
			lLockContainer = false;
			nRegRot = 0u;

			nAdviseAspects = 0u;
			nAdviseFlags = 0u;

			hMenuShared = null;
			hOLEMenu = null;

			lIsDirty = false;
			lFreezeEvents = false;

			lDesignMode = false;
			lUIDead = false;

			// Connection Point setup
			sCPList = (cmLinkedList*)Ole.cmLLCreate();

			// Flesh out class features
			OnIRunnableObject_Run(null);

			// Report Object
			AX.nObjCount++;
			// Built after nObjCount has been raised; the report's owner object is given a zero
			// handle and this control.
			oReport = new rpReport(new __Usual[] { new rpReportOwner(new __Usual[] { IntPtr.Zero, new __Usual(this) }) });
		}

		~cActiveXControl()
		{
			// Get access to control panel
			if (oControl != null)
			{
				// Ends the control window first, then tells data advise sinks that data stops,
				// before releasing the interface pointers.
				oControl.EndWindow();
				oControl = null;
			}

			// Tell the open containers we're done.
			SendDataChangeNotification(ADVF_DATAONSTOP);

			// De-Register the COM object
			AX.RevokeAsRunning(nRegRot);

			// Release the interface member instances that are populated
			if (pDefIViewObject2 != IntPtr.Zero)
			{
				// Each stored pointer is released once and zeroed; the order is free because none
				// of these releases depends on another.
				Marshal.Release(pDefIViewObject2);
				pDefIViewObject2 = IntPtr.Zero;
			}

			if (pDefIUnknown != IntPtr.Zero)
			{
				Marshal.Release(pDefIUnknown);
				pDefIUnknown = IntPtr.Zero;
			}

			if (pIOleIPFrame != IntPtr.Zero)
			{
				Marshal.Release(pIOleIPFrame);
				pIOleIPFrame = IntPtr.Zero;
			}

			if (pIOleIPUIWindow != IntPtr.Zero)
			{
				Marshal.Release(pIOleIPUIWindow);
				pIOleIPUIWindow = IntPtr.Zero;
			}

			if (pIOleClientSite != IntPtr.Zero)
			{
				Marshal.Release(pIOleClientSite);
				pIOleClientSite = IntPtr.Zero;
			}

			if (pIOleIPSite != IntPtr.Zero)
			{
				Marshal.Release(pIOleIPSite);
				pIOleIPSite = IntPtr.Zero;
			}

			if (pIAdviseSink != IntPtr.Zero)
			{
				Marshal.Release(pIAdviseSink);
				pIAdviseSink = IntPtr.Zero;
			}

			if (pIOleControlSite != IntPtr.Zero)
			{
				Marshal.Release(pIOleControlSite);
				pIOleControlSite = IntPtr.Zero;
			}

			if (pIDataAdviseHolder != IntPtr.Zero)
			{
				Marshal.Release(pIDataAdviseHolder);
				pIDataAdviseHolder = IntPtr.Zero;
			}

			if (pIOleAdviseHolder != IntPtr.Zero)
			{
				Marshal.Release(pIOleAdviseHolder);
				pIOleAdviseHolder = IntPtr.Zero;
			}

			// Clean up our linked list
			Ole.cmLLReset(sCPList);

			cmLinkedListItem* sItem;
			// The list is walked from its start after cmLLReset; each non-zero pData is a COM
			// reference, which is released and cleared before the list is freed.
			while ((sItem = (cmLinkedListItem*)Ole.cmLLNextItem(sCPList)) != null)
			{
				IntPtr p = (IntPtr)sItem->pData;
				if (p != IntPtr.Zero)
				{
					Marshal.Release(p);
				}
				sItem->pData = null;
			}
			Ole.cmLLDestroy(sCPList);
			sCPList = null;

			// handle reference count on the static resources...
			AX.nObjCount--;

			// The last instance to go clears the shared parent and undoes the one-time
			// initialization that the first constructor did.
			if (AX.nObjCount == 0)
			{
				// Perform once only termination here...
				AX.oAXControlParent = null;
				AX.RpGUIDUninit();
				Designer.ReportProUnInit();
			}
		}

		// Registration and string table functions
		[ComRegisterFunction]
		public static void RegisterClass(string sKey)
		{
			// remove the HKEY_CLASSES_ROOT prefix, the key is opened below ClassesRoot
			StringBuilder oKeyPath = new StringBuilder(sKey);
			// The registration key arrives with the HKEY_CLASSES_ROOT prefix, but it is opened
			// relative to ClassesRoot, so the prefix is removed; for example
			// "HKEY_CLASSES_ROOT\CLSID\{...}" becomes "CLSID\{...}".
			oKeyPath.Replace("HKEY_CLASSES_ROOT\\", "");

			// now make sure we can set our registration info...
			Microsoft.Win32.RegistryKey oCLSKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(oKeyPath.ToString(), true);
			// An empty Control subkey under the CLSID marks the class as an ActiveX control for
			// containers that list controls.
			Microsoft.Win32.RegistryKey oCtrlKey = oCLSKey.CreateSubKey("Control");
			oCtrlKey.Close();
			Microsoft.Win32.RegistryKey oInprocKey = oCLSKey.OpenSubKey("InprocServer32", true);
			// The assembly's codebase is written under InprocServer32 so the runtime can find the
			// assembly from the registry.
			oInprocKey.SetValue("Codebase", Assembly.GetExecutingAssembly().CodeBase);
			oInprocKey.Close();
			oCLSKey.Close();
		}

		[ComUnregisterFunction]
		public static void UnregisterClass(string sKey)
		{
			// remove the HKEY_CLASSES_ROOT prefix, the key is opened below ClassesRoot
			StringBuilder oKeyPath = new StringBuilder(sKey);
			oKeyPath.Replace("HKEY_CLASSES_ROOT\\", "");

			// now make sure we can remove our registration info...
			Microsoft.Win32.RegistryKey oCLSKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(oKeyPath.ToString(), true);
			// The false arguments make deletion silent when the Control subkey or the Codebase
			// value is already gone.
			oCLSKey.DeleteSubKey("Control", false);
			Microsoft.Win32.RegistryKey oInprocKey = oCLSKey.OpenSubKey("InprocServer32", true);
			oInprocKey.DeleteValue("Codebase", false);
			oInprocKey.Close();
			oCLSKey.Close();
		}

		public virtual bool SendDataChangeNotification(uint nFlags = 0u)
		{
			// Nobody to notify: no COM call (the finalizer comes here, and Mono can't make COM calls in a finalizer)
			if (pIDataAdviseHolder == IntPtr.Zero)
				return false;

			xIDataAdviseHolder oIDataAdviseHolder;
			IntPtr pIDataObject;
			// The object passes its own IDataObject to the advise holder, so sinks can pull fresh
			// data through GetData.
			Guid sIIDDataObject = Ole.cGuidToGuid(Ole.IID_IDataObject);
			IntPtr pIUnkOwn = Marshal.GetIUnknownForObject(this);

			pIDataObject = IntPtr.Zero;
			// Fails without sending if this object cannot be queried for IDataObject; the self
			// reference is dropped on both paths.
			if (pIDataAdviseHolder == IntPtr.Zero || Gui.OLEFailed(Marshal.QueryInterface(pIUnkOwn, ref sIIDDataObject, out pIDataObject)))
			{
				Marshal.Release(pIUnkOwn);
				return false;
			}
			Marshal.Release(pIUnkOwn);

			oIDataAdviseHolder = (xIDataAdviseHolder)Marshal.GetTypedObjectForIUnknown(pIDataAdviseHolder, typeof(xIDataAdviseHolder));
			// The holder receives the caller's flags, for example ADVF_DATAONSTOP from the
			// finalizer; the IDataObject reference is released once the call returns.
			oIDataAdviseHolder.SendOnDataChange((void*)pIDataObject, 0u, nFlags);
			Marshal.Release(pIDataObject);

			return true;
		}

		//**********************************************************************
		// IClassFactory methods ***********************************************
		//**********************************************************************
		public virtual int CreateInstance(void* pUnkOuter, void* RIID, void** pObject)
		{
			// Acting as its own class factory, this returns the same object queried for the
			// requested IID instead of building a new one; the outer unknown is ignored, and the
			// self reference taken for the query is not released.
			QOut("IRpRuntimeCF:CreateInstance");

			Guid sGUID = Ole.cGuidToGuid((cGUID*)RIID);
			IntPtr pIUnkOwn = Marshal.GetIUnknownForObject(this);
			IntPtr pUnknown = IntPtr.Zero;
			// The output is written whatever the query result is, so on failure the caller gets
			// the zero pointer left by the query.
			int iRes = Marshal.QueryInterface(pIUnkOwn, ref sGUID, out pUnknown);

			*pObject = (void*)pUnknown;

			return iRes;
		}

		public virtual int LockServer(bool lLock)
		{
			// Only counts locks; it never frees or keeps anything alive itself.
			QOut("IRpRuntimeCF:LockServer");

			if (lLock)
				nServerLocks++;
			else
				nServerLocks--;

			return S_OK;
		}

		public virtual int GetLicInfo(void* pInfo)
		{
			// Reports the license as available and verified without any check; a null structure
			// gives E_POINTER.
			QOut("IClassFactory2:GetLicInfo");

			// No passed info...
			if (pInfo == null)
				return E_POINTER;

			// Report the license as available and verified
			_winLICINFO* sInfo = (_winLICINFO*)pInfo;
			sInfo->fRuntimeKeyAvail = true;
			sInfo->fLicVerified = true;

			return S_OK;
		}

		public virtual int RequestLicKey(uint dwReserved, void** pKey)
		{
			QOut("IClassFactory2:RequestLicKey");

			// No runtime key is issued, so hosts that request one get E_FAIL.
			return E_FAIL;
		}

		public virtual int CreateInstanceLic(void* pIUnkOuter, void* pUnkReserved, void* sRIID, void* sKey, void** pObject)
		{
			// The key is ignored and creation goes through CreateInstance, which returns this same
			// object.
			QOut("IClassFactory2:CreateInstanceLic");

			// licensing of the control is not supported,
			//		so no attempt to extract the key is made

			return CreateInstance(pIUnkOuter, sRIID, pObject);
		}

		//**********************************************************************
		// IConnectionPointContainer methods ***********************************
		//**********************************************************************
		public virtual int EnumConnectionPoints(void** pEnum)
		{
			// Interface entry points from here on log a trace line and cast the raw COM pointers
			// to their structure types before calling the matching OnXxx hook.
			QOut("IConnectionPointContainer:EnumConnectionPoints");

			return OnIConnectionPointContainer_EnumConnectionPoints(pEnum);
		}

		public virtual int FindConnectionPoint(void* sRIID, void** pCP)
		{
			QOut("IConnectionPointContainer:FindConnectionPoint");

			return OnIConnectionPointContainer_FindConnectionPoint((cGUID*)sRIID, pCP);
		}

		//**********************************************************************
		// IDataObject methods *************************************************
		//**********************************************************************
		public virtual int GetData(void* pFormatEtc, void* pMedium)
		{
			QOut("IDataObject:GetData");

			return OnIDataObject_GetData((_WINFORMATETC*)pFormatEtc, (_WINSTGMEDIUM*)pMedium);
		}

		public virtual int GetDataHere(void* pFormatEtc, void* pMedium)
		{
			QOut("IDataObject:GetDataHere");

			return OnIDataObject_GetDataHere((_WINFORMATETC*)pFormatEtc, (_WINSTGMEDIUM*)pMedium);
		}

		public virtual int QueryGetData(void* pFormatEtc)
		{
			QOut("IDataObject:QueryGetData");

			return OnIDataObject_QueryGetData((_WINFORMATETC*)pFormatEtc);
		}

		public virtual int GetCanonicalFormatEtc(void* pFormatEtcIn, void* pFormatEtcOut)
		{
			QOut("IDataObject:GetCanonicalFormatEtc");

			return OnIDataObject_GetCanonicalFormatEtc((_WINFORMATETC*)pFormatEtcIn, (_WINFORMATETC*)pFormatEtcOut);
		}

		public virtual int SetData(void* pFormatEtc, void* pMedium, bool lRelease)
		{
			QOut("IDataObject:SetData");

			return OnIDataObject_SetData((_WINFORMATETC*)pFormatEtc, (_WINSTGMEDIUM*)pMedium, lRelease);
		}

		public virtual int EnumFormatEtc(uint dwDirection, void** pEnumFormatEtc)
		{
			QOut("IDataObject:EnumFormatEtc");

			return OnIDataObject_EnumFormatEtc(dwDirection, pEnumFormatEtc);
		}

		public virtual int DAdvise(void* pFormatEtc, uint nFlags, void* pAdvSink, uint* dwConnection)
		{
			QOut("IDataObject:DAdvise");

			return OnIDataObject_DAdvise((_WINFORMATETC*)pFormatEtc, nFlags, pAdvSink, dwConnection);
		}

		public virtual int DUnadvise(uint dwConnection)
		{
			QOut("IDataObject:DUnadvise");

			return OnIDataObject_DUnadvise(dwConnection);
		}

		public virtual int EnumDAdvise(void** pEnumAdvise)
		{
			QOut("IDataObject:EnumDAdvise");

			return OnIDataObject_EnumDAdvise(pEnumAdvise);
		}

		//**********************************************************************
		// IOleControl methods *************************************************
		//**********************************************************************
		public virtual int GetControlInfo(void* pCI)
		{
			QOut("IOleControl:GetControlInfo");

			return OnIOleControl_GetControlInfo((_winCONTROLINFO*)pCI);
		}

		public virtual int OnMnemonic(void* pMsg)
		{
			QOut("IOleControl:OnMnemonic");

			return OnIOleControl_OnMnemonic((_winMSG*)pMsg);
		}

		public virtual int OnAmbientPropertyChange(uint nDispID)
		{
			QOut("IOleControl:OnAmbientPropertyChange");

			return OnIOleControl_OnAmbientPropertyChange(nDispID);
		}

		public virtual int FreezeEvents(bool lFreeze)
		{
			QOut("IOleControl:FreezeEvents");

			return OnIOleControl_FreezeEvents(lFreeze);
		}

		//**********************************************************************
		// IOleWindow methods **************************************************
		//**********************************************************************
		public virtual int GetWindow(void** hwnd)
		{
			QOut("IOleWindow:GetWindow");

			return OnIOleWindow_GetWindow(hwnd);
		}

		public virtual int ContextSensitiveHelp(bool lEnterMode)
		{
			QOut("IOleWindow:ContextSensitiveHelp");

			return OnIOleWindow_ContextSensitiveHelp(lEnterMode);
		}

		//**********************************************************************
		// IOleInPlaceActiveObject methods *************************************
		//**********************************************************************
		public virtual int TranslateAccelerator(void* pMsg)
		{
			QOut("IOleInPlaceActiveObject:TranslateAccelerator");

			return OnIOleInPlaceActiveObject_TranslateAccelerator((_winMSG*)pMsg);
		}

		public virtual int OnFrameWindowActivate(bool lActivate)
		{
			QOut("IOleInPlaceActiveObject:OnFrameWindowActivate");

			return OnIOleInPlaceActiveObject_OnFrameWindowActivate(lActivate);
		}

		public virtual int OnDocWindowActivate(bool lActivate)
		{
			QOut("IOleInPlaceActiveObject:OnDocWindowActivate");

			return OnIOleInPlaceActiveObject_OnDocWindowActivate(lActivate);
		}

		public virtual int ResizeBorder(void* pBorder, void* pUIWindow, bool lFrameWindow)
		{
			QOut("IOleInPlaceActiveObject:ResizeBorder");

			return OnIOleInPlaceActiveObject_ResizeBorder((_winRECT*)pBorder, pUIWindow, lFrameWindow);
		}

		public virtual int EnableModeless(bool lEnable)
		{
			QOut("IOleInPlaceActiveObject:EnableModeless");

			return OnIOleInPlaceActiveObject_EnableModeless(lEnable);
		}

		//**********************************************************************
		// IOleInPlaceObject methods *******************************************
		//**********************************************************************
		public virtual int InPlaceDeactivate()
		{
			QOut("IOleInPlaceObject:InPlaceDeactivate");

			return OnIOleInPlaceObject_InPlaceDeactivate();
		}

		public virtual int UIDeactivate()
		{
			QOut("IOleInPlaceObject:UIDeactivate");

			return OnIOleInPlaceObject_UIDeactivate();
		}

		public virtual int SetObjectRects(void* pPosRect, void* pClipRect)
		{
			QOut("IOleInPlaceObject:SetObjectRects");

			return OnIOleInPlaceObject_SetObjectRects((_winRECT*)pPosRect, (_winRECT*)pClipRect);
		}

		public virtual int ReactivateAndUndo()
		{
			QOut("IOleInPlaceObject:ReactivateAndUndo");

			return OnIOleInPlaceObject_ReactivateAndUndo();
		}

		//**********************************************************************
		// IOleObject methods **************************************************
		//**********************************************************************
		public virtual int SetClientSite(void* pClientSite)
		{
			QOut("IOleObject:SetClientSite");

			return OnIOleObject_SetClientSite(pClientSite);
		}

		public virtual int GetClientSite(void** pClientSite)
		{
			QOut("IOleObject:GetClientSite");

			return OnIOleObject_GetClientSite(pClientSite);
		}

		public virtual int SetHostNames(void* pContainerApp, void* pContainerObj)
		{
			QOut("IOleObject:SetHostNames");

			return OnIOleObject_SetHostNames(pContainerApp, pContainerObj);
		}

		public virtual int Close(uint dwSaveOption)
		{
			QOut("IOleObject:Close");

			return OnIOleObject_Close(dwSaveOption);
		}

		public virtual int SetMoniker(uint dwWhichMoniker, void* pMnk)
		{
			QOut("IOleObject:SetMoniker");

			return OnIOleObject_SetMoniker(dwWhichMoniker, pMnk);
		}

		public virtual int GetMoniker(uint dwAssign, uint dwWhichMoniker, void** pMnk)
		{
			QOut("IOleObject:GetMoniker");

			return OnIOleObject_GetMoniker(dwAssign, dwWhichMoniker, pMnk);
		}

		public virtual int InitFromData(void* pDataObject, bool lCreation, uint dwReserved)
		{
			QOut("IOleObject:InitFromData");

			return OnIOleObject_InitFromData(pDataObject, lCreation, dwReserved);
		}

		public virtual int GetClipboardData(uint dwReserved, void** pDataObject)
		{
			QOut("IOleObject:GetClipboardData");

			return OnIOleObject_GetClipboardData(dwReserved, pDataObject);
		}

		public virtual int DoVerb(int iVerb, void* pMsg, void* pActiveSite, int lIndex, void* hWndParent, void* pPosRect)
		{
			QOut("IOleObject:DoVerb");

			return OnIOleObject_DoVerb(iVerb, (_winMSG*)pMsg, pActiveSite, lIndex, hWndParent, (_winRECT*)pPosRect);
		}

		public virtual int EnumVerbs(void** pEnumOleVerbs)
		{
			QOut("IOleObject:EnumVerbs");

			return OnIOleObject_EnumVerbs(pEnumOleVerbs);
		}

		public virtual int Update()
		{
			QOut("IOleObject:Update");

			return OnIOleObject_Update();
		}

		public virtual int IsUpToDate()
		{
			QOut("IOleObject:IsUpToDate");

			return OnIOleObject_IsUpToDate();
		}

		public virtual int GetUserClassID(void* pClassID)
		{
			QOut("IOleObject:GetUserClassID");

			return OnIOleObject_GetUserClassID(pClassID);
		}

		public virtual int GetUserType(uint dwFormOfType, void** pUserType)
		{
			QOut("IOleObject:GetUserType");

			return OnIOleObject_GetUserType(dwFormOfType, pUserType);
		}

		public virtual int SetExtent(uint dwDrawAspect, void* pSize)
		{
			QOut("IOleObject:SetExtent");

			return OnIOleObject_SetExtent(dwDrawAspect, (_winSIZE*)pSize);
		}

		public virtual int GetExtent(uint dwDrawAspect, void* pSize)
		{
			QOut("IOleObject:GetExtent");

			return OnIOleObject_GetExtent(dwDrawAspect, (_winSIZE*)pSize);
		}

		public virtual int Advise(void* pAdvSink, uint* dwConnection)
		{
			QOut("IOleObject:Advise");

			return OnIOleObject_Advise(pAdvSink, dwConnection);
		}

		public virtual int Unadvise(uint dwConnection)
		{
			QOut("IOleObject:Unadvise");

			return OnIOleObject_Unadvise(dwConnection);
		}

		public virtual int EnumAdvise(void** pEnumAdvise)
		{
			QOut("IOleObject:EnumAdvise");

			return OnIOleObject_EnumAdvise(pEnumAdvise);
		}

		public virtual int GetMiscStatus(uint dwAspect, uint* dwStatus)
		{
			QOut("IOleObject:GetMiscStatus");

			return OnIOleObject_GetMiscStatus(dwAspect, dwStatus);
		}

		public virtual int SetColorScheme(void* pLogPal)
		{
			QOut("IOleObject:SetColorScheme");

			return OnIOleObject_SetColorScheme((_winLOGPALETTE*)pLogPal);
		}

		//**********************************************************************
		// IPersist methods ****************************************************
		//**********************************************************************
		public virtual int GetClassID(void* pClassID)
		{
			QOut("IPersist:GetClassID");

			return OnIPersist_GetClassID(pClassID);
		}

		//**********************************************************************
		// IPersistStorage methods *********************************************
		//**********************************************************************
		public virtual int IPersistStorage_IsDirty()
		{
			QOut("IPersistFile:IsDirty");

			// IsDirty for storage is answered by the stream hook, so overriding
			// OnIPersistStream_IsDirty affects both interfaces.
			return OnIPersistStream_IsDirty();
		}

		public virtual int IPersistStorage_InitNew(void* pStg)
		{
			QOut("IPersistStorage:InitNew");

			return OnIPersistStorage_InitNew(pStg);
		}

		public virtual int IPersistStorage_Load(void* pStm)
		{
			QOut("IPersistFile:Load");

			return OnIPersistStorage_Load(pStm);
		}

		public virtual int IPersistStorage_Save(void* pStm, bool lClearDirty)
		{
			QOut("IPersistFile:Save");

			return OnIPersistStorage_Save(pStm, lClearDirty);
		}

		public virtual int IPersistStorage_SaveCompleted(void* pFileName)
		{
			QOut("IPersistFile:SaveCompleted");

			return OnIPersistStorage_SaveCompleted(pFileName);
		}

		public virtual int IPersistStorage_HandsOffStorage()
		{
			QOut("IPersistStorage:HandsOffStorage");

			return OnIPersistStorage_HandsOffStorage();
		}

		//**********************************************************************
		// IPersistStream methods **********************************************
		//**********************************************************************
		public virtual int IPersistStream_IsDirty()
		{
			QOut("IPersistFile:IsDirty");

			return OnIPersistStream_IsDirty();
		}

		public virtual int IPersistStream_Load(void* pStm)
		{
			QOut("IPersistFile:Load");

			// Stream loads and saves go to the storage hooks, so overriding OnIPersistStorage_Load
			// and OnIPersistStorage_Save changes both persistence paths.
			return OnIPersistStorage_Load(pStm);
		}

		public virtual int IPersistStream_Save(void* pStm, bool lClearDirty)
		{
			QOut("IPersistFile:Save");

			return OnIPersistStorage_Save(pStm, lClearDirty);
		}

		public virtual int IPersistStream_GetSizeMax(void* pSize)
		{
			QOut("IPersistStream:GetSizeMax");

			return OnIPersistStream_GetSizeMax((_WINULARGE_INTEGER*)pSize);
		}

		//**********************************************************************
		// IRunnableObject methods *********************************************
		//**********************************************************************
		public virtual int GetRunningClass(void* pCLSID)
		{
			QOut("IRunnableObject:GetRunningClass");

			return OnIRunnableObject_GetRunningClass((cGUID*)pCLSID);
		}

		public virtual int Run(void* pIBindCtx)
		{
			QOut("IRunnableObject:Run");

			return OnIRunnableObject_Run(pIBindCtx);
		}

		public virtual bool IsRunning()
		{
			QOut("IRunnableObject:IsRunning");

			return OnIRunnableObject_IsRunning();
		}

		public virtual int LockRunning(bool lLock, bool lLastUnlockCloses)
		{
			QOut("IRunnableObject:LockRunning");

			return OnIRunnableObject_LockRunning(lLock, lLastUnlockCloses);
		}

		public virtual int SetContainedObject(bool lContained)
		{
			QOut("IRunnableObject:SetContainedObject");

			return OnIRunnableObject_SetContainedObject(lContained);
		}

		//**********************************************************************
		// IViewObject methods *************************************************
		//**********************************************************************
		public virtual int Draw(uint dwAspect, int lindex, void* pAspect, void* ptd, void* pTargetDev, void* hdcDraw, void* lprcBounds, void* lprcWBound, void* pfnContinue, uint dwContinue)
		{
			QOut("IViewObject:GetClassInfo");

			return OnIViewObject_Draw(dwAspect, lindex, (_winDVASPECTINFO*)pAspect, (_WINDVTARGETDEVICE*)ptd, pTargetDev, hdcDraw, (_winRECT*)lprcBounds, (_winRECT*)lprcWBound, pfnContinue, dwContinue);
		}

		public virtual int GetColorSet(uint dwAspect, int lIndex, void* pAspect, void* ptd, void* pTargetDev, void** pColorSet)
		{
			QOut("IViewObject:GetColorSet");

			return OnIViewObject_GetColorSet(dwAspect, lIndex, (_winDVASPECTINFO*)pAspect, (_WINDVTARGETDEVICE*)ptd, pTargetDev, pColorSet);
		}

		public virtual int Freeze(uint dwAspect, int lIndex, void* pAspect, uint* dwFreeze)
		{
			QOut("IViewObject:Freeze");

			return OnIViewObject_Freeze(dwAspect, lIndex, (_winDVASPECTINFO*)pAspect, dwFreeze);
		}

		public virtual int Unfreeze(uint dwFreeze)
		{
			QOut("IViewObject:Unfreeze");

			return OnIViewObject_Unfreeze(dwFreeze);
		}

		public virtual int SetAdvise(uint dwAspect, uint Adv, void* pAdvSink)
		{
			QOut("IViewObject:SetAdvise");

			return OnIViewObject_SetAdvise(dwAspect, Adv, pAdvSink);
		}

		public virtual int GetAdvise(uint* pAspect, uint* Adv, void** pIAdvSink)
		{
			QOut("IViewObject:GetAdvise");

			return OnIViewObject_GetAdvise(pAspect, Adv, pIAdvSink);
		}

		//**********************************************************************
		// IViewObject2 methods ************************************************
		//**********************************************************************
		public virtual int GetExtent(uint dwAspect, int lIndex, void* ptd, void* pSizel)
		{
			QOut("IViewObject2:GetExtent");

			return OnIViewObject2_GetExtent(dwAspect, lIndex, (_WINDVTARGETDEVICE*)ptd, (_winSIZE*)pSizel);
		}

		//**********************************************************************
		// IProvideClassInfo methods *******************************************
		//**********************************************************************
		public virtual int GetClassInfo(void** pInfo)
		{
			QOut("IProvideClassInfo:GetClassInfo");

			// No type information is offered, so hosts cannot read the class's events or members
			// through this interface.
			return E_FAIL;
		}
	}
}
