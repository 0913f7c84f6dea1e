/*
 * Fills paired drop-down lists with the forms (bilagor) that a calculation can take its figures
 * from, and reacts when the user picks one. For each entity kind, SetComboBoxItems fills two
 * lists: one for forms whose year field reads "2016" or "2017", and one (the NY list) for "2018".
 * It then shows or hides each list, picks a default item and, if exactly one item is listed,
 * writes its text into a field of the matching calculation form. Combobox_SelectionChanged uses
 * the shared typeOfBerakning field to decide which list to read. It writes the chosen text into
 * the same field, updates dependent state and, when that calculation's auto box is ticked, reloads
 * form values and calls Sum.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObdeLin;
using WinSkattMainClass;

namespace SkatteberakningMain
{
	/// <summary>
	/// Interaction logic for SkatteberakningMainDialog.xaml
	/// </summary>
	public partial class Skatteberakning : Window 
	{
		#region Combobox_SelectionChanged

		/// <summary>
		/// Rebuilds the lists for one entity kind from the forms that currently exist in
		/// WinSkattMain.Instance.AnyForm. The lists are cleared first, so calling this again gives
		/// the same items rather than duplicates.
		/// </summary>
		private void SetComboBoxItems(string x)
		{
			// Only "Fysiker", "Stiftelse" and "AktieBolag" are matched exactly; any other value,
			// null included, goes to the final Handelsbolag branch.
			if (x == "Fysiker")
			{
				// Clearing the items also clears the current selection, so a box's SelectedItem is
				// null until an item is selected again below.
				FysikerChooseBilaga.Items.Clear();
				FysikerNYChooseBilaga.Items.Clear();
				// The main return item goes into both lists without any year check, and only when
				// instance 1 of form 102 exists.
				if (WinSkattMain.Instance.AnyForm.FormExist(102, 1)) //INK1 obligatorisk
				{
					ComboBoxItem MenuItem = new ComboBoxItem();
					MenuItem.Content = "INK1";
					FysikerChooseBilaga.Items.Add(MenuItem);

					ComboBoxItem MenuItemNY = new ComboBoxItem();
					MenuItemNY.Content = "INK1";
					FysikerNYChooseBilaga.Items.Add(MenuItemNY);
				}

				if (WinSkattMain.Instance.AnyForm.FormExist(415, 1)) //4301
				{
					// The whole field value must equal a year string exactly. Any other value,
					// including an empty one, puts the form in neither list.
					String XYear = WinSkattMain.Instance.AnyForm.GetXField(415000050, 1);
					if (XYear == "2017" || XYear == "2016")
					{
						ComboBoxItem MenuItem = new ComboBoxItem();
						MenuItem.Content = "4301";
						FysikerChooseBilaga.Items.Add(MenuItem);
					}
					else if (XYear == "2018")
					{
						ComboBoxItem MenuItem = new ComboBoxItem();
						MenuItem.Content = "4301";
						FysikerNYChooseBilaga.Items.Add(MenuItem);
					}
				}
				if (WinSkattMain.Instance.AnyForm.FormExist(411, 1)) //4302
				{
					String XYear = WinSkattMain.Instance.AnyForm.GetXField(411000001, 1);
					if (XYear == "2017" || XYear == "2016")
					{
						ComboBoxItem MenuItem = new ComboBoxItem();
						MenuItem.Content = "4302";
						FysikerChooseBilaga.Items.Add(MenuItem);
					}
					else if (XYear == "2018")
					{
						ComboBoxItem MenuItemNY = new ComboBoxItem();
						MenuItemNY.Content = "4302";
						FysikerNYChooseBilaga.Items.Add(MenuItemNY);
					}
				}
				//4314
				{
					long IMfNo = 410;
					// Walks every instance of the multi-instance form 410. GetFirstMultNoInForm
					// and GetNextMultNoInForm return instance numbers, and 0 ends the walk.
					long MNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(IMfNo);

					while (MNo != 0)
					{
						String XYear = WinSkattMain.Instance.AnyForm.GetXField(410000001, MNo);
						if (XYear == "2017" || XYear == "2016")
						{
							ComboBoxItem MenuItem = new ComboBoxItem();
							// The instance number is part of the item text, so two instances 1 and
							// 3 both dated "2017" appear as "4314 - 1" and "4314 - 3" in the older
							// list.
							MenuItem.Content = "4314 - " + MNo;
							FysikerChooseBilaga.Items.Add(MenuItem);
						}
						else if (XYear == "2018")
						{
							ComboBoxItem MenuItemNy = new ComboBoxItem();
							MenuItemNy.Content = "4314 - " + MNo;
							FysikerNYChooseBilaga.Items.Add(MenuItemNy);
						}
						MNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(IMfNo, MNo);
					}
				}
				// A list with items is shown together with its label; an empty list and its label
				// are collapsed.
				if (FysikerChooseBilaga.Items.Count > 0 )
				{
					FysikerChooseBilaga.Visibility = Visibility.Visible;
					FysikerGetFromPreliminarText.Visibility = Visibility.Visible;
					// The first item is selected when no calculation type is set yet or when it is
					// the only choice. For example, with three items while typeOfBerakning is
					// Fysiker, nothing is selected after the clear above.
					if (typeOfBerakning == TypeOfBerakning.None || FysikerChooseBilaga.Items.Count == 1)
					{
						FysikerChooseBilaga.SelectedIndex = 0;
					}
					// When exactly one item is listed, its text is written into the calculation
					// form, but only if instance 1 of form 900 exists. This stores the only
					// possible choice even though the user never picks it.
					if (FysikerChooseBilaga.Items.Count == 1 && WinSkattMain.Instance.AnyForm.FormExist(900, 1))
					{
						WinSkattMain.Instance.AnyForm.SetField(900010037, ((ComboBoxItem)FysikerChooseBilaga.Items[0]).Content.ToString());
					}
				}
				else if (FysikerChooseBilaga.Items.Count == 0)
				{
					FysikerChooseBilaga.Visibility = Visibility.Collapsed;
					FysikerGetFromPreliminarText.Visibility = Visibility.Collapsed;
				}
				// The NY list follows the same rules, but its single-item text goes into form 910
				// instead of 900.
				if (FysikerNYChooseBilaga.Items.Count > 0)
				{
					FysikerNYChooseBilaga.Visibility = Visibility.Visible;
					FysikerNYGetFromPreliminarText.Visibility = Visibility.Visible;
					if (typeOfBerakning == TypeOfBerakning.None || FysikerNYChooseBilaga.Items.Count == 1)
					{
						FysikerNYChooseBilaga.SelectedIndex = 0;
					}
					if (FysikerNYChooseBilaga.Items.Count == 1 && WinSkattMain.Instance.AnyForm.FormExist(910, 1))
					{
						WinSkattMain.Instance.AnyForm.SetField(910010037, ((ComboBoxItem)FysikerNYChooseBilaga.Items[0]).Content.ToString());
					}
				}
				else if (FysikerNYChooseBilaga.Items.Count == 0)
				{
					FysikerNYChooseBilaga.Visibility = Visibility.Collapsed;
					FysikerNYGetFromPreliminarText.Visibility = Visibility.Collapsed;
				}
			}
			else if (x == "Stiftelse")
			{
				StiftelseChooseBilaga.Items.Clear();
				StiftelseNYChooseBilaga.Items.Clear();
				// The INK3 item is added to both lists when either form 190 or form 214 exists.
				if (WinSkattMain.Instance.AnyForm.FormExist(190, 1) || WinSkattMain.Instance.AnyForm.FormExist(214, 1))//INK3
				{
					ComboBoxItem MenuItem = new ComboBoxItem();
					MenuItem.Content = "INK3";
					StiftelseChooseBilaga.Items.Add(MenuItem);

					ComboBoxItem MenuItemNY = new ComboBoxItem();
					MenuItemNY.Content = "INK3";
					StiftelseNYChooseBilaga.Items.Add(MenuItemNY);
				}
				// Stiftelse, AktieBolag and Handelsbolag all list the instances of form 409. They
				// differ only in the main return item and in the forms that receive a single
				// choice.
				long IMfNo = 409;
				long MNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(IMfNo);
				while (MNo != 0)
				{
					// The year is read from characters 9 to 12 of the field. A value shorter than 13
					// characters is padded with blanks, so it matches no year.
					String XYear = WinSkattMain.Instance.AnyForm.GetXField(409000001, MNo).PadRight(13).Substring(9, 4);
					if (XYear == "2017" || XYear == "2016")
					{
						ComboBoxItem MenuItem = new ComboBoxItem();
						MenuItem.Content = "4313 - " + MNo;
						StiftelseChooseBilaga.Items.Add(MenuItem);
					}
					else if (XYear == "2018")
					{
						ComboBoxItem MenuItemNY = new ComboBoxItem();
						MenuItemNY.Content = "4313 - " + MNo;
						StiftelseNYChooseBilaga.Items.Add(MenuItemNY);
					}
					MNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(IMfNo, MNo);
				}
				if (StiftelseChooseBilaga.Items.Count > 0)
				{
					StiftelseChooseBilaga.Visibility = Visibility.Visible;
					StiftelseGetFromPreliminarText.Visibility = Visibility.Visible;
					if (typeOfBerakning == TypeOfBerakning.None || StiftelseChooseBilaga.Items.Count == 1)
					{
						StiftelseChooseBilaga.SelectedIndex = 0;
					}
					// A single Stiftelse choice is written to form 920, and a single choice in the
					// NY list goes to form 925.
					if (StiftelseChooseBilaga.Items.Count == 1 && WinSkattMain.Instance.AnyForm.FormExist(920, 1))
					{
						WinSkattMain.Instance.AnyForm.SetField(920010003, ((ComboBoxItem)StiftelseChooseBilaga.Items[0]).Content.ToString());
					}
				}
				else if (StiftelseChooseBilaga.Items.Count == 0)
				{
					StiftelseChooseBilaga.Visibility = Visibility.Collapsed;
					StiftelseGetFromPreliminarText.Visibility = Visibility.Collapsed;
				}
				if (StiftelseNYChooseBilaga.Items.Count > 0)
				{
					StiftelseNYChooseBilaga.Visibility = Visibility.Visible;
					StiftelseNYGetFromPreliminarText.Visibility = Visibility.Visible;
					if (typeOfBerakning == TypeOfBerakning.None || StiftelseNYChooseBilaga.Items.Count == 1)
					{
						StiftelseNYChooseBilaga.SelectedIndex = 0;
					}
					if (StiftelseNYChooseBilaga.Items.Count == 1 && WinSkattMain.Instance.AnyForm.FormExist(925, 1))
					{
						WinSkattMain.Instance.AnyForm.SetField(925010003, ((ComboBoxItem)StiftelseNYChooseBilaga.Items[0]).Content.ToString());
					}
				}
				else if (StiftelseNYChooseBilaga.Items.Count == 0)
				{
					StiftelseNYChooseBilaga.Visibility = Visibility.Collapsed;
					StiftelseNYGetFromPreliminarText.Visibility = Visibility.Collapsed;
				}
			}
			else if (x == "AktieBolag")
			{
				ABChooseBilaga.Items.Clear();
				ABNYChooseBilaga.Items.Clear();
				// The INK2 item is added when either form 135 or form 182 exists.
				if (WinSkattMain.Instance.AnyForm.FormExist(135, 1) || WinSkattMain.Instance.AnyForm.FormExist(182, 1))//INK2
				{
					ComboBoxItem MenuItem = new ComboBoxItem();
					MenuItem.Content = "INK2";
					ABChooseBilaga.Items.Add(MenuItem);

					ComboBoxItem MenuItemNy = new ComboBoxItem();
					MenuItemNy.Content = "INK2";
					ABNYChooseBilaga.Items.Add(MenuItemNy);
				}

				long IMfNo = 409;
				long MNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(IMfNo);
				while (MNo != 0)
				{
					// Without PadRight(13), Substring(9, 4) would throw
					// ArgumentOutOfRangeException on a value shorter than 13 characters. With it,
					// such a value yields a blank-filled string and the instance is skipped.
					String XYear = WinSkattMain.Instance.AnyForm.GetXField(409000001, MNo).PadRight(13).Substring(9, 4);
					if (XYear == "2017" || XYear == "2016")
					{
						ComboBoxItem MenuItem = new ComboBoxItem();
						MenuItem.Content = "4313 - " + MNo;
						ABChooseBilaga.Items.Add(MenuItem);
					}
					else if (XYear == "2018")
					{
						ComboBoxItem MenuItemNy = new ComboBoxItem();
						MenuItemNy.Content = "4313 - " + MNo;
						ABNYChooseBilaga.Items.Add(MenuItemNy);
					}
					MNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(IMfNo, MNo);
				}
				if (ABChooseBilaga.Items.Count > 0)
				{
					ABChooseBilaga.Visibility = Visibility.Visible;
					ABChooseBilaga.Visibility = Visibility.Visible;
					if (typeOfBerakning == TypeOfBerakning.None || ABChooseBilaga.Items.Count == 1)
					{
						ABChooseBilaga.SelectedIndex = 0;
					}
					// A single AktieBolag choice is written to form 905, and a single NY choice
					// goes to form 915.
					if (ABChooseBilaga.Items.Count == 1 && WinSkattMain.Instance.AnyForm.FormExist(905, 1))
					{
						WinSkattMain.Instance.AnyForm.SetField(905010003, ((ComboBoxItem)ABChooseBilaga.Items[0]).Content.ToString());
					}
				}
				else if (ABChooseBilaga.Items.Count == 0)
				{
					ABChooseBilaga.Visibility = Visibility.Collapsed;
					ABChooseBilaga.Visibility = Visibility.Collapsed;
				}
				if (ABNYChooseBilaga.Items.Count > 0)
				{
					ABNYChooseBilaga.Visibility = Visibility.Visible;
					ABNYGetFromPreliminarText.Visibility = Visibility.Visible;
					if (typeOfBerakning == TypeOfBerakning.None || ABNYChooseBilaga.Items.Count == 1)
					{
						ABNYChooseBilaga.SelectedIndex = 0;
					}
					if (ABNYChooseBilaga.Items.Count == 1 && WinSkattMain.Instance.AnyForm.FormExist(915, 1))
					{
						WinSkattMain.Instance.AnyForm.SetField(915010003, ((ComboBoxItem)ABNYChooseBilaga.Items[0]).Content.ToString());
					}
				}
				else if (ABNYChooseBilaga.Items.Count == 0)
				{
					ABNYChooseBilaga.Visibility = Visibility.Collapsed;
					ABNYGetFromPreliminarText.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				// The main return item here is INK4, added when either form 140 or form 217
				// exists. Form 409 instances are listed by year as in the other branches.
				HBChooseBilaga.Items.Clear();
				HBNYChooseBilaga.Items.Clear();
				if (WinSkattMain.Instance.AnyForm.FormExist(140, 1) || WinSkattMain.Instance.AnyForm.FormExist(217, 1))//INK4
				{
					ComboBoxItem MenuItem = new ComboBoxItem();
					MenuItem.Content = "INK4";
					HBChooseBilaga.Items.Add(MenuItem);

					ComboBoxItem MenuItemNy = new ComboBoxItem();
					MenuItemNy.Content = "INK4";
					HBNYChooseBilaga.Items.Add(MenuItemNy);
				}

				long IMfNo = 409;
				long MNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(IMfNo);

				while (MNo != 0)
				{
					String XYear = WinSkattMain.Instance.AnyForm.GetXField(409000001, MNo).PadRight(13).Substring(9, 4);
					if ((XYear == "2017" || XYear == "2016"))
					{
						ComboBoxItem MenuItem = new ComboBoxItem();
						MenuItem.Content = "4313 - " + MNo;
						HBChooseBilaga.Items.Add(MenuItem);
					}
					else if ((XYear == "2018"))
					{
						ComboBoxItem MenuItemNy = new ComboBoxItem();
						MenuItemNy.Content = "4313 - " + MNo;
						HBNYChooseBilaga.Items.Add(MenuItemNy);
					}
					MNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(IMfNo, MNo);
				}

				if (HBChooseBilaga.Items.Count > 0)
				{
					HBChooseBilaga.Visibility = Visibility.Visible;
					HBGetFromPreliminarText.Visibility = Visibility.Visible;
					// Unlike the other lists, this one gets its first item selected only when
					// typeOfBerakning is None, even if it holds a single item.
					if (typeOfBerakning == TypeOfBerakning.None)
					{
						HBChooseBilaga.SelectedIndex = 0;
					}
					// A single choice goes to form 370 here, and a single NY choice goes to form
					// 375.
					if (HBChooseBilaga.Items.Count == 1 && WinSkattMain.Instance.AnyForm.FormExist(370, 1))
					{
						WinSkattMain.Instance.AnyForm.SetField(370000003, ((ComboBoxItem)HBChooseBilaga.Items[0]).Content.ToString());
					}
				}
				else if (HBChooseBilaga.Items.Count == 0 || HBChooseBilaga.Items.Count == 1)
				{
					HBGetFromPreliminarText.Visibility = Visibility.Collapsed;
					HBChooseBilaga.Visibility = Visibility.Collapsed;
				}
				if (HBNYChooseBilaga.Items.Count > 0)
				{
					HBNYChooseBilaga.Visibility = Visibility.Visible;
					HBNYGetFromPreliminarText.Visibility = Visibility.Visible;
					if (typeOfBerakning == TypeOfBerakning.None || HBNYChooseBilaga.Items.Count == 1)
					{
						HBNYChooseBilaga.SelectedIndex = 0;
					}
					if (HBNYChooseBilaga.Items.Count == 1 && WinSkattMain.Instance.AnyForm.FormExist(375, 1))
					{
						WinSkattMain.Instance.AnyForm.SetField(375000003, ((ComboBoxItem)HBNYChooseBilaga.Items[0]).Content.ToString());
					}
				}
				else if (HBNYChooseBilaga.Items.Count == 0)
				{
					HBNYChooseBilaga.Visibility = Visibility.Collapsed;
					HBNYGetFromPreliminarText.Visibility = Visibility.Collapsed;
				}
			}
		}

		/// <summary>
		/// Handles a selection change in any of the lists. The sender is ignored: typeOfBerakning
		/// decides which list is read, which form field receives the text, and which refresh runs.
		/// </summary>
		private void Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBoxItem comboBoxItem;
			String content;
			switch (typeOfBerakning)
			{
				case (TypeOfBerakning.Fysiker):
					// SelectedItem is null after SetComboBoxItems clears the items or when nothing
					// is chosen, so nothing is written in that case.
					if (FysikerChooseBilaga.SelectedItem != null)
					{
						comboBoxItem = (ComboBoxItem)FysikerChooseBilaga.SelectedItem;
						content = comboBoxItem.Content.ToString();
						// Writes the same field that SetComboBoxItems fills for a single item, so
						// a manual pick and an automatic one end up in the same place.
						WinSkattMain.Instance.AnyForm.SetField(900010037, content);
						// Passes true when the chosen item is one of the attachment forms rather
						// than INK1. For example, "4314 - 2" passes true and "INK1" passes false.
						UpdateForPD4XXX(!content.Contains("INK1"));
						
						// Values are reloaded and recalculated only when this calculation's auto
						// box is ticked; otherwise only the field and the PD state change.
						if ((bool)Fysiker_Auto.IsChecked)
						{
							// The number passed to GetValuesFromForms differs per calculation: 1
							// and 2 for the Fysiker lists, 3 and 4 for AktieBolag, 5 and 6 for
							// Stiftelse. The key passed to Sum is also per calculation.
							WinSkattMain.Instance.AnyForm.GetValuesFromForms(1);
							Sum("SB");
						}
						break;
					}
					break;
				case (TypeOfBerakning.FysikerNY):
					if (FysikerNYChooseBilaga.SelectedItem != null)
					{
						comboBoxItem = (ComboBoxItem)FysikerNYChooseBilaga.SelectedItem;
						content = comboBoxItem.Content.ToString();
						WinSkattMain.Instance.AnyForm.SetField(910010037, content);
						UpdateForPD4XXX(!content.Contains("INK1"));
						
						if ((bool)FysikerNY_Auto.IsChecked)
						{
							WinSkattMain.Instance.AnyForm.GetValuesFromForms(2);
							Sum("SBNY");
						}
					}
					break;
				case (TypeOfBerakning.Stiftelse):
					if (StiftelseChooseBilaga.SelectedItem != null)
					{
						comboBoxItem = (ComboBoxItem)StiftelseChooseBilaga.SelectedItem;
						content = comboBoxItem.Content.ToString();
						WinSkattMain.Instance.AnyForm.SetField(920010003, content);
						// The Stiftelse, AktieBolag and Handelsbolag cases call UpdateForPD4313,
						// with true unless the chosen text contains that kind's main return name.
						UpdateForPD4313(!content.Contains("INK3"));

						if ((bool)Stiftelse_Auto.IsChecked)
						{
							WinSkattMain.Instance.AnyForm.GetValuesFromForms(5);
							// Stiftelse and AktieBolag pass a second argument of 2 to Sum; the
							// Fysiker and Handelsbolag cases call Sum with the key alone.
							Sum("SS", 2);
						}
					}
					break;
				case (TypeOfBerakning.StiftelseNY):
					if (StiftelseNYChooseBilaga.SelectedItem != null)
					{
						comboBoxItem = (ComboBoxItem)StiftelseNYChooseBilaga.SelectedItem;
						content = comboBoxItem.Content.ToString();
						WinSkattMain.Instance.AnyForm.SetField(925010003, content);
						UpdateForPD4313(!content.Contains("INK3"));

						if ((bool)Stiftelse_AutoNY.IsChecked)
						{
							WinSkattMain.Instance.AnyForm.GetValuesFromForms(6);
							Sum("SSNY", 2);
						}
					}
					break;
				case (TypeOfBerakning.Aktiebolag):
					if (ABChooseBilaga.SelectedItem != null)
					{
						comboBoxItem = (ComboBoxItem)ABChooseBilaga.SelectedItem;
						content = comboBoxItem.Content.ToString();
						WinSkattMain.Instance.AnyForm.SetField(905010003, content);
						UpdateForPD4313(!content.Contains("INK2"));

						if ((bool)Aktiebolag_Auto.IsChecked)
						{
							WinSkattMain.Instance.AnyForm.GetValuesFromForms(3);
							Sum("BS", 2);
						}
					}
					break;
				case (TypeOfBerakning.AktiebolagNY):
					if (ABNYChooseBilaga.SelectedItem != null)
					{
						comboBoxItem = (ComboBoxItem)ABNYChooseBilaga.SelectedItem;
						content = comboBoxItem.Content.ToString();
						WinSkattMain.Instance.AnyForm.SetField(915010003, content);
						UpdateForPD4313(!content.Contains("INK2"));

						if ((bool)Aktiebolag_AutoNY.IsChecked)
						{
							WinSkattMain.Instance.AnyForm.GetValuesFromForms(4);
							Sum("BSNY", 2);
						}
					}
					break;
				case (TypeOfBerakning.Handelsbolag):
					if (HBChooseBilaga.SelectedItem != null)
					{
						comboBoxItem = (ComboBoxItem)HBChooseBilaga.SelectedItem;
						content = comboBoxItem.Content.ToString();
						WinSkattMain.Instance.AnyForm.SetField(370000003, content);
						UpdateForPD4313(!content.Contains("INK4"));
						if ((bool)HB_Auto.IsChecked)
						{
							// Handelsbolag calculations reload values through GetValuesFromHB with
							// the current calculation type, not through GetValuesFromForms.
							GetValuesFromHB(typeOfBerakning);
							Sum("SH");
						}
					}
					break;
				case (TypeOfBerakning.HandelsbolagNY):
					if (HBNYChooseBilaga.SelectedItem != null)
					{
						comboBoxItem = (ComboBoxItem)HBNYChooseBilaga.SelectedItem;
						content = comboBoxItem.Content.ToString();
						WinSkattMain.Instance.AnyForm.SetField(375000003, content);
						UpdateForPD4313(!content.Contains("INK4"));
					if ((bool) HB_AutoNY.IsChecked)
					{
						// The NY case also passes typeOfBerakning, here HandelsbolagNY, so
						// GetValuesFromHB receives the NY type before Sum runs with "SHNY".
						GetValuesFromHB(typeOfBerakning);
						Sum("SHNY");
					}
				}
					break;
			}
		}
		#endregion
	}
}
