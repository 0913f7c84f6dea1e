/*
 * Shows the companies the cloud client holds a "BLS_CLOUD" permission for and lets the user pick
 * one. Building the list waits for the Loaded event, where Initialize fills a fresh collection
 * through CreateList and binds it to the list view with nothing selected. OK copies the chosen row
 * into the public fields and sets ok. Cancel and Escape close the window without setting ok. The
 * caller reads ok and the copied fields after the window has closed.
 */
using NORTAVEL.API.Common.Dto;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for CloudVäljFöretag.xaml
    /// </summary>
    public partial class CloudValjForetag : Window
    {
        /// <summary>
        /// True only once OK has been pressed with a row selected; the four fields below are filled
        /// at that same moment.
        /// </summary>
        public bool ok;
        public string cin = "";
        public string foretagsNamn = "";
        public string foretagsID = "";
        public DateTime expiryDate;

        /// <summary>
        /// Row type bound to the list view; the properties wrap the public fields so that bindings
        /// can read them.
        /// </summary>
        public class ForetagInformation
        {
            public string foretagsnamn;
            public string orgno;
            public string foretagsId;
            public DateTime expiryDate;
            public string Foretagsnamn
            {
                get { return foretagsnamn; }
                set { foretagsnamn = value; }
            }

            public string Orgno
            {
                get { return orgno; }
                set { orgno = value; }
            }

            public string ForetagsId
            {
                get { return foretagsId; }
                set { foretagsId = value; }
            }

            public DateTime ExpiryDate
            {
                get { return expiryDate; }
                set { expiryDate = value; }
            }
        }

        private ObservableCollection<ForetagInformation> foretagList;

        public ObservableCollection<ForetagInformation> ForetagList
        {
            get { return foretagList; }
            set { foretagList = value; }
        }

        public CloudValjForetag(string title)
        {
            this.InitializeComponent();

            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            this.Title = title;
        }

        /// <summary>
        /// The list is built here rather than in the constructor, so the permission call runs when
        /// the window is shown.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            this.Initialize();

            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Detaches the list view from the collection before the OK and Cancel click handlers
            // are removed.
            Main_ListView.ItemsSource = null;

            btnOk.Click -= new RoutedEventHandler(BtnOkClicked);
            btnCancel.Click -= new RoutedEventHandler(BtnCancelClicked);

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes without touching ok, so it stays false unless OK already succeeded.
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }

        private void BtnOkClicked(object sender, RoutedEventArgs e)
        {
            // Reset first so that pressing OK with no selection leaves ok false.
            ok = false;
            if (Main_ListView.SelectedIndex != -1)
            {
                ok = true;

                ForetagInformation d = Main_ListView.SelectedItem as ForetagInformation;
                foretagsNamn = d.Foretagsnamn;
                cin = d.Orgno;
                foretagsID = d.ForetagsId;
                expiryDate = d.ExpiryDate;
                this.Close();
            }
            else
            {
                // The dialog stays open so the user can choose a row and press OK again.
                CoreSharedResources.Dialogs.QuickMessage.Show("Inget företag är valt", "Välj företag", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error);
            }
        }

        private void BtnCancelClicked(object sender, RoutedEventArgs e)
        {
            ok = false;
            this.Close();
        }

        private void Initialize()
        {
            ForetagList = new ObservableCollection<ForetagInformation>();

            CreateList();

            Main_ListView.ItemsSource = ForetagList;
            // Starts with no selection, so OK needs an explicit choice from the user.
            Main_ListView.SelectedIndex = -1;
            Main_ListView.UpdateLayout();
        }

        private void CreateList()
        {
            // Clearing the existing collection keeps the same instance that Initialize binds to
            // the list view.
            ForetagList.Clear();
            // One row per permission returned for identifier "BLS_CLOUD" with an empty second
            // part. The data owner's Id is stored as a string.
            foreach (NORTAVEL.API.Common.Dto.Permission p in CoreCloudManager.CloudManager.Instance.client.CheckPermission(NORTAVEL.API.Common.Dto.PermissionIdentifier.Create("BLS_CLOUD", "")))
            {
                ForetagList.Add(new ForetagInformation()
                {
                    Foretagsnamn = p.DataOwner.Name,
                    Orgno = p.DataOwner.CorporateIdentityNumber,
                    ForetagsId = p.DataOwner.Id.ToString(),
                    ExpiryDate = p.ExpirationDate
                });
            }
        }
    }
}
