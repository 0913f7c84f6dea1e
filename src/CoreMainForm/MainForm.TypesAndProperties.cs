/*
 * Declares the enums, helpers and properties of the MainForm partial class and its
 * FormControlEvent base. MainForm adds Enter/Tab handling for date-time pickers and a check-digit
 * validator for 10-digit numbers. Three wrappers raise IsFarProcess around the base-class hooks. A
 * nested singleton collects popup-menu entries keyed by TextBox and inserts them into that box's
 * context menu. FormControlEvent stores a page and mult number and defines virtual processing
 * hooks whose defaults return 0, null or nothing, for derived forms to override.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using Neodynamic.WPF;
using Microsoft.Win32;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

using CoreWarningManager;
using CoreCommonTypes;
using CoreEventManager;
using CoreInfo;
using CoreFormMode;
using CoreMain;
using CoreSharedResources;
using CoreFormModel;

namespace CoreMainForm
{
    /// <summary>
    /// Base class for application forms.
    /// </summary>
    public partial class MainForm : FormControlEvent
    {
        #region Enums
        /// <summary>
        /// Each member has an explicit value; INVALID is -1 so it cannot clash with a real kind,
        /// which all start at 0.
        /// </summary>
        public enum CtrlType
        {
            INVALID = -1,
            INTEGER = 0,
            DECIMAL = 1,
            FLOAT = 2,
            TEXT = 3,
            DATUM = 4,
            CHECKBOX = 5,
            RADIOBUTTON = 6,
            RICHTEXT = 7,
            EXPANDER = 8,
            COMBOBOX = 9,
            DATETIMEPICKER = 10,
            BARCODE = 11,
            IMAGE = 12
        }

        public enum ButtonReturnValue
        {
            DEFAULT = 0,
            OK = 1,
            CANCEL = 2,
            EXECUTE = 3
        }
        #endregion

        #region Functions
        /// <summary>
        /// Returns at once when MainCore.showDebugInfo is set, so no flag or focus change happens
        /// then.
        /// </summary>
        public void DateTimePicker_KeyButtonDown(object sender, KeyEventArgs e)
        {
            if (MainCore.showDebugInfo)
                return;

            switch (e.Key)
            {
                // Tab only records TabPressed and is left unhandled, so normal tab navigation
                // still runs.
                case Key.Tab:                    
                    TabPressed = true;
                    break;
                case Key.Return:
                    // Enter moves focus to the next control in tab order.
                    FocusNextCtrl(FocusNavigationDirection.Next);                    
                    break;

                default:
                    break;                
            }
            // Only Enter is marked handled, so the picker itself does not also act on it.
            if (e.Key == Key.Return)
                e.Handled = true;

        }

        /// <summary>
        /// Validates a Swedish person number. 
        /// Input must hold 10 digits, with or without a separator, but the separator must be either "-" or "+".
        /// </summary>        
        public bool ValidatePersonNumber(string pnr)
        {
            int sum = 0,
                tempNum = 0;

            // Every '-' and '+' is removed, not only a single separator, before the digits are
            // checked.
            pnr = pnr.Replace("-", "");
            pnr = pnr.Replace("+", "");

            long numValue = 0;

            // String contains characters- not valid.
            if (!Int64.TryParse(pnr, out numValue))
                return false;

            // Exactly 10 digits must remain after the separators are stripped.
            if ((pnr.Length == 0) || (pnr.Length != 10))
                return false;

            // The first nine digits form a checksum: digits at even indexes are doubled and
            // reduced to their digit sum, and digits at odd indexes are added as they are. For
            // "8112189876" the terms are 7,1,2,2,2,8,9,8,5, so the sum is 44.
            for (int i = 0; i < 9; i++)
            {
                if ((i % 2) == 0)
                {
                    tempNum = (SumOfDigits(int.Parse(pnr[i].ToString()) * 2));
                }
                else
                {
                    tempNum = (int.Parse(pnr[i].ToString()));
                }
                sum += tempNum;
            }

            int rest;
            // rest is the last digit of the checksum; for a sum of 44 it is 4.
            Math.DivRem(sum, 10, out rest);

            tempNum = int.Parse(pnr[9].ToString());
            // When the sum ends in 0, the check digit must be 0; 10 - 0 would give 10, which no
            // single digit can match.
            if (rest == 0)
            {
                if (rest != tempNum)
                {
                    return false; // Validation failed
                }
                return true; // Validation successful
            }

            // Otherwise the check digit must be 10 minus the remainder; for 44 this is 6, which
            // matches the last digit of "8112189876".
            if ((10 - rest) != tempNum)
            {
                return false; // Validation failed
            }

            return true; // Validation successful
        }

        /// <summary>
        /// Sums all the parts (when the number is bigger than 9, then SumOfDigits(123) = 1 + 2 + 3)
        /// (eq. f.ex 123 => 1 + 2 + 3 = 6)
        /// </summary>        
        private int SumOfDigits(int sum)
        {
            // Works on the decimal text of the value, so 16 becomes "16" and yields 1 + 6 = 7.
            string t = sum.ToString();
            int tempSum = 0;
            for (int i = 0; i < t.Length; i++)
            {
                tempSum += int.Parse(t[i].ToString());
            }

            return tempSum;
        }

        /// <summary>
        /// IsFarProcess is true only while SumAll runs and is cleared only if it returns normally.
        /// Overrides can read the flag to tell this path from a direct call.
        /// </summary>
        public void FarSumAll()
        {
            IsFarProcess = true;
            SumAll();
            IsFarProcess = false;
        }

        /// <summary>
        /// Same flag handling as FarSumAll, passing through the hook's return value.
        /// </summary>
        public int FarPreProcessForm()
        {
            IsFarProcess = true;
            int i = PreProcessForm();
            IsFarProcess = false;

            return i;
        }

        /// <summary>
        /// Same flag handling as FarSumAll, forwarding controlNo and returning the hook's result.
        /// </summary>
        public int FarProcessControl(long controlNo)
        {
            IsFarProcess = true;
            int i = ProcessControl(controlNo);
            IsFarProcess = false;

            return i;
        }
        #endregion

        #region Initializer Class
        /// <summary>
        /// Holds popup-menu entries until a TextBox's context menu is built, then adds the entries
        /// registered for that box.
        /// </summary>
        public class InitializePopupMenuTargetManager
        {
            protected static InitializePopupMenuTargetManager instance;

            /// <summary>
            /// Must be set before AddToContextMenu runs, because every created item's Click is
            /// wired to this form's PopUpMenuClick.
            /// </summary>
            public static MainForm mainFormInstance;

            /// <summary>
            /// Created on first access and reused after that; Clear empties the list but keeps the
            /// instance.
            /// </summary>
            public static InitializePopupMenuTargetManager Instance
            {
                get
                {
                    if (instance == null)
                        instance = new InitializePopupMenuTargetManager();
                    return instance;
                }
            }

            public void Clear()
            {
                targets.Clear();
            }

            public void Add(InitializePopupMenuTarget target)
            {
                targets.Add(target);
            }

            public void AddToContextMenu(TextBox target, System.Windows.Controls.ContextMenu contextMenu)
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    // Entries are matched to the TextBox by reference.
                    if (targets[i].Target == target)
                    {
                        MenuItem mi = new MenuItem();
                        mi.Name = targets[i].Name;
                        mi.Header = targets[i].Header;
                        mi.Tag = targets[i].Tag;
                        mi.Click += new RoutedEventHandler(mainFormInstance.PopUpMenuClick);
                        // The entry Name must be "index" followed by an integer, which gives the
                        // insert position; "index2" puts the item at position 2. Entries are
                        // inserted in registration order, so a later insert at a lower or equal
                        // position pushes earlier items down.
                        int index = int.Parse(targets[i].Name.Replace("index", ""));
                        contextMenu.Items.Insert(index, mi);
                    }
                }
            }

            /// <summary>
            /// Filled by Add and emptied only by Clear; entries stay registered across repeated
            /// AddToContextMenu calls.
            /// </summary>
            List<InitializePopupMenuTarget> targets = new List<InitializePopupMenuTarget>();
        }

        /// <summary>
        /// One entry: Name gives both the MenuItem name and its insert position, Header is the
        /// shown text, and Tag is passed on to the MenuItem.
        /// </summary>
        public class InitializePopupMenuTarget
        {
            public string Name = "";
            public string Header = "";
            public TextBox Target;
            public object Tag;

            public InitializePopupMenuTarget(TextBox target, string name, string header, object tag)
            {
                Target = target;
                Name = name;
                Header = header;
                Tag = tag;
            }
        }
        #endregion

        #region Properties
        public Canvas Canvas
        {
            get { return canvas; }
            set { this.canvas = value; }
        }

        public Grid Grid
        {
            get { return grid; }
            set { this.grid = value; }
        }

        /// <summary>
        /// Always null here; derived forms override it to supply their model.
        /// </summary>
        public virtual FormModel FormModel
        {
            get { return null; }
        }

        public string FormName
        {
            get { return formName; }
            // The name is also written to ApplicationRoot.FormName, so both stay in step whenever
            // it is set through this property.
            set
            {
                formName = value;
                ApplicationRoot.FormName = value;
            }
        }

        public long FormNo
        {
            get { return formNo; }
            set { formNo = value; }
        }

        public string ControlNo
        {
            get { return controlNo; }
            set { controlNo = value; }
        }

        public int FieldType
        {
            get { return fieldType; }
            set { fieldType = value; }
        }

        public List<MainCore.ControlObject> CtrlList
        {
            get { return ctrlList; }
            set { ctrlList = value; }
        }

        public List<MainCore.ControlObject> ButtonCtrlList
        {
            get { return buttonCtrlList; }
            set { buttonCtrlList = value; }
        }

        public List<MainCore.ControlObject> HyperlinkCtrlList
        {
            get { return hyperlinkCtrlList; }
            set { hyperlinkCtrlList = value; }
        }

        public bool Initialized
        {
            get { return initialized; }
            set { initialized = value; }
        }

        /// <summary>
        /// Set by DateTimePicker_KeyButtonDown when Tab is pressed; it is never cleared here.
        /// </summary>
        public bool TabPressed
        {
            get { return tabPressed; }
            set { tabPressed = value; }
        }

        protected bool ShouldSelect
        {
            get { return _shouldSelect; }
            set { _shouldSelect = value; }
        }

        /// <summary>
        /// Raised and lowered by the Far* wrappers above.
        /// </summary>
        public bool IsFarProcess
        {
            get { return isFarProcess; }
            set { isFarProcess = value; }
        }

        /// <summary>
        /// Static, so one value is shared by all MainForm instances; it is an int, not a
        /// ButtonReturnValue.
        /// </summary>
        public static int ButtonValueClicked
        {
            get { return buttonValueClicked; }
            set { buttonValueClicked = value; }
        }
        #endregion
    }

    /// <summary>
    /// Base for forms: holds the page and mult numbers plus overridable hooks that do nothing by
    /// default.
    /// </summary>
    public class FormControlEvent
    {
        private long pageNo;
        private long multNo;

        public FormControlEvent() { }

        /// <summary>
        /// The parameterless constructor leaves both numbers at 0.
        /// </summary>
        public FormControlEvent(long aPageNo, long aMultNo)
        {
            pageNo = aPageNo;
            multNo = aMultNo;
        }

        #region Properties
        public long PageNo
        {
            get { return pageNo; }
            set { pageNo = value; }
        }

        public long MultNo
        {
            get { return multNo; }
            set { multNo = value; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Every hook here is a no-op default: int hooks return 0, the popup-item hook returns
        /// null, and void hooks do nothing, so a form only overrides the ones it needs.
        /// </summary>
        public virtual int PreProcessForm(){ 
            return 0; 
        }
        public virtual int PostProcessForm() { 
            return 0; 
        }
        public virtual int PrePreProcessForm() { 
            return 0; 
        }
        public virtual int PrePostProcessForm() { 
            return 0; 
        }
        public virtual int ProcessControl(long controlNo) { 
            return 0; 
        }
        public virtual int PreProcessControl(long controlNo) { 
            return 0; 
        }
        public virtual void ProcessSpecific(object info) { }
        public virtual int ProcessButtonClicked(long controlNo){
            return 0;
        }
        public virtual int ProcessLeftMouseButtonDown(long controlNo) { 
            return 0; 
        }
        public virtual int ProcessRightMouseButtonDown(long controlNo, long choice) {
            return 0; 
        }
        public virtual int ProcessLeftButtonClicked(long controlNo) { 
            return 0; 
        }
        public virtual int ProcessRightButtonClicked(long controlNo) { 
            return 0; 
        }
        public virtual int ProcessMouseEnter(object sender, RoutedEventArgs e) { 
            return 0; 
        }
        /// <summary>
        /// Returns null by default, so callers must handle there being no dynamic items.
        /// </summary>
        public virtual string[] ProcessDynamicContextPopUpMenuItems(long controlNo) { 
            return null; 
        }
        public virtual int ProcessFocusTab(string focusTab) { 
            return 0; 
        }        
        /// <summary>
        /// Called by MainForm.FarSumAll with IsFarProcess raised.
        /// </summary>
        public virtual void SumAll() { }

        public virtual int PreProcessEvents(long controlNo) {
            return 0; 
        }
        public virtual int PostProcessEvents(long controlNo) {
            return 0; 
        }

        #endregion
    }
}
