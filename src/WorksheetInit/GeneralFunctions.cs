/*
 * Loads and unloads WinSkatt forms into the main window and keeps the bookkeeping between those
 * two events. Page handlers call OnLoadedCreateInstance and then OnLoaded, which makes the form
 * active in WinSkattMain, initialises its controls and queues a FormToUnload entry; OnUnloaded
 * later consumes the matching entry. LastFormOnLoaded lets repeated load events for the same form
 * return early, while the dialog pair tracks a separate ActiveFormDialog without touching that
 * state. The K4 methods are a simpler pair that always create the form on load and return null on
 * unload.
 */
namespace WorksheetInit
{
    using CommonWinSkattFunctions;
    using CoreMainForm;
    using CorePrintEngine;
    using CoreSharedResources.Dialogs;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Xml.Serialization;
    using WinSkattMainClass;

    public class GeneralFunctions
    {
        public static WinSkattFormWorksheet K4_OnLoaded(long pageNo, long multNo, long fieldNo, WinSkattFormWorksheet activeForm, object sender, RoutedEventArgs e)
        {
            // The passed form is replaced by whatever CreateTemplateForm returns; its controls are
            // initialised only if it isn't initialised yet.
            activeForm = WinSkattMain.Instance.CreateTemplateForm(pageNo, multNo) as WinSkattFormWorksheet;
            if (!activeForm.Initialized)
            {
                activeForm.InitControls(sender, e, fieldNo);
            }

            Mouse.SetCursor(Cursors.Arrow);
            return activeForm;
        }

        public static WinSkattFormWorksheet K4_UnLoaded(ref long fieldNo, WinSkattFormWorksheet activeForm)
        {
            if (activeForm == null)
                return null;

            // Events are removed before post-processing, and the method ends by returning null so
            // the caller drops its reference.
            activeForm.RemoveCtrlEvents();
            activeForm.PostProcessForm();
            activeForm = null;
            return activeForm;
        }


        #region *** Generic form handling ***
        /// <summary>
        /// One entry per completed OnLoaded, holding the element that raised the load; OnUnloaded
        /// removes the first entry whose form and page numbers match, without comparing multNo.
        /// </summary>
        private static List<FormToUnload> FormsToUnload = new List<FormToUnload>();
        /// <summary>
        /// Last form that went through the full OnLoaded; its form number, multNo and page number
        /// identify a repeated load.
        /// </summary>
        public static WinSkattForm LastFormOnLoaded = null;
        private class FormToUnload
        {
            public long FormNo;
            public long PageNo;
            public object RootUIElement;
            public FormToUnload(long formNo, long pageNo, object rootUIElement)
            {
                this.FormNo = formNo;
                this.PageNo = pageNo;
                this.RootUIElement = rootUIElement;
            }
        }

        public static WinSkattForm OnLoadedCreateInstance(long pageNo, long multNo, WinSkattForm activeForm, object sender)
        {
            // Example: if LastFormOnLoaded has form 12, multNo 0 and page 12005 and the same form
            // arrives with multNo 0, it is returned as is and ProcessLoaded is not consulted. The
            // page check uses activeForm.PageNo, not the pageNo argument.
            if (LastFormOnLoaded != null && activeForm != null && LastFormOnLoaded.FormNo == activeForm.FormNo && LastFormOnLoaded.MultNo == multNo && LastFormOnLoaded.PageNo == activeForm.PageNo)
            {
                return activeForm;
            }
            else if (!WinSkattMain.Instance.ProcessLoaded(sender))
            {
                return null;
            }
            else
            {
                activeForm = WinSkattMain.Instance.CreateTemplateForm(pageNo, multNo);

                return activeForm;
            }
        }

