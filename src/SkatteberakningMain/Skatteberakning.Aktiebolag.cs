/*
 * Runs the company (aktiebolag) tax summary for this window. It makes sure forms 905 and 935 exist
 * and, unless the choice is 2, copies values from the 935… fields into the 905… fields. It then
 * loads the 905 fields into an Aktiebolag_Indata, runs an Aktiebolag calculation and stores its
 * results back in 905. Next it fills the summary text blocks, check boxes and attachment combo box
 * from the stored 905 fields, and copies the 905 inputs back into 935, so the two sets of fields
 * mirror each other in both directions. All reads and writes go through
 * WinSkattMain.Instance.AnyForm. Which 935 block holds the foreign-tax values depends on
 * typeOfdebitering, and both copy directions make the same choice.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using CoreCommonTypes;
using System.Timers;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using WinSkattMainClass;
using CoreTableModel;
using CommonWinSkattFunctions;
using CoreMainForm;
using CoreFormModel;
using CoreFormMode;
using System.Windows.Documents;

namespace SkatteberakningMain
{
    /// <summary>
    /// Interaction logic for Skatteberakning.xaml
    /// </summary>
    public partial class Skatteberakning : Window
    {
        /// <summary>
        /// The program's main object, as the company summary below reads and writes the forms through it.
        /// </summary>
        WinSkattMain winSkattMain { get { return WinSkattMain.Instance; } }

        /// <summary>
        /// aChoice is handed to the calculator as akt.choice, and it also decides whether 935 is
        /// copied into 905. When it is 2 the copy is skipped, so values already in 905 are used as
        /// they are. Any other value, including 0 or a negative number, takes the copy path. The
        /// method returns nothing: its effect is the updated form fields, the refreshed window
        /// controls and possibly a refreshed active form.
        /// </summary>
        private void AktiebolagSummering(long aChoice)
        {
            // 905019    20140828
            Aktiebolag_Indata aktIn = new Aktiebolag_Indata();
            Aktiebolag_Utdata aktUt = new Aktiebolag_Utdata();

            // The calculator is built from aktIn and aktUt before any input has been loaded.
            // Inputs are then assigned to aktIn, and after Compute the results are read from aktIn
            // and aktUt, so all three must stay the objects created here.
            Aktiebolag akt = new Aktiebolag(aktIn, aktUt);

            //Skapar skärmen om den inte redan skapats.
            if (!winSkattMain.AnyForm.FormExist(905, 1))
            {
                // On first creation the listed 905 inputs are set to zero so the reads further
                // down start from known values. Fields such as 905000013, 905000014 or 905000102
                // are read later but are not seeded here.
                winSkattMain.CreateForm(905, 1);

                // Writing 0 here makes the 935 check below see a zero flag on this same pass, so a
                // newly created 905 also gets form 935 created and its flag fields set.
                winSkattMain.AnyForm.SetField(905010002, 0);
                winSkattMain.AnyForm.SetField(905000002, 0);
                winSkattMain.AnyForm.SetField(905000003, 0);
                winSkattMain.AnyForm.SetField(905000004, 0);
                winSkattMain.AnyForm.SetField(905000005, 0);
                winSkattMain.AnyForm.SetField(905000012, 0);
                winSkattMain.AnyForm.SetField(905000020, 0);
                winSkattMain.AnyForm.SetField(905000001, 0);
                winSkattMain.AnyForm.SetField(905000015, 0);
                winSkattMain.AnyForm.SetField(905005118, 0);
                winSkattMain.AnyForm.SetField(905000099, 0);
                // The rate comes from the default in a freshly constructed Aktiebolag_Indata. This
                // only runs when 905 is first created, so a later change in that default does not
                // reach a 905 that already exists. The stored field is what the calculation reads.
                winSkattMain.AnyForm.SetField(905010052, aktIn.BOLAGSSKATT_PROCENT);
                winSkattMain.AnyForm.SetField(905000026, 0);

                // The recommended attachment is stored in 905010003 only when the combo box
                // already has a selection. Otherwise 905010003 is left unset here, and the
                // combo-box sync further down then falls back to the first item.
                if (ABChooseBilaga.SelectedItem != null)
                {
                    winSkattMain.AnyForm.SetField(905010003, SetRecommendedFromActiveForm());
                }
            }

            // Form 935 is set up when it does not exist or when 905010002 is still 0. Because the
            // block sets 905010002 to 1, later calls skip it for as long as 935 exists.
            if (!winSkattMain.AnyForm.FormExist(935, 1) || winSkattMain.AnyForm.GetField(905010002, 1) == 0)
            {

                winSkattMain.CreateForm(935, 1);
                winSkattMain.AnyForm.SetField(905010002, 1);
                // 935005111 and 935005112 are set as opposites from 905000099. When 905000099 is
                // 0, as after a fresh 905, they become 1 and 0; any other value gives 0 and 1.
                winSkattMain.AnyForm.SetField(935005111, winSkattMain.AnyForm.GetField(905000099, 1) == 0 ? 1 : 0);
                winSkattMain.AnyForm.SetField(935005112, winSkattMain.AnyForm.GetField(905000099, 1) == 0 ? 0 : 1);
            }
            //if 905: andra manuellt aktiebolag
            //if 935: andra deklarationsaktiebolag
            if (aChoice != 2)
            {
                 //Om andra manuellt aktiebolag finns ska vi inte kopiera ifrån deklarationsaktiebolaget
                winSkattMain.AnyForm.SetField(905000001, winSkattMain.AnyForm.GetField(935000007, 1));
                // Each line in this run maps one 935 field to one 905 field. The same pairs are
                // written in the reverse direction after the calculation, so a field added or
                // changed here must be changed in both places.
                winSkattMain.AnyForm.SetField(905000002, winSkattMain.AnyForm.GetField(935000015, 1));
                winSkattMain.AnyForm.SetField(905000003, winSkattMain.AnyForm.GetField(935000017, 1));
                winSkattMain.AnyForm.SetField(905000004, winSkattMain.AnyForm.GetField(935000018, 1));
                winSkattMain.AnyForm.SetField(905000005, winSkattMain.AnyForm.GetField(935000019, 1));
                winSkattMain.AnyForm.SetField(905000020, winSkattMain.AnyForm.GetField(935000034, 1));
                winSkattMain.AnyForm.SetField(905000040, winSkattMain.AnyForm.GetField(935000002, 1));
                winSkattMain.AnyForm.SetField(905000041, winSkattMain.AnyForm.GetField(935000009, 1));
                winSkattMain.AnyForm.SetField(905000042, winSkattMain.AnyForm.GetField(935000003, 1));
                winSkattMain.AnyForm.SetField(905000049, winSkattMain.AnyForm.GetField(935000014, 1));
                winSkattMain.AnyForm.SetField(905000043, winSkattMain.AnyForm.GetField(935000004, 1));
                winSkattMain.AnyForm.SetField(905000044, winSkattMain.AnyForm.GetField(935000005, 1));
                winSkattMain.AnyForm.SetField(905000045, winSkattMain.AnyForm.GetField(935000016, 1));
                winSkattMain.AnyForm.SetField(905000046, winSkattMain.AnyForm.GetField(935000006, 1));
                winSkattMain.AnyForm.SetField(905000047, winSkattMain.AnyForm.GetField(935000008, 1));
                winSkattMain.AnyForm.SetField(905000048, winSkattMain.AnyForm.GetField(935000012, 1));

                // The kiRanta base values travel between 935005002/004/007 and 905000096/097/098,
                // and the write-back near the end uses the same pairs.
                winSkattMain.AnyForm.SetField(905000096, winSkattMain.AnyForm.GetField(935005002, 1));
                winSkattMain.AnyForm.SetField(905000097, winSkattMain.AnyForm.GetField(935005004, 1));
                winSkattMain.AnyForm.SetField(905000098, winSkattMain.AnyForm.GetField(935005007, 1));
                // Only an exact 1 in 935005112 turns 905000099 on; 0 or any other number stores 0.
                // The flag is later read as kiRantaAutoCalculate and copied back into 935005112.
                winSkattMain.AnyForm.SetField(905000099, winSkattMain.AnyForm.GetField(935005112, 1) == 1 ? 1 : 0);

                // These four are text values, so they are copied with GetXField. They feed the
                // four kiRanta date inputs read below.
                winSkattMain.AnyForm.SetField(905000110, winSkattMain.AnyForm.GetXField(935005001, 1));
                winSkattMain.AnyForm.SetField(905000111, winSkattMain.AnyForm.GetXField(935005003, 1));
                winSkattMain.AnyForm.SetField(905000112, winSkattMain.AnyForm.GetXField(935005005, 1));
                winSkattMain.AnyForm.SetField(905000113, winSkattMain.AnyForm.GetXField(935005006, 1));

         //degisset1553:13
                if(typeOfdebitering == DebiteringsForteckning.DebiteringThisYear) //preliminara denna rad borttagen
                {
                    // For the current-year debiting the source fields are 935010020 and
                    // 935010022–935010037, with 935010021 going to the last target, 905000131. The
                    // write-back further down uses the same pairing.
                    winSkattMain.AnyForm.SetField(905000114, winSkattMain.AnyForm.GetField(935010020, 1)); 
                    winSkattMain.AnyForm.SetField(905000115, winSkattMain.AnyForm.GetField(935010022, 1)); 
                    winSkattMain.AnyForm.SetField(905000116, winSkattMain.AnyForm.GetField(935010023, 1)); 
                    winSkattMain.AnyForm.SetField(905000117, winSkattMain.AnyForm.GetField(935010024, 1)); 
                    winSkattMain.AnyForm.SetField(905000118, winSkattMain.AnyForm.GetField(935010025, 1)); 
                    winSkattMain.AnyForm.SetField(905000119, winSkattMain.AnyForm.GetField(935010026, 1)); 
                    winSkattMain.AnyForm.SetField(905000120, winSkattMain.AnyForm.GetField(935010027, 1)); 
                    winSkattMain.AnyForm.SetField(905000121, winSkattMain.AnyForm.GetField(935010028, 1)); 
                    winSkattMain.AnyForm.SetField(905000122, winSkattMain.AnyForm.GetField(935010029, 1)); 
                    winSkattMain.AnyForm.SetField(905000123, winSkattMain.AnyForm.GetField(935010030, 1)); 
                    winSkattMain.AnyForm.SetField(905000124, winSkattMain.AnyForm.GetField(935010031, 1));
                    winSkattMain.AnyForm.SetField(905000125, winSkattMain.AnyForm.GetField(935010032, 1));
                    winSkattMain.AnyForm.SetField(905000126, winSkattMain.AnyForm.GetField(935010033, 1)); 
                    winSkattMain.AnyForm.SetField(905000127, winSkattMain.AnyForm.GetField(935010034, 1)); 
                    winSkattMain.AnyForm.SetField(905000128, winSkattMain.AnyForm.GetField(935010035, 1)); 
                    winSkattMain.AnyForm.SetField(905000129, winSkattMain.AnyForm.GetField(935010036, 1)); 
                    winSkattMain.AnyForm.SetField(905000130, winSkattMain.AnyForm.GetField(935010037, 1)); 
                    winSkattMain.AnyForm.SetField(905000131, winSkattMain.AnyForm.GetField(935010021, 1)); 
                }
                else
                {
                    // Otherwise 935010001–935010018 are copied in order. Both branches fill the
                    // same 905000114–905000131, so the calculation reads one set of fields
                    // whichever 935 block is active.
                    winSkattMain.AnyForm.SetField(905000114, winSkattMain.AnyForm.GetField(935010001, 1));
                    winSkattMain.AnyForm.SetField(905000115, winSkattMain.AnyForm.GetField(935010002, 1));
                    winSkattMain.AnyForm.SetField(905000116, winSkattMain.AnyForm.GetField(935010003, 1));
                    winSkattMain.AnyForm.SetField(905000117, winSkattMain.AnyForm.GetField(935010004, 1));
                    winSkattMain.AnyForm.SetField(905000118, winSkattMain.AnyForm.GetField(935010005, 1));
                    winSkattMain.AnyForm.SetField(905000119, winSkattMain.AnyForm.GetField(935010006, 1));
                    winSkattMain.AnyForm.SetField(905000120, winSkattMain.AnyForm.GetField(935010007, 1));
                    winSkattMain.AnyForm.SetField(905000121, winSkattMain.AnyForm.GetField(935010008, 1));
                    winSkattMain.AnyForm.SetField(905000122, winSkattMain.AnyForm.GetField(935010009, 1));
                    winSkattMain.AnyForm.SetField(905000123, winSkattMain.AnyForm.GetField(935010010, 1));
                    winSkattMain.AnyForm.SetField(905000124, winSkattMain.AnyForm.GetField(935010011, 1));
                    winSkattMain.AnyForm.SetField(905000125, winSkattMain.AnyForm.GetField(935010012, 1));
                    winSkattMain.AnyForm.SetField(905000126, winSkattMain.AnyForm.GetField(935010013, 1));
                    winSkattMain.AnyForm.SetField(905000127, winSkattMain.AnyForm.GetField(935010014, 1));
                    winSkattMain.AnyForm.SetField(905000128, winSkattMain.AnyForm.GetField(935010015, 1));
                    winSkattMain.AnyForm.SetField(905000129, winSkattMain.AnyForm.GetField(935010016, 1));
                    winSkattMain.AnyForm.SetField(905000130, winSkattMain.AnyForm.GetField(935010017, 1));
                    winSkattMain.AnyForm.SetField(905000131, winSkattMain.AnyForm.GetField(935010018, 1));
                }
                //degisset1601:04 --börjar här
                winSkattMain.AnyForm.SetField(905000016, winSkattMain.AnyForm.GetField(935015022, 1));
                // 905000016 and 905000017 are read as betaltSenastFeb10 and betaltSenastMaj03, and
                // 905010050 as saldoPaSkattekonto. 905000027 is read as reduktionMikroEl.
                winSkattMain.AnyForm.SetField(905000017, winSkattMain.AnyForm.GetField(935015023, 1));
                winSkattMain.AnyForm.SetField(905010050, winSkattMain.AnyForm.GetField(935015028, 1));
                winSkattMain.AnyForm.SetField(905000027, winSkattMain.AnyForm.GetField(935020100, 1));
                // The preliminary tax is copied only outside the current-year debiting. In that
                // case 905000015 keeps whatever it held, which is 0 after a fresh 905. The same
                // condition guards its write-back to 935020014.
                if (typeOfdebitering != DebiteringsForteckning.DebiteringThisYear) { winSkattMain.AnyForm.SetField(905000015, winSkattMain.AnyForm.GetField(935020014, 1)); }
            }
                        
            //Hämta in form 905
            aktIn.underlagBolagsSkatt = winSkattMain.AnyForm.GetField(905000001, 1);
            // From here every input is read from 905, including the ones just copied. Under choice
            // 2, whatever the user entered in 905 therefore reaches the calculation unchanged.
            aktIn.underlagAvkastningsSkatt270 = winSkattMain.AnyForm.GetField(905000002, 1);
            aktIn.underlagAvkastningsSkatt150 = winSkattMain.AnyForm.GetField(905000003, 1);
            // 905000005 feeds the 300_NY input and 905000004 the 150_NY input, matching the
            // 935000019 and 935000018 pairs used in both copy directions.
            aktIn.underlagAvkastningsSkatt300_NY = winSkattMain.AnyForm.GetField(905000005, 1);
            aktIn.underlagAvkastningsSkatt150_NY = winSkattMain.AnyForm.GetField(905000004, 1);
            aktIn.underlagPensionskostnader1789 = winSkattMain.AnyForm.GetField(905000012, 1);
            aktIn.namn = winSkattMain.AnyForm.GetXField(905000013, 1);
            aktIn.pNr = winSkattMain.AnyForm.GetXField(905000014, 1);
            aktIn.preliminarSkatt = winSkattMain.AnyForm.GetField(905000015, 1);
            aktIn.betaltSenastFeb10 = winSkattMain.AnyForm.GetField(905000016, 1);
            aktIn.betaltSenastMaj03 = winSkattMain.AnyForm.GetField(905000017, 1);
            // 905000018 and 905000019 are read from 905 only; nothing in this method copies them
            // from 935. 905000019 is overwritten with aktIn.kiRanta after Compute.
            aktIn.betaltSenastJun30 = winSkattMain.AnyForm.GetField(905000018, 1);
            aktIn.kiRanta = winSkattMain.AnyForm.GetField(905000019, 1);
            aktIn.underlagPensionskostnader2426 = winSkattMain.AnyForm.GetField(905000020, 1);
            aktIn.smahusFullAvgift = winSkattMain.AnyForm.GetField(905000040, 1);
            aktIn.smahusHalvAvgift = winSkattMain.AnyForm.GetField(905000041, 1);
            aktIn.tomtSmahusHusUnderUppforande = winSkattMain.AnyForm.GetField(905000042, 1);
            aktIn.tomtHyreshusUnderUppforande = winSkattMain.AnyForm.GetField(905000049, 1);
            aktIn.hyreshusFullAvgift = winSkattMain.AnyForm.GetField(905000043, 1);
            aktIn.hyreshusHalvAvgift = winSkattMain.AnyForm.GetField(905000044, 1);
            aktIn.lokalerNy = winSkattMain.AnyForm.GetField(905000045, 1);
            aktIn.industriNy = winSkattMain.AnyForm.GetField(905000046, 1);
            aktIn.vattenkraftNy = winSkattMain.AnyForm.GetField(905000047, 1);
            aktIn.vindkraftverkNy = winSkattMain.AnyForm.GetField(905000048, 1);
            // manuelTransfer is true only for an exact 1. The radio buttons below also test
            // 905000026 for exactly 1 and exactly 0.
            aktIn.manuelTransfer = winSkattMain.AnyForm.GetField(905000026, 1) == 1 ? true : false;

            // The late-filing fee is neither copied from nor written to 935 here. It only feeds
            // the calculation and the Forseningsavgift text block.
            aktIn.forseningsAvgift = winSkattMain.AnyForm.GetField(905000102, 1);

            //Upppdaterad format 951x--------------------------------------------------

            aktIn.BOLAGSSKATT_PROCENT = winSkattMain.AnyForm.GetField(905010052, 1); 

            

            //904013    20150211
            aktIn.kiRantaBasRanta = winSkattMain.AnyForm.GetField(905000096, 1);
            aktIn.kiRantaBasRantaAndrat = winSkattMain.AnyForm.GetField(905000097, 1);
            aktIn.kiRantaBeraknad = winSkattMain.AnyForm.GetField(905000098, 1);
            // As with 905000026, only an exact 1 switches automatic interest on. The value written
            // back after Compute is normalised to 1 or 0.
            aktIn.kiRantaAutoCalculate = winSkattMain.AnyForm.GetField(905000099, 1) == 1 ? true : false;

            aktIn.kiRantaBasRantaDatum = winSkattMain.AnyForm.GetXField(905000110, 1);
            aktIn.kiRantaBasRantaDatumAndrat = winSkattMain.AnyForm.GetXField(905000111, 1);
            aktIn.kiRantaBeslutsDatum = winSkattMain.AnyForm.GetXField(905000112, 1);
            aktIn.kiRantaBetalningDatum = winSkattMain.AnyForm.GetXField(905000113, 1);
            // Unlike the other four dates, 905000185 has no 935 counterpart in this method. It is
            // only read and written back in 905.
            aktIn.kiRantaKomplDatum2 = winSkattMain.AnyForm.GetXField(905000185, 1);

            // The foreign-tax values 905000114–905000131 are loaded here and written back from
            // aktIn after Compute. This lets the calculation replace them, and the new values then
            // go to the active 935 block.
            aktIn.utlSummaSkatt = winSkattMain.AnyForm.GetField(905000114, 1);
            aktIn.utlStInkSkatt = winSkattMain.AnyForm.GetField(905000115, 1);
            aktIn.utlAvkastskatt = winSkattMain.AnyForm.GetField(905000116, 1);

            aktIn.utlSummaStInkSkatt = winSkattMain.AnyForm.GetField(905000117, 1);
            aktIn.utlInkomst = winSkattMain.AnyForm.GetField(905000118, 1);
            aktIn.utlTotInkomstForeAvdrag = winSkattMain.AnyForm.GetField(905000119, 1);

            aktIn.utlSummaSparrbelopp = winSkattMain.AnyForm.GetField(905000120, 1);
            aktIn.utlSkattAltSparrBelopp = winSkattMain.AnyForm.GetField(905000121, 1);
            aktIn.utlSvenskSkattForeAvdrag = winSkattMain.AnyForm.GetField(905000122, 1);
            aktIn.utlSvenskSkattEfterAvdrag = winSkattMain.AnyForm.GetField(905000123, 1);
            aktIn.utlAvgarSkatteminskning = winSkattMain.AnyForm.GetField(905000124, 1);
            aktIn.utlAterstar = winSkattMain.AnyForm.GetField(905000125, 1);
            aktIn.utlSkatt = winSkattMain.AnyForm.GetField(905000126, 1);
            aktIn.utlSkattCarryForward = winSkattMain.AnyForm.GetField(905000127, 1);
            aktIn.utlSkattInkomstAr = winSkattMain.AnyForm.GetField(905000128, 1);
            aktIn.utlSkatteMinskningCarryForward = winSkattMain.AnyForm.GetField(905000129, 1);
            aktIn.utlSvenskSkattEfterAvrakning = winSkattMain.AnyForm.GetField(905000130, 1);
            aktIn.utlManuellInmatning = winSkattMain.AnyForm.GetField(905000131, 1);

            // The tax-account balance and the micro-production reduction input both come from the
            // 935 copies made above, unless the choice is 2.
            aktIn.saldoPaSkattekonto = winSkattMain.AnyForm.GetField(905010050, 1);
            aktIn.reduktionMikroEl = winSkattMain.AnyForm.GetField(905000027, 1);

            //----------------------------------------------------------------------------


            akt.choice = aChoice;
            // Compute must run after every aktIn field has been assigned and before any result is
            // stored. The writes below take whatever Compute leaves in aktIn and aktUt.
            akt.Compute();            

            //Sätt diverse kolumner i 905.          
            winSkattMain.AnyForm.SetField(905000019, aktIn.kiRanta);

            // The kiRanta inputs are stored back from aktIn rather than left as read, so any value
            // the calculation set, such as the computed interest or the auto flag, is kept in 905
            // and then mirrored to 935.
            winSkattMain.AnyForm.SetField(905000096, aktIn.kiRantaBasRanta);
            winSkattMain.AnyForm.SetField(905000097, aktIn.kiRantaBasRantaAndrat);
            winSkattMain.AnyForm.SetField(905000098, aktIn.kiRantaBeraknad);
            winSkattMain.AnyForm.SetField(905000099, aktIn.kiRantaAutoCalculate ? 1 : 0);

            winSkattMain.AnyForm.SetField(905000110, aktIn.kiRantaBasRantaDatum);
            winSkattMain.AnyForm.SetField(905000111, aktIn.kiRantaBasRantaDatumAndrat);
            winSkattMain.AnyForm.SetField(905000112, aktIn.kiRantaBeslutsDatum);
            winSkattMain.AnyForm.SetField(905000113, aktIn.kiRantaBetalningDatum);
            winSkattMain.AnyForm.SetField(905000185, aktIn.kiRantaKomplDatum2);


            // The foreign-tax fields go back into the same 905 ids they were read from. The active
            // 935 block is then updated from them further down.
            winSkattMain.AnyForm.SetField(905000114, aktIn.utlSummaSkatt);
            winSkattMain.AnyForm.SetField(905000115, aktIn.utlStInkSkatt);
            winSkattMain.AnyForm.SetField(905000116, aktIn.utlAvkastskatt);
            
            winSkattMain.AnyForm.SetField(905000117, aktIn.utlSummaStInkSkatt);
            winSkattMain.AnyForm.SetField(905000118, aktIn.utlInkomst);
            winSkattMain.AnyForm.SetField(905000119, aktIn.utlTotInkomstForeAvdrag);

            winSkattMain.AnyForm.SetField(905000120, aktIn.utlSummaSparrbelopp);
            winSkattMain.AnyForm.SetField(905000121, aktIn.utlSkattAltSparrBelopp);
            winSkattMain.AnyForm.SetField(905000122, aktIn.utlSvenskSkattForeAvdrag);
            winSkattMain.AnyForm.SetField(905000123, aktIn.utlSvenskSkattEfterAvdrag);
            winSkattMain.AnyForm.SetField(905000124, aktIn.utlAvgarSkatteminskning);
            winSkattMain.AnyForm.SetField(905000125, aktIn.utlAterstar);
            winSkattMain.AnyForm.SetField(905000126, aktIn.utlSkatt);
            winSkattMain.AnyForm.SetField(905000127, aktIn.utlSkattCarryForward);
            winSkattMain.AnyForm.SetField(905000128, aktIn.utlSkattInkomstAr);
            winSkattMain.AnyForm.SetField(905000129, aktIn.utlSkatteMinskningCarryForward);
            winSkattMain.AnyForm.SetField(905000130, aktIn.utlSvenskSkattEfterAvrakning);
            winSkattMain.AnyForm.SetField(905000131, aktIn.utlManuellInmatning);

            // Results from aktUt fill the 905005… range. The labels and displays below read these
            // stored fields back rather than aktUt itself.
            winSkattMain.AnyForm.SetField(905005001, aktUt.InkomstKap);
            winSkattMain.AnyForm.SetField(905005002, aktUt.SkattepliktigInkomst);
            winSkattMain.AnyForm.SetField(905005003, aktUt.TaxeradInkomst);
            winSkattMain.AnyForm.SetField(905005004, aktUt.TaxeradForvarvsInkomst);
            winSkattMain.AnyForm.SetField(905005005, aktUt.UnderlagGd);
            winSkattMain.AnyForm.SetField(905005006, aktUt.GrundAvdragsTak);
            winSkattMain.AnyForm.SetField(905005007, aktUt.StatligSkattKap);
            winSkattMain.AnyForm.SetField(905005008, aktUt.statligInkomstSkatt);
            winSkattMain.AnyForm.SetField(905005009, aktUt.KommunalSkatt);
            winSkattMain.AnyForm.SetField(905005010, aktUt.FastighetsSkatt);
            winSkattMain.AnyForm.SetField(905005011, aktUt.avkastningsSkatt);
            winSkattMain.AnyForm.SetField(905005013, aktUt.expansionsmedelsSkatt);
            winSkattMain.AnyForm.SetField(905005014, aktUt.allmanSjukforsakringsavgift);
            winSkattMain.AnyForm.SetField(905005015, aktUt.pensionsAvgift);
            winSkattMain.AnyForm.SetField(905005016, aktUt.pensionsAvgift75Procent);
            winSkattMain.AnyForm.SetField(905005017, aktUt.summaSkatt);
            winSkattMain.AnyForm.SetField(905005018, aktUt.slutligSkatt);
            winSkattMain.AnyForm.SetField(905005019, aktUt.preliminarSkatt);
            winSkattMain.AnyForm.SetField(905005020, aktUt.overskottEllerKvarSkatt);
            winSkattMain.AnyForm.SetField(905005021, aktUt.overskottsRantaEllerKvarSkatteAvgift);
            winSkattMain.AnyForm.SetField(905005022, aktUt.attBetalaEllerAttAterfa);
            winSkattMain.AnyForm.SetField(905005023, aktUt.summaFyllnadsinbetalningar);
            // Boolean results are stored as 1 or 0. 905005024 and 905005026 are later turned back
            // into the Kvarskatt and Att betala labels.
            winSkattMain.AnyForm.SetField(905005024, aktUt.kvarSkatt ? 1 : 0);
            winSkattMain.AnyForm.SetField(905005025, aktUt.kvarSkattAvgift ? 1 : 0);
            winSkattMain.AnyForm.SetField(905005026, aktUt.attBetala ? 1 : 0);
            winSkattMain.AnyForm.SetField(905005027, aktUt.sparrBelopp);
            winSkattMain.AnyForm.SetField(905005028, aktUt.avdragNyckelperson);
            winSkattMain.AnyForm.SetField(905005029, aktUt.slutligKommskatt);
            winSkattMain.AnyForm.SetField(905005036, aktUt.sjukforsakringsAvgift);
            winSkattMain.AnyForm.SetField(905005037, aktUt.arbetsSkadeAvgift);
            winSkattMain.AnyForm.SetField(905005038, aktUt.arbetsmarknadsAvgift);
            winSkattMain.AnyForm.SetField(905005039, aktUt.loneAvgift);
            winSkattMain.AnyForm.SetField(905005040, aktUt.egenAvgifter);
            winSkattMain.AnyForm.SetField(905005041, aktUt.loneSkatt);
            winSkattMain.AnyForm.SetField(905005042, aktUt.efterlevandeAvgift);
            winSkattMain.AnyForm.SetField(905005043, aktUt.aldersAvgift);
            winSkattMain.AnyForm.SetField(905005044, aktUt.foraldraForsakringsAvgift);
            // Together with the following 0 write, each call resets the old slot, so nothing stale
            // is left there from earlier data.
            winSkattMain.AnyForm.SetField(905005045, aktUt.egenAvgiftsProcentAndrat ? 1 : 0);
            winSkattMain.AnyForm.SetField(905005046, 0); // Denna används ej i brinta/rar längre. (gammal "egenAvgiftProcentAndrat").
            winSkattMain.AnyForm.SetField(905005047, aktUt.currentSjukforsakringsProcent);
            winSkattMain.AnyForm.SetField(905005048, aktUt.currentArbetsSkadeProcent);
            winSkattMain.AnyForm.SetField(905005049, aktUt.currentLoneAvgiftsProcent);
            winSkattMain.AnyForm.SetField(905005050, aktUt.currentArbetsmarknadsAvgiftsProcent);
            winSkattMain.AnyForm.SetField(905005051, aktUt.currentEfterlevandeAvgiftProcent);
            winSkattMain.AnyForm.SetField(905005052, aktUt.currentAldersAvgiftProcent);
            winSkattMain.AnyForm.SetField(905005053, aktUt.currentForaldraForsakringsAvgiftProcent);
            winSkattMain.AnyForm.SetField(905005054, aktUt.currentSjukforsakringsAvgift);
            winSkattMain.AnyForm.SetField(905005055, aktUt.currentArbetsSkadeAvgift);
            winSkattMain.AnyForm.SetField(905005056, aktUt.currentArbetsmarknadsAvgift);
            winSkattMain.AnyForm.SetField(905005057, aktUt.currentLoneAvgift);
            winSkattMain.AnyForm.SetField(905005058, aktUt.currentEfterlevandeAvgift);
            winSkattMain.AnyForm.SetField(905005059, aktUt.currentAldersAvgift);
            winSkattMain.AnyForm.SetField(905005060, aktUt.currentForaldraForsakringsAvgift);
            winSkattMain.AnyForm.SetField(905005061, aktUt.takReduktion);
            winSkattMain.AnyForm.SetField(905005062, aktUt.maxReduktion);
            winSkattMain.AnyForm.SetField(905005063, aktUt.skatteReduktion);
            winSkattMain.AnyForm.SetField(905005064, aktUt.kvatAttUtnytja);
            winSkattMain.AnyForm.SetField(905005065, aktUt.reduktionKapital);
            winSkattMain.AnyForm.SetField(905005066, aktUt.reduktionRiskKapital);
            winSkattMain.AnyForm.SetField(905005068, aktUt.reduktionFastighetsSkatt);
            winSkattMain.AnyForm.SetField(905005069, aktUt.reduktionForvarvsInkomst);
            winSkattMain.AnyForm.SetField(905005070, aktUt.reduktionPensionsAvgift);
            winSkattMain.AnyForm.SetField(905005072, aktUt.grundAvdrag);
            winSkattMain.AnyForm.SetField(905005073, aktUt.sarskiltAvdrag);
            winSkattMain.AnyForm.SetField(905005074, aktUt.nedsattPension);
            winSkattMain.AnyForm.SetField(905005075, aktUt.totaltSarskiltAvdrag);
            winSkattMain.AnyForm.SetField(905005076, aktUt.vanligtGrundAvdragAnvands ? 1 : 0);
            winSkattMain.AnyForm.SetField(905005077, aktUt.totalInkomstAttFordela);
            winSkattMain.AnyForm.SetField(905005078, aktUt.antalFordelningsAr);
            winSkattMain.AnyForm.SetField(905005079, aktUt.viktadInkomstAttFordela);
            winSkattMain.AnyForm.SetField(905005080, aktUt.beSkattningsbarInkomstEjAttFordela);
            winSkattMain.AnyForm.SetField(905005081, aktUt.genomsnittligInkomst);
            winSkattMain.AnyForm.SetField(905005082, aktUt.skattPaInkomstUtanAckInk);
            winSkattMain.AnyForm.SetField(905005083, aktUt.skattPerArPaAckInk);
            winSkattMain.AnyForm.SetField(905005084, aktUt.skattPaAckInk);
            winSkattMain.AnyForm.SetField(905005085, aktUt.skatteMinskningMedAckInk);
            winSkattMain.AnyForm.SetField(905005086, aktUt.sSkattMedAckInk);
            winSkattMain.AnyForm.SetField(905005087, aktUt.totalStatligSkattPaInkomst);
            winSkattMain.AnyForm.SetField(905005088, aktUt.ackInkAnvands ? 1 : 0);
            winSkattMain.AnyForm.SetField(905005090, aktUt.statligSkattForeNedS);
            winSkattMain.AnyForm.SetField(905005091, aktUt.kapSkattForeNedS);
            winSkattMain.AnyForm.SetField(905005092, aktUt.summaSkattForeNedS);
            winSkattMain.AnyForm.SetField(905005094, aktUt.maxStatligNedS);
            winSkattMain.AnyForm.SetField(905005095, aktUt.maxKapitalNedS);
            winSkattMain.AnyForm.SetField(905005096, aktUt.summaMaxNedS);
            winSkattMain.AnyForm.SetField(905005098, aktUt.faktiskStatligNedS);
            winSkattMain.AnyForm.SetField(905005099, aktUt.faktiskKapNedS);
            winSkattMain.AnyForm.SetField(905005100, aktUt.summaFaktiskNedS);
            winSkattMain.AnyForm.SetField(905005102, aktUt.statligSkattEfterNedS);
            winSkattMain.AnyForm.SetField(905005103, aktUt.kapSkattEfterNedS);
            winSkattMain.AnyForm.SetField(905005104, aktUt.summaSkattEfterNedS);
            winSkattMain.AnyForm.SetField(905005105, aktUt.miskningSkattBegrRegel);
            winSkattMain.AnyForm.SetField(905005106, aktUt.begransningsRegelnAnvands ? 1 : 0);
            winSkattMain.AnyForm.SetField(905005107, aktUt.utlStFastSkatt);
            winSkattMain.AnyForm.SetField(905005108, aktUt.utlStInkSkatt);
            winSkattMain.AnyForm.SetField(905005109, aktUt.utlStKomSkatt);
            winSkattMain.AnyForm.SetField(905005110, aktUt.utlStKapSkatt);
            winSkattMain.AnyForm.SetField(905005111, aktUt.utlSparrBelopp);
            winSkattMain.AnyForm.SetField(905005112, aktUt.utlExempSkatt);
            winSkattMain.AnyForm.SetField(905005113, aktUt.utlSkattAnvands ? 1 : 0);
            winSkattMain.AnyForm.SetField(905005114, aktUt.kiRantaIsIntakt ? 1 : 0);
            winSkattMain.AnyForm.SetField(905005117, aktUt.summaTaxUnderlag);
            winSkattMain.AnyForm.SetField(905005118, aktUt.bolagsSkatt);
            // 905005119–905005131 are cleared on every run. Whatever a form held in them before is
            // replaced by 0 each time the summary is computed.
            winSkattMain.AnyForm.SetField(905005119, 0);
            winSkattMain.AnyForm.SetField(905005120, 0);
            winSkattMain.AnyForm.SetField(905005121, 0);
            winSkattMain.AnyForm.SetField(905005122, 0);
            winSkattMain.AnyForm.SetField(905005123, 0);
            winSkattMain.AnyForm.SetField(905005124, 0);
            winSkattMain.AnyForm.SetField(905005125, 0);
            winSkattMain.AnyForm.SetField(905005126, 0);
            winSkattMain.AnyForm.SetField(905005127, 0);
            winSkattMain.AnyForm.SetField(905005128, 0);
            winSkattMain.AnyForm.SetField(905005129, 0);
            winSkattMain.AnyForm.SetField(905005130, 0);
            winSkattMain.AnyForm.SetField(905005131, 0);

            
            // The top-up payments total is stored twice: in 905005023 above and in 905010051,
            // which is the field the Kompletteringsbetalning block shows.
            winSkattMain.AnyForm.SetField(905010051, aktUt.summaFyllnadsinbetalningar);

            // The micro-production reduction goes to 905000028, which is mirrored to 935020101.
            // The maximum goes to 905005030, which the Skattereduktion block shows.
            winSkattMain.AnyForm.SetField(905000028, aktUt.reduktionMikroEl);
            winSkattMain.AnyForm.SetField(905005030, aktUt.maxReduktionMikroEl);

            // The company tax before credit is kept in its own field next to the final bolagsSkatt
            // in 905005118.
            winSkattMain.AnyForm.SetField(905005132, aktUt.bolagsSkattBeforeAvrakning);


            //degisset1553:14 OBS detta är informationsblock som bara visar upp saker för användaren
            //visa upp i blocken
            Aktiebolag_Bolagsskatt.Text = WinSkattForm.FormatInput(winSkattMain.AnyForm.GetField(905005118, 1));
            // Each block formats the value just stored in the form. A value shown here always
            // matches what is saved in 905, and it is not taken from the calculator objects.
            Aktiebolag_Avkastningsskatt.Text = WinSkattForm.FormatInput(winSkattMain.AnyForm.GetField(905005011, 1));
            Aktiebolag_Loneskatt.Text = WinSkattForm.FormatInput(winSkattMain.AnyForm.GetField(905005041, 1));
            Aktiebolag_Fastighetsskatt.Text = WinSkattForm.FormatInput(winSkattMain.AnyForm.GetField(905005010, 1));
            Aktiebolag_Summa_skatter.Text = WinSkattForm.FormatInput(winSkattMain.AnyForm.GetField(905005017, 1));
            // The Skatteavdrag block shows the raw input 905000015, not a computed result.
            Aktiebolag_Skatteavdrag.Text = WinSkattForm.FormatInput(winSkattMain.AnyForm.GetField(905000015, 1));
            Aktiebolag_Kompletteringsbetalning.Text = WinSkattForm.FormatInput(winSkattMain.AnyForm.GetField(905010051, 1));
            Aktiebolag_Forseningsavgift.Text = WinSkattForm.FormatInput(winSkattMain.AnyForm.GetField(905000102, 1));
            Aktiebolag_overskjutandeskatt.Text = WinSkattForm.FormatInput(winSkattMain.AnyForm.GetField(905005020, 1));
            // The interest is shown without its sign. Whether it counts as income is kept
            // separately in 905005114.
            Aktiebolag_Ranta.Text = WinSkattForm.FormatInput(CTMath.AbsValue(winSkattMain.AnyForm.GetField(905000019, 1)), true);
            Aktiebolag_ATT_fa_betala.Text = WinSkattForm.FormatInput(winSkattMain.AnyForm.GetField(905005022, 1), true);
            Aktiebolag_Skattereduktion.Text = WinSkattForm.FormatInput(winSkattMain.AnyForm.GetField(905005030, 1), true);
            Aktiebolag_Slutlig_skatt.Text = WinSkattForm.FormatInput(winSkattMain.AnyForm.GetField(905005018, 1));
            // Any value DoubleToBool treats as true in 905005024 shows Kvarskatt; otherwise the
            // label reads Överskjutande skatt. 905005024 holds kvarSkatt as 1 or 0.
            string tempSlutlinTextOverKvar = FormatString.DoubleToBool(winSkattMain.AnyForm.GetField(905005024, 1)) ? "Kvarskatt" : "Överskjutande skatt";
            Overskjutande_KvarSkatt.Text = tempSlutlinTextOverKvar;

            // The same pattern on 905005026, which holds attBetala, chooses between Att betala and
            // Att återfå.
            string tempSlutlinText = FormatString.DoubleToBool(winSkattMain.AnyForm.GetField(905005026, 1)) ? "Att betala" : "Att återfå";
            AttFa_AttBetalaBlock.Text = tempSlutlinText;

            // The comment box is cleared before the single paragraph is added, so repeated calls
            // do not stack copies of the text.
            Aktiebolag_Kommentarer.Document.Blocks.Clear();
            Aktiebolag_Kommentarer.Document.Blocks.Add(new Paragraph(new Run(winSkattMain.AnyForm.GetXField(905005140, 1))));
            // 905005139 and 905005140 are only read here. This method never writes them, so they
            // keep whatever the user or other code stored.
            Aktiebolag_Visa_pa_utskrift.IsChecked = (FormatString.DoubleToBool(winSkattMain.AnyForm.GetField(905005139, 1)));
            // Both radio buttons test exact values. If 905000026 holds anything other than 0 or 1,
            // both are left unchecked.
            Aktiebolag_Manuellt.IsChecked = (winSkattMain.AnyForm.GetField(905000026, 1) == 1) ? true : false;
            Aktiebolag_Auto.IsChecked = (winSkattMain.AnyForm.GetField(905000026, 1) == 0) ? true : false;

            // The interest box is editable unless 935005112 is exactly 1. It reads 935005112
            // before the write-back from 905000099 below, so it reflects the flag as it stood at
            // this point of the run.
            Aktiebolag_Ranta.IsEnabled = (winSkattMain.AnyForm.GetField(935005112, 1) == 1) ? false : true;


            //Sätt combobox
            string tempChoosenBilaga = winSkattMain.AnyForm.GetXField(905010003, 1);
            // The stored attachment text is matched against the combo box, and the first item
            // whose content equals it exactly is selected.
            bool foundInItemsSource = false;
            for (int i = 0; i < ABChooseBilaga.Items.Count; i++)
            {

                // Each item is cast to ComboBoxItem and its Content compared as a string, so every
                // item in the box must be a ComboBoxItem.
                if (tempChoosenBilaga == ((ComboBoxItem)ABChooseBilaga.Items[i]).Content.ToString())
                {
                    ABChooseBilaga.SelectedIndex = i;
                    foundInItemsSource = true;
                    break;
                }

            }

            // When no item matches, including when 905010003 was never set, the first item is
            // selected; an empty combo box is left alone.
            if (!foundInItemsSource && ABChooseBilaga.Items.Count > 0)
            {
                ABChooseBilaga.SelectedIndex = 0;
            }


            //Uppdatera 935 med nya värden från 905.
            winSkattMain.AnyForm.SetField(935000007, winSkattMain.AnyForm.GetField(905000001, 1));
            // The write-back uses the same pairs as the copy from 935, in reverse. It runs even
            // when the choice is 2, so values edited in 905 replace those in 935.
            winSkattMain.AnyForm.SetField(935000015, winSkattMain.AnyForm.GetField(905000002, 1));
            winSkattMain.AnyForm.SetField(935000017, winSkattMain.AnyForm.GetField(905000003, 1));
            winSkattMain.AnyForm.SetField(935000018, winSkattMain.AnyForm.GetField(905000004, 1));
            winSkattMain.AnyForm.SetField(935000019, winSkattMain.AnyForm.GetField(905000005, 1));
            winSkattMain.AnyForm.SetField(935000034, winSkattMain.AnyForm.GetField(905000020, 1));
            winSkattMain.AnyForm.SetField(935000002, winSkattMain.AnyForm.GetField(905000040, 1));
            winSkattMain.AnyForm.SetField(935000009, winSkattMain.AnyForm.GetField(905000041, 1));
            winSkattMain.AnyForm.SetField(935000003, winSkattMain.AnyForm.GetField(905000042, 1));
            winSkattMain.AnyForm.SetField(935000014, winSkattMain.AnyForm.GetField(905000049, 1));
            winSkattMain.AnyForm.SetField(935000004, winSkattMain.AnyForm.GetField(905000043, 1));
            winSkattMain.AnyForm.SetField(935000005, winSkattMain.AnyForm.GetField(905000044, 1));
            winSkattMain.AnyForm.SetField(935000016, winSkattMain.AnyForm.GetField(905000045, 1));
            winSkattMain.AnyForm.SetField(935000006, winSkattMain.AnyForm.GetField(905000046, 1));
            winSkattMain.AnyForm.SetField(935000008, winSkattMain.AnyForm.GetField(905000047, 1));
            winSkattMain.AnyForm.SetField(935000012, winSkattMain.AnyForm.GetField(905000048, 1));

            //904013   20150211
            winSkattMain.AnyForm.SetField(935005112, winSkattMain.AnyForm.GetField(905000099, 1));

            // Text and numeric kiRanta fields are written back with the matching getter, so dates
            // stay text and rates stay numbers.
            winSkattMain.AnyForm.SetField(935005001, winSkattMain.AnyForm.GetXField(905000110, 1));
            winSkattMain.AnyForm.SetField(935005002, winSkattMain.AnyForm.GetField(905000096, 1));
            winSkattMain.AnyForm.SetField(935005003, winSkattMain.AnyForm.GetXField(905000111, 1));
            winSkattMain.AnyForm.SetField(935005004, winSkattMain.AnyForm.GetField(905000097, 1));
            winSkattMain.AnyForm.SetField(935005005, winSkattMain.AnyForm.GetXField(905000112, 1));
            winSkattMain.AnyForm.SetField(935005006, winSkattMain.AnyForm.GetXField(905000113, 1));
            winSkattMain.AnyForm.SetField(935005007, winSkattMain.AnyForm.GetField(905000098, 1));

         //degisset1553:15 //raderna nedan är formulärrad som ska visas i 93

            //laddar in det nya formuläret med data ifall den behöver sparas av användaren som 935
            if(typeOfdebitering == DebiteringsForteckning.DebiteringThisYear)
            {
                // The current-year block receives the foreign-tax values, with 905000131 going to
                // 935010021. This keeps it symmetric with the copy into 905.
                winSkattMain.AnyForm.SetField(935010020, winSkattMain.AnyForm.GetField(905000114, 1));
                winSkattMain.AnyForm.SetField(935010022, winSkattMain.AnyForm.GetField(905000115, 1)); 
                winSkattMain.AnyForm.SetField(935010023, winSkattMain.AnyForm.GetField(905000116, 1)); 
                winSkattMain.AnyForm.SetField(935010024, winSkattMain.AnyForm.GetField(905000117, 1)); 
                winSkattMain.AnyForm.SetField(935010025, winSkattMain.AnyForm.GetField(905000118, 1)); 
                winSkattMain.AnyForm.SetField(935010026, winSkattMain.AnyForm.GetField(905000119, 1));
                winSkattMain.AnyForm.SetField(935010027, winSkattMain.AnyForm.GetField(905000120, 1));
                winSkattMain.AnyForm.SetField(935010028, winSkattMain.AnyForm.GetField(905000121, 1));
                winSkattMain.AnyForm.SetField(935010029, winSkattMain.AnyForm.GetField(905000122, 1));
                winSkattMain.AnyForm.SetField(935010030, winSkattMain.AnyForm.GetField(905000123, 1));
                winSkattMain.AnyForm.SetField(935010031, winSkattMain.AnyForm.GetField(905000124, 1));
                winSkattMain.AnyForm.SetField(935010032, winSkattMain.AnyForm.GetField(905000125, 1));
                winSkattMain.AnyForm.SetField(935010033, winSkattMain.AnyForm.GetField(905000126, 1));
                winSkattMain.AnyForm.SetField(935010034, winSkattMain.AnyForm.GetField(905000127, 1));
                winSkattMain.AnyForm.SetField(935010035, winSkattMain.AnyForm.GetField(905000128, 1));
                winSkattMain.AnyForm.SetField(935010036, winSkattMain.AnyForm.GetField(905000129, 1));
                winSkattMain.AnyForm.SetField(935010037, winSkattMain.AnyForm.GetField(905000130, 1));
                winSkattMain.AnyForm.SetField(935010021, winSkattMain.AnyForm.GetField(905000131, 1));
            }
            else
            {
                // Otherwise the values go to 935010001–935010018 in order, the same block that is
                // read when typeOfdebitering is not the current year.
                winSkattMain.AnyForm.SetField(935010001, winSkattMain.AnyForm.GetField(905000114, 1));
                winSkattMain.AnyForm.SetField(935010002, winSkattMain.AnyForm.GetField(905000115, 1));
                winSkattMain.AnyForm.SetField(935010003, winSkattMain.AnyForm.GetField(905000116, 1));
                winSkattMain.AnyForm.SetField(935010004, winSkattMain.AnyForm.GetField(905000117, 1));
                winSkattMain.AnyForm.SetField(935010005, winSkattMain.AnyForm.GetField(905000118, 1));
                winSkattMain.AnyForm.SetField(935010006, winSkattMain.AnyForm.GetField(905000119, 1));
                winSkattMain.AnyForm.SetField(935010007, winSkattMain.AnyForm.GetField(905000120, 1));
                winSkattMain.AnyForm.SetField(935010008, winSkattMain.AnyForm.GetField(905000121, 1));
                winSkattMain.AnyForm.SetField(935010009, winSkattMain.AnyForm.GetField(905000122, 1));
                winSkattMain.AnyForm.SetField(935010010, winSkattMain.AnyForm.GetField(905000123, 1));
                winSkattMain.AnyForm.SetField(935010011, winSkattMain.AnyForm.GetField(905000124, 1));
                winSkattMain.AnyForm.SetField(935010012, winSkattMain.AnyForm.GetField(905000125, 1));
                winSkattMain.AnyForm.SetField(935010013, winSkattMain.AnyForm.GetField(905000126, 1));
                winSkattMain.AnyForm.SetField(935010014, winSkattMain.AnyForm.GetField(905000127, 1));
                winSkattMain.AnyForm.SetField(935010015, winSkattMain.AnyForm.GetField(905000128, 1));
                winSkattMain.AnyForm.SetField(935010016, winSkattMain.AnyForm.GetField(905000129, 1));
                winSkattMain.AnyForm.SetField(935010017, winSkattMain.AnyForm.GetField(905000130, 1));
                winSkattMain.AnyForm.SetField(935010018, winSkattMain.AnyForm.GetField(905000131, 1));
            }
            
            //degisset1601:05
            winSkattMain.AnyForm.SetField(935015022, winSkattMain.AnyForm.GetField(905000016, 1));
            // The two payment fields and the tax-account balance complete the round trip started
            // by the copy into 905.
            winSkattMain.AnyForm.SetField(935015023, winSkattMain.AnyForm.GetField(905000017, 1));
            winSkattMain.AnyForm.SetField(935015028, winSkattMain.AnyForm.GetField(905010050, 1));

            //degisset1553:17 borttagning av två rader i splitten i 940
            if (typeOfdebitering != DebiteringsForteckning.DebiteringThisYear)
            {
                // Like the copy into 905, the preliminary tax is mirrored only outside the
                // current-year debiting. In that case 935020014 is left untouched.
                winSkattMain.AnyForm.SetField(935020014, winSkattMain.AnyForm.GetField(905000015, 1)); 

            }

            //degisset1601:06
            winSkattMain.AnyForm.SetField(935020100, winSkattMain.AnyForm.GetField(905000027, 1));
            // 935020101 is filled from the calculated reduction, while 935020100 gets back the
            // input value read as reduktionMikroEl.
            winSkattMain.AnyForm.SetField(935020101, winSkattMain.AnyForm.GetField(905000028, 1));
            
            //degisset1553:18
            //Rensa upp lokala variabler.
            aktUt = null;
            aktIn = null;

            //Uppdatera NE/K10 förutsatt att ett sådant formulär är aktiverat
            string[] tempSplitString = winSkattMain.AnyForm.GetXField(905010003, 1).Split('-');
            // The stored attachment text is split on '-', and the part after the first dash is the
            // multiple-form number. For example, "X-2" gives 2, and text without a dash gives 1. A
            // non-numeric part after the dash makes long.Parse throw, and any parts after the
            // second dash are ignored.
            long tempMultNoChoosen = 1;
            if (tempSplitString.Length > 1)
                tempMultNoChoosen = long.Parse(tempSplitString[1]);

            // The active form is refreshed only when it is form 846 with the same multiple-form
            // number, and the chosen attachment name does not contain "INK2".
            if ((winSkattMain.ActiveForm != null)
                && winSkattMain.ActiveForm.FormNo == 846
                && tempMultNoChoosen == winSkattMain.ActiveForm.MultNo
                && !tempSplitString[0].Contains("INK2")
                )
            {
                // The form is reprocessed first and its controls updated after, so they show
                // values based on the fields just written.
                winSkattMain.ActiveForm.PreProcessForm();
                winSkattMain.ActiveForm.UpdateCtrls();
            }

            // This call comes last, after every 905 and 935 field above has been written.
            UpdateActive4318();

        }
    }
}
