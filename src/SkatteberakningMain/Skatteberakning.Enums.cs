/*
 * Declares two enums nested in the calculation window class.
 */
namespace SkatteberakningMain
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;
    using System.Xml.XPath;
    using ActiproSoftware.Windows.Controls.Navigation;
    using CommonWinSkattFunctions;
    using CoreCommonTypes;
    using static CoreFileSerializer.FileSerializer;
    using CoreFormModel;
    using static CoreTableModel.TableModel;
    using static CoreSharedResources.Dialogs.CoreDialogFunctions;
    using WinSkattMainClass;
    using CoreHelpManager;

    public partial class Skatteberakning : Window
    {
        public enum DebiteringsForteckning
        {
            None,
            DebiteringThisYear,
            DebiteringNextYear,
        }

        /// <summary>
        /// The dialog casts these values to int in its switches and passes them around as int, so
        /// renumbering a member changes which form Initialize and ProcessDialog use.
        /// </summary>
        public enum TypeOfBerakning
        {
            Fysiker = 1,
            FysikerNY = 2,
            Aktiebolag = 3,
            AktiebolagNY = 4,
            Stiftelse = 5,
            StiftelseNY = 6,
            Handelsbolag = 7,
            HandelsbolagNY = 8,
            None = 9
        }
        
    }
}
