namespace SkatteberakningMain
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;
    using System.Xml.XPath;
    using ActiproSoftware.Windows.Controls.Navigation;
    using ActiproSoftware.Windows.Controls.Wizard.Core;
    using ActiproSoftware.Windows.Controls.Wizard.Theming;
    using ActiproSoftware.Windows.Media;
    using CommonSkattFunctions;
    using CommonWinSkattFunctions;
    using CommonWinSkattFunctions.Table;
    using CoreBaseEnvironment;
    using CoreCommonTypes;
    using CoreFileSerializer.FileSerializer;
    using CoreFormModel;
    using CoreInformationManager.InformationManager;
    using CorePrintEngine.PrintEngine;
    using CoreTableModel.TableModel;
    using Ct.Balance;
    using Ct.Cit0162;
    using Ct.Fmt0007i;
    using Ct.Fmt0007k;
    using Ct.Lek0232;
    using CoreSharedResources.Dialogs.CoreDialog.Core;
    using CoreSharedResources.Dialogs.CoreDialog.CoreInput;
    using CoreSharedResources.Dialogs.CoreDialog.CoreOutput;
    using CoreSharedResources.Dialogs.CoreDialogFunctions;
    using DCForm;
    using FinansdepForm;
    using IntrastatForm;
    using Mapping;
    using NinjatrustFunctions;
    using NinjatrustSkatt.NinjatrustNameFilter;
    using NinjatrustSkatt.NinjatrustSchema;
    using Oblio.Table0203;
    using Oblio.Table0204;
    using Oblio.Fma0001;
    using PeriodiskSammanstallningForm;
    using RespAavForm;
    using SkatteTabeller;
    using UppgiftsSkyldighetForm;
    using WinSkattMainClass;
    using Mappings;
    using CoreHelpManager;
    using WinSkattDialogs.AuditMode;
    using CoreComponents.Support;
    using WinSkattCloudManager;
    using WinSkattProgressBar;

    public partial class Skatteberakning : Window
    {
        /// <summary>
        /// Says which year's debiting list is meant: none, the current year or the next year.
        /// </summary>
        public enum DebiteringsForteckning
        {
            None,
            DebiteringThisYear,
            DebiteringNextYear,
        }

        /// <summary>
        /// The explicit numbers matter because the dialogs take the type as a plain int and compare
        /// it with a cast of these members. Renumbering a member changes which branch runs.
        /// </summary>
        public enum TypeOfBerakning
        {
            /// <summary>
            /// Each type comes in a pair: the plain member is the current year and the NY member
            /// the next year.
            /// </summary>
            Fysiker = 1,
            FysikerNY = 2,
            Aktiebolag = 3,
            AktiebolagNY = 4,
            Stiftelse = 5,
            StiftelseNY = 6,
            Handelsbolag = 7,
            HandelsbolagNY = 8,
            /// <summary>
            /// None is the last value, 9, not 0, so a zeroed int does not match None.
            /// </summary>
            None = 9
        }
        
    }
}
