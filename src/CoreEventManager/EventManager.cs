/*
 * Keeps three kinds of editor state: an undo/redo history for each form (formActions, each with
 * its own cursor), a back/forward list of visited forms (formsEntered with
 * currentFormInFormsEntered), and the last focused field for each form, mult and page. Public
 * methods update this state and then call a virtual Handle* hook, which does nothing here, so a
 * subclass does the actual work. The busy flag links the parts: Undo and Redo set it around their
 * hooks, so Add ignores actions raised while replaying. SetCurrentForm skips history recording
 * while busy is set and always clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CoreEventManager
{
    public class EventManager
    {
        /// <summary>
        /// Backing field for Instance; the constructor is protected, so only a subclass can create
        /// an object to store here.
        /// </summary>
        protected static EventManager instance;

        /// <summary>
        /// Index into formActions of the form chosen by SetCurrentForm; RemoveFromFormEntered moves
        /// it back one slot.
        /// </summary>
        protected int currentFormAction = 0;

        /// <summary>
        /// One form's history: actions[0..currentAction) are applied and actions[currentAction..]
        /// are undone but can be redone, so currentAction stays within 0..actions.Count. Example:
        /// three actions and two undos leave currentAction at 1.
        /// </summary>
        public class FormAction
        {
            public int currentAction = 0;
            public List<Action> actions = new List<Action>();
            public CoreFormModel.Form form;
        }
        public List<FormLastFocusedElement> formLastFocusedElements     = new List<FormLastFocusedElement>();
        public List<FormAction>             formActions                 = new List<FormAction>();
        /// <summary>
        /// True while Undo or Redo runs its hook; while set, Add drops incoming actions and
        /// SetCurrentForm does not touch formsEntered.
        /// </summary>
        protected bool                      busy;

        /// <summary>
        /// Cursor into formsEntered; PreviousForm and NextForm move it and clamp it to the list's
        /// ends.
        /// </summary>
        public int                          currentFormInFormsEntered   = 0;
        public List<CoreFormModel.Form>     formsEntered                = new List<CoreFormModel.Form>();

        protected EventManager()
        {
        }

        /// <summary>
        /// Each action list is cleared before formActions is emptied, so a FormAction handed out
        /// earlier by GetFormAction is emptied too, not just dropped from the list.
        /// </summary>
        public void Initialize()
        {
            currentFormAction = 0;
            for (int i = 0; i < formActions.Count; i++)
            {
                formActions[i].actions.Clear();
            }
            formActions.Clear();
            formsEntered.Clear();
            formLastFocusedElements.Clear();

            currentFormInFormsEntered = 0;

            HandleInitialize();
        }

        /// <summary>
        /// Unlike PreviousForm, this also drops the last entry of formsEntered, whatever the cursor
        /// position; the list must be non-empty, or RemoveAt(-1) throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void ForceGoToPreviousForm()
        {
            currentFormInFormsEntered--;
            formsEntered.RemoveAt(formsEntered.Count - 1);

            // When the cursor was already at 0 it is reset to 0 and HandlePreviousForm is not
            // called.
            if (currentFormInFormsEntered < 0)
            {
                currentFormInFormsEntered = 0;
                return;
            }

            HandlePreviousForm();
        }
        /// <summary>
        /// Example: a cursor at 0 drops to -1, is reset to 0, and the method returns without
        /// calling the hook.
        /// </summary>
        public void PreviousForm()
        {
            currentFormInFormsEntered--;
            if (currentFormInFormsEntered < 0)
            {
                currentFormInFormsEntered = 0;
                return;
            }

            HandlePreviousForm();
        }
        /// <summary>
        /// Example: with three entries and the cursor at 2, the cursor rises to 3, exceeds 2, is
        /// put back to 2, and no hook fires.
        /// </summary>
        public void NextForm()
        {
            currentFormInFormsEntered++;
            if (currentFormInFormsEntered > formsEntered.Count - 1)
            {
                currentFormInFormsEntered = formsEntered.Count - 1;
                return;
            }

            HandleNextForm();
        }

        /// <summary>
        /// Returns the form NextForm would move to without moving the cursor, or null at the end of
        /// the list.
        /// </summary>
        public CoreFormModel.Form Preview_NextForm()
        {
            if (currentFormInFormsEntered + 1 > formsEntered.Count - 1)
            {
                return null;
            }
            else
            {
                return formsEntered[currentFormInFormsEntered + 1];
            }
        }

        public CoreFormModel.Form Preview_PreviousForm()
        {
            // The upper bound is checked as well, because removals from formsEntered can leave the
            // cursor past the end of the list.
            if (currentFormInFormsEntered - 1 < 0 || currentFormInFormsEntered - 1 >= formsEntered.Count)
            {
                return null;
            }
            else
            {
                return formsEntered[currentFormInFormsEntered - 1];
            }
        }

        /// <summary>
        /// Matches by FormNo and EnclNoInternal rather than by reference, and clears only the first
        /// matching history; the FormAction entry itself stays in formActions.
        /// </summary>
        public void RemoveAllActionsOfForm(CoreFormModel.Form form)
        {
            if (form == null) { return; }

            for (int i = 0; i < formActions.Count; i++)
            {
                if (formActions[i].form.FormNo == form.FormNo && formActions[i].form.EnclNoInternal == form.EnclNoInternal)
                {
                    formActions[i].actions.Clear();
                    return;
                }
            }
        }

        /// <summary>
        /// Empties the navigation list only; the undo histories in formActions are kept.
        /// </summary>
        public void RemoveFormsEntered()
        {
            formsEntered.Clear();
            HandleSetCurrentForm();
        }

        /// <summary>
        /// Acts only when the form has a FormAction entry. It then clears that history and removes
        /// matching entries from formsEntered. Finally it collapses adjacent duplicates and calls
        /// HandleInitialize rather than a navigation hook.
        /// </summary>
        public void RemoveFromFormEntered(CoreFormModel.Form form)
        {
            if (form == null) { return; }

            for (int i = 0; i < formActions.Count; i++)
            {
                if (formActions[i].form.FormNo == form.FormNo && formActions[i].form.EnclNoInternal == form.EnclNoInternal)
                {
                    RemoveAllActionsOfForm(form);
                    for (int j = 0; j < formsEntered.Count; j++)
                    {
                        if (formsEntered[j].FormNo == form.FormNo && formsEntered[j].EnclNoInternal == form.EnclNoInternal)
                        {
                            formsEntered.RemoveAt(j);

                            // After a removal the cursor points at the last remaining entry,
                            // whatever its earlier position.
                            currentFormInFormsEntered = formsEntered.Count - 1;

                            // go to previous form. so performed action here will be added / reset to the actions list of that form.
                            if (i > 0)
                            {
                                // Example: a form whose FormAction sits at index 2 leaves
                                // currentFormAction at 1.
                                currentFormAction = i - 1;
                            }
                            else
                            {
                                currentFormAction = 0;
                            }

                            j = 0; // form could be added multiple times so check whether same form is in list. if so repeat loop
                        }
                    }
                    // Only the first FormAction that matches is processed.
                    break;
                }
            }
            // Removing entries can make equal forms adjacent; for example, removing B from [A, B,
            // A] gives [A, A], which collapses to [A].
            UpdateRemoveSameForms();

            HandleInitialize();
        }

        /// <summary>
        /// Finds or creates the FormAction for the form, matched by FormNo and EnclNoInternal.
        /// Unless busy, it then records the form in formsEntered the way browser history does:
        /// forward entries after the cursor are discarded, the form is appended, and the cursor
        /// moves to the end.
        /// </summary>
        public void SetCurrentForm(CoreFormModel.Form form)
        {
            if (form == null) { return; }

            bool found = false;
            for (int i = 0; i < formActions.Count; i++)
            {
                if (formActions[i].form.FormNo == form.FormNo && formActions[i].form.EnclNoInternal == form.EnclNoInternal)
                {
                    found = true;
                    currentFormAction = i;
                    break;
                }
            }
            if (!found)
            {
                FormAction formAction = new FormAction();
                formAction.form = form;
                formActions.Add(formAction);
                currentFormAction = formActions.Count - 1;
            }

            // Add forms that are entered into event manager
            if (!busy)
            {
                // Counts the forward entries past the cursor. Example: five entries with the
                // cursor at 2 give delete = 2, so RemoveAt(3) runs twice and removes the old
                // indices 3 and 4.
                int delete = (formsEntered.Count - (currentFormInFormsEntered + 1));
                for (int i = delete; i > 0; i--)
                {
                    formsEntered.RemoveAt(currentFormInFormsEntered + 1);
                }

                // Appends the form object stored in formActions, which may not be the object
                // passed in, so the == comparisons in UpdateRemoveSameForms see one object for
                // each form.
                formsEntered.Add(formActions[currentFormAction].form);
                UpdateRemoveSameForms();
                currentFormInFormsEntered = formsEntered.Count - 1;
            }

            // Because busy is cleared here, calling SetBusy(true) just before SetCurrentForm skips
            // history recording for that one call only.
            SetBusy(false);
            HandleSetCurrentForm();
        }

        /// <summary>
        /// Removes consecutive duplicates compared with ==; equal forms that are not adjacent stay.
        /// Example: [A, A, B] becomes [A, B] and the cursor becomes 1, since any removal moves the
        /// cursor to the last entry.
        /// </summary>
        public void UpdateRemoveSameForms()
        {
            CoreFormModel.Form last = null;
            for (int i = 0; i < formsEntered.Count; i++)
            {
                if (last != null && last == formsEntered[i])
                {
                    // The i-- makes the element that shifted into slot i get compared with the
                    // same last form.
                    formsEntered.RemoveAt(i--);
                    currentFormInFormsEntered = formsEntered.Count - 1;
                }
                last = formsEntered[i];
            }
        }

        /// <summary>
        /// Matches by == on the form, not by FormNo and EnclNoInternal as elsewhere. When nothing
        /// matches it appends a new empty FormAction, so Add, Undo or Redo on an unseen form
        /// registers it. currentFormAction is not changed.
        /// </summary>
        public FormAction GetFormAction(CoreFormModel.Form senderForm)
        {
            for (int i = 0; i < formActions.Count; i++)
            {
                if (formActions[i].form == senderForm) return formActions[i];
            }

            FormAction action = new FormAction();
            action.form = senderForm;
            formActions.Add(action);

            return action;
        }

        /// <summary>
        /// Ignored while busy, so edits made by an undo or redo hook are not recorded again.
        /// </summary>
        public void Add(CoreFormModel.Form senderForm, CoreEventManager.Action action)
        {
            if (!busy)
            {
                FormAction formAction = GetFormAction(senderForm);
                // When the list is non-empty this test reduces to currentAction < actions.Count,
                // meaning there is an undone tail to discard. Example: with [a, b, c] and
                // currentAction 1, b and c are removed, the new action makes [a, new], and
                // currentAction becomes 2.
                if (formAction.actions.Count > 0 && formAction.currentAction != formAction.actions.Count && formAction.currentAction < formAction.actions.Count)
                {
                    formAction.actions.RemoveRange(formAction.currentAction, formAction.actions.Count - formAction.currentAction);
                }

                formAction.actions.Add(action);
                formAction.currentAction = Math.Max(0, Math.Min(formAction.actions.Count, formAction.currentAction + 1));

                HandleAdd();
            }
        }

        /// <summary>
        /// The cursor is lowered before HandleUndo, so the hook finds the action to revert at
        /// actions[currentAction]. Example: with three actions and the cursor at 3, the hook
        /// reverts actions[2].
        /// </summary>
        public void Undo(CoreFormModel.Form senderForm)
        {
            FormAction formAction = GetFormAction(senderForm);
            if (formAction.actions.Count == 0) { return; }

            if (formAction.currentAction == 0) { return; }

            busy = true;

            formAction.currentAction = Math.Max(0, Math.Min(formAction.actions.Count, formAction.currentAction - 1));
            HandleUndo(formAction);

            busy = false;
        }

        /// <summary>
        /// HandleRedo runs before the cursor rises, so the hook finds the action to reapply at
        /// actions[currentAction]. Example: with the cursor at 1, actions[1] is reapplied and the
        /// cursor becomes 2.
        /// </summary>
        public void Redo(CoreFormModel.Form senderForm)
        {
            FormAction formAction = GetFormAction(senderForm);
            if (formAction.actions.Count == 0) { return; }

            if (formAction.currentAction == formAction.actions.Count) { return; }

            busy = true;

            HandleRedo(formAction);
            formAction.currentAction = Math.Max(0, Math.Min(formAction.actions.Count, formAction.currentAction + 1));

            busy = false;
        }


        public void SetBusy(bool _busy)
        {
            busy = _busy;
        }

        /// <summary>
        /// A fieldNo of -1 is stored as 0. The first record matching formNo and multNo gets its
        /// page entry updated, or a new page entry added; if no record matches, a new record is
        /// created.
        /// </summary>
        public void SetLastFocusedElement(long formNo, long multNo, long pageNo, long fieldNo)
        {
            if (fieldNo == -1) { fieldNo = 0; }

            for (int i = 0; i < formLastFocusedElements.Count; i++)
            {
                if (formLastFocusedElements[i].formNo == formNo && formLastFocusedElements[i].multNo == multNo)
                {
                    bool flag = false;
                    for (int j = 0; j < formLastFocusedElements[i].fieldNos.Count; j++)
                    {
                        if (formLastFocusedElements[i].fieldNos[j].pageNo == pageNo)
                        {
                            formLastFocusedElements[i].fieldNos[j].fieldNo = fieldNo;
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        FormLastFocusedElement.PageField pf = new FormLastFocusedElement.PageField();
                        pf.pageNo = pageNo;
                        pf.fieldNo = fieldNo;
                        formLastFocusedElements[i].fieldNos.Add(pf);
                    }
                    
                    return;
                }
            }

            FormLastFocusedElement e = new FormLastFocusedElement(formNo, multNo, pageNo, fieldNo);
            formLastFocusedElements.Add(e);
        }

        /// <summary>
        /// Searches every record with this formNo and multNo for the page and returns 0 when none
        /// is found, which matches the value SetLastFocusedElement stores for -1.
        /// </summary>
        public long GetLastFocusedElement(long formNo, long multNo, long pageNo)
        {
            for (int i = 0; i < formLastFocusedElements.Count; i++)
            {
                if (formLastFocusedElements[i].formNo == formNo && formLastFocusedElements[i].multNo == multNo)
                {
                    for (int j = 0; j < formLastFocusedElements[i].fieldNos.Count; j++)
                    {
                        if (formLastFocusedElements[i].fieldNos[j].pageNo == pageNo)
                        {
                            return formLastFocusedElements[i].fieldNos[j].fieldNo;
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Removes every matching record; the i-- keeps the element that shifts into slot i from
        /// being skipped.
        /// </summary>
        public void ClearLastFocusedElement(long formNo, long multNo)
        {
            for (int i = 0; i < formLastFocusedElements.Count; i++)
            {
                if (formLastFocusedElements[i].formNo == formNo && formLastFocusedElements[i].multNo == multNo)
                {
                    formLastFocusedElements.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// Called with busy set and currentAction already lowered.
        /// </summary>
        public virtual void HandleUndo(EventManager.FormAction formAction)
        {
            // conrete request to be overwritten;
        }

        /// <summary>
        /// Called with busy set, before currentAction is raised.
        /// </summary>
        public virtual void HandleRedo(EventManager.FormAction formAction)
        {
            // conrete request to be overwritten;
        }

        /// <summary>
        /// Called after the action is appended and currentAction is advanced.
        /// </summary>
        public virtual void HandleAdd()
        {
            // conrete request to be overwritten;
        }

        /// <summary>
        /// Called by Initialize and by RemoveFromFormEntered.
        /// </summary>
        public virtual void HandleInitialize()
        {
            // conrete request to be overwritten;
        }

        /// <summary>
        /// Called by SetCurrentForm and RemoveFormsEntered.
        /// </summary>
        public virtual void HandleSetCurrentForm()
        {
            // conrete request to be overwritten;
        }

        /// <summary>
        /// Called by PreviousForm and ForceGoToPreviousForm only when the cursor actually moved
        /// back.
        /// </summary>
        public virtual void HandlePreviousForm()
        {
            // conrete request to be overwritten;
        }
        /// <summary>
        /// Called by NextForm only when the cursor actually moved forward.
        /// </summary>
        public virtual void HandleNextForm()
        {
            // conrete request to be overwritten;
        }

        public static EventManager Instance { get { return instance; } }
    }
}
