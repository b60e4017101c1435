// Stand-in for Classmate's OLE part (Classmate, Classmate_Ole, Classmate_Gui, Classmate_Function): GUIDs, an
// unmanaged linked list and its IEnumUnknown, OLE helpers. Only what ReportPro3.ActiveX calls.
using System;
using System.Runtime.InteropServices;
using Classmate;
using VO;

namespace Classmate
{
    public unsafe struct cGUID { public uint Data1; public ushort Data2, Data3; public fixed byte Data4[8]; }

    public unsafe struct cmLinkedListItem { public cmLinkedListItem* pNext; public void* pData; }

    public unsafe struct cmLinkedList { public cmLinkedListItem* pFirst; public cmLinkedListItem* pLast; public cmLinkedListItem* pCurrent; }

    // IEnumUnknown over the pointers that a list's items hold
    public unsafe class cIEnumUnknown : xIEnumUnknown
    {
        private const int S_OK = 0;
        private const int S_FALSE = 1;

        protected object oOwner;
        protected cmLinkedList* sList;
        private cmLinkedListItem* sNext;

        public cIEnumUnknown(object oOwner, cmLinkedList* sLinkedList)
        {
            this.oOwner = oOwner;
            sList = sLinkedList;
            sNext = sList->pFirst;
        }

        public virtual int NextItem(uint nCount, void* pResult, uint* pReturned) => _NextItem(nCount, pResult, pReturned);
        public virtual int Skip(uint nSkip) => _Skip(nSkip);
        public virtual int Reset() => _Reset();
        public virtual int Clone(void** pEnum) => _Clone(pEnum);

        protected int _NextItem(uint nCount, void* pResult, uint* pReturned)
        {
            uint nDone = 0;
            for (; nDone < nCount && sNext != null; nDone++, sNext = sNext->pNext)
            {
                ((void**)pResult)[nDone] = sNext->pData;
                if (sNext->pData != null)
                    Marshal.AddRef((IntPtr)sNext->pData);
            }
            // COM's IEnumUnknown::Next allows a null count pointer only when one item is asked
            // for, but this stub accepts a null pointer for any nCount.
            if (pReturned != null)
                *pReturned = nDone;
            return nDone == nCount ? S_OK : S_FALSE;
        }

        protected int _Skip(uint nSkip)
        {
            for (; nSkip > 0 && sNext != null; nSkip--)
                sNext = sNext->pNext;
            return nSkip == 0 ? S_OK : S_FALSE;
        }

        protected int _Reset()
        {
            sNext = sList->pFirst;
            return S_OK;
        }

        protected int _Clone(void** pEnum)
        {
            *pEnum = (void*)Marshal.GetIUnknownForObject(MemberwiseClone());
            return S_OK;
        }
    }
}

namespace Classmate_Ole
{
    public static unsafe class Functions
    {
        private const int OLEOBJ_E_NOVERBS = unchecked((int)0x80040180);

        public static readonly cGUID* IID_IDataObject = NewIID("0000010E-0000-0000-C000-000000000046");
        public static readonly cGUID* IID_IOleInPlaceActiveObject = NewIID("00000117-0000-0000-C000-000000000046");
        public static readonly cGUID* IID_IOleInPlaceSite = NewIID("00000119-0000-0000-C000-000000000046");
        public static readonly cGUID* IID_IOleControlSite = NewIID("B196B289-BAB4-101A-B69C-00AA00341D07");
        public static readonly cGUID* IID_ISpecifyPropertyPages = NewIID("B196B28B-BAB4-101A-B69C-00AA00341D07");

        private static cGUID* NewIID(string cIID)
        {
            cGUID* sGUID = (cGUID*)XSharp.RT.Functions.MemAlloc((uint)sizeof(cGUID));
            *(Guid*)sGUID = new Guid(cIID);
            return sGUID;
        }

        public static void CreateGUID(cGUID* sGUID, uint nData1, uint nData2, uint nData3, uint b0, uint b1, uint b2, uint b3, uint b4, uint b5, uint b6, uint b7)
        {
            *(Guid*)sGUID = new Guid(nData1, (ushort)nData2, (ushort)nData3, (byte)b0, (byte)b1, (byte)b2, (byte)b3, (byte)b4, (byte)b5, (byte)b6, (byte)b7);
        }

        public static void FreeGUID(cGUID* sGUID) => Marshal.FreeHGlobal((IntPtr)sGUID);

        public static Guid cGuidToGuid(cGUID* sGUID) => *(Guid*)sGUID;

        // Unmanaged linked list
        public static void* cmLLCreate() => (void*)XSharp.RT.Functions.MemAlloc((uint)sizeof(cmLinkedList));

        // nData: bytes of zeroed data that the new item's pData points to (none for 0)
        public static void* cmLLAddItem(cmLinkedList* sList, uint nData)
        {
            cmLinkedListItem* sItem = (cmLinkedListItem*)XSharp.RT.Functions.MemAlloc((uint)sizeof(cmLinkedListItem) + nData);
            sItem->pData = nData == 0 ? null : (void*)(sItem + 1);
            if (sList->pLast == null)
                sList->pFirst = sItem;
            else
                sList->pLast->pNext = sItem;
            sList->pLast = sItem;
            return sItem;
        }

        public static void cmLLReset(cmLinkedList* sList) => sList->pCurrent = null;

        // the first item after cmLLReset, then the one after it; null at the end
        public static void* cmLLNextItem(cmLinkedList* sList)
        {
            sList->pCurrent = sList->pCurrent == null ? sList->pFirst : sList->pCurrent->pNext;
            return sList->pCurrent;
        }

        public static void cmLLDestroy(cmLinkedList* sList)
        {
            cmLinkedListItem* sItem = sList->pFirst;
            while (sItem != null)
            {
                cmLinkedListItem* sNext = sItem->pNext;
                Marshal.FreeHGlobal((IntPtr)sItem);
                sItem = sNext;
            }
            Marshal.FreeHGlobal((IntPtr)sList);
        }

        // no verbs are registered here
        public static int OleRegEnumVerbsEx(cGUID* sCLSID, void** ppEnum)
        {
            *ppEnum = null;
            return OLEOBJ_E_NOVERBS;
        }

        // HIMETRIC to pixels at 96 dpi
        public static void XLateHiMetricSizeToDevice(_winSIZE* sHiMetric, _winSIZE* sDevice, void* hDC)
        {
            sDevice->cx = (int)((long)sHiMetric->cx * 96 / 2540);
            sDevice->cy = (int)((long)sHiMetric->cy * 96 / 2540);
        }
    }
}

namespace Classmate_Gui
{
    public static unsafe class Functions
    {
        public static bool OLESuccess(int nResult) => nResult >= 0;

        public static bool OLEFailed(int nResult) => nResult < 0;

        public static void* VOStr2BStr(string cString) => (void*)Marshal.StringToBSTR(cString);

        // The HTML Help viewer is a host program: say which file and topic it would open
        public static void HelpShowTopic(cWindow oOwner, string cFile, string cTopic) => Console.WriteLine("HelpShowTopic: " + cFile + " :: " + cTopic);
    }
}

namespace Classmate_Function
{
    public static class Functions
    {
        public static string Int2Str(int nValue) => nValue.ToString();
    }
}
