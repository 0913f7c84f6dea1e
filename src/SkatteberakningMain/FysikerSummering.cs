/*
 * Runs the private-person tax calculation for the current year (form 900) or the next (form 910)
 * and shows its results in the window. Each summary method builds a fresh input, output and
 * calculator set and hands it to FysikerBerakning, which creates and seeds the form on first use,
 * pulls the dialog figures from form 931 or 933 into it, loads the input fields into the input
 * object, runs Compute, and writes changed inputs and the results back. FysikerDialogfalt moves
 * figures between the two forms through fixed tables of offset pairs, in either direction.
 * FysikerVisa then reads the stored results into the boxes named with the given prefix, so it must
 * run after the calculation.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using WinSkattInfo;
using WinSkattMainClass;

namespace SkatteberakningMain
{
    public partial class Skatteberakning : System.Windows.Window
    {
        /// <summary>
        /// Private person (INK1), current year: form 900 is read into Fysiker_Indata, Fysiker.Compute
        /// runs with aChoice, and the results are written back to 900 and shown in the Fysiker_ boxes.
        /// </summary>
        private void FysikerSummering(long aChoice)
        {
            // A new input, output and calculator set is made on every run, so nothing carries over
            // between runs except what is stored in form 900 and its dialog form.
            Fysiker_Indata fysIn = new Fysiker_Indata();
            Fysiker_Utdata fysUt = new Fysiker_Utdata();
            // fysIn and fysUt are given to the calculator here and passed again to
            // FysikerBerakning, which fills fysIn before Compute and reads fysUt after it.
            Fysiker fys = new Fysiker(fysIn, fysUt);

            // The calculation must finish first, because FysikerVisa only reads what
            // FysikerBerakning stored in form 900.
            FysikerBerakning(900, fys, fysIn, fysUt, aChoice);
            // FysikerChooseBilaga is the combo box that FysikerVisa sets from the stored
            // attachment text.
            FysikerVisa(900, "Fysiker", FysikerChooseBilaga);
        }

        /// <summary>
        /// Private person, next year: the same on form 910 with Fysiker_New, shown in the FysikerNY_ boxes.
        /// </summary>
        private void FysikerNYSummering(long aChoice)
        {
            // The _New objects are passed where FysikerBerakning takes Fysiker, Fysiker_Indata and
            // Fysiker_Utdata, so inside it they are used through those types.
            Fysiker_Indata_New fysIn = new Fysiker_Indata_New();
            Fysiker_Utdata_New fysUt = new Fysiker_Utdata_New();
            Fysiker_New fys = new Fysiker_New(fysIn, fysUt);

            // Form 910 also makes FysikerBerakning take the three municipal rates from the form
            // and move the next-year dialog boxes.
            FysikerBerakning(910, fys, fysIn, fysUt, aChoice);
            FysikerVisa(910, "FysikerNY", FysikerNYChooseBilaga);
        }

        /// <summary>
        /// Reads form formNo (900 or 910, same field layout) into fysIn, runs the calculation and writes
        /// inputs the calculation changes and the results (formNo005xxx, numbered as in the company
        /// form 905) back. The rates and limits (formNo010xxx) are seeded from the calculator's own
        /// values when the form is first created, so a value edited in the form wins afterwards.
        /// </summary>
        private void FysikerBerakning(long formNo, Fysiker fys, Fysiker_Indata fysIn, Fysiker_Utdata fysUt, long aChoice)
        {
            // A field address is the form number times one million plus the box number; for form
            // 900, box 10005 is 900010005.
            long f = formNo * 1000000;

            //Skapar skärmen om den inte redan skapats.
            if (!WinSkattMain.Instance.AnyForm.FormExist(formNo, 1))
            {
                // The seed values come from the just-constructed fysIn, so they are whatever it
                // holds after fysIn and fys were created, before any field has been read into it.
                WinSkattMain.Instance.CreateForm(formNo, 1);

                // The break points and BASBELOPP are read back later with a cast to long, so a
                // fraction edited into these boxes is dropped.
                WinSkattMain.Instance.AnyForm.SetField(f + 10001, fysIn.BRYTPUNKT_TAX_AR_MINUS_4);
                WinSkattMain.Instance.AnyForm.SetField(f + 10002, fysIn.BRYTPUNKT_TAX_AR_MINUS_3);
                WinSkattMain.Instance.AnyForm.SetField(f + 10003, fysIn.BRYTPUNKT_TAX_AR_MINUS_2);
                WinSkattMain.Instance.AnyForm.SetField(f + 10004, fysIn.BRYTPUNKT_TAX_AR_MINUS_1);
                WinSkattMain.Instance.AnyForm.SetField(f + 10005, fysIn.BASBELOPP);
                WinSkattMain.Instance.AnyForm.SetField(f + 10007, fysIn.BRYTPUNKT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10008, fysIn.BRYTPUNKT_HIGH);
                // Percentages and weights are kept as plain numbers in the form and read back
                // without conversion.
                WinSkattMain.Instance.AnyForm.SetField(f + 10009, fysIn.INKOMST_PROCENT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10010, fysIn.INKOMST_PROCENT_HIGH);
                WinSkattMain.Instance.AnyForm.SetField(f + 10013, fysIn.BASBELOPP_VIKT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10014, fysIn.GRUNDAVDRAG_BAS_VIKT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10015, fysIn.GRUNDAVDRAG_PENSIONARS_VIKT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10016, fysIn.KOD_11_13_VIKT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10017, fysIn.KOD_21_23_VIKT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10018, fysIn.HUNDRA_AVRUNDNING);
                WinSkattMain.Instance.AnyForm.SetField(f + 10019, fysIn.STATSLANERANTA);
                WinSkattMain.Instance.AnyForm.SetField(f + 10020, fysIn.KAPSKATT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10021, fysIn.FORMOGENHETS_PROCENT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10022, fysIn.EXPANSIONSMEDEL_PROCENT);
                // PENSIONARSAR is written with SetField but read back with GetXField, so the form
                // keeps it as text.
                WinSkattMain.Instance.AnyForm.SetField(f + 10023, fysIn.PENSIONARSAR);
                // Boxes 84 and 86 to 91 are ordinary input boxes, not constants, yet they are
                // seeded too so the first read returns fysIn's saved percentages; Dialogfalt pairs
                // them with dialog boxes 20005 to 20017.
                WinSkattMain.Instance.AnyForm.SetField(f + 84, fysIn.sparadSjukforsakringsProcent_NY);
                WinSkattMain.Instance.AnyForm.SetField(f + 86, fysIn.sparadEfterlevandeProcent);
                WinSkattMain.Instance.AnyForm.SetField(f + 87, fysIn.sparadAldersProcent);
                WinSkattMain.Instance.AnyForm.SetField(f + 88, fysIn.sparadForaldraForsakringsProcent);
                WinSkattMain.Instance.AnyForm.SetField(f + 89, fysIn.sparadArbetsSkadeProcent);
                WinSkattMain.Instance.AnyForm.SetField(f + 90, fysIn.sparadArbetsmarknadsAvgiftsProcent);
                WinSkattMain.Instance.AnyForm.SetField(f + 91, fysIn.sparadLoneAvgiftsProcent);
                // manaderISverige, raknarGenerellNedsAuto and antalVardeEnheterFastighetsAvgift
                // are input boxes seeded once as well; the flag is stored as 1 or 0, the form
                // every boolean read below expects.
                WinSkattMain.Instance.AnyForm.SetField(f + 9, fysIn.manaderISverige);
                WinSkattMain.Instance.AnyForm.SetField(f + 178, fysIn.raknarGenerellNedsAuto ? 1 : 0);
                WinSkattMain.Instance.AnyForm.SetField(f + 133, fysIn.antalVardeEnheterFastighetsAvgift);
                // The calculator's fee rates go to 10024 to 10036, and the current own-fee
                // percentages to the 10040 range, apart from the saved ones in 84 to 91.
                WinSkattMain.Instance.AnyForm.SetField(f + 10024, fysIn.PENSIONSAVGIFT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10027, fysIn.LONESKATTS_PROCENT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10031, fysIn.ARBETSSKADE_PROCENT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10032, fysIn.LONEAVGIFT_PROCENT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10033, fysIn.ARBETSMARKNADSAVGIFT_PROCENT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10034, fysIn.EFTERLEVANDE_PROCENT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10035, fysIn.ALDER_PROCENT);
                WinSkattMain.Instance.AnyForm.SetField(f + 10036, fysIn.FORALDRAFORSAKRING_PROCENT);
                // sjukforsakringsProcent_NY is seeded into 10048, after the other current
                // percentages in 10040 to 10046, and read back from the same box.
                WinSkattMain.Instance.AnyForm.SetField(f + 10048, fysIn.sjukforsakringsProcent_NY);
                WinSkattMain.Instance.AnyForm.SetField(f + 10040, fysIn.arbetsSkadeProcent);
                WinSkattMain.Instance.AnyForm.SetField(f + 10041, fysIn.arbetsmarknadsAvgiftsProcent);
                WinSkattMain.Instance.AnyForm.SetField(f + 10042, fysIn.loneAvgiftsProcent);
                WinSkattMain.Instance.AnyForm.SetField(f + 10044, fysIn.efterlevandeProcent);
                WinSkattMain.Instance.AnyForm.SetField(f + 10045, fysIn.aldersProcent);
                WinSkattMain.Instance.AnyForm.SetField(f + 10046, fysIn.foraldraForsakringsProcent);
                // The sickness insurance limits and waiting-day rates fill 10094 to 10099, past
                // the per-year income groups that start at 10052.
                WinSkattMain.Instance.AnyForm.SetField(f + 10094, fysIn.MAX_SJUKFORSAKRINGS_PROCENT_NY);
                WinSkattMain.Instance.AnyForm.SetField(f + 10095, fysIn.SJUKFORSAKRINGS_PROCENT_NY);
                WinSkattMain.Instance.AnyForm.SetField(f + 10096, fysIn.SJUK_FJORTON_KARENSDAGAR);
                WinSkattMain.Instance.AnyForm.SetField(f + 10097, fysIn.SJUK_TRETTIO_KARENSDAGAR_NY);
                WinSkattMain.Instance.AnyForm.SetField(f + 10098, fysIn.SJUK_SEXTIO_KARENSDAGAR);
                WinSkattMain.Instance.AnyForm.SetField(f + 10099, fysIn.SJUK_NITTIO_KARENSDAGAR);
                // The sambo group starts at 10052 and the six year groups at 10058, 10064, 10070,
                // 10076, 10082 and 10088, each six boxes wide with its second box left out here;
                // 10053 is filled from dialog box 10138 for form 910, and 10089 holds
                // reduktionMikroEl.
                WinSkattMain.Instance.AnyForm.SetField(f + 10052, fysIn.samboKommunalSkatt);
                WinSkattMain.Instance.AnyForm.SetField(f + 10054, fysIn.samboStatligInkomstSkatt);
                WinSkattMain.Instance.AnyForm.SetField(f + 10055, fysIn.samboStatligSkattKap);
                WinSkattMain.Instance.AnyForm.SetField(f + 10056, fysIn.samboSkattepliktigInkomst);
                WinSkattMain.Instance.AnyForm.SetField(f + 10057, fysIn.samboInkomstKap);
                // For year group n the box is 10058 + 6 * (n - 1) + k, e.g. year 3's
                // skattepliktigInkomst is 10058 + 12 + 4 = 10074.
                WinSkattMain.Instance.AnyForm.SetField(f + 10058, fysIn.kommunalSkatt1);
                WinSkattMain.Instance.AnyForm.SetField(f + 10060, fysIn.statligInkomstSkatt1);
                WinSkattMain.Instance.AnyForm.SetField(f + 10061, fysIn.statligSkattKap1);
                WinSkattMain.Instance.AnyForm.SetField(f + 10062, fysIn.skattepliktigInkomst1);
                WinSkattMain.Instance.AnyForm.SetField(f + 10063, fysIn.inkomstKap1);
                WinSkattMain.Instance.AnyForm.SetField(f + 10064, fysIn.kommunalSkatt2);
                WinSkattMain.Instance.AnyForm.SetField(f + 10066, fysIn.statligInkomstSkatt2);
                WinSkattMain.Instance.AnyForm.SetField(f + 10067, fysIn.statligSkattKap2);
                WinSkattMain.Instance.AnyForm.SetField(f + 10068, fysIn.skattepliktigInkomst2);
                WinSkattMain.Instance.AnyForm.SetField(f + 10069, fysIn.inkomstKap2);
                WinSkattMain.Instance.AnyForm.SetField(f + 10070, fysIn.kommunalSkatt3);
                WinSkattMain.Instance.AnyForm.SetField(f + 10072, fysIn.statligInkomstSkatt3);
                WinSkattMain.Instance.AnyForm.SetField(f + 10073, fysIn.statligSkattKap3);
                WinSkattMain.Instance.AnyForm.SetField(f + 10074, fysIn.skattepliktigInkomst3);
                WinSkattMain.Instance.AnyForm.SetField(f + 10075, fysIn.inkomstKap3);
                WinSkattMain.Instance.AnyForm.SetField(f + 10076, fysIn.kommunalSkatt4);
                WinSkattMain.Instance.AnyForm.SetField(f + 10078, fysIn.statligInkomstSkatt4);
                WinSkattMain.Instance.AnyForm.SetField(f + 10079, fysIn.statligSkattKap4);
                WinSkattMain.Instance.AnyForm.SetField(f + 10080, fysIn.skattepliktigInkomst4);
                WinSkattMain.Instance.AnyForm.SetField(f + 10081, fysIn.inkomstKap4);
                WinSkattMain.Instance.AnyForm.SetField(f + 10082, fysIn.kommunalSkatt5);
                WinSkattMain.Instance.AnyForm.SetField(f + 10084, fysIn.statligInkomstSkatt5);
                WinSkattMain.Instance.AnyForm.SetField(f + 10085, fysIn.statligSkattKap5);
                WinSkattMain.Instance.AnyForm.SetField(f + 10086, fysIn.skattepliktigInkomst5);
                WinSkattMain.Instance.AnyForm.SetField(f + 10087, fysIn.inkomstKap5);
                WinSkattMain.Instance.AnyForm.SetField(f + 10088, fysIn.kommunalSkatt6);
                WinSkattMain.Instance.AnyForm.SetField(f + 10090, fysIn.statligInkomstSkatt6);
                WinSkattMain.Instance.AnyForm.SetField(f + 10091, fysIn.statligSkattKap6);
                WinSkattMain.Instance.AnyForm.SetField(f + 10092, fysIn.skattepliktigInkomst6);
                WinSkattMain.Instance.AnyForm.SetField(f + 10093, fysIn.inkomstKap6);
                // reduktionGava and reduktionMikroEl are seeded last and read back near the end of
                // the input block.
                WinSkattMain.Instance.AnyForm.SetField(f + 10109, fysIn.reduktionGava);
                WinSkattMain.Instance.AnyForm.SetField(f + 10089, fysIn.reduktionMikroEl);
            }

            // The dialogs keep their figures in form 931 (933 next year), as the company's do in 935.
            long d = (formNo == 900 ? 931 : 933) * 1000000L;
            // d / 1000000 gives 931 or 933 back for FormExist and CreateForm, which take the bare
            // form number. A dialog form that does not exist yet is created empty and nothing is
            // copied from it, so form formNo keeps its own figures on that run; with an existing
            // one, every run except aChoice 2 overwrites the form's boxes with the dialog's before
            // they are read below.
            if (!WinSkattMain.Instance.AnyForm.FormExist(d / 1000000, 1))
                WinSkattMain.Instance.CreateForm(d / 1000000, 1);
            else if (aChoice != 2)
                FysikerDialogfalt(f, d, formNo, false);

            // Name, personal number and addresses come from BasInfo on every run and are not
            // stored in the form.
            fysIn.namn = WinSkattMain.Instance.BasInfo.Name;
            fysIn.pNr = WinSkattMain.Instance.BasInfo.PersonNo;
            fysIn.streetAdress = WinSkattMain.Instance.BasInfo.StreetAdress;
            fysIn.postAdress = WinSkattMain.Instance.BasInfo.ZipCode;
            fysIn.lkfKod = ((WinSkattAppData)WinSkattMain.Instance.AppData).LkfKod;
            // Replaced below by box 16 of the form, so the form's value is the one Compute sees.
            fysIn.medlemISvenskaKyrkan = ((WinSkattAppData)WinSkattMain.Instance.AppData).MedlemISvenskaKyrkan;
            // The three rates from AppData hold for form 900; for 910 they are replaced just
            // below.
            fysIn.kommunalSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).KommunSkatt;
            fysIn.forsamlingsSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).ForsamlingsSkatt;
            fysIn.begravningsSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).BegravningsSkatt;
            fysIn.kommun = ((WinSkattAppData)WinSkattMain.Instance.AppData).Kommun;
            // kommun and forsamling come from AppData for both forms; for 910 only the rates are
            // replaced, not these names.
            fysIn.forsamling = ((WinSkattAppData)WinSkattMain.Instance.AppData).Forsamling;
            if (formNo == 910)
            {
                // For 910 the rates come from boxes 8, 105 and 104, which FysikerDialogfalt has
                // already filled from the next-year dialog boxes 10133, 10134 and 10135.
                fysIn.kommunalSkatteSats = WinSkattMain.Instance.AnyForm.GetField(f + 8, 1);
                fysIn.forsamlingsSkatteSats = WinSkattMain.Instance.AnyForm.GetField(f + 105, 1);
                fysIn.begravningsSkatteSats = WinSkattMain.Instance.AnyForm.GetField(f + 104, 1);
            }
            // Box 10037 holds the attachment text that FysikerVisa matches against the combo box;
            // any text other than "INK1" sets getFromPreliminar.
            fysIn.getFromPreliminar = (WinSkattMain.Instance.AnyForm.GetXField(f + 10037, 1) != "INK1" ? true : false);
            // preliminarSkatt is an output field but is preset from 5019 before Compute and
            // written back to 5019 after it; DialogfaltAuto pairs 5019 with dialog box 15034.
            fysUt.preliminarSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 5019, 1);
            fysIn.investerarAvdrag = WinSkattMain.Instance.AnyForm.GetField(f + 190, 1);
            // These boxes in the result range are filled from the dialog's preliminary-tax boxes
            // by FysikerDialogfalt, not from fysUt.
            fysIn.ovrigPrelskatt = WinSkattMain.Instance.AnyForm.GetField(f + 5047, 1);
            fysIn.RUFR_KUskatt = WinSkattMain.Instance.AnyForm.GetField(f + 5034, 1);
            fysIn.Fskatt = WinSkattMain.Instance.AnyForm.GetField(f + 5030, 1);
            fysIn.SAskatt = WinSkattMain.Instance.AnyForm.GetField(f + 5031, 1);
            fysIn.KU_KLskatt = WinSkattMain.Instance.AnyForm.GetField(f + 5032, 1);
            fysIn.preliminarASkatt = WinSkattMain.Instance.AnyForm.GetField(f + 32, 1);
            fysIn.preliminarFSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 33, 1);
            fysIn.preliminarKSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 69, 1);
            // Box 9 is the box seeded from fysIn.manaderISverige when the form was created.
            fysIn.manaderISverige = WinSkattMain.Instance.AnyForm.GetField(f + 9, 1);
            fysIn.ersattningarFranFAAB = WinSkattMain.Instance.AnyForm.GetField(f + 10, 1);
            fysIn.erhallenPension = WinSkattMain.Instance.AnyForm.GetField(f + 12, 1);
            // Each flag is true only when its box holds exactly 1; 0, 2 or any other number gives
            // false.
            fysIn.singel = (WinSkattMain.Instance.AnyForm.GetField(f + 14, 1) == 1 ? true : false);
            fysIn.dodsbo = (WinSkattMain.Instance.AnyForm.GetField(f + 15, 1) == 1 ? true : false);
            fysIn.medlemISvenskaKyrkan = (WinSkattMain.Instance.AnyForm.GetField(f + 16, 1) == 1 ? true : false);
            fysIn.inkomstTjanst = WinSkattMain.Instance.AnyForm.GetField(f + 17, 1);
            fysIn.aktivNVHiHB = WinSkattMain.Instance.AnyForm.GetField(f + 21, 1);
            fysIn.allmannaAvdrag = WinSkattMain.Instance.AnyForm.GetField(f + 20, 1);
            fysIn.beskattningsbarInkomstKap = WinSkattMain.Instance.AnyForm.GetField(f + 22, 1);
            fysIn.annatForvarvsArbete = WinSkattMain.Instance.AnyForm.GetField(f + 24, 1);
            fysIn.underlagPensionskostnader = WinSkattMain.Instance.AnyForm.GetField(f + 26, 1);
            fysIn.tillgodofordRedHUS = WinSkattMain.Instance.AnyForm.GetField(f + 27, 1);
            fysIn.inkomstUtanSjukpenning = WinSkattMain.Instance.AnyForm.GetField(f + 28, 1);
            // Box 49 is where the dialog's waiting-day radios write their day count, -1 for the
            // specified choice.
            fysIn.karensdagar_NY = WinSkattMain.Instance.AnyForm.GetField(f + 49, 1);
            // Box 30 is set to 10 or 0 by FysikerDialogfalt from the dialog's support-area radio.
            fysIn.stodOmradesProcent = WinSkattMain.Instance.AnyForm.GetField(f + 30, 1);
            fysIn.avliditUnderAret = (WinSkattMain.Instance.AnyForm.GetField(f + 31, 1) == 1 ? true : false);
            fysIn.sjukpenningIPassivNVH = WinSkattMain.Instance.AnyForm.GetField(f + 34, 1);
            fysIn.expansionsfondSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 75, 1);
            // Boxes 37 to 45 are paired in Dialogfalt with dialog boxes 30, 31, 32, 36, 37, 38,
            // 39, 40 and 41.
            fysIn.ackInk1 = WinSkattMain.Instance.AnyForm.GetField(f + 37, 1);
            fysIn.ackInk2 = WinSkattMain.Instance.AnyForm.GetField(f + 38, 1);
            fysIn.ackInk3 = WinSkattMain.Instance.AnyForm.GetField(f + 39, 1);
            fysIn.ackInk4 = WinSkattMain.Instance.AnyForm.GetField(f + 40, 1);
            fysIn.ackInk5 = WinSkattMain.Instance.AnyForm.GetField(f + 41, 1);
            fysIn.ackInk6 = WinSkattMain.Instance.AnyForm.GetField(f + 42, 1);
            fysIn.ackInk7 = WinSkattMain.Instance.AnyForm.GetField(f + 43, 1);
            fysIn.ackInk8 = WinSkattMain.Instance.AnyForm.GetField(f + 44, 1);
            fysIn.ackInk9 = WinSkattMain.Instance.AnyForm.GetField(f + 45, 1);
            // Boxes 46 to 48 are paired with dialog boxes 22 to 24.
            fysIn.fordelningsAr = WinSkattMain.Instance.AnyForm.GetField(f + 46, 1);
            fysIn.framtidaFordelningsAr = WinSkattMain.Instance.AnyForm.GetField(f + 47, 1);
            fysIn.inkomstAttFordela = WinSkattMain.Instance.AnyForm.GetField(f + 48, 1);
            fysIn.tomtHyreshusUnderUppforande = WinSkattMain.Instance.AnyForm.GetField(f + 51, 1);
            fysIn.smahusFullSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 52, 1);
            fysIn.underlagForetagsStod = WinSkattMain.Instance.AnyForm.GetField(f + 53, 1);
            fysIn.tomtSmahusHusUnderUppforande = WinSkattMain.Instance.AnyForm.GetField(f + 54, 1);
            fysIn.hyreshusFullSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 55, 1);
            fysIn.hyreshusHalvSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 56, 1);
            // Boxes 57 and 58 are paired with dialog boxes 10026 and 10025; box 59 has no dialog
            // pair.
            fysIn.betaltSenastFeb10 = WinSkattMain.Instance.AnyForm.GetField(f + 57, 1);
            fysIn.betaltSenastMaj03 = WinSkattMain.Instance.AnyForm.GetField(f + 58, 1);
            fysIn.betaltSenastJun30 = WinSkattMain.Instance.AnyForm.GetField(f + 59, 1);
            fysIn.underlagAvkastningsSkatt_15 = WinSkattMain.Instance.AnyForm.GetField(f + 60, 1);
            fysIn.forseningsAvgift = WinSkattMain.Instance.AnyForm.GetField(f + 62, 1);
            fysIn.aldersPension = (WinSkattMain.Instance.AnyForm.GetField(f + 63, 1) == 1 ? true : false);
            fysIn.inflyttadJanuariBeskAr = (WinSkattMain.Instance.AnyForm.GetField(f + 162, 1) == 1 ? true : false);
            fysIn.MarginalskattBeraknaTjanst = WinSkattMain.Instance.AnyForm.GetField(f + 64, 1);
            fysIn.useEgnaKommSkatter = (WinSkattMain.Instance.AnyForm.GetField(f + 65, 1) == 1 ? true : false);
            fysIn.ingaEgenAvgifter = (WinSkattMain.Instance.AnyForm.GetField(f + 66, 1) == 1 ? true : false);
            // Boxes 67 and 68 come from dialog boxes 10118 and 10119 and, with box 31, decide the
            // "none of these" radio FysikerDialogfalt sets.
            fysIn.helAldersPension = (WinSkattMain.Instance.AnyForm.GetField(f + 67, 1) == 1 ? true : false);
            fysIn.fortidsPension = (WinSkattMain.Instance.AnyForm.GetField(f + 68, 1) == 1 ? true : false);
            // Box 70 is the value FysikerVisa later shows without its sign as _Ranta.
            fysIn.kiRanta = WinSkattMain.Instance.AnyForm.GetField(f + 70, 1);
            fysIn.sjukpenningIAktivNVH = WinSkattMain.Instance.AnyForm.GetField(f + 71, 1);
            fysIn.industri = WinSkattMain.Instance.AnyForm.GetField(f + 72, 1);
            fysIn.vattenkraft = WinSkattMain.Instance.AnyForm.GetField(f + 171, 1);
            fysIn.lokaler = WinSkattMain.Instance.AnyForm.GetField(f + 73, 1);
            fysIn.vindkraftverk = WinSkattMain.Instance.AnyForm.GetField(f + 170, 1);
            fysIn.utlForvarsInk = WinSkattMain.Instance.AnyForm.GetField(f + 77, 1);
            fysIn.utlKapitalInk = WinSkattMain.Instance.AnyForm.GetField(f + 78, 1);
            fysIn.manuelTransfer = (WinSkattMain.Instance.AnyForm.GetField(f + 79, 1) == 1 ? true : false);
            fysIn.utlBetKapitalSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 80, 1);
            fysIn.utlBetOvrigSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 147, 1);
            fysIn.utlMetodCredit = (WinSkattMain.Instance.AnyForm.GetField(f + 81, 1) == 1 ? true : false);
            // The three manual amounts in 163 to 165 have no dialog pair and are read only from
            // the form.
            fysIn.utlManBeloppOvrigSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 163, 1);
            fysIn.utlManBeloppKapitalSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 164, 1);
            fysIn.utlManBeloppAvkastningsSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 165, 1);
            fysIn.smahusHalvSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 82, 1);
            // Boxes 158 and 159 are DialogfaltAuto pairs of dialog boxes 20048 and 20055.
            fysIn.underlagJobbSkatteavdrag = WinSkattMain.Instance.AnyForm.GetField(f + 158, 1);
            fysIn.prelReduktionROTRUT = WinSkattMain.Instance.AnyForm.GetField(f + 159, 1);
            // The saved percentages are read back from 84 to 91, so an edit there or a copy from
            // dialog boxes 20005 to 20017 reaches Compute.
            fysIn.sparadSjukforsakringsProcent_NY = WinSkattMain.Instance.AnyForm.GetField(f + 84, 1);
            fysIn.sparadEfterlevandeProcent = WinSkattMain.Instance.AnyForm.GetField(f + 86, 1);
            fysIn.sparadAldersProcent = WinSkattMain.Instance.AnyForm.GetField(f + 87, 1);
            fysIn.sparadForaldraForsakringsProcent = WinSkattMain.Instance.AnyForm.GetField(f + 88, 1);
            fysIn.sparadArbetsSkadeProcent = WinSkattMain.Instance.AnyForm.GetField(f + 89, 1);
            fysIn.sparadArbetsmarknadsAvgiftsProcent = WinSkattMain.Instance.AnyForm.GetField(f + 90, 1);
            fysIn.sparadLoneAvgiftsProcent = WinSkattMain.Instance.AnyForm.GetField(f + 91, 1);
            // Boxes 180 to 184 and 168 pair with dialog boxes 35101 to 35105 and 35100.
            fysIn.karensdagar_7 = WinSkattMain.Instance.AnyForm.GetField(f + 180, 1);
            fysIn.karensdagar_14 = WinSkattMain.Instance.AnyForm.GetField(f + 181, 1);
            fysIn.karensdagar_30 = WinSkattMain.Instance.AnyForm.GetField(f + 182, 1);
            fysIn.karensdagar_60 = WinSkattMain.Instance.AnyForm.GetField(f + 183, 1);
            fysIn.karensdagar_90 = WinSkattMain.Instance.AnyForm.GetField(f + 184, 1);
            fysIn.karensdagar_1 = WinSkattMain.Instance.AnyForm.GetField(f + 168, 1);
            fysIn.dodsbo1991EllerTidigare = (WinSkattMain.Instance.AnyForm.GetField(f + 92, 1) == 1 ? true : false);
            fysIn.mainFormIsFD = (WinSkattMain.Instance.AnyForm.GetField(f + 93, 1) == 1 ? true : false);
            fysIn.under1000kr = WinSkattMain.Instance.AnyForm.GetField(f + 94, 1);
            fysIn.underlagAvkastningsSkatt_27 = WinSkattMain.Instance.AnyForm.GetField(f + 95, 1);
            // Boxes 96 to 98 and the flag in 99 pair with dialog boxes 25015, 25016, 25014 and
            // 25112, and are written back after Compute.
            fysIn.kiRantaBasRanta = WinSkattMain.Instance.AnyForm.GetField(f + 96, 1);
            fysIn.kiRantaBasRantaAndrat = WinSkattMain.Instance.AnyForm.GetField(f + 97, 1);
            fysIn.kiRantaBeraknad = WinSkattMain.Instance.AnyForm.GetField(f + 98, 1);
            fysIn.kiRantaAutoCalculate = (WinSkattMain.Instance.AnyForm.GetField(f + 99, 1) == 1 ? true : false);
            // Boxes 101 to 103 have no dialog pair and are read from the form only.
            fysIn.privatPensionForsakring = WinSkattMain.Instance.AnyForm.GetField(f + 100, 1);
            fysIn.kommunalInkomstSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 101, 1);
            fysIn.kyrkoavgift = WinSkattMain.Instance.AnyForm.GetField(f + 102, 1);
            fysIn.begravningsavgift = WinSkattMain.Instance.AnyForm.GetField(f + 103, 1);
            fysIn.uppdragsBeloppINVH = WinSkattMain.Instance.AnyForm.GetField(f + 106, 1);
            fysIn.helEllerHalvFastighetSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 107, 1);
            // Boxes 179 and 178 pair with dialog boxes 5028 and 5201; the computed
            // nedsGenerellSumma goes to 5130 and from there to dialog box 5027.
            fysIn.nedsGenerellDelagare = WinSkattMain.Instance.AnyForm.GetField(f + 176, 1);
            fysIn.nedsGenerellDelagareHB = WinSkattMain.Instance.AnyForm.GetField(f + 177, 1);
            fysIn.nedsGenerellSjalvSumma = WinSkattMain.Instance.AnyForm.GetField(f + 179, 1);
            fysIn.raknarGenerellNedsAuto = (WinSkattMain.Instance.AnyForm.GetField(f + 178, 1) == 1 ? true : false);
            fysIn.nedsStodomradeArbAvg = WinSkattMain.Instance.AnyForm.GetField(f + 108, 1);
            fysIn.nedsStodomradeEgenavg = WinSkattMain.Instance.AnyForm.GetField(f + 109, 1);
            // The four dates are read as text with GetXField; DialogTextfalt pairs them with
            // dialog boxes 25010 to 25013.
            fysIn.kiRantaBasRantaDatum = WinSkattMain.Instance.AnyForm.GetXField(f + 110, 1);
            fysIn.kiRantaBasRantaDatumAndrat = WinSkattMain.Instance.AnyForm.GetXField(f + 111, 1);
            fysIn.kiRantaBeslutsDatum = WinSkattMain.Instance.AnyForm.GetXField(f + 112, 1);
            fysIn.kiRantaBetalningDatum = WinSkattMain.Instance.AnyForm.GetXField(f + 113, 1);
            // Box 114 has no dialog pair; 115 to 118 pair with dialog boxes 25201, 25202, 25204
            // and 25001.
            fysIn.utlandskNyckelperson = (WinSkattMain.Instance.AnyForm.GetField(f + 114, 1) == 1 ? true : false);
            fysIn.sjoIsSjoinkomst = (WinSkattMain.Instance.AnyForm.GetField(f + 115, 1) == 1 ? true : false);
            fysIn.sjoIsNarfart = (WinSkattMain.Instance.AnyForm.GetField(f + 116, 1) == 1 ? true : false);
            fysIn.sjoIsHelaAret = (WinSkattMain.Instance.AnyForm.GetField(f + 117, 1) == 1 ? true : false);
            fysIn.sjoAntaldagar = WinSkattMain.Instance.AnyForm.GetField(f + 118, 1);
            // Box 185 lies outside the 110 to 113 run but is read and written back as text the
            // same way.
            fysIn.kiRantaKomplDatum2 = WinSkattMain.Instance.AnyForm.GetXField(f + 185, 1);
            fysIn.saldoPaSkattekonto = WinSkattMain.Instance.AnyForm.GetField(f + 119, 1);
            fysIn.sjoSjoinkomstAvdrag = WinSkattMain.Instance.AnyForm.GetField(f + 120, 1);
            fysIn.sjoSjoinkomstReduktion = WinSkattMain.Instance.AnyForm.GetField(f + 121, 1);
            fysIn.underlagNyckelPerson = WinSkattMain.Instance.AnyForm.GetField(f + 122, 1);
            // 123, 169 and 126 are DialogfaltAuto pairs, 124 and 127 plain Dialogfalt pairs; box
            // 141, paired with dialog box 11, is only copied and never read into fysIn.
            fysIn.inkomstAnstallning = WinSkattMain.Instance.AnyForm.GetField(f + 123, 1);
            fysIn.avgarAnstallning = WinSkattMain.Instance.AnyForm.GetField(f + 124, 1);
            fysIn.kod120 = WinSkattMain.Instance.AnyForm.GetField(f + 169, 1);
            fysIn.underlagPensionAnstallning = WinSkattMain.Instance.AnyForm.GetField(f + 125, 1);
            fysIn.inkomstAnnatForvarv = WinSkattMain.Instance.AnyForm.GetField(f + 126, 1);
            fysIn.avgarAnnatForvarv = WinSkattMain.Instance.AnyForm.GetField(f + 127, 1);
            fysIn.underlagPensionAnnatForvarv = WinSkattMain.Instance.AnyForm.GetField(f + 128, 1);
            // Box 132 has no dialog pair, while box 133 was seeded at creation.
            fysIn.underlagFastighetsSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 132, 1);
            fysIn.antalVardeEnheterFastighetsAvgift = WinSkattMain.Instance.AnyForm.GetField(f + 133, 1);
            // Boxes 135 to 139 are DialogfaltAuto pairs, so they take the dialog's figures only
            // when box 10111 is 1; otherwise the form keeps its own values.
            fysIn.specInkomstTjanst = WinSkattMain.Instance.AnyForm.GetField(f + 135, 1);
            fysIn.specToFArbete = WinSkattMain.Instance.AnyForm.GetField(f + 136, 1);
            fysIn.specTjansteresor = WinSkattMain.Instance.AnyForm.GetField(f + 137, 1);
            fysIn.specTillfalligtArbete = WinSkattMain.Instance.AnyForm.GetField(f + 138, 1);
            fysIn.specOvrigaUtgifter = WinSkattMain.Instance.AnyForm.GetField(f + 139, 1);
            // Boxes 143 to 146 are read as inputs and overwritten with Compute's results
            // afterwards, so each run starts from the previous run's figures unless the dialog
            // changed them.
            fysIn.statligSkatt20Underlag = WinSkattMain.Instance.AnyForm.GetField(f + 143, 1);
            fysIn.statligSkatt20Skatt = WinSkattMain.Instance.AnyForm.GetField(f + 144, 1);
            fysIn.statligSkatt25Underlag = WinSkattMain.Instance.AnyForm.GetField(f + 145, 1);
            fysIn.statligSkatt25Skatt = WinSkattMain.Instance.AnyForm.GetField(f + 146, 1);
            // The cast truncates toward zero, e.g. 52150.9 in the box is read as 52150.
            fysIn.BRYTPUNKT_TAX_AR_MINUS_4 = (long)WinSkattMain.Instance.AnyForm.GetField(f + 10001, 1);
            fysIn.BRYTPUNKT_TAX_AR_MINUS_3 = (long)WinSkattMain.Instance.AnyForm.GetField(f + 10002, 1);
            fysIn.BRYTPUNKT_TAX_AR_MINUS_2 = (long)WinSkattMain.Instance.AnyForm.GetField(f + 10003, 1);
            fysIn.BRYTPUNKT_TAX_AR_MINUS_1 = (long)WinSkattMain.Instance.AnyForm.GetField(f + 10004, 1);
            fysIn.BASBELOPP = (long)WinSkattMain.Instance.AnyForm.GetField(f + 10005, 1);
            fysIn.BRYTPUNKT = (long)WinSkattMain.Instance.AnyForm.GetField(f + 10007, 1);
            fysIn.BRYTPUNKT_HIGH = (long)WinSkattMain.Instance.AnyForm.GetField(f + 10008, 1);
            // These reads replace the values fysIn was constructed with, which is why the seeding
            // above has to come before them.
            fysIn.INKOMST_PROCENT = WinSkattMain.Instance.AnyForm.GetField(f + 10009, 1);
            fysIn.INKOMST_PROCENT_HIGH = WinSkattMain.Instance.AnyForm.GetField(f + 10010, 1);
            fysIn.BASBELOPP_VIKT = WinSkattMain.Instance.AnyForm.GetField(f + 10013, 1);
            fysIn.GRUNDAVDRAG_BAS_VIKT = WinSkattMain.Instance.AnyForm.GetField(f + 10014, 1);
            fysIn.GRUNDAVDRAG_PENSIONARS_VIKT = WinSkattMain.Instance.AnyForm.GetField(f + 10015, 1);
            fysIn.KOD_11_13_VIKT = WinSkattMain.Instance.AnyForm.GetField(f + 10016, 1);
            fysIn.KOD_21_23_VIKT = WinSkattMain.Instance.AnyForm.GetField(f + 10017, 1);
            fysIn.HUNDRA_AVRUNDNING = WinSkattMain.Instance.AnyForm.GetField(f + 10018, 1);
            fysIn.STATSLANERANTA = WinSkattMain.Instance.AnyForm.GetField(f + 10019, 1);
            fysIn.KAPSKATT = WinSkattMain.Instance.AnyForm.GetField(f + 10020, 1);
            fysIn.FORMOGENHETS_PROCENT = WinSkattMain.Instance.AnyForm.GetField(f + 10021, 1);
            fysIn.EXPANSIONSMEDEL_PROCENT = WinSkattMain.Instance.AnyForm.GetField(f + 10022, 1);
            // PENSIONARSAR is the one constant read as text.
            fysIn.PENSIONARSAR = WinSkattMain.Instance.AnyForm.GetXField(f + 10023, 1);
            fysIn.PENSIONSAVGIFT = WinSkattMain.Instance.AnyForm.GetField(f + 10024, 1);
            fysIn.LONESKATTS_PROCENT = WinSkattMain.Instance.AnyForm.GetField(f + 10027, 1);
            fysIn.ARBETSSKADE_PROCENT = WinSkattMain.Instance.AnyForm.GetField(f + 10031, 1);
            fysIn.LONEAVGIFT_PROCENT = WinSkattMain.Instance.AnyForm.GetField(f + 10032, 1);
            fysIn.ARBETSMARKNADSAVGIFT_PROCENT = WinSkattMain.Instance.AnyForm.GetField(f + 10033, 1);
            fysIn.EFTERLEVANDE_PROCENT = WinSkattMain.Instance.AnyForm.GetField(f + 10034, 1);
            fysIn.ALDER_PROCENT = WinSkattMain.Instance.AnyForm.GetField(f + 10035, 1);
            fysIn.FORALDRAFORSAKRING_PROCENT = WinSkattMain.Instance.AnyForm.GetField(f + 10036, 1);
            // The current percentages come from 10040 to 10048, apart from the saved ones read
            // from 84 to 91 above.
            fysIn.sjukforsakringsProcent_NY = WinSkattMain.Instance.AnyForm.GetField(f + 10048, 1);
            fysIn.arbetsSkadeProcent = WinSkattMain.Instance.AnyForm.GetField(f + 10040, 1);
            fysIn.arbetsmarknadsAvgiftsProcent = WinSkattMain.Instance.AnyForm.GetField(f + 10041, 1);
            fysIn.loneAvgiftsProcent = WinSkattMain.Instance.AnyForm.GetField(f + 10042, 1);
            fysIn.efterlevandeProcent = WinSkattMain.Instance.AnyForm.GetField(f + 10044, 1);
            fysIn.aldersProcent = WinSkattMain.Instance.AnyForm.GetField(f + 10045, 1);
            fysIn.foraldraForsakringsProcent = WinSkattMain.Instance.AnyForm.GetField(f + 10046, 1);
            fysIn.MAX_SJUKFORSAKRINGS_PROCENT_NY = WinSkattMain.Instance.AnyForm.GetField(f + 10094, 1);
            fysIn.SJUKFORSAKRINGS_PROCENT_NY = WinSkattMain.Instance.AnyForm.GetField(f + 10095, 1);
            fysIn.SJUK_FJORTON_KARENSDAGAR = WinSkattMain.Instance.AnyForm.GetField(f + 10096, 1);
            fysIn.SJUK_TRETTIO_KARENSDAGAR_NY = WinSkattMain.Instance.AnyForm.GetField(f + 10097, 1);
            fysIn.SJUK_SEXTIO_KARENSDAGAR = WinSkattMain.Instance.AnyForm.GetField(f + 10098, 1);
            fysIn.SJUK_NITTIO_KARENSDAGAR = WinSkattMain.Instance.AnyForm.GetField(f + 10099, 1);
            fysIn.samboKommunalSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 10052, 1);
            fysIn.samboStatligInkomstSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 10054, 1);
            fysIn.samboStatligSkattKap = WinSkattMain.Instance.AnyForm.GetField(f + 10055, 1);
            fysIn.samboSkattepliktigInkomst = WinSkattMain.Instance.AnyForm.GetField(f + 10056, 1);
            fysIn.samboInkomstKap = WinSkattMain.Instance.AnyForm.GetField(f + 10057, 1);
            fysIn.kommunalSkatt1 = WinSkattMain.Instance.AnyForm.GetField(f + 10058, 1);
            fysIn.statligInkomstSkatt1 = WinSkattMain.Instance.AnyForm.GetField(f + 10060, 1);
            fysIn.statligSkattKap1 = WinSkattMain.Instance.AnyForm.GetField(f + 10061, 1);
            fysIn.skattepliktigInkomst1 = WinSkattMain.Instance.AnyForm.GetField(f + 10062, 1);
            fysIn.inkomstKap1 = WinSkattMain.Instance.AnyForm.GetField(f + 10063, 1);
            fysIn.kommunalSkatt2 = WinSkattMain.Instance.AnyForm.GetField(f + 10064, 1);
            fysIn.statligInkomstSkatt2 = WinSkattMain.Instance.AnyForm.GetField(f + 10066, 1);
            fysIn.statligSkattKap2 = WinSkattMain.Instance.AnyForm.GetField(f + 10067, 1);
            fysIn.skattepliktigInkomst2 = WinSkattMain.Instance.AnyForm.GetField(f + 10068, 1);
            fysIn.inkomstKap2 = WinSkattMain.Instance.AnyForm.GetField(f + 10069, 1);
            fysIn.kommunalSkatt3 = WinSkattMain.Instance.AnyForm.GetField(f + 10070, 1);
            fysIn.statligInkomstSkatt3 = WinSkattMain.Instance.AnyForm.GetField(f + 10072, 1);
            fysIn.statligSkattKap3 = WinSkattMain.Instance.AnyForm.GetField(f + 10073, 1);
            fysIn.skattepliktigInkomst3 = WinSkattMain.Instance.AnyForm.GetField(f + 10074, 1);
            fysIn.inkomstKap3 = WinSkattMain.Instance.AnyForm.GetField(f + 10075, 1);
            fysIn.kommunalSkatt4 = WinSkattMain.Instance.AnyForm.GetField(f + 10076, 1);
            fysIn.statligInkomstSkatt4 = WinSkattMain.Instance.AnyForm.GetField(f + 10078, 1);
            fysIn.statligSkattKap4 = WinSkattMain.Instance.AnyForm.GetField(f + 10079, 1);
            fysIn.skattepliktigInkomst4 = WinSkattMain.Instance.AnyForm.GetField(f + 10080, 1);
            fysIn.inkomstKap4 = WinSkattMain.Instance.AnyForm.GetField(f + 10081, 1);
            fysIn.kommunalSkatt5 = WinSkattMain.Instance.AnyForm.GetField(f + 10082, 1);
            fysIn.statligInkomstSkatt5 = WinSkattMain.Instance.AnyForm.GetField(f + 10084, 1);
            fysIn.statligSkattKap5 = WinSkattMain.Instance.AnyForm.GetField(f + 10085, 1);
            fysIn.skattepliktigInkomst5 = WinSkattMain.Instance.AnyForm.GetField(f + 10086, 1);
            fysIn.inkomstKap5 = WinSkattMain.Instance.AnyForm.GetField(f + 10087, 1);
            fysIn.kommunalSkatt6 = WinSkattMain.Instance.AnyForm.GetField(f + 10088, 1);
            fysIn.statligInkomstSkatt6 = WinSkattMain.Instance.AnyForm.GetField(f + 10090, 1);
            fysIn.statligSkattKap6 = WinSkattMain.Instance.AnyForm.GetField(f + 10091, 1);
            fysIn.skattepliktigInkomst6 = WinSkattMain.Instance.AnyForm.GetField(f + 10092, 1);
            fysIn.inkomstKap6 = WinSkattMain.Instance.AnyForm.GetField(f + 10093, 1);
            // Boxes 155 and 154 are DialogfaltAuto pairs of dialog boxes 30022 and 30021.
            fysIn.NegativRanta = WinSkattMain.Instance.AnyForm.GetField(f + 155, 1);
            fysIn.PositivRanta = WinSkattMain.Instance.AnyForm.GetField(f + 154, 1);
            fysIn.reduktionGava = WinSkattMain.Instance.AnyForm.GetField(f + 10109, 1);
            fysIn.reduktionMikroEl = WinSkattMain.Instance.AnyForm.GetField(f + 10089, 1);
            // Boxes 61 and 74 pair with dialog boxes 10023 and 10022 in DialogfaltAuto.
            fysIn.okningExpansionsmedel = WinSkattMain.Instance.AnyForm.GetField(f + 61, 1);
            fysIn.minskningExpansionsmedel = WinSkattMain.Instance.AnyForm.GetField(f + 74, 1);
            fysIn.underlagPensionsPremieSkatt = WinSkattMain.Instance.AnyForm.GetField(f + 25, 1);
            // Boxes 18 and 19 have no dialog pair and are read from the form only.
            fysIn.aktivNVH = WinSkattMain.Instance.AnyForm.GetField(f + 18, 1);
            fysIn.passivNVH = WinSkattMain.Instance.AnyForm.GetField(f + 19, 1);

            // aChoice goes to Compute unchanged; its only other use here is to skip the dialog
            // copy when it is 2.
            fys.Compute(aChoice);

            // Compute may change the interest inputs and the seaman's deduction and reduction, so they are
            // written back like in the company form.
            WinSkattMain.Instance.AnyForm.SetField(f + 70, fysIn.kiRanta);
            WinSkattMain.Instance.AnyForm.SetField(f + 96, fysIn.kiRantaBasRanta);
            WinSkattMain.Instance.AnyForm.SetField(f + 97, fysIn.kiRantaBasRantaAndrat);
            WinSkattMain.Instance.AnyForm.SetField(f + 98, fysIn.kiRantaBeraknad);
            // Stored as 1 or 0; FysikerDialogfalt turns it into the inverted manual radio 25111 of
            // the dialog.
            WinSkattMain.Instance.AnyForm.SetField(f + 99, fysIn.kiRantaAutoCalculate ? 1 : 0);
            // The dates are written from values read with GetXField, so they stay text.
            WinSkattMain.Instance.AnyForm.SetField(f + 110, fysIn.kiRantaBasRantaDatum);
            WinSkattMain.Instance.AnyForm.SetField(f + 111, fysIn.kiRantaBasRantaDatumAndrat);
            WinSkattMain.Instance.AnyForm.SetField(f + 112, fysIn.kiRantaBeslutsDatum);
            WinSkattMain.Instance.AnyForm.SetField(f + 113, fysIn.kiRantaBetalningDatum);
            WinSkattMain.Instance.AnyForm.SetField(f + 185, fysIn.kiRantaKomplDatum2);
            // Box 33 is written back from fysIn too, and then reaches dialog box 15021 when
            // FysikerDialogfalt copies toward the dialog.
            WinSkattMain.Instance.AnyForm.SetField(f + 33, fysIn.preliminarFSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 120, fysIn.sjoSjoinkomstAvdrag);
            WinSkattMain.Instance.AnyForm.SetField(f + 121, fysIn.sjoSjoinkomstReduktion);

            // The result fields follow the order of Fysiker_Utdata, as 905005xxx does for the company.
            // 5030-5035, 5047 and 5151 are inputs in this form and are left alone.
            WinSkattMain.Instance.AnyForm.SetField(f + 5001, fysUt.InkomstKap);
            // Booleans below are stored as 1 or 0, matching the == 1 tests used where boxes are
            // read.
            WinSkattMain.Instance.AnyForm.SetField(f + 5002, fysUt.SkattepliktigInkomst);
            WinSkattMain.Instance.AnyForm.SetField(f + 5003, fysUt.TaxeradInkomst);
            WinSkattMain.Instance.AnyForm.SetField(f + 5004, fysUt.TaxeradForvarvsInkomst);
            WinSkattMain.Instance.AnyForm.SetField(f + 5005, fysUt.UnderlagGd);
            WinSkattMain.Instance.AnyForm.SetField(f + 5006, fysUt.GrundAvdragsTak);
            WinSkattMain.Instance.AnyForm.SetField(f + 5007, fysUt.StatligSkattKap);
            WinSkattMain.Instance.AnyForm.SetField(f + 5008, fysUt.statligInkomstSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5009, fysUt.KommunalSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5010, fysUt.FastighetsSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5011, fysUt.avkastningsSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5012, fysUt.moms);
            WinSkattMain.Instance.AnyForm.SetField(f + 5013, fysUt.expansionsmedelsSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5014, fysUt.allmanSjukforsakringsavgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5015, fysUt.pensionsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5016, fysUt.pensionsAvgift75Procent);
            WinSkattMain.Instance.AnyForm.SetField(f + 5017, fysUt.summaSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5018, fysUt.slutligSkatt);
            // 5019 receives after Compute the preliminarSkatt value that was preset from it
            // before.
            WinSkattMain.Instance.AnyForm.SetField(f + 5019, fysUt.preliminarSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5020, fysUt.overskottEllerKvarSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5021, fysUt.overskottsRantaEllerKvarSkatteAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5022, fysUt.attBetalaEllerAttAterfa);
            WinSkattMain.Instance.AnyForm.SetField(f + 5023, fysUt.summaFyllnadsinbetalningar);
            // 5024 to 5026 are stored as 1 or 0; FysikerVisa reads 5026 to choose between "Att
            // betala" and "Att återfå".
            WinSkattMain.Instance.AnyForm.SetField(f + 5024, fysUt.kvarSkatt ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(f + 5025, fysUt.kvarSkattAvgift ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(f + 5026, fysUt.attBetala ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(f + 5027, fysUt.sparrBelopp);
            WinSkattMain.Instance.AnyForm.SetField(f + 5028, fysUt.avdragNyckelperson);
            WinSkattMain.Instance.AnyForm.SetField(f + 5029, fysUt.slutligKommskatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5036, fysUt.sjukforsakringsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5037, fysUt.arbetsSkadeAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5038, fysUt.arbetsmarknadsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5039, fysUt.loneAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5040, fysUt.egenAvgifter);
            WinSkattMain.Instance.AnyForm.SetField(f + 5041, fysUt.loneSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5042, fysUt.efterlevandeAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5043, fysUt.aldersAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5044, fysUt.foraldraForsakringsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5045, fysUt.egenAvgiftsProcentAndrat ? 1 : 0);
            // The current... amounts go to 5054 to 5060, apart from the fee amounts in 5036 to
            // 5044.
            WinSkattMain.Instance.AnyForm.SetField(f + 5054, fysUt.currentSjukforsakringsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5055, fysUt.currentArbetsSkadeAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5056, fysUt.currentArbetsmarknadsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5057, fysUt.currentLoneAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5058, fysUt.currentEfterlevandeAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5059, fysUt.currentAldersAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5060, fysUt.currentForaldraForsakringsAvgift);
            // 5061 and 5065 are copied by Dialogfalt into dialog boxes 20031 and 20026.
            WinSkattMain.Instance.AnyForm.SetField(f + 5061, fysUt.takReduktion);
            WinSkattMain.Instance.AnyForm.SetField(f + 5062, fysUt.maxReduktion);
            WinSkattMain.Instance.AnyForm.SetField(f + 5063, fysUt.skatteReduktion);
            WinSkattMain.Instance.AnyForm.SetField(f + 5064, fysUt.kvatAttUtnytja);
            WinSkattMain.Instance.AnyForm.SetField(f + 5065, fysUt.reduktionKapital);
            WinSkattMain.Instance.AnyForm.SetField(f + 5066, fysUt.reduktionRiskKapital);
            WinSkattMain.Instance.AnyForm.SetField(f + 5068, fysUt.reduktionFastighetsSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5069, fysUt.reduktionForvarvsInkomst);
            WinSkattMain.Instance.AnyForm.SetField(f + 5070, fysUt.reduktionPensionsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(f + 5072, fysUt.grundAvdrag);
            WinSkattMain.Instance.AnyForm.SetField(f + 5073, fysUt.sarskiltAvdrag);
            WinSkattMain.Instance.AnyForm.SetField(f + 5074, fysUt.nedsattPension);
            WinSkattMain.Instance.AnyForm.SetField(f + 5075, fysUt.totaltSarskiltAvdrag);
            WinSkattMain.Instance.AnyForm.SetField(f + 5076, fysUt.vanligtGrundAvdragAnvands ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(f + 5077, fysUt.totalInkomstAttFordela);
            WinSkattMain.Instance.AnyForm.SetField(f + 5078, fysUt.antalFordelningsAr);
            WinSkattMain.Instance.AnyForm.SetField(f + 5079, fysUt.viktadInkomstAttFordela);
            WinSkattMain.Instance.AnyForm.SetField(f + 5080, fysUt.beSkattningsbarInkomstEjAttFordela);
            WinSkattMain.Instance.AnyForm.SetField(f + 5081, fysUt.genomsnittligInkomst);
            WinSkattMain.Instance.AnyForm.SetField(f + 5082, fysUt.skattPaInkomstUtanAckInk);
            WinSkattMain.Instance.AnyForm.SetField(f + 5083, fysUt.skattPerArPaAckInk);
            WinSkattMain.Instance.AnyForm.SetField(f + 5084, fysUt.skattPaAckInk);
            WinSkattMain.Instance.AnyForm.SetField(f + 5085, fysUt.skatteMinskningMedAckInk);
            WinSkattMain.Instance.AnyForm.SetField(f + 5086, fysUt.sSkattMedAckInk);
            WinSkattMain.Instance.AnyForm.SetField(f + 5087, fysUt.totalStatligSkattPaInkomst);
            WinSkattMain.Instance.AnyForm.SetField(f + 5088, fysUt.ackInkAnvands ? 1 : 0);
            // The groups before, maximum, actual and after start at 5090, 5094, 5098 and 5102,
            // three boxes each, with 5093, 5097 and 5101 not written here.
            WinSkattMain.Instance.AnyForm.SetField(f + 5090, fysUt.statligSkattForeNedS);
            WinSkattMain.Instance.AnyForm.SetField(f + 5091, fysUt.kapSkattForeNedS);
            WinSkattMain.Instance.AnyForm.SetField(f + 5092, fysUt.summaSkattForeNedS);
            WinSkattMain.Instance.AnyForm.SetField(f + 5094, fysUt.maxStatligNedS);
            WinSkattMain.Instance.AnyForm.SetField(f + 5095, fysUt.maxKapitalNedS);
            WinSkattMain.Instance.AnyForm.SetField(f + 5096, fysUt.summaMaxNedS);
            WinSkattMain.Instance.AnyForm.SetField(f + 5098, fysUt.faktiskStatligNedS);
            WinSkattMain.Instance.AnyForm.SetField(f + 5099, fysUt.faktiskKapNedS);
            WinSkattMain.Instance.AnyForm.SetField(f + 5100, fysUt.summaFaktiskNedS);
            WinSkattMain.Instance.AnyForm.SetField(f + 5102, fysUt.statligSkattEfterNedS);
            WinSkattMain.Instance.AnyForm.SetField(f + 5103, fysUt.kapSkattEfterNedS);
            WinSkattMain.Instance.AnyForm.SetField(f + 5104, fysUt.summaSkattEfterNedS);
            WinSkattMain.Instance.AnyForm.SetField(f + 5105, fysUt.miskningSkattBegrRegel);
            WinSkattMain.Instance.AnyForm.SetField(f + 5106, fysUt.begransningsRegelnAnvands ? 1 : 0);
            // The utl... results fill 5107 to 5113.
            WinSkattMain.Instance.AnyForm.SetField(f + 5107, fysUt.utlStFastSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5108, fysUt.utlStInkSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5109, fysUt.utlStKomSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5110, fysUt.utlStKapSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5111, fysUt.utlSparrBelopp);
            WinSkattMain.Instance.AnyForm.SetField(f + 5112, fysUt.utlExempSkatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 5113, fysUt.utlSkattAnvands ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(f + 5114, fysUt.kiRantaIsIntakt ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(f + 5117, fysUt.summaTaxUnderlag);
            // 5130 is copied to dialog box 5027 by Dialogfalt.
            WinSkattMain.Instance.AnyForm.SetField(f + 5130, fysUt.nedsGenerellSumma);
            WinSkattMain.Instance.AnyForm.SetField(f + 5135, fysUt.summaStodomrade);
            // Dialogfalt then copies 143 to 146 to dialog boxes 30001 to 30004.
            WinSkattMain.Instance.AnyForm.SetField(f + 143, fysUt.statligSkatt20Underlag);
            WinSkattMain.Instance.AnyForm.SetField(f + 144, fysUt.statligSkatt20Skatt);
            WinSkattMain.Instance.AnyForm.SetField(f + 145, fysUt.statligSkatt25Underlag);
            WinSkattMain.Instance.AnyForm.SetField(f + 146, fysUt.statligSkatt25Skatt);

            // The copy toward the dialog comes last, after all results are in the form, so the
            // dialog form mirrors this run; in this direction the DialogfaltAuto boxes are copied
            // in every mode.
            FysikerDialogfalt(f, d, formNo, true);
            // These three sums go straight into the dialog form; they have no box in form formNo
            // and are in none of the pair tables.
            WinSkattMain.Instance.AnyForm.SetField(d + 30100, fysUt.SumKapital);
            WinSkattMain.Instance.AnyForm.SetField(d + 15030, fysUt.SumNRV_KL_KU);
            WinSkattMain.Instance.AnyForm.SetField(d + 15032, fysUt.SumK10_RU_KU);
        }

        // Pairs of (box in the dialog form 931/933, box in 900/910): interest, supplementary payments,
        // accumulated income, waiting days, pension fee, seaman's income, own-fee percentages, basic data,
        // general reduction of own fees, state tax, reduction room, preliminary tax; the municipality of next year.
        static readonly long[] Dialogfalt = { 25015, 96, 25016, 97, 25014, 98, 25112, 99, 10026, 57, 10025, 58, 10024, 119,
            30, 37, 31, 38, 32, 39, 36, 40, 37, 41, 38, 42, 39, 43, 40, 44, 41, 45, 22, 46, 23, 47, 24, 48,
            35100, 168, 35101, 180, 35102, 181, 35103, 182, 35104, 183, 35105, 184,
            3, 124, 11, 141, 7, 127, 25201, 115, 25202, 116, 25204, 117, 25001, 118, 25002, 120, 25003, 121,
            20017, 84, 20009, 88, 20007, 87, 20005, 86, 20015, 90, 20011, 89, 20013, 91, 10118, 67, 10119, 68, 15203, 162,
            5201, 178, 5028, 179, 5027, 5130, 30001, 143, 30002, 144, 30003, 145, 30004, 146, 20031, 5061, 20026, 5065,
            15020, 32, 15021, 33, 15024, 69, 15027, 5030, 15028, 5031, 15033, 5047 };
        // Pairs whose 900/910 box GetValuesFromForms (or, for the year of death, SetValuesToSB) fills in
        // automatic mode: property, expansion fund, pension-fee incomes, yield tax, service and capital
        // income with the service and capital specifications, job-tax and ROT/RUT bases, preliminary tax.
        static readonly long[] DialogfaltAuto = { 10002, 52, 10009, 82, 10030, 54, 10018, 51, 10019, 55, 10020, 56,
            10029, 73, 10028, 72, 10031, 170, 10008, 171, 10023, 61, 10022, 74, 2, 123, 13, 169, 6, 126, 25, 60, 26, 95,
            15006, 17, 15017, 22, 25040, 135, 25017, 136, 25042, 137, 25043, 138, 25018, 139,
            10120, 31, 30021, 154, 30022, 155, 30029, 190, 20048, 158, 20055, 159, 15034, 5019 };
        // The Grunddata radios for the waiting days and the number of days each stands for (-1: specified).
        static readonly long[] DialogKarensdagar = { 10128, 1, 10122, 7, 10123, 14, 10124, 30, 10125, 60, 10126, 90, 10127, -1 };
        /// <summary>
        /// Pairs of dialog text boxes 25010 to 25013 and form boxes 110 to 113, moved with
        /// GetXField.
        /// </summary>
        static readonly long[] DialogTextfalt = { 25010, 110, 25011, 111, 25012, 112, 25013, 113 };
        /// <summary>
        /// Form 910 only: boxes 8, 105 and 104 receive the rates that FysikerBerakning reads for
        /// the next year, 16 and 65 the matching choices.
        /// </summary>
        static readonly long[] DialogfaltNY = { 10130, 16, 10133, 8, 10134, 105, 10135, 104, 10137, 65, 10138, 10053 };
        /// <summary>
        /// Form 910 only: text boxes 10129, 10131 and 10132 against form boxes 7, 5 and 6.
        /// </summary>
        static readonly long[] DialogTextfaltNY = { 10129, 7, 10131, 5, 10132, 6 };

        /// <summary>
        /// Copies the dialogs' boxes from form d into form f, or back when tillDialog is set.
        /// </summary>
        private void FysikerDialogfalt(long f, long d, long formNo, bool tillDialog)
        {
            // Three passes: 0 uses Dialogfalt and DialogTextfalt, 1 the next-year tables, 2
            // DialogfaltAuto without text. They run in that order, so a box named in more than one
            // table would end with the last pass's value.
            for (int n = 0; n < 3; n++)
            {
                // In automatic mode (box 10111 not 1) the boxes the forms fill keep the forms' values.
                if (n == 2 && !tillDialog && WinSkattMain.Instance.AnyForm.GetField(f + 10111, 1) != 1)
                    continue;
                // The empty arrays make the loops below do nothing, so form 900 skips pass 1
                // entirely and pass 2 copies no text.
                long[] tal = n == 0 ? Dialogfalt : n == 2 ? DialogfaltAuto : (formNo == 910 ? DialogfaltNY : new long[0]);
                long[] text = n == 0 ? DialogTextfalt : (n == 1 && formNo == 910 ? DialogTextfaltNY : new long[0]);
                // Even entries are dialog offsets added to d, odd ones form offsets added to f;
                // e.g. for form 900 toward the dialog, the pair 25015, 96 copies 900000096 into
                // 931025015.
                for (int i = 0; i < tal.Length; i += 2)
                    if (tillDialog)
                        WinSkattMain.Instance.AnyForm.SetField(d + tal[i], WinSkattMain.Instance.AnyForm.GetField(f + tal[i + 1], 1));
                    else
                        WinSkattMain.Instance.AnyForm.SetField(f + tal[i + 1], WinSkattMain.Instance.AnyForm.GetField(d + tal[i], 1));
                // Text pairs use GetXField on the source side, so dates and names are copied as
                // text, not as numbers.
                for (int i = 0; i < text.Length; i += 2)
                    if (tillDialog)
                        WinSkattMain.Instance.AnyForm.SetField(d + text[i], WinSkattMain.Instance.AnyForm.GetXField(f + text[i + 1], 1));
                    else
                        WinSkattMain.Instance.AnyForm.SetField(f + text[i + 1], WinSkattMain.Instance.AnyForm.GetXField(d + text[i], 1));
            }
            // Choices the dialogs keep as one radio box each: the waiting days, the interest's manual
            // radio, "none of these" beside death and pensions, the support area; preliminary tax by statements.
            for (int i = 0; i < DialogKarensdagar.Length; i += 2)
                if (tillDialog)
                    WinSkattMain.Instance.AnyForm.SetField(d + DialogKarensdagar[i], WinSkattMain.Instance.AnyForm.GetField(f + 49, 1) == DialogKarensdagar[i + 1] ? 1 : 0);
                else if (WinSkattMain.Instance.AnyForm.GetField(d + DialogKarensdagar[i], 1) == 1)
                    WinSkattMain.Instance.AnyForm.SetField(f + 49, DialogKarensdagar[i + 1]);
            // In the waiting-day loop above, toward the dialog only the radio whose count equals
            // box 49 is set, e.g. 30 sets 10124 and clears the rest, and a count not in the table
            // clears them all; back from the dialog each set radio writes its count to 49, the
            // last one in the table winning, and with none set 49 keeps its value.
            if (tillDialog)
            {
                // Boxes 5032 and 5034 always go to dialog boxes 15029 and 15031; the link tests
                // apply only when copying back.
                WinSkattMain.Instance.AnyForm.SetField(d + 15029, WinSkattMain.Instance.AnyForm.GetField(f + 5032, 1));
                WinSkattMain.Instance.AnyForm.SetField(d + 15031, WinSkattMain.Instance.AnyForm.GetField(f + 5034, 1));
                // Box 99 equal to 1 clears the manual radio 25111; any other value sets it.
                WinSkattMain.Instance.AnyForm.SetField(d + 25111, WinSkattMain.Instance.AnyForm.GetField(f + 99, 1) == 1 ? 0 : 1);
                // The "none of these" radio is set only when boxes 31, 67 and 68 add up to 0, e.g.
                // all three 0; a set flag in any of them clears it.
                WinSkattMain.Instance.AnyForm.SetField(d + 10121, WinSkattMain.Instance.AnyForm.GetField(f + 31, 1) + WinSkattMain.Instance.AnyForm.GetField(f + 67, 1) + WinSkattMain.Instance.AnyForm.GetField(f + 68, 1) == 0 ? 1 : 0);
            }
            else
            {
                // Box 30 becomes 10 when radio 10115 is set and 0 otherwise, so after a copy from
                // the dialog stodOmradesProcent can only be 10 or 0.
                WinSkattMain.Instance.AnyForm.SetField(f + 30, WinSkattMain.Instance.AnyForm.GetField(d + 10115, 1) == 1 ? 10 : 0);
                // Preliminary tax by the statements (KU/KL, RU/FR) is the dialog's unless INK1 is linked to them.
                if (!WinSkattMain.Instance.AnyForm.IsLinked(102, 535))
                    WinSkattMain.Instance.AnyForm.SetField(f + 5032, WinSkattMain.Instance.AnyForm.GetField(d + 15029, 1));
                // Both links must be absent for the dialog's amount to replace box 5034; either
                // one keeps the form's value.
                if (!WinSkattMain.Instance.AnyForm.IsLinked(102, 266) && !WinSkattMain.Instance.AnyForm.IsLinked(102, 265))
                    WinSkattMain.Instance.AnyForm.SetField(f + 5034, WinSkattMain.Instance.AnyForm.GetField(d + 15031, 1));
            }
        }

        /// <summary>
        /// Shows the results of form formNo in the boxes named prefix + "_...", as the company summaries do.
        /// </summary>
        private void FysikerVisa(long formNo, string prefix, ComboBox chooseBilaga)
        {
            // Only reads the form, so it shows whatever the last FysikerBerakning on formNo
            // stored.
            long f = formNo * 1000000;

            // Each name is prefix plus a fixed suffix, e.g. "Fysiker_Kommunalskatt" or
            // "FysikerNY_Kommunalskatt"; every such name must exist in the window, since for a
            // missing one Box returns null and setting Text throws.
            Box(prefix, "_Kommunalskatt").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5009, 1));
            Box(prefix, "_Statlig_skatt").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5008, 1));
            Box(prefix, "_Kapital_skatt").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5007, 1));
            Box(prefix, "_Egenavgifter").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5040, 1));
            Box(prefix, "_Loneskatt").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5041, 1));
            Box(prefix, "_Expansionsfond").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5013, 1));
            Box(prefix, "_Fatstighetsavgift").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5010, 1));
            Box(prefix, "_Avkastningskatt").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5011, 1));
            Box(prefix, "_Pensionsavgift").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5015, 1));
            Box(prefix, "_Summa_Skatter").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5017, 1));
            // FormatInput gets a second argument true only for the reductions, the interest and
            // the amount to pay or get back.
            Box(prefix, "_Skattereduktioner").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5063, 1), true);
            Box(prefix, "_Slutlig_skatt").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5018, 1));
            Box(prefix, "_Skatteavdrag").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5019, 1));
            Box(prefix, "_Kompletteringsbetalning").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5023, 1));
            // Shows input box 62 directly, not a computed result.
            Box(prefix, "_Forseningsavgift").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 62, 1));
            Box(prefix, "_Overskjutande_skatt").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5020, 1));
            // The interest is shown without its sign; 5114 tells whether it is an income.
            Box(prefix, "_Ranta").Text = WinSkattForm.FormatInput(CTMath.AbsValue(WinSkattMain.Instance.AnyForm.GetField(f + 70, 1)), true);
            // The label set below tells which way the amount in 5022 goes.
            Box(prefix, "_ATT_aterfa_betala").Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(f + 5022, 1), true);

            ((TextBlock)FindName(prefix + "_AttFa_AttBetalaBlock")).Text = FormatString.DoubleToBool(WinSkattMain.Instance.AnyForm.GetField(f + 5026, 1)) ? "Att betala" : "Att återfå";

            // The comments box is emptied and given one paragraph holding the text of box 10112,
            // so repeated calls replace the text instead of adding to it.
            RichTextBox kommentarer = (RichTextBox)FindName(prefix + "_Kommentarer");
            kommentarer.Document.Blocks.Clear();
            kommentarer.Document.Blocks.Add(new Paragraph(new Run(WinSkattMain.Instance.AnyForm.GetXField(f + 10112, 1))));
            ((CheckBox)FindName(prefix + "_Visa_pa_utskrift")).IsChecked = FormatString.DoubleToBool(WinSkattMain.Instance.AnyForm.GetField(f + 5139, 1));
            ((RadioButton)FindName(prefix + "_Manuellt")).IsChecked = WinSkattMain.Instance.AnyForm.GetField(f + 10111, 1) == 1;
            ((RadioButton)FindName(prefix + "_Auto")).IsChecked = WinSkattMain.Instance.AnyForm.GetField(f + 10111, 1) != 1;

            //Sätt combobox: the stored attachment, else the first item.
            string tempChoosenBilaga = WinSkattMain.Instance.AnyForm.GetXField(f + 10037, 1);
            // Each item is cast to ComboBoxItem, and its Content as a string is compared with the
            // stored text exactly, case included.
            bool foundInItemsSource = false;
            for (int i = 0; i < chooseBilaga.Items.Count; i++)
            {
                if (tempChoosenBilaga == ((ComboBoxItem)chooseBilaga.Items[i]).Content.ToString())
                {
                    chooseBilaga.SelectedIndex = i;
                    foundInItemsSource = true;
                    break;
                }
            }
            // With no match, such as a stored text no item has, the first item is chosen; an empty
            // combo box is left unchanged.
            if (!foundInItemsSource && chooseBilaga.Items.Count > 0)
            {
                chooseBilaga.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The cast throws if the name belongs to a control that is not a TextBox.
        /// </summary>
        private TextBox Box(string prefix, string name)
        {
            return (TextBox)FindName(prefix + name);
        }
    }
}
