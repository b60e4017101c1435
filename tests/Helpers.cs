/*
 * Provides shared test helpers: a control subclass that reads report attributes, a temporary
 * report writer, a console capture, and a driver that plays scripted user steps against modal
 * windows. Person.Drive is the core. It runs a WinForms timer on the UI thread, so ticks are
 * handled by the message loop of the window oShow opens, and each tick matches the next step's
 * title against the top visible form. Click posts button presses back to that loop, so a button
 * that opens another dialog does not run inside the tick that took the step. Tests run one at a
 * time because they share Console.Out and the application's open forms.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ReportPro3;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReportPro3.Tests
{
    // The control as COM's class factory makes it, with its window in reach
    internal class TestControl : cActiveXControl
    {
        /// <summary>
        /// Casts the base class's oControl to the window type.
        /// </summary>
        public rpActiveXControl Window => (rpActiveXControl)oControl;

        public string Str(uint nAttribute)
        {
            // Returned unchanged if the call leaves it untouched.
            string cValue = null;
            oReport.GetReportStringAttribute(nAttribute, ref cValue);
            return cValue;
        }

        public int Int(uint nAttribute)
        {
            // Returned unchanged if the call leaves it untouched.
            int nValue = -1;
            oReport.GetReportIntAttribute(nAttribute, ref nValue);
            return nValue;
        }
    }

    internal static class Files
    {
        public static string NewReport()
        {
            // A GUID name in the temp folder gives every call a distinct file.
            string cFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".rpt");
            File.WriteAllText(cFile, "report");
            return cFile;
        }
    }

    // What the program writes to standard output while an action runs
    internal static class Output
    {
        public static string Of(Action oAction)
        {
            // Restored in finally, so a failing action does not leave the console redirected; in
            // that case the exception propagates and no text is returned.
            TextWriter oOut = Console.Out;
            StringWriter oCapture = new StringWriter();
            Console.SetOut(oCapture);
            try { oAction(); }
            finally { Console.SetOut(oOut); }
            return oCapture.ToString();
        }
    }

    // A person at the screen: each step waits for the window with its title to be on top, then acts on it
    internal static class Person
    {
        public static void Drive(Action oShow, params Tuple<string, Action<Form>>[] aSteps)
        {
            int nStep = 0;
            Exception oError = null;
            // After 20 seconds every tick closes the top window, so a stuck script unwinds instead
            // of hanging.
            DateTime dGiveUp = DateTime.Now.AddSeconds(20);
            using (Timer oTimer = new Timer { Interval = 50 })
            {
                oTimer.Tick += (s, e) =>
                {
                    // The last visible open form is taken to be the one on top.
                    Form oTop = Application.OpenForms.Cast<Form>().LastOrDefault(oForm => oForm.Visible);
                    if (oTop == null)
                        return;
                    // After an error or the timeout, windows are closed one per tick until oShow
                    // returns.
                    if (oError != null || DateTime.Now > dGiveUp)
                        oTop.Close();
                    else if (nStep < aSteps.Length && oTop.Text == aSteps[nStep].Item1)
                    {
                        // nStep advances before the action runs, so a step that throws still
                        // counts; its exception is rethrown below anyway.
                        try { aSteps[nStep++].Item2(oTop); }
                        catch (Exception oException) { oError = oException; }
                    }
                };
                oTimer.Start();
                oShow();
            }
            if (oError != null)
                throw oError;
            // Fails if the dialogs closed before every step ran.
            Assert.Equal(aSteps.Length, nStep);
        }

        public static Tuple<string, Action<Form>> On(string cTitle, Action<Form> oAct) => Tuple.Create(cTitle, oAct);

        // the control that follows the label, as the dialog lays them out
        public static Control Field(Control oRoot, string cLabel)
        {
            Control oLabel = All(oRoot).First(oControl => oControl is Label && oControl.Text == cLabel);
            // Relies on the input being added to the label's parent directly after the label.
            return oLabel.Parent.Controls[oLabel.Parent.Controls.GetChildIndex(oLabel) + 1];
        }

        public static T Find<T>(Control oRoot, string cText) where T : Control => All(oRoot).OfType<T>().First(oControl => oControl.Text == cText);

        public static void Tab(Form oForm, string cCaption)
        {
            TabControl oTabs = All(oForm).OfType<TabControl>().First();
            oTabs.SelectedTab = oTabs.TabPages.Cast<TabPage>().First(oPage => oPage.Text == cCaption);
        }

        // a click as the mouse gives it: after this step, from the message loop
        public static void Click(Form oForm, string cButton)
        {
            Button oButton = Find<Button>(oForm, cButton);
            // Posting rather than clicking now lets the step return before the button's handler
            // runs.
            oForm.BeginInvoke(new Action(oButton.PerformClick));
        }

        /// <summary>
        /// Depth-first listing of all descendants, each parent before its children.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> All(Control oRoot) => oRoot.Controls.Cast<Control>().SelectMany(oControl => new[] { oControl }.Concat(All(oControl)));
    }
}
