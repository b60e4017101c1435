using Classmate;

namespace ReportPro3
{
    public class cIEnumConnectionPoints : cIEnumUnknown, xIEnumConnectionPoints
    {
        private const int NO_ERROR = 0;

        #region Constructor / Destructor

        public unsafe cIEnumConnectionPoints(object oOwner, cmLinkedList* sLinkedList) : base(oOwner, sLinkedList)
        {
        }

        #endregion

        #region Methods

        public override unsafe int NextItem(uint nCount, void* pResult, uint* pReturned)
        {
            _NextItem(nCount, pResult, pReturned);
            return NO_ERROR;
        }

        public override int Skip(uint nSkip)
        {
            _Skip(nSkip);
            return NO_ERROR;
        }

        public override int Reset()
        {
            _Reset();
            return NO_ERROR;
        }

        public override unsafe int Clone(void** pEnum)
        {
            _Clone(pEnum);
            return NO_ERROR;
        }

        #endregion
    }
}
