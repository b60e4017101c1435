// Stand-in for Classmate's OLE interface declarations: the real IIDs, IUnknown-based; for the interfaces that
// cActiveXControl implements, their methods in vtable order; for the others, the methods that it calls.
using System.Runtime.InteropServices;
using VO;

namespace Classmate
{
    [ComImport, Guid("00000001-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIClassFactory
    {
        [PreserveSig] int CreateInstance(void* pUnkOuter, void* RIID, void** pObject);
        [PreserveSig] int LockServer(bool lLock);
    }

    [ComImport, Guid("B196B28F-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIClassFactory2
    {
        [PreserveSig] int CreateInstance(void* pUnkOuter, void* RIID, void** pObject);
        [PreserveSig] int LockServer(bool lLock);
        [PreserveSig] int GetLicInfo(void* pInfo);
        [PreserveSig] int RequestLicKey(uint dwReserved, void** pKey);
        [PreserveSig] int CreateInstanceLic(void* pIUnkOuter, void* pUnkReserved, void* sRIID, void* sKey, void** pObject);
    }

    [ComImport, Guid("B196B284-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIConnectionPointContainer
    {
        [PreserveSig] int EnumConnectionPoints(void** pEnum);
        [PreserveSig] int FindConnectionPoint(void* sRIID, void** pCP);
    }

    [ComImport, Guid("0000010E-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIDataObject
    {
        [PreserveSig] int GetData(void* pFormatEtc, void* pMedium);
        [PreserveSig] int GetDataHere(void* pFormatEtc, void* pMedium);
        [PreserveSig] int QueryGetData(void* pFormatEtc);
        [PreserveSig] int GetCanonicalFormatEtc(void* pFormatEtcIn, void* pFormatEtcOut);
        [PreserveSig] int SetData(void* pFormatEtc, void* pMedium, bool lRelease);
        [PreserveSig] int EnumFormatEtc(uint dwDirection, void** pEnumFormatEtc);
        [PreserveSig] int DAdvise(void* pFormatEtc, uint nFlags, void* pAdvSink, uint* dwConnection);
        [PreserveSig] int DUnadvise(uint dwConnection);
        [PreserveSig] int EnumDAdvise(void** pEnumAdvise);
    }

    [ComImport, Guid("B196B288-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIOleControl
    {
        [PreserveSig] int GetControlInfo(void* pCI);
        [PreserveSig] int OnMnemonic(void* pMsg);
        [PreserveSig] int OnAmbientPropertyChange(uint nDispID);
        [PreserveSig] int FreezeEvents(bool lFreeze);
    }

    [ComImport, Guid("00000117-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIOleInPlaceActiveObject
    {
        [PreserveSig] int GetWindow(void** hwnd);
        [PreserveSig] int ContextSensitiveHelp(bool lEnterMode);
        [PreserveSig] int TranslateAccelerator(void* pMsg);
        [PreserveSig] int OnFrameWindowActivate(bool lActivate);
        [PreserveSig] int OnDocWindowActivate(bool lActivate);
        [PreserveSig] int ResizeBorder(void* pBorder, void* pUIWindow, bool lFrameWindow);
        [PreserveSig] int EnableModeless(bool lEnable);
    }

    [ComImport, Guid("00000113-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIOleInPlaceObject
    {
        [PreserveSig] int GetWindow(void** hwnd);
        [PreserveSig] int ContextSensitiveHelp(bool lEnterMode);
        [PreserveSig] int InPlaceDeactivate();
        [PreserveSig] int UIDeactivate();
        [PreserveSig] int SetObjectRects(void* pPosRect, void* pClipRect);
        [PreserveSig] int ReactivateAndUndo();
    }

    [ComImport, Guid("00000112-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIOleObject
    {
        [PreserveSig] int SetClientSite(void* pClientSite);
        [PreserveSig] int GetClientSite(void** pClientSite);
        [PreserveSig] int SetHostNames(void* pContainerApp, void* pContainerObj);
        [PreserveSig] int Close(uint dwSaveOption);
        [PreserveSig] int SetMoniker(uint dwWhichMoniker, void* pMnk);
        [PreserveSig] int GetMoniker(uint dwAssign, uint dwWhichMoniker, void** pMnk);
        [PreserveSig] int InitFromData(void* pDataObject, bool lCreation, uint dwReserved);
        [PreserveSig] int GetClipboardData(uint dwReserved, void** pDataObject);
        [PreserveSig] int DoVerb(int iVerb, void* pMsg, void* pActiveSite, int lIndex, void* hWndParent, void* pPosRect);
        [PreserveSig] int EnumVerbs(void** pEnumOleVerbs);
        [PreserveSig] int Update();
        [PreserveSig] int IsUpToDate();
        [PreserveSig] int GetUserClassID(void* pClassID);
        [PreserveSig] int GetUserType(uint dwFormOfType, void** pUserType);
        [PreserveSig] int SetExtent(uint dwDrawAspect, void* pSize);
        [PreserveSig] int GetExtent(uint dwDrawAspect, void* pSize);
        [PreserveSig] int Advise(void* pAdvSink, uint* dwConnection);
        [PreserveSig] int Unadvise(uint dwConnection);
        [PreserveSig] int EnumAdvise(void** pEnumAdvise);
        [PreserveSig] int GetMiscStatus(uint dwAspect, uint* dwStatus);
        [PreserveSig] int SetColorScheme(void* pLogPal);
    }

    [ComImport, Guid("0000010A-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIPersistStorage
    {
        [PreserveSig] int GetClassID(void* pClassID);
        [PreserveSig] int IPersistStorage_IsDirty();
        [PreserveSig] int IPersistStorage_InitNew(void* pStg);
        [PreserveSig] int IPersistStorage_Load(void* pStm);
        [PreserveSig] int IPersistStorage_Save(void* pStm, bool lClearDirty);
        [PreserveSig] int IPersistStorage_SaveCompleted(void* pFileName);
        [PreserveSig] int IPersistStorage_HandsOffStorage();
    }

    [ComImport, Guid("00000109-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIPersistStream
    {
        [PreserveSig] int GetClassID(void* pClassID);
        [PreserveSig] int IPersistStream_IsDirty();
        [PreserveSig] int IPersistStream_Load(void* pStm);
        [PreserveSig] int IPersistStream_Save(void* pStm, bool lClearDirty);
        [PreserveSig] int IPersistStream_GetSizeMax(void* pSize);
    }

    [ComImport, Guid("00000126-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIRunnableObject
    {
        [PreserveSig] int GetRunningClass(void* pCLSID);
        [PreserveSig] int Run(void* pIBindCtx);
        [PreserveSig] bool IsRunning();
        [PreserveSig] int LockRunning(bool lLock, bool lLastUnlockCloses);
        [PreserveSig] int SetContainedObject(bool lContained);
    }

    [ComImport, Guid("00000127-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIViewObject2
    {
        [PreserveSig] int Draw(uint dwAspect, int lindex, void* pASpect, void* ptd, void* pTargetDev, void* hdcDraw, void* lprcBounds, void* lprcWBound, void* pfnContinue, uint dwContinue);
        [PreserveSig] int GetColorSet(uint dwAspect, int lIndex, void* pASpect, void* ptd, void* pTargetDev, void** pColorSet);
        [PreserveSig] int Freeze(uint dwAspect, int lIndex, void* pAspect, uint* dwFreeze);
        [PreserveSig] int Unfreeze(uint dwFreeze);
        [PreserveSig] int SetAdvise(uint dwAspect, uint Adv, void* pAdvSink);
        [PreserveSig] int GetAdvise(uint* pAspect, uint* Adv, void** pIAdvSink);
        [PreserveSig] int GetExtent(uint dwAspect, int lIndex, void* ptd, void* pSizel);
    }

    [ComImport, Guid("B196B283-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIProvideClassInfo
    {
        [PreserveSig] int GetClassInfo(void** pInfo);
    }

    [ComImport, Guid("00000100-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIEnumUnknown
    {
        [PreserveSig] int NextItem(uint nCount, void* pResult, uint* pReturned);
        [PreserveSig] int Skip(uint nSkip);
        [PreserveSig] int Reset();
        [PreserveSig] int Clone(void** pEnum);
    }

    [ComImport, Guid("B196B285-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIEnumConnectionPoints
    {
        [PreserveSig] int NextItem(uint nCount, void* pResult, uint* pReturned);
        [PreserveSig] int Skip(uint nSkip);
        [PreserveSig] int Reset();
        [PreserveSig] int Clone(void** pEnum);
    }

    [ComImport, Guid("00000010-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIRunningObjectTable
    {
        [PreserveSig] int Register(uint grfFlags, void* pUnkObject, void* pMkObjectName, uint* pdwRegister);
        [PreserveSig] int Revoke(uint dwRegister);
    }

    [ComImport, Guid("00000118-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIOleClientSite
    {
        [PreserveSig] int SaveObject();
        /// <summary>
        /// Windows' IOleClientSite has GetMoniker before GetContainer, so from here on each method
        /// sits one vtable slot earlier than in the real interface.
        /// </summary>
        [PreserveSig] int GetContainer(void** ppContainer);
        [PreserveSig] int ShowObject();
        [PreserveSig] int OnShowWindow(bool fShow);
    }

    [ComImport, Guid("0000011B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleContainer
    {
        /// <summary>
        /// Windows' IOleContainer derives from IParseDisplayName and has EnumObjects before
        /// LockContainer, so LockContainer sits two slots later there than here.
        /// </summary>
        [PreserveSig] int LockContainer(bool fLock);
    }

    [ComImport, Guid("00000111-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleAdviseHolder
    {
        /// <summary>
        /// Windows' IOleAdviseHolder starts with Advise, Unadvise, EnumAdvise and SendOnRename, so
        /// these two methods sit four slots later there than here.
        /// </summary>
        [PreserveSig] int SendOnSave();
        [PreserveSig] int SendOnClose();
    }

    [ComImport, Guid("00000110-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIDataAdviseHolder
    {
        /// <summary>
        /// Windows' IDataAdviseHolder puts Advise, Unadvise and EnumAdvise before SendOnDataChange,
        /// so the real method sits three slots later.
        /// </summary>
        [PreserveSig] int SendOnDataChange(void* pDataObject, uint dwReserved, uint advf);
    }

    [ComImport, Guid("B196B28B-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xISpecifyPropertyPages
    {
        [PreserveSig] int GetPages(_WINCAUUID* pPages);
    }

    [ComImport, Guid("B196B289-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface xIOleControlSite
    {
        /// <summary>
        /// ShowPropertyFrame is the seventh method of Windows' IOleControlSite, but it is the first
        /// here.
        /// </summary>
        [PreserveSig] int ShowPropertyFrame();
    }

    [ComImport, Guid("00000119-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIOleInPlaceSite
    {
        [PreserveSig] int GetWindow(void** phwnd);
        [PreserveSig] int CanInPlaceActivate();
        [PreserveSig] int OnInPlaceActivate();
        [PreserveSig] int OnUIActivate();
        [PreserveSig] int GetWindowContext(void** ppFrame, void** ppDoc, _winRECT* lprcPosRect, _winRECT* lprcClipRect, _winOLEINPLACEFRAMEINFO* lpFrameInfo);
        /// <summary>
        /// Windows' IOleInPlaceSite has Scroll, OnUIDeactivate and OnInPlaceDeactivate before
        /// DiscardUndoState, so this method sits three slots earlier here.
        /// </summary>
        [PreserveSig] int DiscardUndoState();
    }

    [ComImport, Guid("00000115-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIOleInPlaceUIWindow
    {
        /// <summary>
        /// Windows' IOleInPlaceUIWindow has GetWindow, ContextSensitiveHelp, GetBorder and
        /// RequestBorderSpace first, four slots that are not declared here.
        /// </summary>
        [PreserveSig] int SetBorderSpace(_winRECT* pborderwidths);
        [PreserveSig] int SetActiveObject(void* pActiveObject, void* pszObjName);
    }

    [ComImport, Guid("00000116-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public unsafe interface xIOleInPlaceFrame
    {
        /// <summary>
        /// Windows' IOleInPlaceFrame begins with the same six methods and has InsertMenus before
        /// SetMenu, so all three sit earlier here.
        /// </summary>
        [PreserveSig] int SetBorderSpace(_winRECT* pborderwidths);
        [PreserveSig] int SetActiveObject(void* pActiveObject, void* pszObjName);
        [PreserveSig] int SetMenu(void* hmenuShared, void* holemenu, void* hwndActiveObject);
    }
}
