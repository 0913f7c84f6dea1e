/*
 * Worksheet form 137 collects amounts from linked forms and from its own input fields into one net
 * sum. The positive side of that sum goes to 137000066 and the negative side to 137000067.
 * PreProcessForm fills the header and rate fields from AppData.RakenAr, sets up hyperlinks and
 * popup menus, then runs SumAll; ProcessControl reruns SumAll after edits to the listed fields.
 * SumAll calls the GetValuesFrom helpers first, because they write fields that its later
 * arithmetic reads. Each helper locks its target fields while the source form is linked and
 * unlocks them otherwise, and the click handlers open or create linked forms, reusing a multiple
 * already linked to this one.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreEventManager;
using CoreFileSerializer;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using CoreWarningManager;
using System;
using System.Data;
using WinSkattMainClass;
using System.Windows.Forms;

namespace Forms
{
    public class P_2S_1 : WinSkattFormWorksheet
    {

        #region Constructors and class specific methods

        public P_2S_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {

        }

        #endregion

        #region Base function overrides

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(137000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(137, "1"));

            // Text before the first '-' of RakenAr goes to 137000002 and the text after it, up to
            // any second '-', goes to 137000003.
            if (WinSkattMain.Instance.AppData.RakenAr.Length > 1)
            {
                string[] period = WinSkattMain.Instance.AppData.RakenAr.Split('-');

                SetField(137000002, period[0]);
                SetField(137000003, period[1]);
            }
            
            // The first four characters of RakenAr are parsed as the year, so a RakenAr longer than
            // one character must start with a four-digit year or long.Parse throws; empty or one
            // character gives 0.
            long year = WinSkattMain.Instance.AppData.RakenAr.Length > 1 ? long.Parse(WinSkattMain.Instance.AppData.RakenAr.Substring(0, 4)) : 0;
            // The rate starts at 0.0027 and is replaced by CTMath.MaxValue of 0.0027 and 0.005
            // when the parsed year is 2017 or later, or is 0 because RakenAr was too short.
            double schablon = 0.0027;
            if (year >= 2017 || year == 0)
            {
                schablon = CTMath.MaxValue(0.0027, 0.005);
            }
            // The derived percentage is written only while the user has not edited 137000005, so a
            // manual rate survives every preprocessing; with the 0.0027 rate the value is 0.0027 ×
            // 0.72 × 100 = 0.1944 before rounding to two decimals.
            if (!IsUserChangedField(137000005))
            {
                SetField(137000005, CTMath.RoundDecimals(2, schablon * 0.72 * 100));
            }

            // N3B values are fetched here and again inside SumAll.
            GetValuesFromN3B();

            // All four checkbox fields are flagged as user-changed; ProcessControl toggles them in
            // the pairs 137000130/137000131 and 137000132/137000133.
            SetUserChangedField(137000130, true);
            SetUserChangedField(137000131, true);
            SetUserChangedField(137000132, true);
            SetUserChangedField(137000133, true);

            
            SumAll();

            SetHyperlinkText(137000902, "N8");
            SetHyperlinkText(137000900, "N4");
            SetHyperlinkText(137000905, "BAA");
            SetHyperlinkText(137000906, "K7/K8");
            SetHyperlinkText(137000901, "N3B");

            // The popup labels depend on whether forms 115 and 245 already exist, switching each
            // between a create text and a go-to text.
            string k7 = "";
            string k8 = "";

            if (!FormExist(115))
            {
                k7 = "Skapa ny bilaga K7";
            }
            else
            {
                k7 = "Gå till bilaga K7";
            }
            if (!FormExist(245))
            {
                k8 = "Skapa ny bilaga K8";
            }
            else
            {
                k8 = "Gå till bilaga K8";
            }

            // The menu on hyperlink 137000906 lists the form 115 label first and the form 245
            // label second, matching the order in which ProcessRightMouseButtonDown splits the
            // "K7/K8" hyperlink text by choice.
            InitializePopupMenu(0, 0, ToArray<string>(k7, k8), true, new long[]{137000906});
            // The items for 137000012 are built on demand by ProcessDynamicContextPopUpMenuItems.
            InitializePopupMenu(137000012);

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }



        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
             
            // Each listed input field triggers a full recalculation; fields not listed get only
            // the base handling.
            switch (controlNo)
            {
                case 137000052:
                    CheckDate(controlNo);
                    break;


                case 137000005:
                case 137000006:
                case 137000007:
                case 137000010:
                case 137000011:
                case 137000012:
                case 137000013:
                case 137000014:
                case 137000020:
                case 137000021:
                case 137000022:
                case 137000023:
                case 137000024:
                case 137000025:
                case 137000026:
                case 137000027:
                case 137000028:
                case 137000030:
                case 137000031:
                case 137000034:
                case 137000035:
                case 137000040:
                case 137000041:
                case 137000042:
                case 137000043:
                case 137000044:
                case 137000045:
                case 137000046:
                case 137000047:
                case 137000060:
                case 137000061:
                case 137000062:
                case 137000063:
                case 137000064:
                case 137000065:
                case 137000115:
                case 137000917:
                    SumAll();
                    break;
                // Checkbox fields are handled in two pairs, and each call passes only the pair
                // that holds the clicked box.
                case 137000130:
                case 137000131:
                    ToggleCheckBoxStatusX(controlNo, new long[] { 137000130, 137000131 });
                    break;

                case 137000132:
                case 137000133:
                    ToggleCheckBoxStatusX(controlNo, new long[] { 137000132, 137000133 });
                    break;

                case 137000952:
                case 137000960:
                    
                    SumAll();
                    break;

                // Copies 137000059 into 137000061 and recalculates.
                case 137000059:
                    MoveValues();
                    break;

                // After recalculating, these two fields also start SumLinkedForms for forms 137
                // and 545.
                case 137000032:
                case 137000033:
                    SumAll();
                    SumLinkedForms(137, 545, true);
                    break;
                   
                   
            }
            


            return 0;
        }

        public override string[] GetContextButtonPopupItems()
        {
            return new string[] { "värden från avskrivningsbilagor."};
        }


        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            // Only these four hyperlinks open a form directly; the "K7/K8" hyperlink 137000906 is
            // served by its popup menu instead.
            if (controlNo == 137000900 || controlNo == 137000901||controlNo==137000902 || controlNo == 137000905)
            {
                string hyperlinkText = GetHyperlinkText(controlNo);

                // controlID names the control in the opened form whose field number is passed to
                // ShowForm.
                long controlID = 0;
                switch (controlNo)
                {
                    case 137000902:
                        controlID = 189000020;
                        break;
                    case 137000900:
                        controlID = 250000016;
                        break;
                    case 137000905:
                        controlID = 545000008;
                        break;
                    case 137000901:
                        controlID = 197000003;
                        break;
                }

                // By default the target form's first free multiple number is opened, which creates
                // a new multiple.
                long openFormNo = GetFormNoFromHyperlinkText(hyperlinkText);
                long openMultNo = GetFirstFreeMultNoInForm(openFormNo);
                CoreFormModel.Form currForm = FormModel.GetForm(FormNo, MultNo);

                // An existing sub-form is reopened instead: the multiple already linked to this
                // form wins, and otherwise a multiple-capable form whose first free number is
                // above 1 falls back to its first multiple. Main forms keep the first free number.
                if (FormExist(openFormNo))
                {
                    if (!ApplicationInfo.FormInfo.IsMainForm(openFormNo))   //Hanterar om linked form finns med detta var skapare
                    {
                        if (FormModel.GetFirstFormLinkedToForm(openFormNo, currForm) != null)
                        {
                            openMultNo = FormModel.GetFirstFormLinkedToForm(openFormNo, currForm).MultNo;
                        }
                        else if(ApplicationInfo.FormInfo.IsMultiple(openFormNo)&&openMultNo>1)
                        {
                            openMultNo = GetFirstMultNoInForm(openFormNo);
                        }
                    }
                }

                WinSkattMain.Instance.ShowForm(openFormNo, 0, MainForm.ControlNoToFieldNo(controlID), openMultNo);
            }

            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);

            // 137000012 takes field 136005053 from form 136, multiple 1, only while that form is
            // linked to this one, then recalculates; without a link the field keeps its value.
            if (controlNo == 137000012)
            {
                if (FormModel.IsLinkedTo(136, 1, 137, 1))
                {
                    SetField(controlNo, GetField(136005053, 1), 1);
                }

                SumAll();
            }
            else
            {

                string hyperlinkText = GetHyperlinkText(controlNo);

                //Rita upp nya blanketten
                long controlID = 0;
                // Every other control is treated as the "K7/K8" hyperlink: choice 1 takes the text
                // before '/' and targets 115000050, and any other choice takes the text after it
                // and targets 245000012.
                string[] tmp = hyperlinkText.Split('/');
                if (choice == 1)
                {
                    controlID = 115000050;
                    hyperlinkText = tmp[0];
                }
                else
                {
                    controlID = 245000012;
                    hyperlinkText = tmp[1];
                }

                // Multiple selection follows the same rules as in ProcessLeftButtonClicked.
                long openFormNo = GetFormNoFromHyperlinkText(hyperlinkText);
                long openMultNo = GetFirstFreeMultNoInForm(openFormNo);
                CoreFormModel.Form currForm = FormModel.GetForm(FormNo, MultNo);
                
                if (FormExist(openFormNo))
                {
                    if (!ApplicationInfo.FormInfo.IsMainForm(openFormNo))   //Hanterar om linked form finns med detta var skapare
                    {
                        if (FormModel.GetFirstFormLinkedToForm(openFormNo, currForm) != null)
                        {
                            openMultNo = FormModel.GetFirstFormLinkedToForm(openFormNo, currForm).MultNo;
                        }
                        else if (ApplicationInfo.FormInfo.IsMultiple(openFormNo) && openMultNo > 1)
                        {
                            openMultNo = GetFirstMultNoInForm(openFormNo);
                        }
                    }
                }
                WinSkattMain.Instance.ShowForm(openFormNo, 0, MainForm.ControlNoToFieldNo(controlID), openMultNo);
            }

            



            return 0;
        }


        

        #endregion

        #region Dynamic contextmenu
        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            
            string[] retString = null;
            // Only 137000012 gets items. It shows one entry offering the formatted 136005053 value
            // when form 136 exists, or a single notice entry otherwise; every other control gets
            // null.
            switch (controlNo)
            {
                case 137000012:
                      if (FormExist(136))
                          retString = new string[] { "Hämta skattekostnad (" + FormatString.ThousandSeparator(GetField(136005053) + "") + ")" };
                      else
                          retString = new string[] { "R2 finns ej. Inga värden kan hämtas." };
                      break;
            }

            return retString;

        }
        #endregion
        #region Custom functions

        public void MoveValues()
        {
            // GetValuesFromN8 inside SumAll overwrites 137000061 again, adding the N8 sums when
            // form 189 is linked.
            SetField(137000061, GetField(137000059));

            SumAll();
        }

        public override void SumAll()
        {
            // The previous totals are kept so that form 135 is recalculated only when a total
            // changes.
            double totalRev = GetField(137000066);
            double totalDev = GetField(137000067);

            // The helpers run first because they write 137000952, 137000034/035, 137000032/033,
            // 137000060/061, 137000100/101 and 137000041/043, which the code below reads.
            GetValuesFromK7K8();

            GetValuesFromBAA();

            GetValuesFromN4();

            GetValuesFromN8();

            GetValueFromForm(1);

            GetValuesFromN3B();

            // The difference of 137000952 and 137000960 goes to 137000044 when positive and to
            // 137000045 otherwise, and the other field is zeroed; for 1000 and 300, 137000044 gets
            // 700 and 137000045 gets 0.
            if ((this.GetField(137000952) - this.GetField(137000960)) > 0)
            {
                this.SetField(137000044, this.GetField(137000952) - this.GetField(137000960));
                this.SetField(137000045, 0);
            }
            else
            {
                this.SetField(137000044, 0);
                this.SetField(137000045, CTMath.AbsNegValue(this.GetField(137000952) - this.GetField(137000960)));
            }

            // While form 136, multiple 1, is linked, 137000010 and 137000011 mirror two of its
            // fields and are locked; without the link they are only unlocked and keep their last
            // values.
            if (FormModel.IsLinkedTo(136, 1, 137, 1))
            {
                SetField(137000010, GetField(136005055, 1));
                SetField(137000011, GetField(136005056, 1));

                SetReadOnlyOnControls(true, true, new long[] { 137000010, 137000011 });
            }
            else
            {
                SetReadOnlyOnControls(false, false, new long[] { 137000010, 137000011 });
            }



            // The same rule applies to 137000006 and form 830; this must run before 137000024
            // reads 137000006 below.
            if (FormModel.IsLinkedTo(830, 1, 137, 1))
            {
                SetField(137000006, GetField(830000017));
                SetReadOnlyOnControl(137000006, true, true);
            }
            else
            {
                SetReadOnlyOnControl(137000006, false);
            }



            //Om ingen räkenskapsansluning är satt kalkyleras hela året
            //Om en räkenskapsansluning är satt räknas korrekt antal dagar ut 
            //Om RakenAr.Length är lika med 17 så ska vi multiplicera de sökta värdena med omräkningstal
            string rakenArCorrected = WinSkattMain.Instance.AppData.RakenAr;
            string year = WinSkattMain.Instance.AppData.RakenAr;
            // A 17-character RakenAr is read as a period whose first 8 characters are a full date,
            // and the year is taken from that date.
            if (rakenArCorrected.Length == 17)
            {

                year = year.Substring(0, 8);
                year = Date.GetYearFromFullDate(year);
            }
            

            // Without a period, 137000024 is 137000006 × 137000005 / 100 for a full year, e.g.
            // 100000 × 0.36 / 100 = 360. With a 17-character period from 2008 on, the same product
            // is scaled by Date.GetExactAccountYearLength, and any other RakenAr gives 0.
            if (rakenArCorrected.Length == 1 || rakenArCorrected.Length == 0)
            {
                SetField(137000024, (this.GetField(137000006)) * (GetField(137000005) / 100));

            }
            else if (rakenArCorrected.Length == 17&& FormatString.StringToLong(year) >= 2008)
            {
                double verksKoef = Date.GetExactAccountYearLength(rakenArCorrected, true);
                double schablon2 = (this.GetField(137000006)) * (GetField(137000005) / 100);
                this.SetField(137000024, verksKoef * schablon2);
            }
            else
            {
                this.SetField(137000024, 0);
            }

            

            // For 137000007 = 12345, 0.004 × 12345 = 49.38 is passed to CTMath.RoundDown.
            this.SetField(137000036, CTMath.RoundDown(0.004 * this.GetField(137000007)));

            // Fields in the first list add to the net sum and fields in the second subtract from
            // it, so a new line must go into the list that matches its sign.
            double totalNega = this.SumFields(137000010, 137000012, 137000013, 137000014, 137000024, 137000025, 137000027, 137000028, 137000031, 137000033, 137000034, 137000036, 137000041, 137000042, 137000044, 137000046,137000061, 137000062, 137000065)
            - this.SumFields(137000011, 137000020, 137000026, 137000021, 137000022, 137000023, 137000030, 137000032, 137000035, 137000040, 137000043, 137000045, 137000047, 137000060, 137000063, 137000064);

            // A positive net goes to 137000066 through PosValue and a negative one to 137000067
            // through AbsNegValue.
            this.SetField(137000066, CTMath.PosValue(totalNega));
            this.SetField(137000067, CTMath.AbsNegValue(totalNega));

            // 137000912 is set here, before 137000915 reads it below.
            if (GetField(137000028) != 0 || GetField(137000115) != 0)
            {
                this.SetField(137000911, "I år deklarerad intäkt enligt kod 4.6d"); //137000911
                this.SetField(137000912, this.GetField(137000028)); //137000912
            }
            else
            {
                this.SetField(137000911, ""); //137000911
                this.SetField(137000912, 0); //137000912
            }
            if (GetField(137000115) != 0)
            {
                this.SetField(137000913, "Kvarvarande negativ justerad anskaffningsutgift"); //137000913
                this.SetField(137000914, "som ska deklareras senast år 2020"); //137000914
                // For 137000115 = 10000, 137000912 = 3000 and 137000917 = 2000, 137000915 gets
                // PosValue(5000).
                this.SetField(137000915, CTMath.PosValue(GetField(137000115) - (GetField(137000912) + GetField(137000917)))); //137000915
                this.SetField(137000916, "Tidigare års deklarerade intäkt"); //137000916
                // 137000917 is editable only while 137000115 is non-zero.
                SetReadOnlyOnControl(137000917, false);
            }
            else
            {

                this.SetField(137000913, ""); //137000913
                this.SetField(137000914, ""); //137000914
                this.SetField(137000915, 0); //137000915
                this.SetField(137000916, ""); //137000916
                SetReadOnlyOnControl(137000917, true, true);

            }

            // Form 135 is recalculated only when either total differs from the value read on
            // entry.
            if (GetField(137000066) != totalRev || GetField(137000067) != totalDev)
            {
                SumLinkedForms(135, 137, false);
            }


        }

        public void GetValuesFromN4()
        {
            // While form 250 is linked, two sums are taken over every connected multiple:
            // 137000032 gets the sum of 250000033, and 137000033 gets the PosValue of the sum of
            // 250000112 and 250000152. Otherwise both fields become editable and keep their
            // values.
            if (IsLinked(137, 250))
            {
                SetReadOnlyOnControls(true, true, new long[] { 137000032, 137000033 });

                SetField(137000032, SumFieldsOnAllConnectedMultiples(137, 250, new long[] { 250000033 }));
                SetField(137000033, CTMath.PosValue(SumFieldsOnAllConnectedMultiples(137, 250, new long[] { 250000112, 250000152 })));
            }
            else
            {
                SetReadOnlyOnControls(false, false, new long[] { 137000032, 137000033 });
            }
        }



        public void GetValuesFromN8()
        {
            // While form 189 is linked, 137000060 sums two N8 fields, and 137000061 is the sum of
            // two other N8 fields plus 137000059; without the link, 137000061 equals 137000059.
            if (IsLinked(137, 189))
            {
                SetReadOnlyOnControl(137000060, true, true);

                double tmp = SumFieldsOnAllConnectedMultiples(137, 189, new long[] { 189000081, 189000111 });
              
                SetField(137000060, SumFieldsOnAllConnectedMultiples(137, 189, new long[] { 189000061, 189000091 }));
                SetField(137000061, tmp + GetField(137000059));
            }
            else
            {
                SetReadOnlyOnControl(137000060, false);
                SetField(137000061, GetField(137000059));
            }

        }

    

        public void GetValuesFromN3B()
        {
            // While form 197 is linked, 137000041 and 137000043 are locked copies of two of its
            // link values.
            if (IsLinked(137, 197))
            {
                SetReadOnlyOnControls(true, true, new long[] { 137000041, 137000043 });

                SetField(137000041, GetLinkValue(137, 197, 197000024));
                SetField(137000043, GetLinkValue(137, 197, 197000025));
            }
            else
            {
                SetReadOnlyOnControls(false, false, new long[] { 137000041, 137000043 });
            }
        }

        public void GetValuesFromBAA()
        {

            // Multiples of form 545 count only when linked to multiple 1 of this form. Their
            // amounts are summed, and the two fields are written and locked only if at least one
            // multiple is linked.
            double att = 0;
            double avd = 0;
            bool done = false;

            for (long currMult = GetFirstMultNoInForm(545); currMult != 0; currMult = GetNextMultNoInForm(545, currMult))
            {
                
                   if (FormModel.IsLinkedTo(545, currMult, 137, 1))
                    {
                        SetReadOnlyOnControls(true, true, new long[] { 137000034, 137000035 });
                        done = true;
                        att += GetField(545000340, currMult); //Vinst när byggnader avyttras
                        avd += GetField(545000244, currMult); //Avskattat belopp av tidigare års avdrag

                    }
            }
            if (done)
            {
                SetField(137000035, avd);
                // Only the gain sum passes through PosValue; 137000035 takes the raw sum.
                SetField(137000034, CTMath.PosValue(att));

            }
            else
            {
                SetReadOnlyOnControls(false, false, new long[] { 137000034, 137000035 });
            }
        }

        /// <summary>
        /// Each linked multiple of form 115 adds 115000022 − 115000063, and each linked multiple of
        /// form 245 adds 245000045 − 245000048; with none linked, 137000952 is left unchanged.
        /// </summary>
        public void GetValuesFromK7K8()
        {
            double fastA = 0;
            bool done = false;
            for (long currMult = GetFirstMultNoInForm(115); currMult != 0; currMult = GetNextMultNoInForm(115, currMult))
            {
                if (FormModel.IsLinkedTo(115, currMult, 137, 1))
                {
                    done = true;
                    fastA += GetField(115000022, currMult) - GetField(115000063, currMult);
                }
            }
            for (long currMult = GetFirstMultNoInForm(245); currMult != 0; currMult = GetNextMultNoInForm(245, currMult))
            {
                if (FormModel.IsLinkedTo(245, currMult, 137, 1))
                {
                    done = true;
                    fastA += GetField(245000045, currMult) - GetField(245000048, currMult);
                }
            }
            if (done)
            {
                SetField(137000952, fastA);
                
            }
        }

        public override void GetValueFromForm(long index)
        {
            // avd collects from forms 330, 515 and 510, and jus from form 525; each flag controls
            // its own target, so 137000100 and 137000101 are locked and written independently.
            double avd = 0;
            double jus = 0;

            bool done = false;
            bool done2 = false;
            for (long currMult = GetFirstMultNoInForm(330); currMult != 0; currMult = GetNextMultNoInForm(330, currMult))
            {
                if (FormModel.IsLinkedTo(330, currMult, 137, 1))
                {
                    done = true;
                    avd += GetField(330000173, currMult); //Sammanstälkning för inventarier
                }
            }

            for (long currMult = GetFirstMultNoInForm(525); currMult != 0; currMult = GetNextMultNoInForm(525, currMult))
            {
                if (FormModel.IsLinkedTo(525, currMult, 137, 1))
                {
                    done2 = true;
                    // Two fields are added for each linked multiple of form 525.
                    jus += GetField(525000327, currMult); //Sammanstälkning för inventarier
                    jus += GetField(525005230, currMult); //Sammanstälkning för inventarier
                }
            }

            for (long currMult = GetFirstMultNoInForm(515); currMult != 0; currMult = GetNextMultNoInForm(515, currMult))
            {
                if (FormModel.IsLinkedTo(515, currMult, 137, 1))
                {
                    done = true;
                    avd += GetField(515000173, currMult); //Sammanstälkning för inventarier
                }
            }

            for (long currMult = GetFirstMultNoInForm(510); currMult != 0; currMult = GetNextMultNoInForm(510, currMult))
            {
                if (FormModel.IsLinkedTo(510, currMult, 137, 1))
                {
                    done = true;
                    avd += GetField(510000181, currMult); //Sammanstälkning för inventarier
                }
            }

            if (done)
            {
                SetReadOnlyOnControl(137000100, true, true);
                SetField(137000100, avd);
            }
            else
            {
                SetReadOnlyOnControl(137000100, false);
            }

            if (done2)
            {
                SetReadOnlyOnControl(137000101, true, true);
                SetField(137000101, jus);
            }
            else
            {
                SetReadOnlyOnControl(137000101, false);
            }

        }

        #endregion
    }
}
