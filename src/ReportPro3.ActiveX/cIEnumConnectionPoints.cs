/*
 * Enumerates connection points by passing each enumerator call to the linked-list helpers
 * inherited from cIEnumUnknown. The helpers work over the list given to the constructor.
 */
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
            return _NextItem(nCount, pResult, pReturned);
        }

        public override int Skip(uint nSkip)
        {
            return _Skip(nSkip);
        }

        /// <summary>
        /// Reset and Clone return NO_ERROR (0) whatever their helpers do. NextItem and Skip pass
        /// back the helper's own result code.
        /// </summary>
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
