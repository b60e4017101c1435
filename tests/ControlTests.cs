/*
 * Drives the ReportPro ActiveX control the way a COM host would: through IRpRuntime scripting, its
 * data object, its OLE object and control interfaces, its class factory, its connection points and
 * its registry registration. Arguments go in as raw pointers to locals and as BSTRs, and results
 * are read back through those pointers, which is why the class is unsafe. Several tests start an
 * output at a value the call must overwrite, so that they can tell a written result from an
 * untouched one.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Classmate;
using Microsoft.Win32;
using VO;
using Xunit;

namespace ReportPro3.Tests
{
    // The control as its host calls it
    public unsafe class ControlTests
    {
        /// <summary>
        /// Standard COM and OLE values (HRESULTs, verbs, aspects, clipboard formats, storage
        /// media), plus the report attribute numbers that rpReport also uses; the tests compare raw
        /// results against them.
        /// </summary>
        private const int S_OK = 0;
        private const int S_FALSE = 1;
        private const int E_POINTER = unchecked((int)0x80004003);
        private const int E_NOINTERFACE = unchecked((int)0x80004002);
        private const int E_INVALIDARG = unchecked((int)0x80070057);
        private const int DV_E_FORMATETC = unchecked((int)0x80040064);
        private const int OLEOBJ_S_INVALIDVERB = 0x00040180;
        private const int OLEIVERB_SHOW = -1;
        private const int OLEIVERB_HIDE = -3;
        private const int OLEIVERB_UIACTIVATE = -4;
        private const int OLEIVERB_INPLACEACTIVATE = -5;
        private const uint OLECLOSE_SAVEIFDIRTY = 0u;
        private const uint OLECLOSE_NOSAVE = 1u;
        private const uint DVASPECT_CONTENT = 1u;
        private const uint DVASPECT_ICON = 4u;
        private const ushort CF_TEXT = 1;
        private const ushort CF_BITMAP = 2;
        private const ushort CF_METAFILEPICT = 3;
        private const uint TYMED_GDI = 16u;
        private const uint TYMED_MFPICT = 32u;
        private const int MM_ANISOTROPIC = 8;
        private const uint RPAI_REPORTFILE = 10002u;
        private const uint RPAI_COPIES = 11002u;
        private const uint RPAI_PRINTDLGCAPTION = 11020u;
        private const uint RPAI_PRINTJOB = 11021u;
        private const uint RPAI_PRINTDLGMSG = 11022u;
        /// <summary>
        /// The class key that the registration test creates under HKEY_CLASSES_ROOT and deletes
        /// afterwards, whether or not the test passes.
        /// </summary>
        private const string CLSID_KEY = @"CLSID\{7610B481-BE49-11D0-877E-00609726A5CE}";

        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test gets a fresh
        /// control and its own report path.
        /// </summary>
        private readonly TestControl oControl = new TestControl();
        private readonly string cFile = Files.NewReport();

        /// <summary>
        /// The scripting methods take BSTRs, so strings are passed to them as Marshal.StringToBSTR
        /// allocations.
        /// </summary>
        private static void* Bstr(string cString) => (void*)Marshal.StringToBSTR(cString);

        [Fact]
        public void ControlComesUpRunningWithItsWindowAndEndsCleanly()
        {
            // DoCallBack runs ComeUp inside the new domain, so ComeUp is static and hands its
            // result back as a plain string through SetData and GetData.
            AppDomain oDomain = AppDomain.CreateDomain("host", null, AppDomain.CurrentDomain.SetupInformation);
            oDomain.DoCallBack(ComeUp);
            string cState = (string)oDomain.GetData("state");
            // the control's finalizer runs here, as it does at the end of a process
            AppDomain.Unload(oDomain);

            // A new control should be running and should have its window, and because no report
            // has been loaded yet, IsValid is False.
            Assert.Equal("running, window rpActiveXControl, report valid False", cState);
        }

        private static void ComeUp()
        {
            TestControl oNew = new TestControl();
            // If Window were null, the text would read "window , report ..." and the assertion
            // would fail on it.
            AppDomain.CurrentDomain.SetData("state", (oNew.IsRunning() ? "running" : "not running") + ", window " + oNew.Window?.GetType().Name + ", report valid " + oNew.oReport.IsValid);
        }

        [Fact]
        public void ScriptingLoadsTheReportAndSetsAndReadsItsAttributes()
        {
            IRpRuntime oRuntime = oControl;
            bool lLoaded, lSet;
            int nCopies;

            // LoadReport succeeds because the report path exists; loading seeds the copy count
            // with 1, which GetReportIntAttribute then reads back.
            Assert.Equal(S_OK, oRuntime.LoadReport(Bstr(cFile), &lLoaded));
            Assert.Equal(S_OK, oRuntime.SetReportStringAttribute(RPAI_PRINTJOB, Bstr("Job 1"), &lSet));
            Assert.Equal(S_OK, oRuntime.GetReportIntAttribute(RPAI_COPIES, &nCopies));

            // The file attribute should hold the loaded path and the print job should hold the
            // string just set, both read back through oControl.Str.
            Assert.Equal(new object[] { true, true, 1, cFile, "Job 1" }, new object[] { lLoaded, lSet, nCopies, oControl.Str(RPAI_REPORTFILE), oControl.Str(RPAI_PRINTJOB) });
        }

        [Fact]
        public void ScriptingAnswersFalseForAMissingFileAndWithoutAReport()
        {
            IRpRuntime oRuntime = oControl;
            bool lLoaded = true, lSet = true;

            // The call itself returns S_OK; the failure shows only in the out flag, because no
            // file exists at this path.
            Assert.Equal(S_OK, oRuntime.LoadReport(Bstr(cFile + ".missing"), &lLoaded));
            // With no report loaded, the attribute cannot be set, so lSet must come back false as
            // well.
            Assert.Equal(S_OK, oRuntime.SetReportStringAttribute(RPAI_PRINTJOB, Bstr("Job 1"), &lSet));

            // Both flags start true, so this assertion proves that each call wrote false.
            Assert.False(lLoaded || lSet);
        }

        [Fact]
        public void PicturesAreOfTheCanvasSize()
        {
            xIDataObject oData = oControl;
            _WINFORMATETC sBitmapFormat = new _WINFORMATETC { cfFormat = CF_BITMAP, dwAspect = DVASPECT_CONTENT, lindex = -1, tymed = TYMED_GDI };
            _WINFORMATETC sMetaFormat = new _WINFORMATETC { cfFormat = CF_METAFILEPICT, dwAspect = DVASPECT_CONTENT, lindex = -1, tymed = TYMED_MFPICT };
            _WINSTGMEDIUM sBitmap, sMeta;
            _winBITMAP sSize;

            // The control gives its picture both as a GDI bitmap and as a metafile picture, and
            // the test expects a 32 by 32 pixel canvas for both.
            Assert.Equal(S_OK, oData.GetData(&sBitmapFormat, &sBitmap));
            Assert.Equal(S_OK, oData.GetData(&sMetaFormat, &sMeta));

            Assert.Equal(TYMED_GDI, sBitmap.tymed);
            // GetObject reads the size of the bitmap that the handle names; a result of 0 would
            // mean that the handle names no bitmap at all.
            Assert.NotEqual(0, VOWin32APILibrary.Functions.GetObject(sBitmap.u.hGlobal, sizeof(_winBITMAP), &sSize));
            Assert.Equal(new[] { 32, 32 }, new[] { sSize.bmWidth, sSize.bmHeight });

            _winMETAFILEPICT* sPict = (_winMETAFILEPICT*)sMeta.u.hGlobal;
            Assert.Equal(TYMED_MFPICT, sMeta.tymed);
            // Metafile extents are in HIMETRIC: 32 pixels at 96 dpi give 32 * 2540 / 96, which is
            // 846 in integer arithmetic (81280 / 96 = 846.67), in both directions.
            Assert.Equal(new[] { MM_ANISOTROPIC, 32 * 2540 / 96, 32 * 2540 / 96 }, new[] { sPict->mm, sPict->xExt, sPict->yExt });
            Assert.True(sPict->hMF != null);
        }

        [Theory]
        [InlineData(DVASPECT_ICON, CF_BITMAP)]
        [InlineData(DVASPECT_CONTENT, CF_TEXT)]
        public void PictureOfAnotherAspectOrFormatIsRefused(uint nAspect, ushort nFormat)
        {
            _WINFORMATETC sFormat = new _WINFORMATETC { cfFormat = nFormat, dwAspect = nAspect, lindex = -1, tymed = TYMED_GDI };
            // The medium starts with tymed set, so the test can see GetData clear it when it
            // refuses.
            _WINSTGMEDIUM sMedium = new _WINSTGMEDIUM { tymed = TYMED_GDI };

            Assert.Equal(DV_E_FORMATETC, ((xIDataObject)oControl).GetData(&sFormat, &sMedium));
            // A refused request leaves tymed at 0 (TYMED_NULL), so the caller has nothing to
            // release.
            Assert.Equal(0u, sMedium.tymed);
        }

        [Fact]
        public void SettingsTravelAsADataStringToANewControl()
        {
            oControl.oReport.LoadReport(cFile);
            oControl.oReport.SetReportStringAttribute(RPAI_PRINTDLGCAPTION, "Print it");
            oControl.oReport.SetReportStringAttribute(RPAI_PRINTDLGMSG, "Ready?");
            void* pBuffer = null;
            uint nBytes = 0;

            Assert.True(oControl.Window.OnActiveXGetData(ref pBuffer, ref nBytes));
            // The buffer is read as exactly nBytes ANSI bytes, with an explicit length rather than
            // up to a terminator.
            string cData = Marshal.PtrToStringAnsi((IntPtr)pBuffer, (int)nBytes);
            TestControl oNew = new TestControl();
            oNew.Window.OnActiveXInitFromData(pBuffer, nBytes);

            Assert.Equal("0\u0001" + cFile + "\u0001\u0001Print it\u0001Ready?\u0001", cData);
            // A control initialised from that buffer must rebuild exactly the same string.
            Assert.Equal(cData, oNew.Window.BuildDataString());
        }

        [Fact]
        public void DataStringIsEmptyWithoutAReport()
        {
            void* pBuffer = null;
            // nBytes starts at 1, so the test proves that GetData writes 0 when there is no
            // report.
            uint nBytes = 1;

            Assert.True(oControl.Window.OnActiveXGetData(ref pBuffer, ref nBytes));

            Assert.Equal(0u, nBytes);
        }

        [Fact]
        public void VerbsExtentAndCloseWorkWithoutAClientSite()
        {
            xIOleObject oObject = oControl;
            // 2540 by 2540 HIMETRIC is one inch each way.
            _winSIZE sSize = new _winSIZE { cx = 2540, cy = 2540 };
            // The fields start nonzero so the test can see GetControlInfo clear them: no
            // accelerators and no flags.
            _winCONTROLINFO sInfo = new _winCONTROLINFO { cAccel = 5, dwFlags = 7 };

            Assert.Equal(S_OK, oObject.SetClientSite(null));
            Assert.Equal(S_OK, oObject.SetExtent(DVASPECT_CONTENT, &sSize));
            Assert.Equal(S_OK, ((xIOleControl)oControl).GetControlInfo(&sInfo));
            Assert.Equal(new object[] { (ushort)0, 0u }, new object[] { sInfo.cAccel, sInfo.dwFlags });
            Assert.Equal(S_OK, oObject.DoVerb(OLEIVERB_HIDE, null, null, 0, null, null));
            oControl.IsDirty = true;
            // OLECLOSE_SAVEIFDIRTY still answers S_OK when there is no site to save to.
            Assert.Equal(S_OK, oObject.Close(OLECLOSE_SAVEIFDIRTY));
            // no site to save to: still dirty
            Assert.True(oControl.IsDirty);
            Assert.Equal(S_OK, oObject.Close(OLECLOSE_NOSAVE));
        }

        [Fact]
        public void ClientSiteIsKeptWithAReferenceAndLetGo()
        {
            // A plain managed object serves as the site; GetIUnknownForObject hands it out holding
            // one reference.
            IntPtr pSite = Marshal.GetIUnknownForObject(new object());

            ((xIOleObject)oControl).SetClientSite((void*)pSite);
            // AddRef returns the new count, which is 3 if the control holds one reference besides
            // ours; subtracting this AddRef's own reference gives 2.
            int nKept = Marshal.AddRef(pSite) - 1;
            Marshal.Release(pSite);
            ((xIOleObject)oControl).SetClientSite(null);
            // After SetClientSite(null), only our own reference should be left, so this Release
            // returns 0 when the control released exactly the one reference it took.
            int nLetGo = Marshal.Release(pSite);

            Assert.Equal(new[] { 2, 0 }, new[] { nKept, nLetGo });
        }

        [Fact]
        public void ObjectRefusesMissingArgumentsAndUnknownVerbs()
        {
            xIOleObject oObject = oControl;

            // Null out pointers are refused with E_POINTER.
            Assert.Equal(E_POINTER, ((xIOleControl)oControl).GetControlInfo(null));
            Assert.Equal(E_POINTER, ((xIClassFactory2)oControl).GetLicInfo(null));
            // With no site and null arguments, the show and activate verbs return E_INVALIDARG.
            foreach (int nVerb in new[] { OLEIVERB_SHOW, OLEIVERB_INPLACEACTIVATE, OLEIVERB_UIACTIVATE })
                Assert.Equal(E_INVALIDARG, oObject.DoVerb(nVerb, null, null, 0, null, null));
            // Verb 1 gives OLEOBJ_S_INVALIDVERB, the same value that the stub cWindow's
            // OnActiveXDoVerb returns by default.
            Assert.Equal(OLEOBJ_S_INVALIDVERB, oObject.DoVerb(1, null, null, 0, null, null));
        }

        [Fact]
        public void ClassFactoryHandsOutTheControlsInterfaces()
        {
            xIClassFactory2 oFactory = oControl;
            // The IIDs come from typeof(...).GUID; sOther is a fresh random GUID, so it cannot
            // match any interface the control offers.
            Guid sIOleObject = typeof(xIOleObject).GUID, sIRpRuntime = typeof(IRpRuntime).GUID, sOther = Guid.NewGuid();
            void* pObject, pRuntime, pOther;
            _winLICINFO sInfo = new _winLICINFO();

            Assert.Equal(S_OK, oFactory.CreateInstance(null, &sIOleObject, &pObject));
            Assert.Equal(S_OK, oFactory.CreateInstanceLic(null, null, &sIRpRuntime, null, &pRuntime));
            Assert.Equal(E_NOINTERFACE, oFactory.CreateInstance(null, &sOther, &pOther));
            // Both requests return the very control the factory sits on, not a new one:
            // GetObjectForIUnknown maps each pointer back to oControl.
            Assert.Same(oControl, Marshal.GetObjectForIUnknown((IntPtr)pObject));
            Assert.Same(oControl, Marshal.GetObjectForIUnknown((IntPtr)pRuntime));
            // On E_NOINTERFACE the out pointer is set to null.
            Assert.True(pOther == null);
            Assert.Equal(S_OK, oFactory.LockServer(true));
            Assert.Equal(S_OK, oFactory.LockServer(false));
            Assert.Equal(S_OK, oFactory.GetLicInfo(&sInfo));
            // The license info must report both a runtime key and a verified license.
            Assert.True(sInfo.fRuntimeKeyAvail && sInfo.fLicVerified);
        }

        [Fact]
        public void ConnectionPointsAreFoundForTheControlsEventsOnly()
        {
            xIConnectionPointContainer oContainer = oControl;
            Guid sEvents = new Guid("7610B483-BE49-11D0-877E-00609726A5CE"), sOther = Guid.NewGuid();
            void* pEvents, pOther, pEnum;

            // sEvents must yield a connection point, while a random IID yields E_NOINTERFACE and a
            // null IID yields E_POINTER.
            Assert.Equal(S_OK, oContainer.FindConnectionPoint(&sEvents, &pEvents));
            Assert.Equal(E_NOINTERFACE, oContainer.FindConnectionPoint(&sOther, &pOther));
            Assert.Equal(E_POINTER, oContainer.FindConnectionPoint(null, &pOther));
            Assert.Equal(S_OK, oContainer.EnumConnectionPoints(&pEnum));
            Assert.Equal(E_POINTER, oContainer.EnumConnectionPoints(null));

            Assert.True(pEvents != null && pOther == null);
            xIEnumConnectionPoints oEnum = Assert.IsType<cIEnumConnectionPoints>(Marshal.GetObjectForIUnknown((IntPtr)pEnum));
            // the enumerator lists the events' point, then says it has no more
            void* pPoint = null;
            uint nGot;
            // One point is asked for and one is given, and it is the control object itself.
            Assert.Equal(S_OK, oEnum.NextItem(1, &pPoint, &nGot));
            Assert.Same(oControl, Marshal.GetObjectForIUnknown((IntPtr)pPoint));
            // S_FALSE with nGot 0 marks the end of the list after that single point.
            Assert.Equal(S_FALSE, oEnum.NextItem(1, &pPoint, &nGot));
            Assert.Equal(0u, nGot);
        }

        [Fact]
        public void RegistrationAddsAndRemovesTheControlKeyAndCodebase()
        {
            // regasm's part
            Registry.ClassesRoot.CreateSubKey(CLSID_KEY + @"\InprocServer32").Close();
            try
            {
                // RegisterClass and UnregisterClass take the full key path, including the
                // HKEY_CLASSES_ROOT root name.
                cActiveXControl.RegisterClass(@"HKEY_CLASSES_ROOT\" + CLSID_KEY);
                bool lControl = Registry.ClassesRoot.OpenSubKey(CLSID_KEY + @"\Control") != null;
                object oCodebase = Registry.ClassesRoot.OpenSubKey(CLSID_KEY + @"\InprocServer32").GetValue("Codebase");
                cActiveXControl.UnregisterClass(@"HKEY_CLASSES_ROOT\" + CLSID_KEY);

                // Registration adds the Control subkey and a Codebase value holding the assembly's
                // CodeBase. Unregistering must remove both while keeping InprocServer32, since the
                // last assertion opens that key again.
                Assert.Equal(new object[] { true, typeof(cActiveXControl).Assembly.CodeBase }, new object[] { lControl, oCodebase });
                Assert.Null(Registry.ClassesRoot.OpenSubKey(CLSID_KEY + @"\Control"));
                Assert.Null(Registry.ClassesRoot.OpenSubKey(CLSID_KEY + @"\InprocServer32").GetValue("Codebase"));
            }
            finally
            {
                // Removes the whole class key even when an assertion failed; the false argument
                // keeps it from throwing if the key is already gone.
                Registry.ClassesRoot.DeleteSubKeyTree(CLSID_KEY, false);
            }
        }
    }
}
