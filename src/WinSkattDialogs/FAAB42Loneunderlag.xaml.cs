/*
 * A modal WPF dialog for a wage form keyed to a calendar year. The year picks one of three blocks
 * of numbered form fields. Open stores the year and a Mult value in static fields, then fills the
 * text boxes from the shared form store through AnyForm.GetField. Each processed edit writes every
 * box back, runs WinSkattFaab.Sum and reloads all boxes, so computed values refresh in place. Ok
 * writes the boxes once more and clears Cancel, Avbryt only sets Cancel, and Print prints the form
 * fetched with Mult.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;
using WinSkattFaab;

namespace WinSkattDialogs
{
	/// <summary>
	/// Interaction logic for FAAB42Loneunderlag.xaml
	/// </summary>
	public partial class FAAB42Loneunderlag : Window
	{
		/// <summary>
		/// Static, so the caller of Open can read the outcome after ShowDialog returns; true unless
		/// the dialog was closed through Ok.
		/// </summary>
		public static bool Cancel = true;
		/// <summary>
		/// Static and set by Open; every load, save and the window title depend on it, and only
		/// 1993, 1994 and 1995 map to fields.
		/// </summary>
		public static int KalenderAr = 0;
        /// <summary>
        /// Passed to every GetField, SetField and GetForm call. It is static and only reassigned
        /// when a guide or active company exists, so otherwise it keeps whatever value an earlier
        /// Open left in it.
        /// </summary>
        public static long Mult = 0;

		public FAAB42Loneunderlag()
		{
			InitializeComponent();

            // Registered here and removed again in WindowClosed.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Reset per instance so a result left over from an earlier dialog never carries into
            // this one.
            Cancel = true;
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
		}

        /// <summary>Sets the owner of the dialog box.</summary>
		private void WindowInitialized(object sender, System.EventArgs e)
		{
            // Set the owner of the dialog box to the main application window.
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            else
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
		}

		/// <summary>
		/// Must release exactly the boxes wired in SetupEvents; a box added to one list needs to be
		/// added to the other.
		/// </summary>
		private void WindowClosed(object sender, System.EventArgs e)
		{
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text10);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text11);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text12);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text21);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text22);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text23);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text17);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text31);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text32);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text33);

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);

		}

		/// <summary>
		/// KalenderAr and Mult must be set before Initialize, because PreProcessDialog reads both
		/// while loading the boxes.
		/// </summary>
		public static void Open(int kalenderAr)
		{
            FAAB42Loneunderlag faab42Loneunderlag = new FAAB42Loneunderlag();
			KalenderAr = kalenderAr;
            // Same precedence as the company-name write in PreProcessDialog: the guide first, then
            // the active company.
            if (WinSkattMain.Instance.GuideFaab != null)
                Mult = WinSkattMain.Instance.GuideFaab.ftgMultNo;
            else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                Mult = WinSkattMain.Instance.ActiveForetagFAAB.MultNo;
            faab42Loneunderlag.Initialize();
			// Blocks until the window closes, after which Cancel holds the result.
			faab42Loneunderlag.ShowDialog();
		}

		private void Initialize()
		{
			// Events are wired before the boxes are filled.
			this.SetupEvents();
			this.PreProcessDialog();
		}

		private void SetupEvents()
		{
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text9);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text10);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text11);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text12);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text21);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text22);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text23);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text17);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text31);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text32);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text33);
		}

		/// <summary>
		/// Load direction of the overloaded pair (box first, field second). A stored value whose
		/// text is "0" shows as an empty box; anything else is shown through ThousandSeparator.
		/// </summary>
		private void setField(TextBox tb, long field)
		{
            // GetField is called twice, once for the zero test and once for the formatted text.
            tb.Text = ((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(field, Mult, null).ToString() == "0") ? "" :
                        CoreCommonTypes.FormatString.ThousandSeparator((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(field, Mult, null).ToString())));
		}
		/// <summary>
		/// Save direction of the overloaded pair (field first, box second). An empty box is stored
		/// as "0", mirroring the load overload, so a cleared box round-trips as zero and shows
		/// blank again.
		/// </summary>
		private void setField(long field, TextBox tb)
		{
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(field, (tb.Text == "") ? "0" : tb.Text, Mult, null);
		}

		/// <summary>
		/// Fills the boxes for the current year. It runs on open and again after each processed
		/// edit, so all its writes repeat on every refresh.
		/// </summary>
		private void PreProcessDialog()
		{
			int num = KalenderAr;
			// The title is set for any year, but for a year outside 1993–1995 no branch runs and
			// the boxes stay empty.
			this.Title = "Lönesummeregeln, löner under kalenderåret " + num.ToString();
			if (num != 1993)
			{
				if (num != 1994)
				{
					if (num == 1995)
					{
						setField(Text21, 774010003);
						setField(Text22, 774010004);
						setField(Text23, 774010005);
						setField(Text31, 774010012);
						setField(Text32, 774010013);
						setField(Text33, 774010014);
						// Procent_1 and Procent_2 show the same rate in two notations, one with a
						// dot and one with a decimal comma.
						this.Procent_1.Text = "13.88";
						this.Procent_2.Text = "0,1388";
						setField(Text1, 774010001);
						setField(Text2, 774010002);
						setField(Text3, 774010006);
						setField(Text4, 774010007);
						setField(Text5, 774010008);
						setField(Text6, 774010015);
						setField(Text7, 774010009);
						setField(Text8, 774010010);
						setField(Text9, 774010011);
						// Text17 is filled from the same field as Text6. PostProcessDialog never
						// saves Text17, so whatever is typed there is replaced by Text6's value on
						// the next refresh.
						setField(Text17, 774010015);
						setField(Text10, 774010016);
						setField(Text11, 774010017);
						setField(Text12, 774010018);
						// The company name is written into the form store as part of loading,
						// taken from the guide's name box if a guide exists, else from the active
						// company.
						if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
						{
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774010900L, WinSkattMainClass.WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult, null);
						}
						else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
						{
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774010900L, WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult, null);
						}
                        ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).LonPageToPrint = "2";
					}
				}
				else
				{
					// The 1994 block uses the same box-to-field layout as 1995, only with its own
					// field numbers, rate and print page "1".
					setField(Text21, 774005003);
					setField(Text22, 774005004);
					setField(Text23, 774005005);
					setField(Text31, 774005012);
					setField(Text32, 774005013);
					setField(Text33, 774005014);
					this.Procent_1.Text = "15.86";
					this.Procent_2.Text = "0,1586";
					setField(Text1, 774005001);
					setField(Text2, 774005002);
					setField(Text3, 774005006);
					setField(Text4, 774005007);
					setField(Text5, 774005008);
					setField(Text6, 774005015);
					setField(Text7, 774005009);
					setField(Text8, 774005010);
					setField(Text9, 774005011);
					setField(Text17, 774005015);
					setField(Text10, 774005016);
					setField(Text11, 774005017);
					setField(Text12, 774005018);
					if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
					{
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005900L, WinSkattMainClass.WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult, null);
					}
					else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
					{
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005900L, WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult, null);
					}
                    ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).LonPageToPrint = "1";
				}
			}
			else
			{
				// The 1993 block uses the same layout again, with rate 12.56 and print page "0".
				setField(Text21, 774000003);
				setField(Text22, 774000004);
				setField(Text23, 774000005);
				setField(Text31, 774000012);
				setField(Text32, 774000013);
				setField(Text33, 774000014);
				this.Procent_1.Text = "12.56";
				this.Procent_2.Text = "0,1256";
				setField(Text1, 774000001);
				setField(Text2, 774000002);
				setField(Text3, 774000006);
				setField(Text4, 774000007);
				setField(Text5, 774000008);
				setField(Text6, 774000015);
				setField(Text7, 774000009);
				setField(Text8, 774000010);
				setField(Text9, 774000011);
				setField(Text17, 774000015);
				setField(Text10, 774000016);
				setField(Text11, 774000017);
				setField(Text12, 774000018);
				if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
				{
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000900L, WinSkattMainClass.WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult, null);
				}
				else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
				{
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000900L, WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult, null);
				}
                ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).LonPageToPrint = "0";
			}
		}

		/// <summary>
		/// Writes all editable boxes back for the current year. Text17 and the rate labels are not
		/// saved, and for any other year nothing is saved.
		/// </summary>
		private void PostProcessDialog()
		{
			int num = KalenderAr;
			if (num != 1993)
			{
				if (num != 1994)
				{
					if (num == 1995)
					{
						setField(774010003, Text21);
						setField(774010004, Text22);
						setField(774010005, Text23);
						setField(774010012, Text31);
						setField(774010013, Text32);
						setField(774010014, Text33);
						setField(774010001, Text1);
						setField(774010002, Text2);
						setField(774010006, Text3);
						setField(774010007, Text4);
						setField(774010008, Text5);
						setField(774010015, Text6);
						setField(774010009, Text7);
						setField(774010010, Text8);
						setField(774010011, Text9);
						setField(774010016, Text10);
						setField(774010017, Text11);
						setField(774010018, Text12);
					}
				}
				else
				{
					setField(774005003, Text21);
					setField(774005004, Text22);
					setField(774005005, Text23);
					setField(774005012, Text31);
					setField(774005013, Text32);
					setField(774005014, Text33);
					setField(774005001, Text1);
					setField(774005002, Text2);
					setField(774005006, Text3);
					setField(774005007, Text4);
					setField(774005008, Text5);
					setField(774005015, Text6);
					setField(774005009, Text7);
					setField(774005010, Text8);
					setField(774005011, Text9);
					setField(774005016, Text10);
					setField(774005017, Text11);
					setField(774005018, Text12);
				}
			}
			else
			{
				setField(774000003, Text21);
				setField(774000004, Text22);
				setField(774000005, Text23);
				setField(774000012, Text31);
				setField(774000013, Text32);
				setField(774000014, Text33);
				setField(774000001, Text1);
				setField(774000002, Text2);
				setField(774000006, Text3);
				setField(774000007, Text4);
				setField(774000008, Text5);
				setField(774000015, Text6);
				setField(774000009, Text7);
				setField(774000010, Text8);
				setField(774000011, Text9);
				setField(774000016, Text10);
				setField(774000017, Text11);
				setField(774000018, Text12);
			}
		}

		/// <summary>
		/// Full round trip: save every box, recompute with Sum, then reload, so values computed
		/// from the edited ones appear right away. The box passed in is not read.
		/// </summary>
		private void ProcessField(TextBox tb)
		{
			// Saving must come before Sum so the recomputation sees the current box contents.
			this.PostProcessDialog();
            WinSkattFaab.WinSkattFaab.Sum();
			// Reloading runs the load formatting again, so a box just edited to 0 is shown empty
			// afterwards.
			this.PreProcessDialog();
		}

		/// <summary>
		/// Event handler for the text boxes; senders that are not a TextBox are ignored.
		/// </summary>
		private void ProcessDialog(object sender, RoutedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			if (textBox == null)
			{
				return;
			}
			this.ProcessField(textBox);
			// After the reload, a non-empty box gets its caret moved to the start with no
			// selection.
			if (textBox.Text != "")
			{
				try
				{
					textBox.Select(0, 0);
				}
				catch (System.NullReferenceException)
				{
					// If the selection call throws a NullReferenceException, the event is only
					// marked handled.
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Keyboard navigation between boxes inside LayoutRoot; keys other than Return, Down and Up
		/// pass through untouched.
		/// </summary>
		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (!(sender is TextBox))
			{
				return;
			}
			if (e.Key != Key.Return)
			{
				if (e.Key != Key.Down)
				{
					if (e.Key != Key.Up)
					{
						return;
					}
					// Up moves focus backward through the limited variant of the focus helper.
					GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children, System.Windows.Input.FocusNavigationDirection.Previous);
					e.Handled = true;
				}
				else
				{
					// Down moves forward through the same limited variant.
					GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children);
					e.Handled = true;
				}
			}
			else
			{
				// Return moves forward through the unlimited FocusNextCtrl, so Return and Down can
				// land on different controls.
				GeneralDialogFunctions.FocusNextCtrl(this.LayoutRoot.Children);
				e.Handled = true;
			}
		}

		private void Ok(object sender, RoutedEventArgs e)
		{
			// Save before closing so the last box contents reach the store even if no processing
			// event followed the last edit.
			this.PostProcessDialog();
			FAAB42Loneunderlag.Cancel = false;
			base.Close();
		}

		/// <summary>
		/// Closes without saving. Values already written by ProcessDialog during editing stay in
		/// the store.
		/// </summary>
		private void Avbryt(object sender, RoutedEventArgs e)
		{
			FAAB42Loneunderlag.Cancel = true;
			base.Close();
		}

		/// <summary>
		/// Prints a one-item list holding the form fetched with id 774 and the current Mult; which
		/// page is printed follows LonPageToPrint as set in PreProcessDialog.
		/// </summary>
		private void Print(object sender, RoutedEventArgs e)
		{
			System.Collections.Generic.List<CoreFormModel.Form> forms = new System.Collections.Generic.List<CoreFormModel.Form>();
            CoreFormModel.Form _form = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(774, Mult);
			forms.Add(_form);
            WinSkattMainClass.WinSkattMain.Instance.Print(forms, true, true, false);
			// The list is local, so clearing it after Print returns only empties this list.
			forms.Clear();
		}
	}
}
