/*
 * Defines small snapshot types held as before and after values in undo records, and an
 * EventManager subclass that replays them. Undo and redo dispatch on the type of the FormAction's
 * current action, with three cases: a field edit, a change to the form tree, or deletion of a
 * form. Both tree cases finish by re-running the attachment manager page while keeping its scroll
 * position. The class also steps through the history of entered forms and keeps the enabled state
 * of the previous/next and undo/redo buttons in line with the base class's formActions,
 * currentFormAction, formsEntered and currentFormInFormsEntered.
 * P_BILAGEHANTERARE.CanDeleteHistory is switched off for the duration of each undo or redo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActiproSoftware.Windows.Controls.Navigation;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls;
using CoreFormModel;
using CoreMainForm;
using CoreInfo;
using CoreMain;
using CoreEventManager;
using CoreUtilities;
using Forms;

namespace WinSkattEventManager
{
    /// <summary>
    /// Snapshot of one note-tree entry: formNo, multNo, enlNoInternal, enlNoExternal, the finished
    /// flag and the link, all set once by the constructor.
    /// </summary>
    public class NoteTree_Object
    {
        public long formNo;
        public long multNo;
        public long enlNoInternal;
        public long enlNoExternal;
        public bool finished;
        public string link;

        public NoteTree_Object(long _formNo, bool _finished, string _link, long _multNo, long _enlNoInternal, long _enlNoExternal)
        {
            this.formNo = _formNo;
            this.multNo = _multNo;
            this.enlNoInternal = _enlNoInternal;
            this.enlNoExternal = _enlNoExternal;
            this.finished = _finished;
            this.link = _link;
        }
    }

    /// <summary>
    /// Snapshot of one form-tree entry. Tree-change undo and redo match entries to live forms by
    /// formNo plus multNo, then copy finished, link and enlNoExternal back. Tree-delete undo uses
    /// formNo, enlNoInternal, enlNoExternal and link to rebuild the form.
    /// </summary>
    public class FormTree_Object
    {
        public long formNo;
        public long multNo;
        public long enlNoInternal;
        public long enlNoExternal;
        public bool finished;
        public bool print;
        public string link;

        public FormTree_Object(long _formNo, bool _finished, string _link, long _multNo, long _enlNoInternal, long _enlNoExternal, bool _print)
        {
            this.formNo = _formNo;
            this.multNo = _multNo;
            this.enlNoInternal = _enlNoInternal;
            this.enlNoExternal = _enlNoExternal;
            this.finished = _finished;
            this.link = _link;
            this.print = _print;
        }
    }

    /// <summary>
    /// Holds a DataTable reference; changes made to that table later are visible through this
    /// object.
    /// </summary>
    public class ResBal_Object
    {
        public System.Data.DataTable table;

        public ResBal_Object(System.Data.DataTable _table)
        {
            this.table = _table;
        }
    }

    /// <summary>
    /// Fields of one page of a form, tagged with pageNo. Undoing a form deletion copies them back
    /// onto the page with the same number.
    /// </summary>
    public class SavedPageOfForm
    {
        public List<Field> fields;
        public long pageNo;

        public SavedPageOfForm()
        {
            // The list starts empty so callers can add fields directly; pageNo stays 0 until it is
            // set.
            this.fields = new List<Field>();
        }
    }

    /// <summary>
    /// Before and after values of a note-tree change, typed as object so any payload fits.
    /// </summary>
    public class NoteTreeChange_Value
    {
        public Object previous_value;
        public Object new_value;

        public NoteTreeChange_Value(Object _previous_value, Object _new_value)
        {
            this.previous_value = _previous_value;
            this.new_value = _new_value;
        }
    }

    /// <summary>
    /// Before and after values of a form-tree change. HandleUndo reads previous_value and
    /// HandleRedo reads new_value, and both expect a List&lt;FormTree_Object&gt;.
    /// </summary>
    public class FormTreeChange_Value
    {
        public Object previous_value;
        public Object new_value;

        public FormTreeChange_Value(Object _previous_value, Object _new_value)
        {
            this.previous_value = _previous_value;
            this.new_value = _new_value;
        }
    }

    /// <summary>
    /// Record of a deleted tree entry. previous_object holds the entry itself, a FormTree_Object
    /// for forms. previous_values holds its pages as a List&lt;SavedPageOfForm&gt;.
    /// </summary>
    public class TreeDelete_Value
    {
        public Object previous_values;
        public Object previous_object;

        /// <summary>
        /// Argument order is the reverse of field order: the first argument goes to
        /// previous_object, the second to previous_values.
        /// </summary>
        public TreeDelete_Value(Object _value, Object _previous_values)
        {
            this.previous_values = _previous_values;
            this.previous_object = _value;
        }
    }

    /// <summary>
    /// Before and after values of a change, held as plain objects like the other *_Value types.
    /// </summary>
    public class ResBalChange_Value
    {
        public Object previous_value;
        public Object new_value;

        public ResBalChange_Value(Object _previous_value, Object _new_value)
        {
            this.previous_value = _previous_value;
            this.new_value = _new_value;
        }
    }

    /// <summary>
    /// Application-specific event manager. It overrides the base hooks for undo, redo,
    /// forms-history navigation and initialisation, and refreshes the ribbon buttons that depend on
    /// them.
    /// </summary>
    public class WinSkattEventManager : EventManager
    {
        /// <summary>
        /// Reduced opacity for unavailable buttons, applied together with making them unfocusable
        /// and disabled.
        /// </summary>
        private static double s_notAvailableButtonOpacity = 0.4;

        public WinSkattEventManager()
            : base()
        {
        }

        /// <summary>
        /// Reverts the action at formAction.currentAction using its recorded previous values; this
        /// method does not move that index.
        /// </summary>
        public override void HandleUndo(EventManager.FormAction formAction)
        {
            // Attachment-manager history deletion is blocked while the undo replays, and turned
            // back on once the button state is refreshed.
            P_BILAGEHANTERARE.CanDeleteHistory= false;
            switch (formAction.actions[formAction.currentAction].type)
            {
                case ActionType.SET_FIELD:
                    SetField_Value setValue = formAction.actions[formAction.currentAction].value as SetField_Value;
                    // The instance number is resolved from the recorded internal number and series
                    // at replay time. Undoing a form deletion can recreate a form under a
                    // different MultNo, so a stored number could be stale.
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(setValue.controlNo, setValue.previous_value, WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFormEnclNoInternal(setValue.enclNoInternal, setValue.serieNo, CoreMainForm.MainForm.ControlNoToFormNo(setValue.controlNo)).MultNo);
                    // The restored value is processed and the controls refreshed before focus
                    // moves back to that field.
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.ProcessControl(setValue.controlNo);
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.UpdateCtrls();
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetFocusOnField(setValue.controlNo);
                    break;

                case ActionType.FORM_TREE_CHANGE:
                    FormTreeChange_Value formValue = formAction.actions[formAction.currentAction].value as FormTreeChange_Value;
                    // Only series-1 forms take part. For each, the first snapshot with the same
                    // formNo and multNo is applied, and the inner loop stops.
                    for (int index = 0; index < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; index++)
                    {
                        Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[index] as Form;
                        if (ApplicationInfo.FormInfo.GetSerie(form.FormNo) == 1)
                        {
                            for (int i = 0; i < (formValue.previous_value as List<FormTree_Object>).Count; i++)
                            {
                                if ((formValue.previous_value as List<FormTree_Object>)[i].multNo == form.MultNo && (formValue.previous_value as List<FormTree_Object>)[i].formNo == form.FormNo)
                                {
                                    form.Finished = (formValue.previous_value as List<FormTree_Object>)[i].finished;
                                    // By the match condition multNo is already equal, so this
                                    // assignment leaves it unchanged.
                                    form.MultNo = (formValue.previous_value as List<FormTree_Object>)[i].multNo;
                                    form.Link = (formValue.previous_value as List<FormTree_Object>)[i].link;
                                    form.EnclNoExternal = (formValue.previous_value as List<FormTree_Object>)[i].enlNoExternal;

                                    // Control 888 on the form's first page mirrors the finished
                                    // flag as 1 or 0. It is written only when that control is
                                    // valid for this instance.
                                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetIsFieldValid(MainForm.MakeControlNo(form.GetFirstPageNo(), 888), form.MultNo))
                                    {
                                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(MainForm.MakeControlNo(form.GetFirstPageNo(), 888), form.Finished ? 1 : 0, form.MultNo);
                                    }
                                    // The form's worksheet tab is refreshed so its status and
                                    // caption follow the restored values.
                                    WinSkattMainClass.WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(form.FormNo, form.MultNo, "form_tab");
                                    WinSkattMainClass.WinSkattMain.Instance.UpdateTabItemToWorksheetText(form.FormNo, form.MultNo, "form_tab");
                                    break;
                                }
                            }
                        }
                    }

                    // Page 1000 belongs to P_BILAGEHANTERARE_1 and any other page to
                    // P_BILAGEHANTERARE_2. The scroll offset is read before PreProcessForm
                    // rebuilds the page, then stored as startupVerticalOffset so the view returns
                    // to the same place.
                    if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo == 1000)
                    {
                        double e = P_BILAGEHANTERARE_1.MainScreen_Scroller.VerticalOffset;
                        (WinSkattMainClass.WinSkattMain.Instance.ActiveForm as P_BILAGEHANTERARE_1).PreProcessForm();
                        P_BILAGEHANTERARE_1.startupVerticalOffset = e;
                    }
                    else
                    {
                        double e = P_BILAGEHANTERARE_2.MainScreen_Scroller.VerticalOffset;
                        (WinSkattMainClass.WinSkattMain.Instance.ActiveForm as P_BILAGEHANTERARE_2).PreProcessForm();
                        P_BILAGEHANTERARE_2.startupVerticalOffset = e;
                    }
                    break;

                case ActionType.FORM_TREE_DELETE:
                    TreeDelete_Value delValue = formAction.actions[formAction.currentAction].value as TreeDelete_Value;
                    FormTree_Object previous_form = delValue.previous_object as FormTree_Object;
                    List<SavedPageOfForm> previous_page_forms = delValue.previous_values as List<SavedPageOfForm>;
                    // The deleted form comes back under the first free instance number, not
                    // necessarily its old one. Writing it into the snapshot object means a later
                    // redo deletes this same instance.
                    previous_form.multNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetFirstFreeMultNoInForm(previous_form.formNo);
                    Form undo_form = WinSkattMainClass.WinSkattMain.Instance.CreateForm(previous_form.formNo, previous_form.multNo, previous_form.enlNoInternal, previous_form.enlNoExternal, previous_form.link, 1, WinSkattMainClass.WinSkattMain.Instance.FormModel.Type);
                    // The new form is initialised and given a worksheet tab before its pages are
                    // refilled.
                    WinSkattMainClass.WinSkattMain.Instance.InitializeNewlyCreatedForm(undo_form.FormNo, undo_form.MultNo, false, true);
                    WinSkattMainClass.WinSkattMain.Instance.CreateTabItemToWorksheet(undo_form.FormNo, undo_form.MultNo);

                    // Walks the pages from the first until GetNextPageNo returns 0. Each page's
                    // fields are cleared and replaced by the saved fields with the same page
                    // number, so a page with no saved entry ends up empty.
                    Int64 pageNumber = undo_form.GetFirstPageNo();
                    while (pageNumber != 0)
                    {
                        Page page = undo_form.GetPage(pageNumber);
                        page.FieldList.Clear();
                        for (int i = 0; i < previous_page_forms.Count; i++)
                        {
                            if (previous_page_forms[i].pageNo == page.PageNo)
                            {
                                for (int j = 0; j < previous_page_forms[i].fields.Count; j++)
                                {
                                    page.FieldList.Add(previous_page_forms[i].fields[j]);
                                }
                            }
                        }
                        pageNumber = undo_form.GetNextPageNo(pageNumber);
                    }

                    // Same refresh as after a tree change, keeping the attachment manager's scroll
                    // position.
                    if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo == 1000)
                    {
                        double e = P_BILAGEHANTERARE_1.MainScreen_Scroller.VerticalOffset;
                        (WinSkattMainClass.WinSkattMain.Instance.ActiveForm as P_BILAGEHANTERARE_1).PreProcessForm();
                        P_BILAGEHANTERARE_1.startupVerticalOffset = e;
                    }
                    else
                    {
                        double e = P_BILAGEHANTERARE_2.MainScreen_Scroller.VerticalOffset;
                        (WinSkattMainClass.WinSkattMain.Instance.ActiveForm as P_BILAGEHANTERARE_2).PreProcessForm();
                        P_BILAGEHANTERARE_2.startupVerticalOffset = e;
                    }
                    break;
            }
            // Button state is refreshed only after the undo has been applied to the forms.
            UpdateUndoRedoButtons();
            P_BILAGEHANTERARE.CanDeleteHistory = true;
        }

        /// <summary>
        /// Re-applies the action at formAction.currentAction from its recorded new values, case for
        /// case like HandleUndo.
        /// </summary>
        public override void HandleRedo(EventManager.FormAction formAction)
        {
            P_BILAGEHANTERARE.CanDeleteHistory = false;
            switch (formAction.actions[formAction.currentAction].type)
            {
                case ActionType.SET_FIELD:
                    SetField_Value setValue = formAction.actions[formAction.currentAction].value as SetField_Value;
                    // As in undo, the instance number is looked up from the recorded internal
                    // number and series at replay time.
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(setValue.controlNo, setValue.new_value, WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFormEnclNoInternal(setValue.enclNoInternal, setValue.serieNo, CoreMainForm.MainForm.ControlNoToFormNo(setValue.controlNo)).MultNo);
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.ProcessControl(setValue.controlNo);
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.UpdateCtrls();
                    // The returned control object is not kept.
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetControlObject(setValue.controlNo);
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetFocusOnField(setValue.controlNo);
                    break;

                case ActionType.FORM_TREE_CHANGE:
                    FormTreeChange_Value formValue = formAction.actions[formAction.currentAction].value as FormTreeChange_Value;
                    for (int index = 0; index < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; index++)
                    {
                        Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[index] as Form;
                        if (ApplicationInfo.FormInfo.GetSerie(form.FormNo) == 1)
                        {
                            // Same matching as in undo, but the new_value snapshots are written to
                            // the forms.
                            for (int i = 0; i < (formValue.new_value as List<FormTree_Object>).Count; i++)
                            {
                                if ((formValue.new_value as List<FormTree_Object>)[i].multNo == form.MultNo && (formValue.new_value as List<FormTree_Object>)[i].formNo == form.FormNo)
                                {
                                    form.Finished = (formValue.new_value as List<FormTree_Object>)[i].finished;
                                    form.MultNo = (formValue.new_value as List<FormTree_Object>)[i].multNo;
                                    form.Link = (formValue.new_value as List<FormTree_Object>)[i].link;
                                    form.EnclNoExternal = (formValue.new_value as List<FormTree_Object>)[i].enlNoExternal;

                                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetIsFieldValid(MainForm.MakeControlNo(form.GetFirstPageNo(), 888), form.MultNo))
                                    {
                                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(MainForm.MakeControlNo(form.GetFirstPageNo(), 888), form.Finished ? 1 : 0, form.MultNo);
                                    }
                                    WinSkattMainClass.WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(form.FormNo, form.MultNo, "form_tab");
                                    WinSkattMainClass.WinSkattMain.Instance.UpdateTabItemToWorksheetText(form.FormNo, form.MultNo, "form_tab");
                                    break;
                                }
                            }
                        }
                    }

                    if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo == 1000)
                    {
                        double e = P_BILAGEHANTERARE_1.MainScreen_Scroller.VerticalOffset;
                        (WinSkattMainClass.WinSkattMain.Instance.ActiveForm as P_BILAGEHANTERARE_1).PreProcessForm();
                        P_BILAGEHANTERARE_1.startupVerticalOffset = e;
                    }
                    else
                    {
                        double e = P_BILAGEHANTERARE_2.MainScreen_Scroller.VerticalOffset;
                        (WinSkattMainClass.WinSkattMain.Instance.ActiveForm as P_BILAGEHANTERARE_2).PreProcessForm();
                        P_BILAGEHANTERARE_2.startupVerticalOffset = e;
                    }
                    break;

                case ActionType.FORM_TREE_DELETE:
                    TreeDelete_Value delValue = formAction.actions[formAction.currentAction].value as TreeDelete_Value;
                    FormTree_Object form_ = delValue.previous_object as FormTree_Object;
                    // Equal first and last instance numbers mean this is the only instance of the
                    // form, so its worksheet tab is removed before the form.
                    if(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(form_.formNo) == WinSkattMainClass.WinSkattMain.Instance.FormModel.GetLastMultNo(form_.formNo)) {
                        WinSkattMainClass.WinSkattMain.Instance.DeleteTabItemToWorksheet(form_.formNo,form_.multNo,false);
                    }
                    // Deletes the instance named in the snapshot. After an undo, that is the
                    // number GetFirstFreeMultNoInForm assigned, because undo wrote it into this
                    // same object.
                    WinSkattMainClass.WinSkattMain.Instance.DeleteForm(form_.formNo, form_.multNo, false, false);

                    if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo == 1000)
                    {
                        double e = P_BILAGEHANTERARE_1.MainScreen_Scroller.VerticalOffset;
                        (WinSkattMainClass.WinSkattMain.Instance.ActiveForm as P_BILAGEHANTERARE_1).PreProcessForm();
                        P_BILAGEHANTERARE_1.startupVerticalOffset = e;
                    }
                    else
                    {
                        double e = P_BILAGEHANTERARE_2.MainScreen_Scroller.VerticalOffset;
                        (WinSkattMainClass.WinSkattMain.Instance.ActiveForm as P_BILAGEHANTERARE_2).PreProcessForm();
                        P_BILAGEHANTERARE_2.startupVerticalOffset = e;
                    }
                    break;
            }
            // currentAction is moved forward only while the buttons are updated, so they show the
            // state after this redo step. It is then restored, leaving the index where this method
            // found it.
            formAction.currentAction++;
            UpdateUndoRedoButtons();
            formAction.currentAction--;
            P_BILAGEHANTERARE.CanDeleteHistory = true;
        }

        /// <summary>
        /// Sets both button groups from the initial history state.
        /// </summary>
        public override void HandleInitialize()
        {
            UpdateUndoRedoButtons();
            UpdateNextPreviousButtons();
        }

        /// <summary>
        /// A newly added action can make undo available, so only those buttons are refreshed.
        /// </summary>
        public override void HandleAdd()
        {
            UpdateUndoRedoButtons();
        }

        /// <summary>
        /// Switching the current form changes both the action list in use and the navigation
        /// position.
        /// </summary>
        public override void HandleSetCurrentForm()
        {
            UpdateUndoRedoButtons();
            UpdateNextPreviousButtons();
        }

        /// <summary>
        /// Shows the entry at currentFormInFormsEntered in the history of entered forms.
        /// </summary>
        public override void HandlePreviousForm()
        {
            SetBusy(true);
            Form current = formsEntered[currentFormInFormsEntered];
            System.Windows.Controls.TabItem item = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("FORM") as System.Windows.Controls.TabItem;
            Int32 index = (item.Parent as System.Windows.Controls.TabControl).Items.IndexOf(item);
            // An entry whose FormNo equals Int64.MaxValue minus the FORM tab's index in its
            // TabControl stands for that tab. For example, index 3 gives Int64.MaxValue - 3. Such
            // an entry is shown by focusing the tab rather than by opening a form.
            Int64 enteredFormNo = Int64.MaxValue - index;

            bool result = true;
            if (current.FormNo == enteredFormNo)
            {
                item.Focus();
            }
            else
            {
                // The live form is looked up by internal number, series and form number to get its
                // current MultNo. If none is found, the recorded MultNo is used.
                Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFormEnclNoInternal(formsEntered[currentFormInFormsEntered].EnclNoInternal, formsEntered[currentFormInFormsEntered].SerieNo, formsEntered[currentFormInFormsEntered].FormNo);
                if (form != null)
                {
                    result = WinSkattMainClass.WinSkattMain.Instance.ShowForm(formsEntered[currentFormInFormsEntered].FormNo, form.MultNo);
                }
                else
                {
                    result = WinSkattMainClass.WinSkattMain.Instance.ShowForm(formsEntered[currentFormInFormsEntered].FormNo, formsEntered[currentFormInFormsEntered].MultNo);
                }
            }
            // If the form could not be shown, the history position is incremented by one;
            // HandleNextForm decrements it in the same case.
            if (result == false)
            {
                currentFormInFormsEntered++;
            }
            UpdateNextPreviousButtons();
        }

        /// <summary>
        /// Same steps as HandlePreviousForm, except that a failed ShowForm decrements the history
        /// position.
        /// </summary>
        public override void HandleNextForm()
        {
            SetBusy(true);
            Form current = formsEntered[currentFormInFormsEntered];
            System.Windows.Controls.TabItem item = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("FORM") as System.Windows.Controls.TabItem;
            Int32 index = (item.Parent as System.Windows.Controls.TabControl).Items.IndexOf(item);
            Int64 enteredFormNo = Int64.MaxValue - index;

            bool result = true;
            if (current.FormNo == enteredFormNo)
            {
                item.Focus();
            }
            else
            {
                Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFormEnclNoInternal(formsEntered[currentFormInFormsEntered].EnclNoInternal, formsEntered[currentFormInFormsEntered].SerieNo, formsEntered[currentFormInFormsEntered].FormNo);
                if (form != null)
                {
                    result = WinSkattMainClass.WinSkattMain.Instance.ShowForm(formsEntered[currentFormInFormsEntered].FormNo, form.MultNo);
                }
                else
                {
                    result = WinSkattMainClass.WinSkattMain.Instance.ShowForm(formsEntered[currentFormInFormsEntered].FormNo, formsEntered[currentFormInFormsEntered].MultNo);
                }
            }
            if (result == false)
            {
                currentFormInFormsEntered--;
            }
            UpdateNextPreviousButtons();
        }

        /// <summary>
        /// Each navigation button is enabled only when its preview call returns an entry: rbNext
        /// for Preview_NextForm and rbPrevious for Preview_PreviousForm. Otherwise the button is
        /// dimmed, made unfocusable and disabled.
        /// </summary>
        public void UpdateNextPreviousButtons()
        {
            Button btnPrevious = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbPrevious") as Button;
            Button btnNext = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbNext") as Button;

            if (Preview_NextForm() == null)
            {
                btnNext.Opacity = s_notAvailableButtonOpacity;
                btnNext.Focusable = false;
                btnNext.IsEnabled = false;
            }
            else
            {
                btnNext.Opacity = 1;
                btnNext.Focusable = true;
                btnNext.IsEnabled = true;
            }

            if (Preview_PreviousForm() == null)
            {
                btnPrevious.Opacity = s_notAvailableButtonOpacity;
                btnPrevious.Focusable = false;
                btnPrevious.IsEnabled = false;
            }
            else
            {
                btnPrevious.Opacity = 1;
                btnPrevious.Focusable = true;
                btnPrevious.IsEnabled = true;
            }
        }

        /// <summary>
        /// Undo needs currentAction above 0, and redo needs it below actions.Count. Example: with 3
        /// recorded actions and currentAction 3, undo is enabled and redo disabled; with
        /// currentAction 0 it is the reverse.
        /// </summary>
        public void UpdateUndoRedoButtons()
        {
            Button undo = WinSkattMainClass.WinSkattMain.Instance.GetContextPanelItem("rbAngra...") as Button;
            Button redo = WinSkattMainClass.WinSkattMain.Instance.GetContextPanelItem("rbGorOm...") as Button;

            // Returns early only when both buttons are missing from the context panel.
            if (undo == null && redo == null) return;

            // An empty list of actions, or a currentFormAction past its end, disables both
            // buttons.
            if (formActions.Count == 0 || currentFormAction >= formActions.Count || formActions[currentFormAction].currentAction == 0)
            {
                undo.Opacity = s_notAvailableButtonOpacity;
                undo.Focusable = false;
                undo.IsEnabled = false;
            }
            else
            {
                undo.Opacity = 1;
                undo.Focusable = true;
                undo.IsEnabled = true;
            }

            if (formActions.Count == 0 || currentFormAction >= formActions.Count || formActions[currentFormAction].currentAction == formActions[currentFormAction].actions.Count)
            {
                redo.Opacity = s_notAvailableButtonOpacity;
                redo.Focusable = false;
                redo.IsEnabled = false;
            }
            else
            {
                redo.Opacity = 1;
                redo.Focusable = true;
                redo.IsEnabled = true;
            }
        }

        /// <summary>
        /// Hides the base Instance. On first use it stores a WinSkattEventManager in the shared
        /// base field; if that field is already set, the existing object is returned whatever its
        /// type.
        /// </summary>
        public new static EventManager Instance
        {
            get
            {
                if (EventManager.instance == null)
                {
                    EventManager.instance = new WinSkattEventManager();
                }
                return EventManager.instance;
            }
        }
    }
}
