namespace CommonWinSkattFunctions
{
    using CoreCommonTypes;
    using CoreFormModel;
    using System;
    using System.Data;
    using WinSkattMainClass;

    public partial class WinSkattForm : CoreMainForm.MainForm
    {
        /// <summary>
        /// Resets the calculation fields for the return type given by type. "SB" selects the
        /// 9000xxxxx field set; any other value, including null, selects the 9100xxxxx set. Each
        /// group is cleared only when its form is attached. The groups can overlap, so some fields
        /// are cleared more than once; that does no harm because every write sets the same value.
        /// </summary>
        public void InitializeValues(string type)
        {
            // The comparison is ordinal and case-sensitive, so "sb" falls into the else branch.
            if (type == "SB")
            {               
                if (FormExist(415, 1) || FormExist(411, 1) || FormExist(412, 1))
                {                    
                    SetField(900000032, 0);                   //10_KPA_KOMPLEMENTERAT gällande förvärvsinkomst                    
                    SetField(900000035, 0);                   //10_KPA_KOMPLEMENTERAT gällande kapitalinkomst                                                            
                    SetField(900000190, 0);                   //Säkerhetsavslag korrigerad nr2
                    SetField(900010109, 0);                   //entreprenäravdrag
                    SetField(900010089, 0);                   //SINK
                }

                if (FormExist(411, 1) || FormExist(412, 1))
                {                    
                    SetField(900000020, 0);                   //11_Summa förvärvsinkomster
                    SetField(900000022, 0);                   //14_Schablonintäkt
                    SetField(900000069, 0);                   //14_ Begr. av schablonintäkt p.g.a negativt kapital
                    SetField(900000052, 0);                   //15_ Ej uttagen vinst                                        
                    SetField(900000055, 0);                   //17_ Summa underskott som nyttjas mot förvärv.m.m.
                    SetField(900000056, 0);                   //18_ Summa underskott som ska kvarstå till nästa år
                    SetField(900000190, 0);                   //Säkerhetsavslag korrigerad nr2
                    SetField(900010109, 0);                   //entreprenäravdrag
                    SetField(900010089, 0);                   //SINK                 

                    if (FormExist(412, 1))
                    {
                        SetField(900000018, 0);               //22 Summa förvärvsinkomster enligt S5
                        SetField(900000033, 0);               //23 Summa förvärvsinkomster
                        SetField(900000025, 0);               //24_ kapitalinkomst                        
                        SetField(900000026, 0);               //25_ Summa kapital.
                        SetField(900000035, 0);               //27_ kapitalinkomster                        
                        SetField(900000036, 0);               //28_ Summa kapital.
                        SetField(900000190, 0);               //Säkerhetsavslag korrigerad nr2
                        SetField(900010109, 0);               //entreprenäravdrag
                        SetField(900010089, 0);               //SINK                         
                    }
                }

                // Form 410 is checked at the first multiple number that GetFirstMultNoInForm
                // returns, not at instance 1 as the other forms are. This block runs after the
                // 411/412 blocks and clears some of the same fields again.
                if (FormExist(410, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(410)))
                {                                        
                    SetField(900000018, 0);                   //22 Summa förvärvsinkomster enligt S5
                    SetField(900000019, 0);                   //22 Skattemässiga resultat från enskild rörelse
                    SetField(900000020, 0);                   //22 Summa förvärvsinkomster enligt S5                    
                    SetField(900000035, 0);                   //27_ kapitalinkomster                        
                    SetField(900000036, 0);                   //28_ Summa kapital.                    
                    SetField(900000052, 0);                   //31_ Ej uttagen vinst                                        
                    SetField(900000082, 0);                   //31_ Övrigt uppräknad ej uttagen vinst                                        
                    SetField(900000054, 0);                   //32_ Begr. av ej uttagen vinst p.g.a underskott                        
                    SetField(900000051, 0);                   //48_ periodiseringsfond         
                    SetField(900000055, 0);                   //34_ Summa underskott som nyttjas mot förvärv.m.m.
                    SetField(900000056, 0);                   //36_ Summa underskott som ska kvarstå till nästa år 
                    SetField(900000073, 0);                   //S-avsnitt A_ Summa positiv uppräkning av uppskovsbelopp
                    SetField(900000072, 0);                   //S-avsnitt A_ Nytt uppskovsbelopp vid avyttring av näringsbetingat aktieslag
                    SetField(900000171, 0);                   //S-avsnitt A_ Insatser i enkelt bolag alt delägare i handelsbolag           
                    SetField(900000170, 0);                   //S-avsnitt A_ Avyttrade aktier
                    SetField(900000024, 0);                   //S-avsnitt B_Uppskovsbelopp vid avyttring av näringsbetingade aktier i andra fall
                    SetField(900000071, 0);                   //S-avsnitt B_Nytt uppskovsbelopp - vid avyttring av annat än näringsbetingade aktier etc.
                    SetField(900000025, 0);                   //S-avsnitt B_Uppskovsbelopp vid avyttring av fåmansföretag                    
                    SetField(900000026, 0);                   //S-avsnitt B_Nytt uppskovsbelopp vid avyttring av fåmansföretag
                    // This field is set to 7, not 0, so that a choice is selected after the reset.
                    // Change it only together with the matching value in the SB-else branch.
                    SetField(900000049, 7);                   //S-avsnitt C_Knappval - Typ av besked i ränteavdrag
                    SetField(900000106, 0);                   //S-avsnitt C_Justerad kapitalinkomst 
                    SetField(900000022, 0);                   //S-avsnitt C_Korrigerad negativ kapitalinkomst
                    SetField(900000061, 0);                   //S-avsnitt C_Ränteintäkter och liknande förmåner
                    SetField(900000074, 0);                   //S-avsnitt C_Räntekostnader och liknande utgifter
                    SetField(900000075, 0);                   //S-avsnitt C_Begr. av avdragsgilla räntekostnader p.g.a 30%-regeln
                    SetField(900000060, 0);                   //S-avsnitt D Ansökan om 3:18 
                    SetField(900000095, 0);                   //S-avsnitt D Kostnad för alkoholpreparat m.m                
                    SetField(900000123, 0);                   //10 Ev kapitalvinstskatt
                    SetField(900000126, 0);                   //S-avsnitt B_ Medgivande
                    SetField(900000135, 0);                   //S-avsnitt Sparat negativt näringsbetingat kapital
                    SetField(900000136, 0);                   //S-avsnitt Sparat negativt övrigt kapital
                    SetField(900000137, 0);                   //S-avsnitt Resterande del av uppskovet
                    SetField(900000138, 0);                   //S-avsnitt Resterande del av uppskovet
                    SetField(900000139, 0);                   //S-avsnitt Resterande uppskovsbelopp av det ursprungliga
                    SetField(900000017, 0);                   //S-avsnitt Investeringar i maskiner och inventarier
                    SetField(900000118, 0);                   //S-avsnitt Sänkt statlig skatt på viss svensk inkomst från investeringssparkonto
                     
                    // These fields have no label. They are reset together with the rest of the
                    // form 410 group, and the else branch clears the same set under the 9100xxxxx
                    // numbers.
                    SetField(900000148, 0);
                    SetField(900000149, 0);
                    SetField(900000172, 0);
                    SetField(900000173, 0);
                    SetField(900000150, 0);
                    SetField(900000151, 0);
                    SetField(900000157, 0);
                    SetField(900000174, 0);
                    SetField(900000175, 0);
                    SetField(900000152, 0);
                    SetField(900000153, 0);
                    SetField(900000156, 0);
                    SetField(900000158, 0);

                    SetField(900005019, 0);                   //S-avsnitt E
                    SetField(900010006, 0);                   //Identifieringsuppgifter
                    SetField(900000190, 0);                   //Säkerhetsavslag korrigerad nr2
                    SetField(900010109, 0);                   //entreprenäravdrag
                    SetField(900010089, 0);                   //SINK                                       
                }
            }
            else
            {
                // This branch mirrors the SB branch, with each field number offset by 10000000
                // (for example 900000032 becomes 910000032). An edit to one branch needs the
                // matching edit in the other.
                if (FormExist(415, 1) || FormExist(411, 1) || FormExist(412, 1))
                {
                    SetField(910000032, 0);                   //10_KPA_KOMPLEMENTERAT gällande förvärvsinkomst                    
                    SetField(910000035, 0);                   //10_KPA_KOMPLEMENTERAT gällande kapitalinkomst                                        
                    SetField(910000190, 0);                   //Säkerhetsavslag korrigerad nr2
                    SetField(910010109, 0);                   //entreprenäravdrag
                    SetField(910010089, 0);                   //SINK
                }

                if (FormExist(411, 1) || FormExist(412, 1))
                {
                    SetField(910000020, 0);                   //11_Summa förvärvsinkomster
                    SetField(910000022, 0);                   //14_Schablonintäkt
                    SetField(910000069, 0);                   //14_ Begr. av schablonintäkt p.g.a negativt kapital
                    SetField(910000052, 0);                   //15_ Ej uttagen vinst                                        
                    SetField(910000055, 0);                   //17_ Summa underskott som nyttjas mot förvärv.m.m.
                    SetField(910000056, 0);                   //18_ Summa underskott som ska kvarstå till nästa år
                    SetField(910000190, 0);                   //Säkerhetsavslag korrigerad nr2
                    SetField(910010109, 0);                   //entreprenäravdrag
                    SetField(910010089, 0);                   //SINK                 

                    if (FormExist(412, 1))
                    {
                        SetField(910000018, 0);               //22 Summa förvärvsinkomster enligt S5
                        SetField(910000033, 0);               //23 Summa förvärvsinkomster
                        SetField(910000025, 0);               //24_ kapitalinkomst                        
                        SetField(910000026, 0);               //25_ Summa kapital.
                        SetField(910000035, 0);               //27_ kapitalinkomster                        
                        SetField(910000036, 0);               //28_ Summa kapital.
                        SetField(910000190, 0);               //Säkerhetsavslag korrigerad nr2
                        SetField(910010109, 0);               //entreprenäravdrag
                        SetField(910010089, 0);               //SINK                         
                    }
                }

                // Like the SB branch, this form 410 group clears the interest deduction cap
                // field, here 910000075.
                if (FormExist(410, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(410)))
                {
                    SetField(910000018, 0);                   //22 Summa förvärvsinkomster enligt S5
                    SetField(910000019, 0);                   //22 Skattemässiga resultat från enskild rörelse
                    SetField(910000020, 0);                   //22 Summa förvärvsinkomster enligt S5                    
                    SetField(910000035, 0);                   //27_ kapitalinkomster                        
                    SetField(910000036, 0);                   //28_ Summa kapital.                    
                    SetField(910000052, 0);                   //31_ Ej uttagen vinst                                        
                    SetField(910000082, 0);                   //31_ Övrigt uppräknad ej uttagen vinst                                        
                    SetField(910000054, 0);                   //32_ Begr. av ej uttagen vinst p.g.a underskott                        
                    SetField(910000051, 0);                   //48_ periodiseringsfond   
                    SetField(910000055, 0);                   //34_ Summa underskott som nyttjas mot förvärv.m.m.
                    SetField(910000056, 0);                   //36_ Summa underskott som ska kvarstå till nästa år 
                    SetField(910000073, 0);                   //S-avsnitt A_ Summa positiv uppräkning av uppskovsbelopp
                    SetField(910000072, 0);                   //S-avsnitt A_ Nytt uppskovsbelopp vid avyttring av näringsbetingat aktieslag
                    SetField(910000171, 0);                   //S-avsnitt A_ Insatser i enkelt bolag alt delägare i handelsbolag           
                    SetField(910000170, 0);                   //S-avsnitt A_ Avyttrade aktier
                    SetField(910000024, 0);                   //S-avsnitt B_Uppskovsbelopp vid avyttring av näringsbetingade aktier i andra fall
                    SetField(910000071, 0);                   //S-avsnitt B_Nytt uppskovsbelopp - vid avyttring av annat än näringsbetingade aktier etc.
                    SetField(910000025, 0);                   //S-avsnitt B_Uppskovsbelopp vid avyttring av fåmansföretag                    
                    SetField(910000026, 0);                   //S-avsnitt B_Nytt uppskovsbelopp vid avyttring av fåmansföretag
                    SetField(910000049, 7);                   //S-avsnitt C_Knappval - Typ av besked i ränteavdrag
                    SetField(910000106, 0);                   //S-avsnitt C_Justerad kapitalinkomst 
                    SetField(910000022, 0);                   //S-avsnitt C_Korrigerad negativ kapitalinkomst
                    SetField(910000061, 0);                   //S-avsnitt C_Ränteintäkter och liknande förmåner
                    SetField(910000075, 0);                   //S-avsnitt C_Begr. av avdragsgilla räntekostnader p.g.a 30%-regeln
                    SetField(910000074, 0);                   //S-avsnitt C_Räntekostnader och liknande utgifter                    
                    SetField(910000060, 0);                   //S-avsnitt D Ansökan om 3:18 
                    SetField(910000095, 0);                   //S-avsnitt D Kostnad för alkoholpreparat m.m                
                    SetField(910000123, 0);                   //10 Ev kapitalvinstskatt
                    SetField(910000126, 0);                   //S-avsnitt B_ Medgivande
                    SetField(910000135, 0);                   //S-avsnitt Sparat negativt näringsbetingat kapital
                    SetField(910000136, 0);                   //S-avsnitt Sparat negativt övrigt kapital
                    SetField(910000137, 0);                   //S-avsnitt Resterande del av uppskovet
                    SetField(910000138, 0);                   //S-avsnitt Resterande del av uppskovet
                    SetField(910000139, 0);                   //S-avsnitt Resterande uppskovsbelopp av det ursprungliga
                    SetField(910000017, 0);                   //S-avsnitt Investeringar i maskiner och inventarier
                    SetField(910000118, 0);                   //S-avsnitt Sänkt statlig skatt på viss svensk inkomst från investeringssparkonto
                                        
                    SetField(910000148, 0);
                    SetField(910000149, 0);
                    SetField(910000172, 0);
                    SetField(910000173, 0);
                    SetField(910000150, 0);
                    SetField(910000151, 0);
                    SetField(910000157, 0);
                    SetField(910000174, 0);
                    SetField(910000175, 0);
                    SetField(910000152, 0);
                    SetField(910000153, 0);
                    SetField(910000156, 0);
                    SetField(910000158, 0);

                    SetField(910005019, 0);                   //S-avsnitt E
                    SetField(910010006, 0);                   //Identifieringsuppgifter
                    SetField(910000190, 0);                   //Säkerhetsavslag korrigerad nr2
                    SetField(910010109, 0);                   //entreprenäravdrag
                    SetField(910010089, 0);                   //SINK   
                }
            }
        }

