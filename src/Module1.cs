/*
 * Exposes a startup hook that forwards to the library's init routine, and holds a table of
 * interned symbols built from fixed upper-case names, each created once when the class is first
 * used and shared afterwards.
 */
using XSharp;
using ReportPro3_ActiveX;


internal static class Module1
{
    public static void RunInitProcs() => Functions.InitProcs();
}

internal static class Symbols
{
    /// <summary>
    /// Each field is static readonly, so code that reads these symbols gets the same instance every
    /// time.
    /// </summary>
    internal static readonly __Symbol _rpactivexcontrol = new __Symbol("RPACTIVEXCONTROL");
    internal static readonly __Symbol _okbtn = new __Symbol("OKBTN");
    internal static readonly __Symbol _cancelbtn = new __Symbol("CANCELBTN");
    internal static readonly __Symbol _exportbtn = new __Symbol("EXPORTBTN");
    internal static readonly __Symbol _zoombtn = new __Symbol("ZOOMBTN");
    internal static readonly __Symbol _twopagebtn = new __Symbol("TWOPAGEBTN");
    internal static readonly __Symbol _previewbtn = new __Symbol("PREVIEWBTN");
    internal static readonly __Symbol _printbtn = new __Symbol("PRINTBTN");
    internal static readonly __Symbol _rptfilebtn = new __Symbol("RPTFILEBTN");
}