        public static WinSkattForm OnLoaded(long pageNo, long multNo, long fieldNo, WinSkattForm activeForm, object sender, RoutedEventArgs e)
        {
            // activeForm is dereferenced once LastFormOnLoaded is set, so callers pass a non-null
            // form, as the page handlers do after the first step.
            if (LastFormOnLoaded != null && LastFormOnLoaded.FormNo == activeForm.FormNo && LastFormOnLoaded.MultNo == multNo && LastFormOnLoaded.PageNo == activeForm.PageNo)
            {
                return activeForm;
            }

            // Wait cursor for the duration of the load; set back to an arrow after InitControls.
            Mouse.SetCursor(Cursors.Wait);
            LastFormOnLoaded = activeForm;
            // Records the last worksheet as the form number, a hyphen and multNo.
            WinSkattMain.Instance.AppData.LastWorksheet = MainForm.PageNoToFormNo(pageNo) + "-" + multNo;
            WinSkattMain.Instance.ActiveForm = activeForm;
            // Integer division gives the form number: page 12005 / 1000 = 12.
            WinSkattMain.Instance.FormNo = (pageNo / 1000);
            WinSkattMain.Instance.PageNo = pageNo;
            WinSkattMain.Instance.MultNo = multNo;
            // A field number already pending on WinSkattMain takes precedence over the one passed
            // in and is reset to 0, so it is used only once.
            if (WinSkattMain.Instance.FieldNo != 0)
                fieldNo = WinSkattMain.Instance.FieldNo;

            WinSkattMain.Instance.FieldNo = 0;
            WinSkattMain.Instance.UpdateGUI((pageNo / 1000), multNo);
            WinSkattMain.Instance.OnFormLoaded(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo, true);
            activeForm.InitControls(sender, e, fieldNo);
            Mouse.SetCursor(Cursors.Arrow);

            // The sender is stored as the root element so OnUnloaded can give WinSkattMain the
            // same canvas back.
            FormsToUnload.Add(new FormToUnload(activeForm.FormNo, activeForm.PageNo, sender));
            return activeForm;
        }

        public static WinSkattForm OnUnloaded(WinSkattForm activeForm)
        {
            if (activeForm == null)
                return null;

            // Only the first matching entry is processed; with no match the form is returned
            // untouched and nothing is unloaded.
            for (int i = 0; i < FormsToUnload.Count; i++)
            {
                if (activeForm.FormNo == FormsToUnload[i].FormNo && activeForm.PageNo == FormsToUnload[i].PageNo)
                {
                    // The form's canvas is swapped for the stored root element during the unload
                    // (null if that element isn't a Canvas) and restored afterwards, so
                    // OnFormUnloaded sees the canvas the form was loaded with.
                    Canvas oldCanvas        = activeForm.Canvas;
                    activeForm.Canvas       = FormsToUnload[i].RootUIElement as Canvas;
                    WinSkattMain.Instance.OnFormUnloaded(activeForm.FormNo, activeForm.MultNo, activeForm.Canvas);

                    // Post-processing runs only when MainCore.IsInFile is true.
                    if (CoreMain.MainCore.IsInFile)
                        activeForm.PostProcessForm();

                    activeForm.RemoveCtrlEvents();
                    activeForm.Canvas       = oldCanvas;
                    FormsToUnload.RemoveAt(i);
                    break;
                }
            }
            return activeForm;
        }

        public static WinSkattForm OnLoadedDialog(CoreFormModel.FormModel model, long pageNo, long multNo, long fieldNo, WinSkattForm activeForm, object sender, RoutedEventArgs e)
        {
            if (activeForm == null)
            {
                // A template form is created only when none is passed; an existing one is reused
                // and its controls are initialised again.
                activeForm = WinSkattMain.Instance.CreateTemplateForm(pageNo, multNo);
            }

            WinSkattMain.Instance.ActiveFormDialog = activeForm;
            activeForm.InitControls(sender, e, fieldNo);
            return activeForm;
        }

        public static WinSkattForm OnUnloadedDialog(WinSkattForm activeForm)
        {
            // Clears the dialog slot, then removes events and post-processes without the IsInFile
            // check OnUnloaded makes; no FormsToUnload entry is involved, and activeForm must not
            // be null.
            WinSkattMain.Instance.ActiveFormDialog = null;
            activeForm.RemoveCtrlEvents();
            activeForm.PostProcessForm();
            return activeForm;
        }
        #endregion *** Generic form handling ***
    }
}
