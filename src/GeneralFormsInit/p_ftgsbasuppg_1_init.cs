/*
 * Forwards the dialog page's load, unload and key events to shared form code. The form and its
 * page, multiple and field numbers sit in static fields, so every instance of this dictionary sees
 * the same dialog, and CanvasLoaded passes on whatever values the properties last stored.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace GeneralFormsInit
{
    /// <summary>
    /// Loads and unloads the client basic data dialog (form 3) that CreateDialogCtrl opens for page
    /// 3000, and passes the template's key events to the page.
    /// </summary>
    public partial class P_FTGSBASUPPG_1_Init : ResourceDictionary
    {
        private static CoreFormModel.FormModel model;
        private static Int64 pageNo;
        private static Int64 multNo;
        private static Int64 fieldNo;
        private static Forms.P_FTGSBASUPPG_1 form;

        public void CanvasLoaded(Object sender, RoutedEventArgs e)
        {
            // The returned object replaces the stored form; if it is not a P_FTGSBASUPPG_1, the
            // field becomes null.
            form = GeneralFunctions.OnLoadedDialog(model, pageNo, multNo, fieldNo, form, sender, e) as Forms.P_FTGSBASUPPG_1;
        }

        public void CanvasUnloaded(Object sender, RoutedEventArgs e)
        {
            // While the settings guide's dialog is open, the unload is ignored, so the form and
            // its state stay in place.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }
            form = GeneralFunctions.OnUnloadedDialog(form) as Forms.P_FTGSBASUPPG_1;
        }

        public void PreviewKeyDown(Object sender, KeyEventArgs e)
        {
            // Key events that arrive before load or after unload are dropped.
            if (ActiveForm != null)
                ActiveForm.PreviewKeyDown(sender, e);
        }

        public void RichTextBoxSetMaxLength(Object sender, KeyEventArgs e)
        {
            if (ActiveForm != null)
                ActiveForm.RichTextBoxSetMaxLength(sender, e);
        }

        /// <summary>
        /// Gives static code the same form as ActiveForm, without needing an instance.
        /// </summary>
        public static Forms.P_FTGSBASUPPG_1 GetActiveForm()
        {
            return form;
        }

        public Forms.P_FTGSBASUPPG_1 ActiveForm { get { return form; } set { form = value; } }
        public CoreFormModel.FormModel Model { get { return model; } set { model = value; } }
        public Int64 PageNo { get { return pageNo; } set { pageNo = value; } }
        public Int64 MultNo { get { return multNo; } set { multNo = value; } }
        public Int64 FieldNo { get { return fieldNo; } set { fieldNo = value; } }
    }
}
