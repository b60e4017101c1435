/*
 * Drives the control's configuration dialog the way a user would, then checks what ends up in the
 * report's attributes and in the program's console output. Each test gets a fresh TestControl and
 * a newly written temporary report. It then calls Properties, which captures standard output while
 * Person.Drive opens the dialog through DoVerb and plays titled steps against whichever window is
 * on top. Steps match windows by caption, so nested windows such as the file picker, an error box
 * or the print dialog each need their own step, in the order they appear. Results are read back
 * afterwards through the control's Str and Int getters.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static ReportPro3.Tests.Person;

namespace ReportPro3.Tests
{
    // The configuration dialog, opened by the properties verb and driven as a person would
    public unsafe class DialogTests
    {
        /// <summary>
        /// The primary verb is used in the cancel test and the properties verb everywhere else;
        /// both are expected to open the same dialog.
        /// </summary>
        private const int OLEIVERB_PRIMARY = 0;
        private const int OLEIVERB_PROPERTIES = -7;
        /// <summary>
        /// Attribute identifiers passed to Str and Int once the dialog has closed; the first test
        /// shows which dialog field lands in which one.
        /// </summary>
        private const uint RPAI_REPORTFILE = 10002u;
        private const uint RPAI_COPIES = 11002u;
        private const uint RPAI_DLGCAPTION = 11006u;
        private const uint RPAI_FILENAME = 11007u;
        private const uint RPAI_DLGMSG = 11008u;
        private const uint RPAI_PREVIEW_DLGCAPTION = 11015u;
        private const uint RPAI_PREVIEW_ZOOMMODE = 11017u;
        private const uint RPAI_PREVIEW_NPAGES = 11018u;
        private const uint RPAI_PREVIEWMODE = 11019u;
        private const uint RPAI_PRINTDLGCAPTION = 11020u;
        private const uint RPAI_PRINTJOB = 11021u;
        private const uint RPAI_PRINTDLGMSG = 11022u;
        /// <summary>
        /// The caption every step for the configuration dialog must match exactly against the top
        /// form's Text.
        /// </summary>
        private const string DIALOG = "ReportPro Control Properties";

        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own control and its
        /// own freshly written report file.
        /// </summary>
        private readonly TestControl oControl = new TestControl();
        private readonly string cFile = Files.NewReport();

        private string Properties(int nVerb, params Tuple<string, Action<Form>>[] aSteps)
        {
            // DoVerb must return 0 and only returns once the dialog is closed, so the steps run
            // while it is open; the result is everything written to the console in that time.
            return Output.Of(() => Drive(() => Assert.Equal(0, oControl.DoVerb(nVerb, null, null, 0, null, null)), aSteps));
        }


        [Fact]
        public void OkWritesThePrintPreviewAndExportTabsToTheReport()
        {
            oControl.oReport.LoadReport(cFile);

            // The report file box must already show the loaded path before any tab is touched.
            Properties(OLEIVERB_PROPERTIES, On(DIALOG, oForm =>
            {
                Assert.Equal(cFile, Field(oForm, "Report file:").Text);
                Tab(oForm, "Print");
                Field(oForm, "Print job:").Text = "Job 7";
                Field(oForm, "Print dialog caption:").Text = "Print it";
                Field(oForm, "Print dialog message:").Text = "Ready?";
                Field(oForm, "Copies:").Text = "3";
                Tab(oForm, "Preview");
                Field(oForm, "Preview caption:").Text = "Look";
                ((ComboBox)Field(oForm, "Zoom mode:")).SelectedIndex = 2;
                // In the assertion below, checked Zoom is read back as the string "Y" and checked
                // Two pages as the int 2.
                Find<CheckBox>(oForm, "Zoom").Checked = true;
                Find<CheckBox>(oForm, "Two pages").Checked = true;
                Tab(oForm, "Export");
                Field(oForm, "Export file:").Text = "out.txt";
                Field(oForm, "Export dialog caption:").Text = "Export it";
                Field(oForm, "Export dialog message:").Text = "Go?";
                // OK is the only step; once it closes the dialog, DoVerb returns and the
                // attributes are read.
                Click(oForm, "OK");
            }));

            // Expected values and reads are paired by position; for example "Ready?" is compared
            // with RPAI_PRINTDLGMSG, and combo index 2 with RPAI_PREVIEWMODE.
            Assert.Equal(new object[] { "Job 7", "Print it", "Ready?", 3, "Look", 2, "Y", 2, "out.txt", "Export it", "Go?" },
                new object[] { oControl.Str(RPAI_PRINTJOB), oControl.Str(RPAI_PRINTDLGCAPTION), oControl.Str(RPAI_PRINTDLGMSG), oControl.Int(RPAI_COPIES),
                    oControl.Str(RPAI_PREVIEW_DLGCAPTION), oControl.Int(RPAI_PREVIEWMODE), oControl.Str(RPAI_PREVIEW_ZOOMMODE), oControl.Int(RPAI_PREVIEW_NPAGES),
                    oControl.Str(RPAI_FILENAME), oControl.Str(RPAI_DLGCAPTION), oControl.Str(RPAI_DLGMSG) });
        }

        [Theory]
        [InlineData("Cancel button")]
        [InlineData("close box")]
        public void CancelAndTheCloseBoxLeaveTheReportAsItWas(string cWay)
        {
            oControl.oReport.LoadReport(cFile);

            Properties(OLEIVERB_PRIMARY, On(DIALOG, oForm =>
            {
                Tab(oForm, "Print");
                Field(oForm, "Print job:").Text = "Job 8";
                Field(oForm, "Copies:").Text = "4";
                // Both ways out must throw away the edited job name "Job 8" and the 4 copies.
                if (cWay == "close box")
                    oForm.Close();
                else
                    Click(oForm, "Cancel");
            }));

            // An empty job name and one copy show that the edits were dropped.
            Assert.Equal("", oControl.Str(RPAI_PRINTJOB));
            Assert.Equal(1, oControl.Int(RPAI_COPIES));
        }

        [Fact]
        public void F1AsksForTheDialogsHelpTopic()
        {
            // The first step only sends F1 to the window found by an anchored exact-title search
            // and waits for that command to finish; the second step, on the same caption, then
            // cancels.
            string cOutput = Properties(OLEIVERB_PROPERTIES,
                On(DIALOG, oForm => Process.Start("xdotool", "search --name \"^" + DIALOG + "$\" windowfocus key F1").WaitForExit()),
                On(DIALOG, oForm => Click(oForm, "Cancel")));

            // The help request is seen through its console line, whose path begins with the test
            // binary's base directory.
            Assert.Contains("HelpShowTopic: " + AppDomain.CurrentDomain.BaseDirectory + "AxDevGuide :: Configuration Dialog", cOutput);
        }

        [Fact]
        public void ChosenReportFileIsLoadedAndEveryTabRefreshed()
        {
            Properties(OLEIVERB_PROPERTIES,
                On(DIALOG, oForm =>
                {
                    // With no report loaded, the report file box and the Print button must not
                    // both be enabled.
                    Assert.False(Field(oForm, "Report file:").Enabled && Find<Button>(oForm, "Print").Enabled);
                    Click(oForm, "...");
                }),
                On("Open Report", oForm =>
                {
                    // The file dialog must offer the report filter; FileName skips the combo
                    // holding this same text to find the name box.
                    Assert.Contains(oForm.Controls.OfType<ComboBox>(), oCombo => oCombo.Text == "ReportPro reports (*.rpt)");
                    FileName(oForm).Text = cFile;
                    Click(oForm, "Open");
                }),
                On(DIALOG, oForm =>
                {
                    // After Open, the dialog shows the chosen path and the Print tab is refreshed:
                    // Print is enabled and copies read 1.
                    Assert.Equal(cFile, Field(oForm, "Report file:").Text);
                    Tab(oForm, "Print");
                    Assert.True(Find<Button>(oForm, "Print").Enabled);
                    Assert.Equal("1", Field(oForm, "Copies:").Text);
                    Click(oForm, "Cancel");
                }));

            // The chosen file stays loaded even though the dialog itself was cancelled.
            Assert.Equal(cFile, oControl.Str(RPAI_REPORTFILE));
        }

        [Fact]
        public void ReportFileThatDoesNotLoadShowsTheErrorAndLeavesTheReportClosed()
        {
            oControl.oReport.LoadReport(cFile);

            Properties(OLEIVERB_PROPERTIES,
                On(DIALOG, oForm => Click(oForm, "...")),
                On("Open Report", oForm =>
                {
                    // This path was never written, so the load fails and a "Load Report" box must
                    // be dismissed before the dialog comes back.
                    FileName(oForm).Text = cFile + ".missing";
                    Click(oForm, "Open");
                }),
                On("Load Report", oForm => Click(oForm, "OK")),
                On(DIALOG, oForm =>
                {
                    Tab(oForm, "Print");
                    Assert.False(Find<Button>(oForm, "Print").Enabled);
                    Click(oForm, "Cancel");
                }));

            // The report loaded at the start is no longer valid after the failed load, even though
            // the dialog was cancelled.
            Assert.False(oControl.oReport.IsValid);
        }

        [Fact]
        public void CancelInTheFileDialogChangesNothing()
        {
            oControl.oReport.LoadReport(cFile);

            Properties(OLEIVERB_PROPERTIES,
                On(DIALOG, oForm => Click(oForm, "...")),
                On("Open Report", oForm =>
                {
                    // A different report that does exist is typed in, so the check below shows
                    // Cancel ignored it, not that it failed to load.
                    FileName(oForm).Text = Files.NewReport();
                    Click(oForm, "Cancel");
                }),
                On(DIALOG, oForm =>
                {
                    Assert.Equal(cFile, Field(oForm, "Report file:").Text);
                    Click(oForm, "Cancel");
                }));

            Assert.Equal(cFile, oControl.Str(RPAI_REPORTFILE));
        }

        [Theory]
        [InlineData("OK")]
        [InlineData("Cancel")]
        public void PrintButtonAppliesTheTabsAndPrintsOnlyAfterOkInThePrintDialog(string cAnswer)
        {
            oControl.oReport.LoadReport(cFile);

            string cOutput = Properties(OLEIVERB_PROPERTIES,
                On(DIALOG, oForm =>
                {
                    Tab(oForm, "Print");
                    Field(oForm, "Print job:").Text = "Job 7";
                    Field(oForm, "Print dialog caption:").Text = "Print it";
                    Field(oForm, "Print dialog message:").Text = "Ready?";
                    Field(oForm, "Copies:").Text = "3";
                    // Print opens a dialog whose caption is the text just typed as the print
                    // dialog caption, which is how the next step finds it.
                    Click(oForm, "Print");
                }),
                On("Print it", oForm => Click(oForm, cAnswer)),
                On(DIALOG, oForm => Click(oForm, "Cancel")));

            // The job name is applied whichever answer is given, even though the configuration
            // dialog is then cancelled.
            Assert.Equal("Job 7", oControl.Str(RPAI_PRINTJOB));
            // The print line must appear for OK and must be absent for Cancel.
            Assert.Equal(cAnswer == "OK", cOutput.Contains("rpReport:Print file=" + cFile + " job=Job 7 copies=3"));
        }

        [Fact]
        public void PreviewButtonPreviewsWithWhatTheTabHolds()
        {
            oControl.oReport.LoadReport(cFile);

            string cOutput = Properties(OLEIVERB_PROPERTIES, On(DIALOG, oForm =>
            {
                Tab(oForm, "Preview");
                Field(oForm, "Preview caption:").Text = "Look";
                ((ComboBox)Field(oForm, "Zoom mode:")).SelectedIndex = 1;
                Find<CheckBox>(oForm, "Zoom").Checked = true;
                Find<CheckBox>(oForm, "Two pages").Checked = true;
                Click(oForm, "Preview");
                // Cancel is queued behind the Preview click, so the dialog closes without a second
                // step and Drive sees exactly one step taken.
                oForm.BeginInvoke(new Action(() => Click(oForm, "Cancel")));
            }));

            // Mode 1 is the combo index chosen above, and zoom and pages come from the two checked
            // boxes.
            Assert.Contains("rpReport:Preview file=" + cFile + " caption=Look mode=1 zoom=Y pages=2", cOutput);
        }

        [Fact]
        public void ExportButtonExportsWithWhatTheTabHolds()
        {
            oControl.oReport.LoadReport(cFile);

            string cOutput = Properties(OLEIVERB_PROPERTIES, On(DIALOG, oForm =>
            {
                Tab(oForm, "Export");
                Field(oForm, "Export file:").Text = "out.txt";
                Field(oForm, "Export dialog caption:").Text = "Export it";
                Field(oForm, "Export dialog message:").Text = "Go?";
                Click(oForm, "Export");
                oForm.BeginInvoke(new Action(() => Click(oForm, "Cancel")));
            }));

            // The export line carries the file name, caption and message typed on the Export tab.
            Assert.Contains("rpReport:PrintExport file=" + cFile + " to=out.txt caption=Export it message=Go?", cOutput);
        }

        [Fact]
        public void WithoutAReportTheTabsAreEmptyAndDisabled()
        {
            Properties(OLEIVERB_PROPERTIES, On(DIALOG, oForm =>
            {
                // Every text field must be both empty and disabled when no report is loaded.
                foreach (string cField in new[] { "Print job:", "Print dialog caption:", "Print dialog message:", "Preview caption:", "Export file:", "Export dialog caption:", "Export dialog message:" })
                    Assert.Equal(new object[] { "", false }, new object[] { Field(oForm, cField).Text, Field(oForm, cField).Enabled });
                // Copies still shows 1 without a report.
                Assert.Equal("1", Field(oForm, "Copies:").Text);
                foreach (string cControl in new[] { "Copies:", "Zoom mode:" })
                    Assert.False(Field(oForm, cControl).Enabled);
                foreach (string cButton in new[] { "Print", "Preview", "Export" })
                    Assert.False(Find<Button>(oForm, cButton).Enabled);
                // Passes only if Zoom is disabled and Two pages is unchecked.
                Assert.False(Find<CheckBox>(oForm, "Zoom").Enabled || Find<CheckBox>(oForm, "Two pages").Checked);
                Click(oForm, "Cancel");
            }));
        }

        // the file dialog's file name box
        private static Control FileName(Form oForm) => oForm.Controls.OfType<ComboBox>().First(oCombo => oCombo.GetType() == typeof(ComboBox) && oCombo.Text != "ReportPro reports (*.rpt)");
    }
}
