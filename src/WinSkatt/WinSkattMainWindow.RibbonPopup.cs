/*
 * Keeps a minimized ribbon's dropdown popup open while the mouse is over it and closes it when the
 * mouse leaves. It also handles cloud login and logout, the cloud status shown on the ribbon, and
 * a demo-time check for the Värdepapper module. Hovering a tab stores the ribbon and its popup in
 * RibbonTab_MouseEnter_LastRibbon and RibbonTab_MouseEnter_LastPopup, hooks focus and mouse
 * handlers, and registers RibbonPopupUpdate to run on every rendered frame. Each of the four popup
 * handlers unhooks itself once the stored ribbon is no longer minimized. Both login paths end in
 * SetLoginStatus, which rewrites the button labels, icon and tooltip from the connection state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using NORTAVEL.API.Common.Exception;
using NORTAVEL.API.Common.Dto;
using CoreCloudManager;
using CoreSharedResources.Dialogs;
using CoreUtilities;
using WinSkattMainClass;
using CoreSharedResources;
using WinSkattDialogs;
using Button = ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;

namespace WinSkatt {
	/// <summary>
	/// Interaction logic for WinSkattMainWindow.xaml
	/// </summary>
	public partial class WinSkattMainWindow {
		/// <summary>
		/// Runs when the mouse enters a ribbon tab and acts only while that ribbon is minimized. It
		/// expects the sender to be a Tab whose Parent is a Ribbon, and the ribbon template to
		/// contain a Popup named PART_MinimizedPopup.
		/// </summary>
		private void RibbonTab_MouseEnter( object sender, MouseEventArgs e ) {
			// Tvingar fram popupen om ribbon har satts i minimerat läge
			Tab _tabSender = sender as Tab;
			Ribbon _ribbon = _tabSender.Parent as Ribbon;
			// Stored before the minimized check so the other handlers can tell when this ribbon
			// has been expanded again and stop working.
			RibbonTab_MouseEnter_LastRibbon = _ribbon;
			Popup _minimizedPopup = _ribbon.Template.FindName( "PART_MinimizedPopup", _ribbon ) as Popup;
			if( _ribbon.IsMinimized ) {
				var _childList = new List<object>();
				// Sub-popups left open from the previously hovered tab are closed before the
				// selected tab changes, so they do not stay on screen over the new content.
				GetChildren( _minimizedPopup.Child, _childList, typeof( PopupButton ) );
				// Om det redan finns öppna dialoger att ta bort för andra ribbons...
				if( _childList.Count > 0 )
					for( var _childListIndex = 0; _childListIndex < _childList.Count; _childListIndex++ ) {
						var _popupButtonClicked = _childList[_childListIndex] as PopupButton;
						if( _popupButtonClicked.IsPopupOpen )
							_popupButtonClicked.IsPopupOpen = false;
					}
				_childList.Clear();
				// Selecting the hovered tab changes which groups the minimized popup shows.
				_ribbon.SelectedTab = _tabSender;
				// Släpp öppna popupen...
				if( !_minimizedPopup.IsOpen )
					_minimizedPopup.IsOpen = true;
				// Detta är kluge för att undvika att klick på en dialogknapp stänger popupen och alla underdialoger till den.
				_minimizedPopup.StaysOpen = true;
				// För att ge fokus till förslagsfönstret vid försök att lämna popupen med textbox i fokus
				_minimizedPopup.PreviewLostKeyboardFocus -= RibbonPopup_PreviewLostKeyboardFocus;
				_minimizedPopup.PreviewLostKeyboardFocus += RibbonPopup_PreviewLostKeyboardFocus;
				RibbonTab_MouseEnter_LastPopup = _minimizedPopup;
				// Each handler is removed before it is added, so entering tabs again and again
				// leaves exactly one subscription. RibbonPopupUpdate then runs every rendered
				// frame until it removes itself.
				CompositionTarget.Rendering -= RibbonPopupUpdate;
				CompositionTarget.Rendering += RibbonPopupUpdate;
				// Hantera dialoger som redan är öppna vid musen kommer gående in i ribbonen...
				GetChildren( _minimizedPopup.Child, _childList, typeof( PopupButton ) );
				// Hover handlers on each PopupButton open its popup on enter and close it on
				// leave, so nested dropdowns follow the mouse.
				for( var _childListIndex = 0; _childListIndex < _childList.Count; _childListIndex++ ) {
					if( _childList[_childListIndex] == null )
						continue;
					UIElement _clickElement = _childList[_childListIndex] as PopupButton;
					_clickElement.MouseEnter -= RibbonTab_PopupButton_MouseEnter;
					_clickElement.MouseEnter += RibbonTab_PopupButton_MouseEnter;
					_clickElement.MouseLeave -= RibbonTab_PopupButton_MouseLeave;
					_clickElement.MouseLeave += RibbonTab_PopupButton_MouseLeave;
				}
				_childList.Clear();
				// Groups get the same hover handlers, because a group can also show its content as
				// a popup.
				GetChildren( _minimizedPopup.Child, _childList, typeof( Group ) );
				for( var _childListIndex = 0; _childListIndex < _childList.Count; _childListIndex++ ) {
					if( _childList[_childListIndex] == null )
						continue;
					UIElement _groupElement = _childList[_childListIndex] as Group;
					_groupElement.MouseEnter -= RibbonTab_PopupButton_MouseEnter;
					_groupElement.MouseEnter += RibbonTab_PopupButton_MouseEnter;
					_groupElement.MouseLeave -= RibbonTab_PopupButton_MouseLeave;
					_groupElement.MouseLeave += RibbonTab_PopupButton_MouseLeave;
				}
				// The list is emptied here because it is refilled on the next hover rather than
				// kept.
				_childList.Clear();
			}
		}

		/// <summary>
		/// While the stored ribbon is minimized, focus loss is marked handled so keyboard focus
		/// stays inside the popup. Once the ribbon is expanded, the handler unhooks itself and lets
		/// focus move normally.
		/// </summary>
		private void RibbonPopup_PreviewLostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e ) {
			// Bli av med årsikten på hur fokus fördelas
			if( RibbonTab_MouseEnter_LastRibbon != null && RibbonTab_MouseEnter_LastRibbon.IsMinimized == false ) {
				// Sluta övervaka om vi har lyckats släppa ribbonen och fokuset på ribbonen
				( sender as Popup ).PreviewLostKeyboardFocus -= RibbonPopup_PreviewLostKeyboardFocus;
				return;
			}
			// Blockera den irriterande uppdatering av fokus som sker i en minimerad ribbon
			e.Handled = true;
		}

		private void RibbonTab_PopupButton_MouseEnter( object sender, MouseEventArgs e ) {
			// After the ribbon has been expanded, the handler unsubscribes from this sender
			// instead of opening anything.
			if( RibbonTab_MouseEnter_LastRibbon != null && RibbonTab_MouseEnter_LastRibbon.IsMinimized == false ) {
				// Sluta övervaka om vi har lyckats släppa ribbonen och museventet på popupknappen
				if( sender is PopupButton )
					( sender as PopupButton ).MouseEnter -= RibbonTab_PopupButton_MouseEnter;
				else if( sender is Group )
					( sender as Group ).MouseEnter -= RibbonTab_PopupButton_MouseEnter;
				return;
			}
			// While the ribbon is minimized, entering a PopupButton or Group opens it through a
			// simulated click.
			if( sender is PopupButton )
				SimulateClickEvent( sender as PopupButton );
			else if( sender is Group )
				SimulateClickEvent( sender as Group );
		}

		private void RibbonTab_PopupButton_MouseLeave( object sender, MouseEventArgs e ) {
			// Same stop rule as the enter handler: after the ribbon is expanded, only the
			// unsubscription happens.
			if( RibbonTab_MouseEnter_LastRibbon != null && RibbonTab_MouseEnter_LastRibbon.IsMinimized == false ) {
				// Sluta övervaka om vi inte längre behöver försöka släppa öppna dialoger för andra ribbons
				if( sender is PopupButton )
					( sender as PopupButton ).MouseLeave -= RibbonTab_PopupButton_MouseLeave;
				else if( sender is Group )
					( sender as Group ).MouseLeave -= RibbonTab_PopupButton_MouseLeave;
				return;
			}
			// Stäng alla etablerade PopupButtons i sin popup child
			if( sender is PopupButton ) {
				if( ( sender as PopupButton ).IsPopupOpen ) ( sender as PopupButton ).IsPopupOpen = false;
			}
			// Stäng alla etablerade Groups i sin popup child
			else if( sender is Group ) {
				if( ( sender as Group ).IsPopupOpen ) ( sender as Group ).IsPopupOpen = false;
			}
		}

		// Uppdaterar main dialog för ribbon som släpptes med musen tills den släppte sitt (RibbonTab_MouseEnter_LastPopup)
		private void RibbonPopupUpdate( object sender, EventArgs e ) {
			// Runs on every rendered frame and unregisters as soon as the stored ribbon is no
			// longer minimized.
			if( RibbonTab_MouseEnter_LastRibbon != null && RibbonTab_MouseEnter_LastRibbon.IsMinimized == false ) {
				// Sluta övervaka!
				CompositionTarget.Rendering -= RibbonPopupUpdate;
				return;
			}
			var _ribbonPopup = RibbonTab_MouseEnter_LastPopup;
			// Nothing is checked while the popup is closed, but the handler stays registered.
			if( _ribbonPopup.IsOpen ) {
				var _childList = new List<object>();
				GetChildren( _ribbonPopup.Child, _childList, typeof( PopupButton ) );
				// _makePopupOpen becomes true when any inner popup is open. That keeps the main
				// popup up even when the mouse is outside it.
				var _makePopupOpen = false;
				for( var _childListIndex = 0; _childListIndex < _childList.Count; _childListIndex++ ) {
					if( ( _childList[_childListIndex] as PopupButton ).IsPopupOpen ) {
						_makePopupOpen = true; break;
					}
				}
				// The list is not cleared before the Groups are added, so it holds the
				// PopupButtons followed by the Groups. That is why the Group loop and both unhook
				// loops test each item's exact type.
				GetChildren( _ribbonPopup.Child, _childList, typeof( Group ) );
				for( var _childListIndex = 0; _childListIndex < _childList.Count; _childListIndex++ ) {
					if( _childList[_childListIndex].GetType() == typeof( Group ) ) {
						if( ( _childList[_childListIndex] as Group ).IsPopupOpen ) {
							_makePopupOpen = true; break;
						}
					}
				}
				var _mayBeOpen = true;
				// The mouse position and the popup's top-left corner are both taken relative to
				// this window, so the rectangle test compares points in the same coordinates.
				var _mousePos = MouseUtilities.GetMousePosition( this );
				var _popupTopLeft = _ribbonPopup.TransformToAncestor( this ).Transform( new Point( 0, 0 ) );
				var _popupRect = new Rect( _popupTopLeft.X, _popupTopLeft.Y, _ribbonPopup.Child.RenderSize.Width, _ribbonPopup.Child.RenderSize.Height );
				// The extra 10 units below the popup give slack. For example, a 400x120 child at
				// (10,50) gives a rectangle at (10,50) of size 400x130.
				_popupRect.Height += 10;
				// Picks the maximum width field that belongs to whichever of the four named
				// ribbons was hovered. Any other ribbon keeps 0, so the widening below never
				// applies to it.
				var _ribbonMain = this.FindName( "ribbonPanel" ) as Ribbon;
				var _ribbonSupportforumpanel = this.FindName( "ribbonSupportforumpanel" ) as Ribbon;
				var _ribbonAktivitetspanel = this.FindName( "ribbonAktivitetspanel" ) as Ribbon;
				var _ribbonMoln = this.FindName( "ribbonMoln" ) as Ribbon;
				double _offsetPreMod = 0;
				if( _ribbonMain == RibbonTab_MouseEnter_LastRibbon ) _offsetPreMod = ribbonMaximumWidth;
				if( _ribbonSupportforumpanel == RibbonTab_MouseEnter_LastRibbon ) _offsetPreMod = supportforumPanelRibbonMaximumWidth;
				if( _ribbonAktivitetspanel == RibbonTab_MouseEnter_LastRibbon )	_offsetPreMod = aktivitetsPanelRibbonMaximumWidth;
				if( _ribbonMoln == RibbonTab_MouseEnter_LastRibbon )_offsetPreMod = molnRibbonMaximumWidth;
				// When the ribbon is narrower than its maximum width, the area is widened by that
				// full width and its height grows by the child's height again. For example, with a
				// 600 maximum and a 300-wide ribbon, 400x130 becomes 1000x250.
				if( RibbonTab_MouseEnter_LastRibbon.Width < _offsetPreMod ) {
					_popupRect.Width += _offsetPreMod;
					_popupRect.Height += _ribbonPopup.Child.RenderSize.Height;
				}
				// The mouse counts as inside only when its position falls within the adjusted
				// rectangle.
				if( !_popupRect.Contains( _mousePos ) ) _mayBeOpen = false;
				// Sluta visa
				if( !_mayBeOpen && !_makePopupOpen ) {
					// Sluta övervaka fokusförhållande...
					_ribbonPopup.PreviewLostKeyboardFocus -= RibbonPopup_PreviewLostKeyboardFocus;
					// The popup closes only when the mouse is outside and no inner popup is open;
					// otherwise the same test repeats on the next frame. Closing also drops the
					// focus handler, the frame handler and the hover handlers, so a later tab
					// hover starts fresh.
					_ribbonPopup.IsOpen = false;
					// Sluta övervaka!
					CompositionTarget.Rendering -= RibbonPopupUpdate;
					// Sluta övervaka etablerade Buttons i popup childen
					for( var _childListIndex = 0; _childListIndex < _childList.Count; _childListIndex++ ) {
						if( _childList[_childListIndex].GetType() == typeof( PopupButton ) ) {
							UIElement _clickElement = _childList[_childListIndex] as PopupButton;
							_clickElement.MouseEnter -= RibbonTab_PopupButton_MouseEnter;
							_clickElement.MouseLeave -= RibbonTab_PopupButton_MouseLeave;
						}
					}
					// Sluta övervaka etablerade Buttons i popup childen
					for( var _childListIndex = 0; _childListIndex < _childList.Count; _childListIndex++ ) {
						if( _childList[_childListIndex].GetType() == typeof( Group ) ) {
							UIElement _clickElement = _childList[_childListIndex] as Group;
							_clickElement.MouseEnter -= RibbonTab_PopupButton_MouseEnter;
							_clickElement.MouseLeave -= RibbonTab_PopupButton_MouseLeave;
						}
					}
				}
				_childList.Clear();
			}
		}

		/// <summary>
		/// Returns the theme name selected in themeComboBox, or null when nothing is selected or
		/// the item is not a string.
		/// </summary>
		public string _selectedTheme {
            get { return themeComboBox.SelectedItem as string; }
        }

        private bool MainWindowLoaded {
            get { return mainWindowLoaded; }
            set { mainWindowLoaded = value; }
        }

		/// <summary>
		/// Called with each newly opened dialog window. It applies the current theme and binds
		/// ApplicationCommands.Help to the main window's help handler, so Help works inside every
		/// dialog.
		/// </summary>
		private void DialogInitializeManager_Add_Callback( Window window ) {
			// Set the theme of the new opened dialog.
			WinSkattMain.Instance.ThemeManager.SetTheme( window );
			// Attach application help handler for each new window.
			window.CommandBindings.Add( new CommandBinding( ApplicationCommands.Help, WinSkattMain.Instance.MainWindow.OnApplicationHelpExecute ) );
		}

		/// <summary>
		/// One button both logs in and logs out, and its label, set by SetLoginStatus, decides
		/// which. Demo licenses only get a message.
		/// </summary>
		void RbLoginClicked( object sender, RoutedEventArgs e ) {
			if ( WinSkattMain.Instance.LicenseDemo ) {
				QuickMessage.Show( "Inloggning i molnet är inte möjligt i en demo-version." );
				return;
			}
			var _button = sender as Button;
			if( _button == null )
				return;
			// The label text must match the "Logga in" text written in SetLoginStatus exactly, or
			// the click is treated as a logout.
			if( _button.Label == "Logga in" ) WinSkattDialogs.CloudLogin.Open();
			else LogOutClicked( sender, e );
			e.Handled = true;
		}

		void LogOutClicked( object sender, RoutedEventArgs e ) {
			// An open cloud file is closed first. If ignore is set after Close returns, the flag
			// is reset and the logout stops there.
			if( WinSkattCloudManager.Instance.GetFileName() != "" ) {
				Close( null, null );
				if( ignore ) {
					ignore = false; return;
				}
			}
			APIException _exception = new APIException();
			// The usedBy property of the shared client list is cleared only when it names the
			// current user as first name, a space and last name. A value naming someone else is
			// left untouched, and an empty property dictionary skips this step.
			Dictionary<string, object> _filePropertiesData = WinSkattCloudManager.Instance.GetFilePropertiesFromCloudAndException( "klientlistaAnståndCloud.pg", ref _exception );
			if( _filePropertiesData.Count != 0 ) {
				string _cell_usedBy = "";
				_cell_usedBy = WinSkattCloudManager.Instance.GetFilePropertyValue( _filePropertiesData, "usedBy" );
				if( _cell_usedBy == WinSkattCloudManager.Instance.currentUserName + " " +
						WinSkattCloudManager.Instance.currentUserLastName ) {
					WinSkattCloudManager.Instance.SetFilePropertyValue( _filePropertiesData, "usedBy", "" );
					WinSkattCloudManager.Instance.SetFileProperties_internal( "klientlistaAnståndCloud.pg", _filePropertiesData );
				}
			}
			// Ownership is dropped before disconnecting. The file list is then rebuilt and the
			// status is redrawn as logged out.
			WinSkattMain.Instance.ClientListCloudOwner = false;
			WinSkattCloudManager.Instance.Disconnect( false );
			WinSkattMain.Instance.SetFileList( false, false );
			// Button label will now be "logga in" - update Cloud picture
			SetLoginStatus( "" );
		}

		/// <summary>
		/// LoginImg optionally names a Rectangle in the main window that is filled blue when
		/// connected and red when not. With no matching element, only the labels, icon and tooltip
		/// change. The code expects rbLoggaInUt and molnPopupButton to exist.
		/// </summary>
		public static void SetLoginStatus( string LoginImg = "" ) {
			var _rbLoggaInUt = WinSkattMain.Instance.MainWindow.FindName( "rbLoggaInUt" ) as Button;
			var _molnPopupButton = WinSkattMain.Instance.MainWindow.FindName( "molnPopupButton" ) as PopupButton;
			var _status = WinSkattMain.Instance.MainWindow.FindName( LoginImg ) as Rectangle;
			var _tip = new ScreenTip();
			_tip.Header = "Moln" + "\n";
			// When connected, the tooltip shows the user's full name and company; otherwise it
			// shows a fixed login hint.
			if( WinSkattCloudManager.Instance.IsConnected() ) {
				_tip.Content = WinSkattCloudManager.Instance.currentUserName + " " +
							WinSkattCloudManager.Instance.currentUserLastName + "\n" +
							WinSkattCloudManager.Instance.currentCompanyName;
				_molnPopupButton.Label = "Inloggad";
				_rbLoggaInUt.Label = "Logga ut";
				var _imageSource = "pack://application:,,,/Resources/Images/Moln/inlogg_32.png";
				_molnPopupButton.ImageSourceLarge = new ImageSourceConverter().ConvertFromString( _imageSource ) as ImageSource;
				if( _status != null )
					_status.Fill = new SolidColorBrush( Color.FromArgb( 255, 18, 88, 166 ) );
				_molnPopupButton.ToolTip = null;
				_molnPopupButton.ToolTip = _tip;
				return;
			}
			_tip.Content = "Logga in/ut ifrån molnet";
			_molnPopupButton.ToolTip = null;
			_molnPopupButton.ToolTip = _tip;
			_molnPopupButton.Label = "Utloggad";
			_rbLoggaInUt.Label = "Logga in";
			var _imageSourceOff = "pack://application:,,,/Resources/Images/bls_utlogg_32.png";
			_molnPopupButton.ImageSourceLarge = new ImageSourceConverter().ConvertFromString( _imageSourceOff ) as ImageSource;
			if( _status != null ) _status.Fill = new SolidColorBrush( Colors.Red );
		}

		/// <summary>
		/// Logs in from saved registry values, but only when SaveCloudLoginAuto parses as true.
		/// bool.Parse throws on any text other than true or false. The stored account and password
		/// are passed through WinSkattMain.SimpleDecrypt before use.
		/// </summary>
		private static void LoginAutoToCloud() {
			ModifyRegistry _reg = WinSkattMain.Instance.GetRegistry( "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar" );
			string _saveCloudLogin = _reg.Read( "SaveCloudLogin" );
			string _saveCloudLoginAuto = _reg.Read( "SaveCloudLoginAuto" );
			if( ( _saveCloudLoginAuto != null ) && ( _saveCloudLoginAuto.Length > 0 ) && ( bool.Parse( _saveCloudLoginAuto ) == true ) ) {
				string _savedCloudLoginAccount = _reg.Read( "SavedCloudLoginAccount" );
				if( ( _savedCloudLoginAccount != null ) && ( _savedCloudLoginAccount.Length > 0 ) ) _savedCloudLoginAccount = WinSkattMain.SimpleDecrypt( _savedCloudLoginAccount );
				string _savedCloudLoginLosenord = _reg.Read( "SavedCloudLoginLosenord" );
				if( ( _savedCloudLoginLosenord != null ) && ( _savedCloudLoginLosenord.Length > 0 ) ) _savedCloudLoginLosenord = WinSkattMain.SimpleDecrypt( _savedCloudLoginLosenord );
				if( _savedCloudLoginAccount != string.Empty && _savedCloudLoginLosenord != string.Empty ) {
					if( WinSkattCloudManager.Instance.Connect( _savedCloudLoginAccount, _savedCloudLoginLosenord ) ) {
						// The BLS_CLOUD permission count decides the company. With none, a message
						// is shown and the connection is closed. With several, the user picks in
						// CloudValjForetag and its CIN, name, id and expiry are stored. With
						// exactly one, these come from that permission's data owner.
						List<Permission> _p = CloudManager.Instance.client.CheckPermission( PermissionIdentifier.Create( "BLS_CLOUD", "" ) );
						if( _p.Count == 0 ) {
							QuickMessage.Show( "Inloggning misslyckades. Tjänsten BL Skatt saknas på ditt användarkonto.",
								"Automatisk inloggning", QuickMessage.Type.OK, QuickMessage.Image.CANCEL, false, "" );
							WinSkattCloudManager.Instance.Disconnect( false );
							return;
						}
						if( _p.Count > 1 ) {
							CloudValjForetag _valjForetagDialog = new CloudValjForetag( "Välj företag" );
							_valjForetagDialog.ShowDialog();
							CloudManager.Instance.currentCin = _valjForetagDialog.cin;
							CloudManager.Instance.currentCompanyName = _valjForetagDialog.foretagsNamn;
							CloudManager.Instance.currentDtoId = _valjForetagDialog.foretagsID;
							CloudManager.Instance.tokenExpire = _valjForetagDialog.expiryDate;
						} else {
							CloudManager.Instance.currentCin = _p[0].DataOwner.CorporateIdentityNumber;
							CloudManager.Instance.currentCompanyName = _p[0].DataOwner.Name;
							CloudManager.Instance.currentDtoId = _p[0].DataOwner.Id.ToString();
							CloudManager.Instance.tokenExpire = _p[0].ExpirationDate;
						}
						// Once the company is set, the cloud folder is created, and the base and
						// current folders point into it before the file list is rebuilt.
						WinSkattCloudManager.Instance.CreateFolderOnCloud( "BL Skatt 2017/Skattefiler", "" );
						WinSkattCloudManager.Instance.SetBaseFolder( "BL Skatt 2017" );
						WinSkattCloudManager.Instance.SetCurrentFolder( "Skattefiler" );
						WinSkattMain.Instance.SetFileList( false, false );
						// Button label is now "logga ut" - update Cloud picture
						SetLoginStatus( "" );
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the Värdepapper module must not be used. A licensed user gets false.
		/// Without a key_v value, the user is offered a demo: yes calls
		/// CheckIsDemoVardePapperOrFAABExpired and returns false, no returns true. Otherwise an
		/// expired demo shows a message and returns true, and any other case returns false,
		/// sometimes after a remaining-time message.
		/// </summary>
		private bool CheckVPDemoExpired() {
			if( WinSkattMain.Instance.LicenseVardepapper == false ) {
				var _msgs = new ModifyRegistry();
				if( WinSkattMain.Instance.GetRegistry( "Software\\BL\\winsystem\\internet\\key_v" ).Read( "" ) == null ) {
					// Aktivera demo VP?
					if( QuickMessage.Show( "I din licens ingår inte Värdepapper. Vill du starta denna del som en demo i 30 dagar?", "", QuickMessage.Type.YES_NO, QuickMessage.Image.QUESTION, false, "" )
						== QuickMessage.ReturnValue.Yes ) {
						TimeSpan _timeleft;
						WinSkattMain.Instance.CheckIsDemoVardePapperOrFAABExpired( false, out _timeleft );
						return false;
					}
					else
						return true;
				} else {
					TimeSpan _timeleft;
					if( WinSkattMain.Instance.CheckIsDemoVardePapperOrFAABExpired( false, out _timeleft ) == true ) {
						QuickMessage.Show( "Demotiden har gått ut. För att kunna arbeta vidare kan du göra en beställning. Du kan kontakta oss på telefon 0000-00 00 00 eller maila på order@vendor.example" );
						return true;
					}
					// The remaining time is built from TimeSpan parts with singular or plural
					// words. For example, 12 hours 30 minutes gives "12 timmar och 30 minuter.";
					// with under an hour left, the hours part is left out.
					string _time = "Licenstiden för demo av modulen Värdepapper går ut om ";
					if( _timeleft.TotalDays <= 1.0 ) {
						if( _timeleft.Hours > 0 ) {
							_time += _timeleft.Hours.ToString();
							if( _timeleft.Hours > 1 ) _time += " timmar";
							else _time += " timma";
							_time += " och ";
						}
						_time += _timeleft.Minutes.ToString();
						if( _timeleft.Minutes > 1 ) _time += " minuter.";
						else _time += " minut.";
						QuickMessage.Show( _time, QuickMessage.Image.INFORMATION );
						return false;
					} else if( _timeleft.TotalDays <= 10.0 ) {
						// Between one and ten days gives days and hours, so 3 days 5 hours reads
						// "3 dagar och 5 timmar.". This message is shown with the key "demo10VP",
						// separate from the 30-day message.
						_time += _timeleft.Days.ToString();
						if( _timeleft.Days > 1 ) _time += " dagar";
						else _time += " dag";
						_time += " och ";
						_time += _timeleft.Hours.ToString();
						if( _timeleft.Hours > 1 ) _time += " timmar.";
						else _time += " timma.";
						QuickMessage.Show( _time, "", QuickMessage.Type.OK, QuickMessage.Image.INFORMATION, true, "demo10VP", false, "", 0.0, "" );
						return false;
					} else if( _timeleft.TotalDays <= 30.0 ) {
						// Between ten and thirty days uses the same wording but passes the key
						// "demo30VP".
						_time += _timeleft.Days.ToString();
						if( _timeleft.Days > 1 ) _time += " dagar";
						else _time += " dag";
						_time += " och ";
						_time += _timeleft.Hours.ToString();
						if( _timeleft.Hours > 1 ) _time += " timmar.";
						else _time += " timma.";
						QuickMessage.Show( _time, "", QuickMessage.Type.OK, QuickMessage.Image.INFORMATION, true, "demo30VP", false, "", 0.0, "" );
						return false;
					}
					// With more than 30 days left, no message is shown.
					return false;
				}
			}
			return false;
		}
	}
}
