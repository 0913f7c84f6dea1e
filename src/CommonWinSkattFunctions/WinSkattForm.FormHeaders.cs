/*
 * Fills the header fields of the form being shown with the person details held in BasInfo (person
 * number, name, street, zip code, city, country and care-of address) and, for some forms, with
 * AppData values such as RakenAr, Kommun and the three tax figures. The one static method,
 * SetHeader, switches on form.FormNo, and each case writes its values through
 * WinSkattMain.Instance.AnyForm.SetField. Each target is addressed by
 * MakeControlNo(form.FormNo*1000, index), and form.MultNo is passed along with every write. Apart
 * from one fixed literal, every value comes from the shared WinSkattMain.Instance, so BasInfo and
 * AppData must be populated before the call. A form number that no case lists passes through the
 * switch and nothing is written.
 */
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Resources;

using CoreCommonTypes;
using CoreMainForm;
using CoreWarningManager;
using WinSkattInfo;
using WinSkattMainClass;

namespace CommonWinSkattFunctions
{
    /// <summary>
    /// The Skatt-application main-class for forms
    /// </summary>
    public partial class WinSkattForm : MainForm
    {
        /// <summary>
        /// Set header for the various forms
        /// </summary>
        public static void SetHeader(CoreFormModel.Form form)
        {
            // Each case section decides which field indices receive which values, and those
            // indices differ from form to form. PersonNo, for example, goes to index 5 on form
            // 430, to 7 on form 190 and to 21 on form 187. There is no default branch, so an
            // unlisted FormNo such as 100 matches nothing and the method returns without setting a
            // field.
            switch (form.FormNo)
            {
                // Forms 430 and 440 share one layout. The base passed to MakeControlNo is
                // FormNo*1000, so 430 gives 430000 and 440 gives 440000, each paired with the
                // indices 5, 6, 20 and 21 below.
                case 430:
                case 440:
                    {
                        // Every SetField call in this method passes form.MultNo unchanged as its
                        // third argument. Only the control number and the value differ from call
                        // to call.
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 5), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo * 1000, 6), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        // COadress is read through .Length, so it must be non-null here, or a
                        // NullReferenceException is thrown before any address is written. With
                        // care-of "C" and street "S", field 20 gets "C, S". With an empty care-of
                        // value it gets just "S", so no leading comma appears.
                        if (WinSkattMain.Instance.BasInfo.COadress.Length > 0)
                        {
                            WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo * 1000, 20), WinSkattMain.Instance.BasInfo.COadress + ", " + WinSkattMain.Instance.BasInfo.StreetAdress, form.MultNo);
                        }
                        else
                        {
                            WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo * 1000, 20), WinSkattMain.Instance.BasInfo.StreetAdress, form.MultNo);
                        }
                        // Zip code and city are joined with one space into a single field. ZipCode
                        // "Z" and City "K" give "Z K". If both are empty, the field still receives
                        // a lone space.
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo * 1000, 21), WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City, form.MultNo);
                    }
                    break;

                // Form 400 puts the whole postal address on one line in field 3, unlike most
                // forms, which keep street and zip/city in separate fields.
                case 400:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        // StreetAdress must be non-null because its .Length is read. Street "S",
                        // zip "Z" and city "K" give "S, Z K". An empty street drops the "S, "
                        // prefix and writes "Z K".
                        if (WinSkattMain.Instance.BasInfo.StreetAdress.Length > 0)
                        {
                            WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo * 1000, 3), WinSkattMain.Instance.BasInfo.StreetAdress + ", " + WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City, form.MultNo);
                        }
                        else
                        {
                            WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo * 1000, 3), WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City, form.MultNo);
                        }
                        // The person number is written last here, at index 5, the same index that
                        // forms 430/440 use for it.
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo * 1000, 5), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Forms 140 and 217 get the fullest header: person number, name, street, zip plus
                // city, country and care-of address, each in its own field. COadress is written as
                // it is, so an empty value sets field 200 to an empty string instead of leaving it
                // alone.
                case 140:
                case 217:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 5), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 10), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 11), WinSkattMain.Instance.BasInfo.StreetAdress, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 12), WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 14), WinSkattMain.Instance.BasInfo.Country, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo * 1000, 200), WinSkattMain.Instance.BasInfo.COadress, form.MultNo);
                    }
                    break;

                // The same six values as 140/217 are written at different indices: name at 12,
                // person number at 7, street at 13, zip/city at 14 and country at 180. Care-of
                // stays at index 200, which 140/217, 135/182 and 102 use as well.
                case 190:
                case 214:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 12), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 7), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 13), WinSkattMain.Instance.BasInfo.StreetAdress, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 14), WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 180), WinSkattMain.Instance.BasInfo.Country, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 200), WinSkattMain.Instance.BasInfo.COadress, form.MultNo);
                    }
                    break;

                // This is a third variant of the full header. Only the indices change, with name
                // at 9 and country at 120.
                case 135:
                case 182:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 5), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 9), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 10), WinSkattMain.Instance.BasInfo.StreetAdress, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 11), WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 120), WinSkattMain.Instance.BasInfo.Country, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo * 1000, 200), WinSkattMain.Instance.BasInfo.COadress, form.MultNo);
                    }
                    break;

                // Form 660 mixes BasInfo with AppData. It takes RakenAr from the base AppData type
                // and Kommun and the tax values from WinSkattAppData.
                case 660:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        // RakenAr is read without a cast, so every form that shows it depends only
                        // on the base AppData type.
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 5), WinSkattMain.Instance.AppData.RakenAr, form.MultNo);
                        // AppData is cast with "as", which yields null rather than throwing when
                        // the object is not a WinSkattAppData. The member access that follows
                        // would then throw NullReferenceException, so AppData must be a
                        // WinSkattAppData whenever form 660 or form 102 is shown.
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), (WinSkattMain.Instance.AppData as WinSkattAppData).Kommun, form.MultNo);
                        // KommunSkatt, ForsamlingsSkatt and BegravningsSkatt are combined with +
                        // into one value for field 4. The cast is repeated for each operand, so it
                        // is evaluated three times.
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 4), (WinSkattMain.Instance.AppData as WinSkattAppData).KommunSkatt + (WinSkattMain.Instance.AppData as WinSkattAppData).ForsamlingsSkatt + (WinSkattMain.Instance.AppData as WinSkattAppData).BegravningsSkatt, form.MultNo);
                    }
                    break;

                // Form 102 leads with Kommun at index 5 and otherwise follows the full-header
                // pattern: person number 6, name 7, street 8, zip/city 9, country 60 and care-of
                // 200. The tax values follow at 950 and 951.
                case 102:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 5), (WinSkattMain.Instance.AppData as WinSkattAppData).Kommun, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 6), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 7), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 8), WinSkattMain.Instance.BasInfo.StreetAdress, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 9), WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 60), WinSkattMain.Instance.BasInfo.Country, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo * 1000, 200), WinSkattMain.Instance.BasInfo.COadress, form.MultNo);
                        // Unlike form 660, which merges all three tax values into one field, form
                        // 102 keeps KommunSkatt alone at 950 and combines only ForsamlingsSkatt
                        // and BegravningsSkatt at 951.
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 950), (WinSkattMain.Instance.AppData as WinSkattAppData).KommunSkatt, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 951), (WinSkattMain.Instance.AppData as WinSkattAppData).ForsamlingsSkatt + (WinSkattMain.Instance.AppData as WinSkattAppData).BegravningsSkatt, form.MultNo);
                    }
                    break;

                // Form 421 uses indices 1 to 4: name at 1, street at 2, zip plus city at 3 and
                // person number at 4.
                case 421:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 4), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.BasInfo.StreetAdress, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City, form.MultNo);
                    }
                    break;

                // Form 422 matches 421 at indices 1, 2 and 4 but splits the postal line. ZipCode
                // alone goes to 3 and City alone to 5, so no space-joined string is built.
                case 422:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 4), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.BasInfo.StreetAdress, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.BasInfo.ZipCode, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 5), WinSkattMain.Instance.BasInfo.City, form.MultNo);
                    }
                    break;

                // Forms 420, 423, 424, 426 and 427 keep 421's indices for person number (4) and
                // name (1) but receive no address. This section has no braces block, unlike most
                // others; its statements still belong to the case section up to the break.
                case 420:
                case 423:
                case 424:
                case 426:
                case 427:
                    WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 4), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                    break;

                // Form 846 takes person number, name, street and zip plus city at indices 1 to 4,
                // in that order.
                case 846:
                    WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                    WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.BasInfo.StreetAdress, form.MultNo);
                    WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 4), WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City, form.MultNo);
                    break;

                // These seven forms share name at 20 and person number at 21. Form 387 further
                // down uses the same pair of indices.
                case 187:
                case 188:
                case 198:
                case 199:
                case 249:
                case 354:
                case 450:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 20), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 21), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Form 429 puts name at 11 and person number at 12.
                case 429:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 11), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 12), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Form 730 adds RakenAr at index 2, between name at 1 and person number at 3.
                case 730:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.AppData.RakenAr, form.MultNo);
                    }
                    break;

                // Form 595 uses the same name and person indices as 730 (1 and 3) but puts RakenAr
                // at 7.
                case 595:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 7), WinSkattMain.Instance.AppData.RakenAr, form.MultNo);
                    }
                    break;

                // Six forms share name at 1 and person number at 3. The inner test then singles
                // out 555, the only one in this group that also gets RakenAr, at index 6. A form
                // number added to this group without changing that test gets no RakenAr.
                case 500:
                case 501:
                case 505:
                case 526:
                case 527:
                case 555:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        if (form.FormNo == 555)
                        {
                            WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 6), WinSkattMain.Instance.AppData.RakenAr, form.MultNo);
                        }
                    }
                    break;

                // These eight forms take name, person number and RakenAr at the consecutive
                // indices 1, 2 and 3.
                case 545:
                case 546:
                case 547:
                case 548:
                case 614:
                case 710:
                case 820:
                case 970:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.AppData.RakenAr, form.MultNo);
                    }
                    break;

                // These forms use the same name/person pair at 1 and 3 as the 500 group, but with
                // no RakenAr branch.
                case 330:
                case 510:
                case 515:
                case 525:
                case 616:
                case 618:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Form 530 differs from the 545 group only in putting name at 10 instead of 1.
                // Person number and RakenAr stay at 2 and 3.
                case 530:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 10), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.AppData.RakenAr, form.MultNo);
                    }
                    break;

                // Form 650 writes name, person number and RakenAr at 40, 41 and 42.
                case 650:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 40), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 41), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 42), WinSkattMain.Instance.AppData.RakenAr, form.MultNo);
                    }
                    break;

                // The largest group, thirty form numbers, takes only name at 1 and person number
                // at 2.
                case 110:
                case 115:
                case 120:
                case 180:
                case 195:
                case 196:
                case 197:
                case 200:
                case 206:
                case 210:
                case 220:
                case 225:
                case 227:
                case 235:
                case 240:
                case 241:
                case 242:
                case 250:
                case 265:
                case 266:
                case 270:
                case 272:
                case 535:
                case 540:
                case 560:
                case 565:
                case 570:
                case 575:
                case 620:
                case 647:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Forms 850, 855, 860 and 865 write the same two indices as the group above, from
                // a case section of their own.
                case 850:
                case 855:
                case 860:
                case 865:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Forms 143, 144, 146 and 147 put person number at 10 and name at 11. The 186
                // group below uses the same two indices the other way round, so a form moved
                // between these groups swaps its two values.
                case 143:
                case 144:
                case 146:
                case 147:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 10), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 11), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                    }
                    break;

                // These six forms put name at 10 and person number at 11.
                case 186:
                case 222:
                case 245:
                case 386:
                case 435:
                case 591:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 10), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 11), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Form 205 puts name at 3 and person number at 4.
                case 205:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 4), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Form 700 writes name and person number at the high indices 90 and 91.
                case 700:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 90), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 91), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Form 207 puts name at 2 and person number at 3.
                case 207:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Form 181 puts name at 4 and person number at 5.
                case 181:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 4), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 5), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Form 228 writes name and person number at 501 and 502.
                case 228:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 501), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 502), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Forms 189 and 223 put name at 15 and person number at 16. Like the 420 section,
                // this one has no braces block.
                case 189:
                case 223:
                    WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 15), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                    WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 16), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    break;

                // Forms 613 and 830 share name at 3 and person number at 2, and both fill index 4,
                // but from different sources. 613 gets a fixed string literal, while 830 gets
                // AppData.RakenAr, so the 613 value does not follow RakenAr.
                case 613:
                case 830:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        if (form.FormNo == 613)
                        {
                            WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 4), "2017-1231", form.MultNo);
                        }
                        else
                        {
                            WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 4), WinSkattMain.Instance.AppData.RakenAr, form.MultNo);
                        }
                    }
                    break;

                // Form 185 puts name at 1 and person number at 100.
                case 185:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 100), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Form 542 writes name and person number at 100 and 101.
                case 542:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 100), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 101), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Forms 589 and 604 share name at 1 and person number at 7. Through the inner
                // test, only 604 also gets RakenAr, at 5.
                case 589:
                case 604:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 7), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        if (form.FormNo == 604)
                        {
                            WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 5), WinSkattMain.Instance.AppData.RakenAr, form.MultNo);
                        }
                    }
                    break;

                // Forms 585 and 590 put name at 1 and person number at 3.
                case 585:
                case 590:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 3), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // From here on, several groups write only the person number, with no name or
                // address. The semicolon after this block's closing brace is an empty statement
                // and has no effect.
                case 136:
                case 137:
                case 183:
                case 216:
                case 630:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 1), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    };
                    break;

                // Forms 145 and 221 get only the person number, at index 2.
                case 145:
                case 221:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 2), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    };
                    break;

                // Forms 202 and 212 get only the person number, at index 10.
                case 202:
                case 212:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 10), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Forms 191 and 194 get only the person number, at index 11.
                case 191:
                case 194:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 11), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // These eight forms get only the person number, at index 20.
                case 141:
                case 203:
                case 204:
                case 209:
                case 213:
                case 215:
                case 218:
                case 219:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 20), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Form 338 applies form 400's one-line address rule at indices 20 to 22. Person
                // number goes to 22, name to 20, and index 21 gets either "street, zip city" or,
                // when StreetAdress is empty, just "zip city".
                case 338:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 22), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 20), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        // StreetAdress must be non-null, as in form 400. Street "S", zip "Z" and
                        // city "K" give "S, Z K" at 21.
                        if (WinSkattMain.Instance.BasInfo.StreetAdress.Length > 0)
                        {
                            WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 21), WinSkattMain.Instance.BasInfo.StreetAdress + ", " + WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City, form.MultNo);
                        }
                        else
                        {
                            WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 21), WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City, form.MultNo);
                        }
                    }
                    break;

                // Form 387 puts name at 20 and person number at 21, the same indices as the 187
                // group.
                case 387:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 20), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 21), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;

                // Form 339 writes name at 10, person number at 11, street at 12 and the
                // space-joined zip and city at 13.
                case 339:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 11), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 10), WinSkattMain.Instance.BasInfo.Name, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 12), WinSkattMain.Instance.BasInfo.StreetAdress, form.MultNo);
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 13), WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City, form.MultNo);
                    }
                    break;

                // Form 170 gets only the person number, at index 11. Its break ends the switch,
                // and the method returns with no value.
                case 170:
                    {
                        WinSkattMain.Instance.AnyForm.SetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo*1000, 11), WinSkattMain.Instance.BasInfo.PersonNo, form.MultNo);
                    }
                    break;
            }
        }
    }
}