        /// <summary>
        /// Copies the property address and the income totals from form 415, instance 1, into the
        /// return. It only does so when the identifier field starts with code 4301. "SB" selects
        /// the 9000xxxxx targets; any other type selects the 9100xxxxx targets.
        /// </summary>
        public void GetValuesFrom4301(string type)
        {
            //Hämta fastighetsadress från 4A
            if (type == "SB")
            {
                // The identifier is split on '-' and only the first part is compared after
                // trimming, so "4301 - text" matches. A string with no '-' yields a single
                // element, so index 0 always exists.
                string[] split4301 = GetXField(900010037, 1).Split('-');

                // FormExist is checked before the split result is compared. The split itself has
                // already run, so GetXField must return a non-null string even when form 415 is
                // missing.
                if (FormExist(415, 1) && split4301[0].Trim() == "4301")
                {
                    SetField(900005019, GetField(415000012, 1)); //Fastighetsadress
                    // Sum of eight form 415 fields, stored as the total income amount. The amounts
                    // are not clamped, so a negative total passes through unchanged.
                    SetField(900000017, GetField(415000013, 1) + GetField(415000014, 1) + GetField(415000026, 1) + GetField(415000027, 1) + GetField(415000030, 1) + GetField(415000031, 1) + GetField(415000034, 1) + GetField(415000035, 1)); //Totalt inkomstbelopp
                    // Only four of the eight fields are summed here: 013, 026, 030 and 034. The
                    // result goes through PosValue, so for example 5000 + (-8000) + 0 + 0 = -3000
                    // is stored as the output of PosValue(-3000) rather than as -3000.
                    SetField(900000123, CTMath.PosValue(GetField(415000013, 1) + GetField(415000026, 1) + GetField(415000030, 1) + GetField(415000034, 1)));  //Hyresintäkter
                }
            }
            else
            {
                // Same parsing as the SB branch, but it reads the identifier from 910010037.
                string[] split4301 = GetXField(910010037, 1).Split('-');

                if (FormExist(415, 1) && split4301[0].Trim() == "4301")
                {
                    SetField(910005019, GetField(415000012, 1)); //Fastighetsadress
                    // The same eight-field total as the SB branch, written to 910000017.
                    SetField(910000017, GetField(415000013, 1) + GetField(415000014, 1) + GetField(415000026, 1) + GetField(415000027, 1) + GetField(415000030, 1) + GetField(415000031, 1) + GetField(415000034, 1) + GetField(415000035, 1)); //Totalt inkomstbelopp
                    // The same four-field sum passed through PosValue, written to 910000123.
                    SetField(910000123, CTMath.PosValue(GetField(415000013, 1) + GetField(415000026, 1) + GetField(415000030, 1) + GetField(415000034, 1)));  //Hyresintäkter
                }
            }
        }
    }
}
