// Stand-in for Classmate's control classes, handed on to Windows Forms. A control made from { oOwner, cResourceID }
// joins its owner in creation order (a plain flow layout: there are no dialog templates here); a click calls the
// owner's method named by InvokeMethod, found by name without case, as VO dispatches.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using XSharp;

namespace Classmate
{
    public class cControl : cWindow
    {
        public __Symbol InvokeMethod;

        public cControl(__Usual[] args, Control oControl) : base(args)
        {
            Attach(oControl);
            oOwner?.Surface?.Controls.Add(oControl);
            oControl.Click += (s, e) =>
            {
                if (InvokeMethod != null)
                    oOwner.GetType().GetMethod(InvokeMethod.ToString(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase, null, Type.EmptyTypes, null)?.Invoke(oOwner, null);
            };
        }

        public bool Enabled
        {
            set { oWnd.Enabled = value; }
        }

        public string TextValue
        {
            get { return oWnd.Text; }
            set { oWnd.Text = value; }
        }
    }

    public class cCustomControl : cControl
    {
        public cCustomControl(__Usual[] args) : base(args, new Control()) { }
    }

    public class cTextControl : cControl
    {
        public cTextControl(__Usual[] args) : base(args, new Label { AutoSize = true }) { }
    }

    public class cSingleLineEdit : cControl
    {
        public cSingleLineEdit(__Usual[] args) : base(args, new TextBox { Width = 360 }) { }
    }

    public class cMultiLineEdit : cControl
    {
        public cMultiLineEdit(__Usual[] args) : base(args, new TextBox { Multiline = true, Width = 360, Height = 60 }) { }
    }

    public class cMaskedEdit : cControl
    {
        public cMaskedEdit(__Usual[] args) : base(args, new TextBox { Width = 60 }) { }

        public __Usual Value
        {
            set { oWnd.Text = Convert.ToString(value.Value); }
        }

        public double NumericValue => XSharp.RT.Functions.Val(oWnd.Text);
    }

    // An up-down control; like UDS_AUTOBUDDY, its client is the control created just before it
    public class cVerticalSpinner : cControl
    {
        public cVerticalSpinner(__Usual[] args) : base(args, new NumericUpDown { Maximum = short.MaxValue, Width = 60 })
        {
            int nIndex = oWnd.Parent == null ? 0 : oWnd.Parent.Controls.GetChildIndex(oWnd);
            Control oClient = nIndex > 0 ? oWnd.Parent.Controls[nIndex - 1] : null;
            ((NumericUpDown)oWnd).ValueChanged += (s, e) =>
            {
                if (oClient != null)
                    oClient.Text = Position.ToString();
            };
        }

        public short Position
        {
            get { return (short)((NumericUpDown)oWnd).Value; }
            set { ((NumericUpDown)oWnd).Value = value; }
        }
    }

    public class cComboBox : cControl
    {
        private readonly List<__Usual> aValues = new List<__Usual>();

        public cComboBox(__Usual[] args) : base(args, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 }) { }

        public void AddItem(string cItem, __Usual uValue)
        {
            ((ComboBox)oWnd).Items.Add(cItem);
            aValues.Add(uValue);
        }

        public __Usual CurrentItemValue
        {
            get
            {
                int nIndex = ((ComboBox)oWnd).SelectedIndex;
                return nIndex < 0 ? default(__Usual) : aValues[nIndex];
            }
            set { ((ComboBox)oWnd).SelectedIndex = aValues.FindIndex(uValue => Equals(uValue.Value, value.Value)); }
        }
    }

    public class cCheckBox : cControl
    {
        public cCheckBox(__Usual[] args) : base(args, new CheckBox { AutoSize = true }) { }

        public bool Checked
        {
            get { return ((CheckBox)oWnd).Checked; }
            set { ((CheckBox)oWnd).Checked = value; }
        }
    }

    public class cPushButton : cControl
    {
        public cPushButton(__Usual[] args) : base(args, new Button { AutoSize = true }) { }
    }

    public class cSpeedButton : cControl
    {
        public cSpeedButton(__Usual[] args) : base(args, new Button { Text = "...", Width = 30 }) { }
    }

    public class cTabControl : cControl
    {
        private readonly List<cWindow> aPages = new List<cWindow>();

        public cTabControl(__Usual[] args) : base(args, new TabControl { Size = new Size(420, 330) }) { }

        // nImage: the tab's image (-1: none; there are no image lists here)
        public void AddTab(string cCaption, cWindow oPage, int nImage)
        {
            TabPage oTabPage = new TabPage(cCaption);
            oTabPage.Controls.Add(oPage.oWnd);
            ((TabControl)oWnd).TabPages.Add(oTabPage);
            aPages.Add(oPage);
        }

        public int TabCount => aPages.Count;

        public cWindow GetPageFromIndex(uint nIndex) => aPages[(int)nIndex];
    }

    public class cOpenFileDialog
    {
        private readonly OpenFileDialog oDialog = new OpenFileDialog { CheckFileExists = false, InitialDirectory = Environment.CurrentDirectory };    // the owner says whether it loads; starts where the common dialog would

        // { oOwner }
        public cOpenFileDialog(__Usual[] args) { }

        public string Caption
        {
            set { oDialog.Title = value; }
        }

        // { { description, pattern }, ... }
        public __Array Filters
        {
            set
            {
                List<string> aFilters = new List<string>();
                for (int i = 0; i < value.Length; i++)
                {
                    __Array aFilter = (__Array)value[i].Value;
                    aFilters.Add((string)aFilter[0].Value + "|" + (string)aFilter[1].Value);
                }
                oDialog.Filter = string.Join("|", aFilters);
            }
        }

        public bool Show(int kShowState) => oDialog.ShowDialog() == DialogResult.OK;

        public string File => oDialog.FileName;
    }
}
