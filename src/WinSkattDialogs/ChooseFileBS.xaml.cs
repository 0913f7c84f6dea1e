/*
 * Lets the user choose which declaration file to use: the caller's default file, a file picked by
 * browsing, or the new-file option. The constructor stores the default path and a cloud flag, and
 * CanvasLoaded turns them into the starting radio and button state. Browsing either runs the cloud
 * picker through static CloudHandler flags, or opens a local file dialog rooted at a folder read
 * from the registry. In the local case it deserializes the chosen file to read its organisation
 * number and warns if that number differs from the one in the main window. The caller reads Ok and
 * OrgNoBrowsed after the window closes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.Generic;
using Microsoft.Win32;

using CoreSharedResources.Dialogs;
using CoreUtilities;
using CoreFormModel;
using CoreFileSerializer;
using CoreInfo;
using WinSkatt;

namespace WinSkattDialogs
	{// använder win32 registry;
	 // använder win32 gui

	/// <summary>
	/// Interaction logic for ChooseFileBS.xaml
	/// </summary>
	public partial class ChooseFileBS : Window
		{
		/// <summary>
		/// Only the OK button sets this to true, so cancel, Escape and closing the window all leave
		/// it false.
		/// </summary>
		private bool ok;
		/// <summary>
		/// Default file path from the caller; an empty string disables the default-file option in
		/// CanvasLoaded.
		/// </summary>
		private string file;
		/// <summary>
		/// When true, browsing goes through CloudHandler instead of the local file dialog, and OK
		/// skips the empty-filename check.
		/// </summary>
		private bool toCloud;
		/// <summary>
		/// True means the current year; false switches browsing to the previous-year registry keys,
		/// file mask and cloud base folder.
		/// </summary>
		private bool innevarande = true;

		/// <summary>
		/// Organisation number of the last file picked in the local dialog; cancelling that dialog
		/// empties it, and cloud browsing leaves it unchanged.
		/// </summary>
		private string orgNoBrowsed = "";

		#region Public methods and properties

		public ChooseFileBS(string fileDef, bool cloud)
			{
			this.InitializeComponent();
			this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			this.Window.Topmost = true;
			this.Ok		= false;
			this.file	= fileDef;
			this.toCloud= cloud;
			}

		public bool Ok
			{
			get	{ return ok; }
			set { ok = value; }
			}
		public string OrgNoBrowsed
			{
			get { return orgNoBrowsed; }
			set { orgNoBrowsed = value; }
			}
		#endregion

		#region Event Handler Methods

		private void WindowLoaded(object sender, RoutedEventArgs e)
            {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
            }

		private void WindowUnLoaded(object sender, RoutedEventArgs e)
			{
			}

		public void CanvasLoaded(object sender, RoutedEventArgs e)
			{
			// With a default file, that option starts checked and browsing is locked; otherwise
			// the default option is disabled and browsing is preselected.
			if (this.file != "")
				{
				this.tbFileName.Text				= this.file;
				this.defaultFile.IsChecked			= true;
				this.btnBrowse.IsEnabled			= false;
				}
			else
				{
				this.defaultFile.IsEnabled			= false;
				this.browseFile.IsChecked			= true;
				this.btnBrowse.IsEnabled			= true;
				}
			}

		private void WindowClosed(object sender, System.EventArgs e)
            {
			// Destruktion dialogen
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
            }

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
			{
			// Om man trycker ned esc-tangenten stängs fönstret
			if (e.Key == Key.Escape)
				{
				this.Close();
				e.Handled = true;
				}
			}

#pragma warning disable 1587
        /// <summary>
        /// CLICK EVENT: Stänger fliken
        /// UTFÖR:       Stänger dialog.
        /// </summary>
#pragma warning restore 1587
		private void btnCancelClick(object sender, RoutedEventArgs e)
			{
			// Stänger fönstret
			this.Close();
			}

#pragma warning disable 1587
        /// <summary>
        /// CLICK EVENT: Fliken OK.
        /// UTFÖR:       Sätter OK-flaggan och stänger dialog.
        /// </summary>
#pragma warning restore 1587
		private void btnOkClick(object sender, RoutedEventArgs e)
			{
			// The empty-name check applies only to local mode with the browse option checked; the
			// default and new-file options, and any cloud selection, are accepted as they stand.
			if ( !toCloud )
				{
				if ( this.browseFile.IsChecked == true && this.tbFileNameBrowse.Text == "" )
					{
					QuickMessage.Show("Du har ej valt någon fil", QuickMessage.Image.Information);
					return;
					}
				}

			// Sätter flaggan för OK till true.
			this.Ok		= true;
			// Stänger dialogrutan
			this.Close();
			}

		private void defaultFileChecked(object sender, RoutedEventArgs e)
			{
			// The null check covers Checked events that can fire while InitializeComponent is
			// still building the controls, before btnBrowse is assigned.
			if (this.btnBrowse != null)
				this.btnBrowse.IsEnabled = false;
			}

		private void browseFileChecked(object sender, RoutedEventArgs e)
			{
			if (this.btnBrowse != null)
				this.btnBrowse.IsEnabled = true;
			}

		/// <summary>
		/// Choosing a new file needs no path, so browsing is locked just as for the default file.
		/// </summary>
		private void newFileChecked(object sender, RoutedEventArgs e)
			{
			if (this.btnBrowse != null)
				this.btnBrowse.IsEnabled = false;
			}

		private void innevarandeAr_Checked(object sender, RoutedEventArgs e)
			{
			// Reads IsChecked instead of assuming checked, so the same handler gives the right
			// value if it is also attached to Unchecked.
			if ( this.innevarandeAr.IsChecked == true )
				innevarande	= true;
			else
				innevarande	= false;
			}

#pragma warning disable 1587
		/// <summary>
		/// CLICK EVENT: Bläddra efter fil.
		/// UTFÖR:       Välj fil och läs dess organisationsnummer.
		/// </summary>
#pragma warning restore 1587
		private void btnBrowseClick(object sender, RoutedEventArgs e)
			{
			// The static CloudHandler flags are set only for the duration of Open and restored
			// right after it, so later users of CloudHandler start from the defaults. The chosen
			// name is read back from selectedFileName and then cleared.
			if ( toCloud )
				{
				CloudHandler.getFileNameOnly	= true;
				CloudHandler.selectedFileName	= "";
				CloudHandler.isPrevYear			= false;
				if ( !innevarande )
					{
					CloudHandler.isPrevYear		= true;
					WinSkattCloudManager.Instance.SetBaseFolderOverride("BL Skatt 2016");
					}

				CloudHandler.Open(true, false);

				WinSkattCloudManager.Instance.SetBaseFolderOverride("");
				CloudHandler.isPrevYear			= false;
				CloudHandler.getFileNameOnly	= false;

				this.tbFileNameBrowse.Text		= CloudHandler.selectedFileName;
				CloudHandler.selectedFileName	= "";
				return;
				}

			// BaseRegistryKey and SubKey point the helper at the per-user data-folder key, whose
			// "data" value is read below as the starting folder.
			ModifyRegistry mr = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
			mr.BaseRegistryKey	= Registry.CurrentUser;
			mr.SubKey			= "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
			string mask			= "Deklarationsfiler (*.sk7)|*.sk7|Alla filer (*.*)|*.*";
			if ( !innevarande )
				{
				// For the previous year, both the registry helper and its subkey are replaced, and
				// the mask switches to the older file extension.
				mr					= WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar");
				mr.SubKey			= "Software\\BL\\BL Skatt\\BL Skatt besk 2016\\mappar\\data";
				mask				= "Deklarationsfiler (*.sk6)|*.sk6|Alla filer (*.*)|*.*";
				}

			System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			string path			= mr.Read("data");
			string defaultPath	= System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments);
			// Falls back to the shared Documents folder when the registry value is empty or the
			// folder no longer exists.
			if (path != "" && Directory.Exists(path))
				openFileDialog1.InitialDirectory = path;
			else
				openFileDialog1.InitialDirectory = defaultPath;
			openFileDialog1.Filter = mask;
			openFileDialog1.FilterIndex = 1;
			// RestoreDirectory puts the process's current directory back after the dialog closes.
			openFileDialog1.RestoreDirectory = true;

			if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
				this.tbFileNameBrowse.Text		= openFileDialog1.FileName;

				// Element 0 of the deserialized result is treated as the field list. BasInfo looks
				// up "_personNo" in it to get the organisation number.
				List<object>filesDecl			= FileSerializer.Deserialize(openFileDialog1.FileName, false, true)[0] as List<object>;
				string orgNo					= BasInfo.GetValueByName("_personNo", filesDecl);
				// A mismatch only warns the user: the file stays selected and its number is still
				// stored in orgNoBrowsed.
				if ( WinSkattMainClass.WinSkattMain.Instance.OrgnrBS != orgNo )
					{
					// Om orgnr i filen skiljer sig från orgnr i byråstödjet ska användaren få besked
					QuickMessage.Show("Organisationsnumret i den fil du valt att öppna stämmer ej med det i byråstödet.", "", QuickMessage.Type.OK, QuickMessage.Image.Attention, false, "");
					}

				orgNoBrowsed					= orgNo;
				}
			else
				orgNoBrowsed					= "";
			}

		#endregion

		}
	}
