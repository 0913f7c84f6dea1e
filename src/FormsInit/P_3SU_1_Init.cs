/*
 * Drives the P_3SU_1 canvas on load and unload. Work starts only when the sub tab's Tag is 204000.
 * It then derives worksheet, package and version numbers and runs the stored form through
 * OnLoadedCreateInstance, then OnLoaded. Unloading replaces the form with OnUnloaded's result,
 * except while a dialog flag is set.
 */
using System.Windows;
using System.Windows.Controls;
using CoreEventManager;
using CoreFormModel;
using CoreMain;
using CoreFormMode;
using System.CodeDom.Compiler;
using System.Windows.Markup;
using CoreImportExport;
using ActiproSoftware.Windows.Controls.Ribbon;
using Forms;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CoreSharedResources;
using CoreImportExport;
using WorksheetInit;
using CoreInfo;
using WinSkatt.Guides.VerktygInstallningar;

namespace FormsInit
{
   public partial class P_3SU_1_Init : ResourceDictionary
   {
      /// <summary>
      /// Static, so every instance of this dictionary shares it, as do ActiveForm and Model.
      /// </summary>
      private static FormModel model;
      private static P_3SU_1 form;

      public void CanvasLoaded(object sender, System.Windows.RoutedEventArgs e)
      {
         TabItem rootTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
         TabItem subTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

         // Every other sub tab value leaves things unchanged.
         if (rootTab != null && long.Parse(subTab.Tag.ToString()) == 204000)
         {
            long worksheetNumber = ApplicationInfo.FormInfo.GetWorksheetNo(rootTab.Name);
            // Example: worksheet 5 gives package 5000.
            long packageNumber = worksheetNumber * 1000;
            // A null Tag means version 0; a non-null Tag must hold a boxed long.
            long versionNumber = rootTab.Tag != null ? (long)rootTab.Tag : 0;
            long activeElemntNumber = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNumber, versionNumber, packageNumber);
            
            form = GeneralFunctions.OnLoadedCreateInstance(packageNumber, versionNumber, form, sender) as P_3SU_1;

            // Only a P_3SU_1 survives the 'as' cast, so OnLoaded runs only for that type.
            if (form != null)
            {
               form = GeneralFunctions.OnLoaded(packageNumber, versionNumber, activeElemntNumber, form, sender, e) as P_3SU_1;
            } 
         }
      }

      public void CanvasUnloaded(object sender, System.Windows.RoutedEventArgs e)
      {
         // With the dialog open, the unload returns and keeps the form.
         if (GuideInstallningar.isDialogOpen) 
         {
            return; 
         }

         form = GeneralFunctions.OnUnloaded(form) as P_3SU_1;
      }

      public P_3SU_1 ActiveForm
      {
         get { return form; }
         set { form = value; }
      }

      public FormModel Model
      {
         get { return model; }
         set { model = value; }
      }
   }
}
