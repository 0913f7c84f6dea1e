/*
 * Adds the row data types, a sorter that orders forms the way the form tree shows them, and the
 * pane's settings and event handlers. SetupRegistry and StoreOldWorksheetAppearance, called from
 * PreProcessForm, save the current zoom and appearance before applying the pane's own;
 * WriteToRegristry and SetOldWorksheetAppearance put them back. StartDrag, ToggleExpanded and
 * WarningTip_MouseLeftButtonDown handle mouse input on row Buttons and message icons. SortObjects
 * keeps the static DeklarationStatus list in step with the warning manager's messages, and
 * GetAsSaveList serialises it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using CoreCommonTypes;
using CoreFileSerializer;
using CoreFormModel;
using CoreInfo;
using CoreMain;
using CoreUtilities;
using CoreWarningManager;
using CommonWinSkattFunctions;
using WinSkattEventManager;
using WinSkattWarningManager;

namespace Forms
{
	public partial class P_BILAGEHANTERARE
	{
		public class Connection
		{
			public Button button;
			public long formNo;
			public long multNo;
		}

		/// <summary>
		/// Held in each row Button's Tag and read by GetElementObject; Form is the row's form and
		/// Is_Selected drives GetSelectedElements and GetNumberOfElementsSelected.
		/// </summary>
		public class ElementObject
		{
			public string Name;
			public bool Mark_Print;
			public string Type;
			public Form Form;
			public bool Is_Selected;
		}

		public class DragElement
		{
			public StackPanel stackPanel;
			public Button button;
			public Point offset;
			public Button realbutton;
		}

		/// <summary>
		/// Reorders a flat list of forms, in place, into the order the form tree shows them.
		/// </summary>
		public class FormSorter
		{
			private class AdvancedForm
			{
				public Form form;
				public List<AdvancedForm> children;

				public AdvancedForm(Form _form)
				{
					form = _form;
					children = new List<AdvancedForm>();
				}
			}

			/// <summary>
			/// Moves each top-level form whose link names a form in this group, at any depth, to
			/// the front of that form's children; i is stepped back so the form that moved into its
			/// slot is checked too. A form whose link names a form outside the group stays at the
			/// top level.
			/// </summary>
			private static void UpdateConnections(List<AdvancedForm> forms)
			{

				for (int i = 0; i < forms.Count; i++)
				{
					AdvancedForm advancedForm = forms[i];
					Form form = advancedForm.form;
					if (form.Link.Length == 0)
					{
						//we dont have a link, ignore
						continue;
					}

					AdvancedForm parentForm = FindFormByLink(form.Link, forms);

					if (parentForm != null)
					{
						//we found our new parent

						//remove ourselfs
						forms.RemoveAt(i--);

						//and insert to new parent
						parentForm.children.Insert(0, advancedForm);
					}
				}

			}

			/// <summary>
			/// Depth-first search of the list and all children for the form with the link's form
			/// number and EnclNoInternal; null when absent.
			/// </summary>
			private static AdvancedForm FindFormByLink(string link, List<AdvancedForm> forms)
			{
				string[] splitted = link.Split(new char[] { '-' });
				long formNo = long.Parse(splitted[0], CultureInfo.InvariantCulture);
				long EnclNoInternal = long.Parse(splitted[1]);
				for (int i = 0; i < forms.Count; i++)
				{
					AdvancedForm advancedForm = forms[i];
					Form form = advancedForm.form;

					if (form.EnclNoInternal == EnclNoInternal && form.FormNo == formNo)
					{
						return advancedForm;
					}
					else
					{
						AdvancedForm otherForm = FindFormByLink(link, forms[i].children);
						if (otherForm != null)
						{
							return otherForm;
						}
					}
				}

				return null;
			}

			private static void SortByIndex(List<AdvancedForm> forms)
			{

				forms.Sort(delegate (AdvancedForm obj0, AdvancedForm obj1)
				{
					int worksheetIndex0 = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetIndex(obj0.form.FormNo);
					int worksheetIndex1 = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetIndex(obj1.form.FormNo);
					long multNo0 = obj0.form.MultNo;
					long multNo1 = obj1.form.MultNo;

					if (worksheetIndex0 != worksheetIndex1)
					{
						return worksheetIndex0.CompareTo(worksheetIndex1);
					}
					else
					{
						return multNo0.CompareTo(multNo1);
					}
				});

				for (int i = 0; i < forms.Count; i++)
				{
					SortByIndex(forms[i].children);
				}
			}

			private static void SortByIndex(List<Form> forms)
			{

				forms.Sort(delegate (Form obj0, Form obj1)
				{
					int worksheetIndex0 = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetIndex(obj0.FormNo);
					int worksheetIndex1 = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetIndex(obj1.FormNo);
					long multNo0 = obj0.MultNo;
					long multNo1 = obj1.MultNo;

					if (worksheetIndex0 != worksheetIndex1)
					{
						return worksheetIndex0.CompareTo(worksheetIndex1);
					}
					else
					{
						return multNo0.CompareTo(multNo1);
					}
				});

			}

			private static void GetForms(List<AdvancedForm> forms, ref List<Form> formList)
			{
				for (int i = 0; i < forms.Count; i++)
				{
					formList.Add(forms[i].form);
					GetForms(forms[i].children, ref formList);
				}
			}

			private static void GetForms(List<Form> forms, ref List<Form> formList)
			{
				for (int i = 0; i < forms.Count; i++)
				{
					formList.Add(forms[i]);
				}
			}

			/// <summary>
			/// Splits the forms into three groups: those IncludeInFormManager leaves out, those
			/// whose link chain reaches a root per CheckLinkedForms, and the rest. The last two are
			/// nested by links and sorted by worksheet index, then MultNo; all three are written
			/// back as linked, unlinked, other, parents before children. Form number 1 is then
			/// moved to the very front.
			/// </summary>
			public static void SortFormsByFormManagerOrder(List<Form> forms)
			{
				List<AdvancedForm> linkedForms = new List<AdvancedForm>();
				List<AdvancedForm> unlinkedForms = new List<AdvancedForm>();
				List<Form> otherForms = new List<Form>();

				for (int i = 0; i < forms.Count; i++)
				{
					Form form = forms[i];
					if (!IncludeInFormManager(form.FormNo))
					{
						otherForms.Add(form);
						continue;
					}

					if (P_BILAGEHANTERARE.CheckLinkedForms(form))
					{
						linkedForms.Add(new AdvancedForm(form));
					}
					else
					{
						unlinkedForms.Add(new AdvancedForm(form));
					}

				}

				UpdateConnections(linkedForms);
				UpdateConnections(unlinkedForms);

				SortByIndex(linkedForms);
				SortByIndex(unlinkedForms);

				SortByIndex(otherForms);
				forms.Clear();

				GetForms(linkedForms, ref forms);
				GetForms(unlinkedForms, ref forms);
				GetForms(otherForms, ref forms);

				//move deklarationen FIRST always...
				Form deklaration = null;
				for (int i = 0; i < forms.Count; i++)
				{
					if (forms[i].FormNo == 1)
					{
						deklaration = forms[i];
						break;
					}
				}

				if (deklaration != null)
				{
					forms.Remove(deklaration);
					forms.Insert(0, deklaration);
				}

				linkedForms.Clear();
				unlinkedForms.Clear();
			}
		}

		#region METHODS

		/// <summary>
		/// Remembers the current zoom slider value, writes a default zoom of 1 when none is stored,
		/// and applies the stored zoom. double.Parse uses the current culture, matching how
		/// WriteToRegristry stores the value with ToString.
		/// </summary>
		public void SetupRegistry()
		{
			ModifyRegistry modifyRegistry = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");

			Slider scaleSlider = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("scaleSliderForm") as Slider;
			oldZoomValue = scaleSlider.Value;

			if (modifyRegistry.Read("zoomBilagehanterare") == null)
			{
				modifyRegistry.Write("zoomBilagehanterare", "1");
			}

			double zoom = double.Parse(modifyRegistry.Read("zoomBilagehanterare"));
			scaleSlider.Value = zoom;

		}

		/// <summary>
		/// Saves the appearance to restore when the pane closes, then forces VÄNSTER (the pane lays itself out left and top).
		/// While SkatteberakningDialogOpen is set, the stored SavedWorksheetAppearance is taken as
		/// the value to restore and is left unchanged. The appearance picker stays hidden until
		/// SetOldWorksheetAppearance shows it again.
		/// </summary>
		public void StoreOldWorksheetAppearance()
		{
			if (!WinSkattMainClass.WinSkattMain.Instance.SkatteberakningDialogOpen)
			{
				oldWorksheetAppearance = WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance;
				WinSkattMainClass.WinSkattMain.Instance.SavedWorksheetAppearance = WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance;
			}
			else
			{
				oldWorksheetAppearance = WinSkattMainClass.WinSkattMain.Instance.SavedWorksheetAppearance;
			}

			WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance = MainCore.WorksheetAppearanceEnum.VÄNSTER;
			WinSkattMainClass.WinSkattMain.Instance.UpdateZoom();
			(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rpbWorksheetAppearancePopupButton") as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton).Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Stores the pane's zoom for next time, then returns the slider to the value SetupRegistry
		/// remembered; without an earlier SetupRegistry the slider is set to 0.
		/// </summary>
		public void WriteToRegristry()
		{
			ModifyRegistry modifyRegistry = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");

			Slider scaleSlider = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("scaleSliderForm") as Slider;
			modifyRegistry.Write("zoomBilagehanterare", scaleSlider.Value.ToString());
			scaleSlider.Value = oldZoomValue;
		}

		/// <summary>
		/// Restores the appearance saved by StoreOldWorksheetAppearance and shows the appearance
		/// picker again.
		/// </summary>
		public void SetOldWorksheetAppearance()
		{
			WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance = oldWorksheetAppearance;
			WinSkattMainClass.WinSkattMain.Instance.SetWorksheetAppearanceStatus(WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance);
			(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rpbWorksheetAppearancePopupButton") as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton).Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Records the dragged Button and the offset from the mouse to its top-left corner in
		/// Canvas coordinates, then sets Dragging.
		/// </summary>
		public void StartDrag(object sender, MouseButtonEventArgs e)
		{
			CurrentDragButton = sender as Button;
			Point MousePosition = e.GetPosition(this.Canvas);
			Point OffsetPosition = CurrentDragButton.TransformToAncestor(this.Canvas).Transform(new Point(0, 0));
			StartDragMousePosition = new Point(OffsetPosition.X - MousePosition.X, OffsetPosition.Y - MousePosition.Y);
			Dragging = true;
		}

		/// <summary>
		/// Expects the Button to be the TreeViewItem's Header directly, so its Parent is the item,
		/// and flips whether that item's children show.
		/// </summary>
		public void ToggleExpanded(object sender, MouseButtonEventArgs e)
		{
			TreeViewItem item = (sender as Button).Parent as TreeViewItem;
			item.IsExpanded = !item.IsExpanded;
		}

		/// <summary>
		/// Calls ShowControl for the message's control with the form's MultNo, or 1 when the
		/// message has no form; the message comes from the icon's Tag set in InitializeMessages.
		/// </summary>
		public void WarningTip_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			WinSkattWarningManager.WinSkattWarningManager.FormMessage formMessage = (sender as Image).Tag as WinSkattWarningManager.WinSkattWarningManager.FormMessage;
			if (formMessage.form == null)
			{
				WinSkattMainClass.WinSkattMain.Instance.ShowControl(formMessage.controlToSetFocusOn, 1);
			}
			else
			{
				WinSkattMainClass.WinSkattMain.Instance.ShowControl(formMessage.controlToSetFocusOn, formMessage.form.MultNo);
			}

		}

		#endregion

		/// <summary>
		/// Reads the DeklarationElements held in a Button's Tag; anything other than a Button
		/// throws NotSupportedException.
		/// </summary>
		public static DeklarationElements GetDeklarationElementObject(object element)
		{
			if (element.GetType() == typeof(Button))
			{
				Button buttonElement = element as Button;
				return (DeklarationElements)buttonElement.Tag;
			}

			throw new NotSupportedException();

		}

		/// <summary>
		/// Reloads MessageList and brings DeklarationStatus in line with it. Each message is
		/// matched to entries by description, control, instance and text; matches take the
		/// message's position as index, and unmatched messages get a new entry. The list is sorted
		/// by index, and if it still has more entries than messages, entries that do not line up
		/// with the message at their position are removed.
		/// </summary>
		public static void SortObjects() //This method sorts the viewed objects to match the warning manager order
		{
			WinSkattWarningManager.WinSkattWarningManager.Instance.ReInitialize();
			P_BILAGEHANTERARE.MessageList = WinSkattWarningManager.WinSkattWarningManager.Instance.GetFormMessageList;
			long tempMultNo = 1;
			bool repeat = false;
			bool remove = false;

			for (int i = 0; i < P_BILAGEHANTERARE.MessageList.Count; i++)
			{
				if (P_BILAGEHANTERARE.MessageList[i].form != null)
				{
					tempMultNo = P_BILAGEHANTERARE.MessageList[i].form.MultNo;
				}

				for (int j = 0; j < P_BILAGEHANTERARE.DeklarationStatus.Count; j++)
				{
					if (P_BILAGEHANTERARE.MessageList[i].description == P_BILAGEHANTERARE.DeklarationStatus[j].desc && P_BILAGEHANTERARE.MessageList[i].controlToSetFocusOn == P_BILAGEHANTERARE.DeklarationStatus[j].control && tempMultNo == P_BILAGEHANTERARE.DeklarationStatus[j].multNo && P_BILAGEHANTERARE.MessageList[i].message == P_BILAGEHANTERARE.DeklarationStatus[j].message) //we have the correct object
					{
						repeat = true;
						P_BILAGEHANTERARE.DeklarationStatus[j].index = i;
					}
				}

				if (!repeat)
				{
					// An entry for a message without a form gets form number 0 and instance 1.
					if (P_BILAGEHANTERARE.MessageList[i].form == null)
					{
						P_BILAGEHANTERARE.DeklarationStatus.Add(new DeklarationObjects(P_BILAGEHANTERARE.MessageList[i].message, P_BILAGEHANTERARE.MessageList[i].description, P_BILAGEHANTERARE.MessageList[i].type, false, false, i, P_BILAGEHANTERARE.MessageList[i].controlToSetFocusOn, 0, 1));
					}
					else
					{
						P_BILAGEHANTERARE.DeklarationStatus.Add(new DeklarationObjects(P_BILAGEHANTERARE.MessageList[i].message, P_BILAGEHANTERARE.MessageList[i].description, P_BILAGEHANTERARE.MessageList[i].type, false, false, i, P_BILAGEHANTERARE.MessageList[i].controlToSetFocusOn, P_BILAGEHANTERARE.MessageList[i].form.FormNo, P_BILAGEHANTERARE.MessageList[i].form.MultNo));
					}
				}
				else
				{
					repeat = false;
				}

				// tempMultNo goes back to 1 so the next message without a form does not inherit
				// this one's instance.
				tempMultNo = 1;
			}

			P_BILAGEHANTERARE.DeklarationStatus.Sort(delegate (DeklarationObjects object1, DeklarationObjects object2)
			{
				return object1.index.CompareTo(object2.index);
			});

			// Entries whose message is gone keep an old index and can sit among current ones after
			// sorting; this pass compares entry i with message i by description, control and
			// instance only.
			if (P_BILAGEHANTERARE.DeklarationStatus.Count > P_BILAGEHANTERARE.MessageList.Count) //this means that we have deleted old objects and there by we need to remove them as well. 
			{
				for (int i = 0; i < P_BILAGEHANTERARE.DeklarationStatus.Count; i++)
				{
					if (i < P_BILAGEHANTERARE.MessageList.Count)
					{
						if (MessageList[i].form != null)
						{
							tempMultNo = P_BILAGEHANTERARE.MessageList[i].form.MultNo;
						}
						if (P_BILAGEHANTERARE.DeklarationStatus[i].desc != P_BILAGEHANTERARE.MessageList[i].description || P_BILAGEHANTERARE.DeklarationStatus[i].control != P_BILAGEHANTERARE.MessageList[i].controlToSetFocusOn || P_BILAGEHANTERARE.DeklarationStatus[i].multNo != tempMultNo) //we do not have the matching object in the messagelist
						{
							// Stepping i back makes the next entry be compared with the same
							// message; entries past the end of MessageList are all removed.
							P_BILAGEHANTERARE.DeklarationStatus.RemoveAt(i--);
							remove = true;
						}

						tempMultNo = 1;
					}
					else
					{
						P_BILAGEHANTERARE.DeklarationStatus.RemoveAt(i--);
					}

					// From the first removal on, the entry at the current position gets that
					// position as its index.
					if (remove && i >= 0 && i < P_BILAGEHANTERARE.DeklarationStatus.Count)
					{
						P_BILAGEHANTERARE.DeklarationStatus[i].index = i;
					}
				}
			}
		}

		/// <summary>
		/// Wraps each entry's own marker-delimited list in an outer ~&lt;~ and ~&gt;~ pair, giving
		/// a nested list.
		/// </summary>
		public static List<object> GetAsSaveList(List<DeklarationObjects> list)
		{
			List<object> returnList = new List<object>();
			returnList.Add("~<~");
			for (int i = 0; i < list.Count; i++)
			{
				returnList.Add(list[i].GetAsSaveList());
			}
			returnList.Add("~>~");
			return returnList;
		}
	}
}
