// Stand-in for the X# runtime (XSharp.Core, XSharp.RT): the types and functions that ReportPro3.ActiveX calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace XSharp
{
    // USUAL: holds any value
    public struct __Usual
    {
        private readonly object oValue;

        public __Usual(object oValue) { this.oValue = oValue; }

        public object Value => oValue;

        public static implicit operator __Usual(int nValue) => new __Usual(nValue);
        public static implicit operator __Usual(IntPtr pValue) => new __Usual(pValue);
        public static implicit operator __Usual(string cValue) => new __Usual(cValue);
        public static implicit operator __Usual(__Array aValue) => new __Usual(aValue);
        public static unsafe implicit operator __Usual(void* pValue) => new __Usual((IntPtr)pValue);
        public static explicit operator int(__Usual uValue) => uValue.oValue == null ? 0 : Convert.ToInt32(uValue.oValue);
        public static explicit operator IntPtr(__Usual uValue) => uValue.oValue is IntPtr pValue ? pValue : (IntPtr)(int)uValue;
    }

    // SYMBOL: a name, compared without case
    public sealed class __Symbol
    {
        private readonly string cName;

        public __Symbol(string cName) { this.cName = cName.ToUpperInvariant(); }

        public override string ToString() => cName;
    }

    // ARRAY
    public sealed class __Array
    {
        private readonly __Usual[] aElements;

        public __Array(__Usual[] aElements) { this.aElements = aElements; }

        public int Length => aElements.Length;
        public __Usual this[int nIndex] => aElements[nIndex];
    }

    // PSZ: a pointer to a zero-terminated ANSI string
    public struct __Psz
    {
        /// <summary>
        /// The address is dropped, so this stub's PSZ holds no pointer, unlike X#'s PSZ, which
        /// keeps the address it is given.
        /// </summary>
        public __Psz(IntPtr pAddress) { }
    }
}

namespace XSharp.Internal
{
    public static class CompilerServices
    {
        public static IntPtr String2Psz(string cString, List<IntPtr> aPszList)
        {
            IntPtr pPsz = Marshal.StringToHGlobalAnsi(cString);
            aPszList.Add(pPsz);
            return pPsz;
        }

        public static void String2PszRelease(List<IntPtr> aPszList)
        {
            foreach (IntPtr pPsz in aPszList)
                Marshal.FreeHGlobal(pPsz);
            aPszList.Clear();
        }
    }
}

namespace XSharp.RT
{
    public static class Functions
    {
        // zeroed unmanaged memory
        public static IntPtr MemAlloc(uint nBytes)
        {
            IntPtr pMem = Marshal.AllocHGlobal((int)nBytes);
            for (int i = 0; i < nBytes; i++)
                Marshal.WriteByte(pMem, i, 0);
            return pMem;
        }

        public static void QOut(string cText) => Console.WriteLine(cText);

        public static IntPtr StringAlloc(string cString) => Marshal.StringToHGlobalAnsi(cString);

        public static string Mem2String(IntPtr pMem, uint nBytes) => Marshal.PtrToStringAnsi(pMem, (int)nBytes);

        public static double Val(string cNumber)
        {
            double nValue;
            return double.TryParse(cNumber.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out nValue) ? nValue : 0;
        }
    }
}

namespace XSharp.Core
{
    public static class Functions
    {
        public static uint SLen(string cString) => (uint)cString.Length;

        // the program's folder, ending with a separator
        public static string WorkDir() => AppDomain.CurrentDomain.BaseDirectory;
    }
}
