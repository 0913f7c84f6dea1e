/*
 * Calculates two independent results on this page: 595010016 from the fields labelled S, and
 * 595010054 from those labelled L and N, each built from products and percentages of inputs.
 * SetPage3Values seeds default counts and rates into fields the user has not changed. It runs at
 * pre-processing and again at the start of every ProcessControl, so untouched defaults are
 * rewritten on each edit. Each ProcessControl branch recomputes its one derived field, then the
 * section result, and then calls the base SumAll.
 */
using CoreCommonTypes;
using WinSkattMainClass;

namespace Forms
{
    public class QUADETIX_3 : QUADETIX
    {
        public QUADETIX_3(long pageNo, long multNo)
            : base(pageNo, multNo)
        { }

        /// <summary>
        /// The order of steps is base pre-processing, then SetDates and the defaults, then
        /// InitializePage3, which runs only when IsFarProcess is false.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetDates();
            SetPage3Values();

            if (!IsFarProcess)
                InitializePage3();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        /// <summary>
        /// SetPage3Values runs before the switch, so the formulas see either the user's value or
        /// the default in every rate field. The case lists also contain the derived fields
        /// themselves, so typing into a result field gets it recomputed and overwritten straight
        /// away.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            SetPage3Values(); 

            switch (controlNo)
            {
                case 595010002L: // S Manadslon
                case 595010003L: // S Antal manader
                case 595010004L: // S Antal veckor
                case 595010005L:
                    // Plain product of three fields: for example, 1000 and 2 with the default 32
                    // in 595010004 give 64000.
                    SetField(595010005L, 
                        GetField(595010002L) * GetField(595010003L) * GetField(595010004L));

                    // 595010016 = 595010001 - 595010005 - 595010008 - 595010011 + 595010015; every
                    // S branch repeats this same formula.
                    SetField(595010016L, GetField(595010001L) -
                        GetField(595010005L) - 
                        GetField(595010008L) - 
                        GetField(595010011L) + 
                        GetField(595010015L));

                    SumAll();
                    break;
                case 595010006L: // S Grundbelopp
                case 595010007L: // S Procent
                case 595010008L:
                    // The rate in 595010007 is divided by 100, so the default 0.01 becomes a
                    // factor of 0.0001, and 50000 in 595010006 then yields 5.
                    SetField(595010008L, 
                        GetField(595010006L) * (GetField(595010007L) / 100));

                    SetField(595010016L, GetField(595010001L) -
                        GetField(595010005L) -
                        GetField(595010008L) -
                        GetField(595010011L) +
                        GetField(595010015L));

                    SumAll();
                    break;
                case 595010009L: // S Belopp
                case 595010010L: // S Procent
                case 595010011L:
                    SetField(595010011L, 
                        GetField(595010009L) * (GetField(595010010L) / 100));

                    SetField(595010016L, GetField(595010001L) -
                        GetField(595010005L) -
                        GetField(595010008L) -
                        GetField(595010011L) +
                        GetField(595010015L));

                    SumAll();
                    break;
                case 595010001L: // S Sarskilda lagkostnadsersattningar
                case 595010015L: // S Beskattningsbart utbetalat belopp
                case 595010016L:
                    SetField(595010016L, GetField(595010001L) -
                        GetField(595010005L) -
                        GetField(595010008L) -
                        GetField(595010011L) +
                        GetField(595010015L));

                    SumAll();
                    break;

                case 595010022L: // L Manadslon
                case 595010023L: // L Antal manader
                case 595010024L: // L Antal veckor
                case 595010025L:
                    SetField(595010025L, 
                        GetField(595010022L) * GetField(595010023L) * GetField(595010024L));

                    // 595010054 is the sum of the four added fields minus the sum of the six
                    // derived deductions. For example, 100000 added with 64000 and 6000 deducted
                    // gives 30000. Every L and N branch recomputes it the same way.
                    SetField(595010054L, 
                        SumFields(new long[]{ 595010021, 595010034, 595010041, 595010053 }) -
                        SumFields(new long[]{ 595010025, 595010030, 595010033, 595010045, 595010049, 595010052 }));

                    SumAll();
                    break;
                case 595010028L: // L Procent
                case 595010029L: // L Multiplikator
                case 595010030L:
                    // 595010030 = 595010028 * 595010029 / 100, so 40000 with the default 0.06
                    // gives 24.
                    SetField(595010030L, 
                        GetField(595010028L) * GetField(595010029L) / 100);

                    SetField(595010054L, 
                        SumFields(new long[]{ 595010021, 595010034, 595010041, 595010053 }) -
                        SumFields(new long[]{ 595010025, 595010030, 595010033, 595010045, 595010049, 595010052 }));

                    SumAll();
                    break;

                case 595010031L: // L Belopp
                case 595010032L: // L Procent
                case 595010033L: // L Sarskild loneskatt
                    SetField(595010033L,
                        GetField(595010031L) * GetField(595010032L) / 100);

                    SetField(595010054L, 
                        SumFields(new long[]{ 595010021, 595010034, 595010041, 595010053 }) -
                        SumFields(new long[]{ 595010025, 595010030, 595010033, 595010045, 595010049, 595010052 }));

                    SumAll();
                    break;

                case 595010042L: // N Manadslon
                case 595010043L: // N Antal manader
                case 595010044L: // N Antal veckor
                case 595010045L:
                    SetField(595010045L, 
                        (GetField(595010042L) * GetField(595010043L) * GetField(595010044L)));

                    SetField(595010054L, 
                        SumFields(new long[]{ 595010021, 595010034, 595010041, 595010053 }) -
                        SumFields(new long[]{ 595010025, 595010030, 595010033, 595010045, 595010049, 595010052 }));

                    SumAll();
                    break;

                case 595010047L: // N Belopp
                case 595010048L: // N Procent
                case 595010049L:
                    SetField(595010049L, 
                        (GetField(595010047L) * GetField(595010048L) / 100));

                    SetField(595010054L, 
                        SumFields(new long[]{ 595010021, 595010034, 595010041, 595010053 }) - 
                        SumFields(new long[]{ 595010025, 595010030, 595010033, 595010045, 595010049, 595010052 }));

                    SumAll();
                    break;

                case 595010050L: // N Belopp
                case 595010051L: // N Procent
                case 595010052L:
                    SetField(595010052,
                        (GetField(595010050) * GetField(595010051) / 100));

                    SetField(595010054L, 
                        SumFields(new long[]{ 595010021, 595010034, 595010041, 595010053 }) - 
                        SumFields(new long[]{ 595010025, 595010030, 595010033, 595010045, 595010049, 595010052 }));

                    SumAll();
                    break;

                case 595010021L: // L Lagkostnadsersattningar
                case 595010034L:
                case 595010041L: // N Lagkostnadsersattningar
                case 595010053L: // N Inkomst av tjanst, g Ovr tidigare resultat
                case 595010054L:
                    SetField(595010054L, 
                        SumFields(new long[]{ 595010021, 595010034, 595010041, 595010053 }) - 
                        SumFields(new long[]{ 595010025, 595010030, 595010033, 595010045, 595010049, 595010052 }));

                    SumAll();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Each default is written only when IsUserChangedField is false for that field, so values
        /// the user has changed are left as they are. The first three defaults (595010004,
        /// 595010007, 595010010) also require the shared year string to be longer than three
        /// characters, and the number parsed from position 13 onward to be at most 1231. The
        /// remaining six are applied whenever their field is untouched.
        /// </summary>
        private void SetPage3Values()
        {
            string concordanceReportsYear = WinSkattMain.Instance.AppData.RakenAr;

            if (concordanceReportsYear.Length > 3 )
                if (FormatString.StringToLong(concordanceReportsYear.Substring(13)) <= 1231L)
                {
                    if (!IsUserChangedField(595010004L))
                        SetField(595010004, 32);

                    if (!IsUserChangedField(595010007L))
                        SetField(595010007, 0.01);

                    if (!IsUserChangedField(595010010L))
                        SetField(595010010, 0.403);
                }

            if (!IsUserChangedField(595010024L))
                SetField(595010024, 36);

            if (!IsUserChangedField(595010029L))
                SetField(595010029, 0.06);

            if (!IsUserChangedField(595010032L))
                SetField(595010032, 0.25);

            if (!IsUserChangedField(595010044L))
                SetField(595010044, 32);

            if (!IsUserChangedField(595010048L))
                SetField(595010048, 0.105);

            if (!IsUserChangedField(595010051L))
                SetField(595010051, 0.403);
        }

        /// <summary>
        /// A right click is handled as a plain button click on the same control; choice is not
        /// used.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }

        public void InitializePage3()
        {
        }
    }
}
