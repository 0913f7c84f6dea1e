/*
 * Builds the item lists for three form menus of the main window: main forms, capital forms and
 * business-activity forms. Each method creates fresh ArrayList fields and fills numbered sublists
 * with CoreMain.MenuItemDescription entries. It then adds those sublists to an outer list in fixed
 * numeric order. Which entries appear depends first on Instance.LicensePrivat, and otherwise on
 * the DeclarationType returned by GetTypeOfDeclaration(); any value other than P1 to P4 yields the
 * full set. The three methods write to separate fields and can run in any order, but each call
 * replaces the lists its previous call built, and the business-activity method also enables or
 * disables a ribbon button.
 */
using System.Collections;
using System.Windows;

using System.Xml.Serialization;



using CoreUtilities;
using CoreFileSerializer;

using CoreEventManager;
using CoreMainForm;
using CoreCommonTypes;
using CoreFormModel;
using CoreTableModel;

using CoreHelpManager;

using WinSkatt;

using ActiproSoftware.Windows.Controls.Ribbon.Controls;



namespace WinSkattMainClass
{
    public partial class WinSkattMain
    {

        //************************************
        // InitMenuHuvudblanketter   
        //************************************
        public void InitMenuHuvudblanketter()
        {


            // New lists are assigned rather than the old ones cleared, so a caller still holding
            // the previous outer list keeps its old content while the fields point at the new
            // lists from here on.
            _arrayHuvudblanketter = new ArrayList();

            // Five groups are filled below and added to the outer list in order 1 to 5, so group N
            // always sits at index N-1 of _arrayHuvudblanketter.
            _arrayHuvudblanketter1 = new ArrayList();
            _arrayHuvudblanketter2 = new ArrayList();
            _arrayHuvudblanketter3 = new ArrayList();
            _arrayHuvudblanketter4 = new ArrayList();
            _arrayHuvudblanketter5 = new ArrayList();


            // The private license check wins over the declaration type. With it set,
            // GetTypeOfDeclaration() is never consulted here and only form 1 is listed, plus the
            // FRI entry added after the branch.
            if (Instance.LicensePrivat)
            {
                // Each entry takes a label made of the form code, a tab, the title and trailing
                // padding, then a key of "P_" followed by the same code, an image path and true.
                // For example, label code R2 pairs with key P_R2, so label and key must be kept in
                // step when an entry is added or changed.
                _arrayHuvudblanketter1.Add(new CoreMain.MenuItemDescription("1\tInkomstdeklaration\t" , "P_1" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
            }
            else
            {
                // Without the private license, each known declaration type lists only the forms of
                // its own group. Groups that do not match the type stay empty but are still added
                // to the outer list below.
                switch (GetTypeOfDeclaration())
                {
                    // P1 fills only group 1, with the same single entry the private license gives.
                    case DeclarationType.P1:

                        _arrayHuvudblanketter1.Add(new CoreMain.MenuItemDescription("1\tInkomstdeklaration\t" , "P_1" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));

                        break;



                    // P2 puts its three forms (2, R2 and 2S) in group 2, leaving groups 1, 3 and 4
                    // empty.
                    case DeclarationType.P2:
                        _arrayHuvudblanketter2.Add(new CoreMain.MenuItemDescription("2\tInkomstdeklaration aktiebolag m.fl.\t\t" , "P_2" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter2.Add(new CoreMain.MenuItemDescription("R2\tRäkenskapsschema aktiebolag m.fl.\t\t" , "P_R2" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter2.Add(new CoreMain.MenuItemDescription("2S\tSkattemässiga justeringar aktiebolag m.fl.\t" , "P_2S" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;

                    // P3 fills group 3 with five forms: 3, R3, 3S, 3K and 3SU.
                    case DeclarationType.P3:
                        _arrayHuvudblanketter3.Add(new CoreMain.MenuItemDescription("3\tInkomstdeklaration ideella föreningar, stiftelser m.fl.\t\t" , "P_3" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter3.Add(new CoreMain.MenuItemDescription("R3\tRäkenskapsschema ideella föreningar, stiftelser m.fl.\t\t" , "P_R3" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter3.Add(new CoreMain.MenuItemDescription("3S\tSkattemässiga justeringar ideella föreningar, stiftelser m.fl.\t\t" , "P_3S" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter3.Add(new CoreMain.MenuItemDescription("3K\tKapitalinkomster m.m. ideella föreningar, stiftelser m.fl.\t\t" , "P_3K" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter3.Add(new CoreMain.MenuItemDescription("3SU\tSärskild uppgift, ideella föreningar, stiftelser m.fl.\t\t" , "P_3SU" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;


                    // P4 fills group 4 with four forms: 4, R4, 4S and 4DU. The 4S label pads with
                    // spaces around its tab instead of trailing tabs.
                    case DeclarationType.P4:
                        _arrayHuvudblanketter4.Add(new CoreMain.MenuItemDescription("4\tInkomstdeklaration handelsbolag\t\t" , "P_4" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter4.Add(new CoreMain.MenuItemDescription("R4\tRäkenskapsschema handelsbolag\t\t" , "P_R4" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter4.Add(new CoreMain.MenuItemDescription("4S     \tSkattemässiga justeringar handelsbolag  " , "P_4S" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter4.Add(new CoreMain.MenuItemDescription("4DU\tDelägaruppgifter från handelsbolag\t" , "P_4DU" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;

                    // Any other declaration type gets the full list: every entry of the P1, P2, P3
                    // and P4 cases in its own group. That is 1 + 3 + 5 + 4 = 13 entries in groups
                    // 1 to 4 before FRI is added.
                    default:
                        _arrayHuvudblanketter1.Add(new CoreMain.MenuItemDescription("1\tInkomstdeklaration\t" , "P_1" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));

                        _arrayHuvudblanketter2.Add(new CoreMain.MenuItemDescription("2\tInkomstdeklaration aktiebolag m.fl.\t\t" , "P_2" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter2.Add(new CoreMain.MenuItemDescription("R2\tRäkenskapsschema aktiebolag m.fl.\t\t" , "P_R2" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter2.Add(new CoreMain.MenuItemDescription("2S\tSkattemässiga justeringar aktiebolag m.fl.\t" , "P_2S" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));

                        _arrayHuvudblanketter3.Add(new CoreMain.MenuItemDescription("3\tInkomstdeklaration ideella föreningar, stiftelser m.fl.\t\t" , "P_3" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter3.Add(new CoreMain.MenuItemDescription("R3\tRäkenskapsschema ideella föreningar, stiftelser m.fl.\t\t" , "P_R3" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter3.Add(new CoreMain.MenuItemDescription("3S\tSkattemässiga justeringar ideella föreningar, stiftelser m.fl.\t\t" , "P_3S" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter3.Add(new CoreMain.MenuItemDescription("3K\tKapitalinkomster m.m. ideella föreningar, stiftelser m.fl.\t\t" , "P_3K" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter3.Add(new CoreMain.MenuItemDescription("3SU\tSärskild uppgift, ideella föreningar, stiftelser m.fl.\t\t" , "P_3SU" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));


                        _arrayHuvudblanketter4.Add(new CoreMain.MenuItemDescription("4\tInkomstdeklaration handelsbolag\t\t" , "P_4" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter4.Add(new CoreMain.MenuItemDescription("R4\tRäkenskapsschema handelsbolag\t\t" , "P_R4" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter4.Add(new CoreMain.MenuItemDescription("4S     \tSkattemässiga justeringar handelsbolag  " , "P_4S" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayHuvudblanketter4.Add(new CoreMain.MenuItemDescription("4DU\tDelägaruppgifter från handelsbolag\t" , "P_4DU" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;
                }
            }
            // FRI is added on every path, with or without the private license, so group 5 always
            // holds exactly one entry.
            _arrayHuvudblanketter5.Add(new CoreMain.MenuItemDescription("FRI\tFritextbrev (Övriga upplysningar)\t\t" , "P_FRI" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));

            // All five sublists are added even when empty, so the outer list always has five
            // elements and a group can be found by position. For a P2 declaration it reads as
            // [empty, 3 items, empty, empty, 1 item].
            _arrayHuvudblanketter.Add(_arrayHuvudblanketter1);
            _arrayHuvudblanketter.Add(_arrayHuvudblanketter2);
            _arrayHuvudblanketter.Add(_arrayHuvudblanketter3);
            _arrayHuvudblanketter.Add(_arrayHuvudblanketter4);
            _arrayHuvudblanketter.Add(_arrayHuvudblanketter5);


        }

        //************************************
        // InitMenuKapital
        //************************************
        public void InitMenuKapital()
        {


            // As with the main forms, fresh lists replace the previous ones on every call.
            _arrayKapital = new ArrayList();

            // Seven groups are created. Every group keeps its slot in _arrayKapital even when no
            // branch below fills it, so group 7 always sits at index 6.
            _arrayKapital1 = new ArrayList();
            _arrayKapital2 = new ArrayList();
            _arrayKapital3 = new ArrayList();
            _arrayKapital4 = new ArrayList();
            _arrayKapital5 = new ArrayList();
            _arrayKapital6 = new ArrayList();
            _arrayKapital7 = new ArrayList();


            // With the private license the full capital set is listed regardless of declaration
            // type, the same as the P1 and default paths below. That set is K2 in group 1, K4 in
            // group 2, K5 to K8 in group 3, K10 to K13 in group 5, K15A and K15B in group 6, and
            // six numbered forms in group 7.
            if (Instance.LicensePrivat)
            {
                // Group 1 holds K2 alone and group 2 holds K4 alone, which keeps these two forms
                // apart from the property sales in group 3.
                _arrayKapital1.Add(new CoreMain.MenuItemDescription("K2\tSlutligt uppskov\t" , "P_K2" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital2.Add(new CoreMain.MenuItemDescription("K4\tFörsäljning av värdepapper\t" , "P_K4" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital3.Add(new CoreMain.MenuItemDescription("K5\tFörsäljning av småhus\t\t\t" , "P_K5" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital3.Add(new CoreMain.MenuItemDescription("K6\tFörsäljning av bostadsrätt\t\t" , "P_K6" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital3.Add(new CoreMain.MenuItemDescription("K7\tFörsäljning av näringsfastighet\t\t" , "P_K7" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital3.Add(new CoreMain.MenuItemDescription("K8\tFörsäljning av näringsbostadsrätt\t" , "P_K8" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital5.Add(new CoreMain.MenuItemDescription("K10\tDelägare i fåmansföretag, kvalificerade andelar\t\t\t\t" , "P_K10" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital5.Add(new CoreMain.MenuItemDescription("K10A\tKvalificerade konvertibler, optioner, vinstandelsbevis m.m.\t\t" , "P_K10A" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital5.Add(new CoreMain.MenuItemDescription("K11\tInvesteraravdrag" , "P_K11" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital5.Add(new CoreMain.MenuItemDescription("K12\tUtdelning/Kapitalvinst - ej kvalificerade andelar i onoterade företag\t" , "P_K12" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital5.Add(new CoreMain.MenuItemDescription("K13\tAndelsbyte, kvalificerade andelar\t\t\t\t\t" , "P_K13" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital6.Add(new CoreMain.MenuItemDescription("K15A\tAvyttring av andel i handelsbolag\t\t\t\t\t" , "P_K15A" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital6.Add(new CoreMain.MenuItemDescription("K15B\tAvyttring av andel i handelsbolag som redovisas i näringsverksamhet\t" , "P_K15B" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                // Group 7 carries the numbered forms 2110B, 2191, 2192, 2197, 2198 and 2199. On
                // the non-private path the same entries are added after the switch rather than
                // inside it.
                _arrayKapital7.Add(new CoreMain.MenuItemDescription("2110B\tOmräknat omkostnadsbelopp\t\t" , "P_2110B" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital7.Add(new CoreMain.MenuItemDescription("2191\tSkuld i utländsk valuta\t        " , "P_2191" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital7.Add(new CoreMain.MenuItemDescription("2192\tPersonliga tillgångar    " , "P_2192" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital7.Add(new CoreMain.MenuItemDescription("2197\tFörbättringsutgifter\t\t\t" , "P_2197" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital7.Add(new CoreMain.MenuItemDescription("2198\tGenomsnittligt omkostnadsbelopp\t" , "P_2198" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                _arrayKapital7.Add(new CoreMain.MenuItemDescription("2199\tUthyrning m.m.\t\t\t\t" , "P_2199" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
            }
            else
            {
                // The switch fills groups 1 to 6, plus 2197 for P4. Group 7 for the other types
                // comes from the test that follows the switch, so both parts must be read together
                // to get the full list for a type.
                switch (GetTypeOfDeclaration())
                {


                    // P1 lists the same groups 1 to 6 as the private license, thirteen entries
                    // from K2 to K15B.
                    case DeclarationType.P1:
                        _arrayKapital1.Add(new CoreMain.MenuItemDescription("K2\tSlutligt uppskov\t" , "P_K2" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital2.Add(new CoreMain.MenuItemDescription("K4\tFörsäljning av värdepapper\t" , "P_K4" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K5\tFörsäljning av småhus\t\t\t" , "P_K5" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K6\tFörsäljning av bostadsrätt\t\t" , "P_K6" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K7\tFörsäljning av näringsfastighet\t\t" , "P_K7" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K8\tFörsäljning av näringsbostadsrätt\t" , "P_K8" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital5.Add(new CoreMain.MenuItemDescription("K10\tDelägare i fåmansföretag, kvalificerade andelar\t\t\t\t" , "P_K10" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital5.Add(new CoreMain.MenuItemDescription("K10A\tKvalificerade konvertibler, optioner, vinstandelsbevis m.m.\t\t" , "P_K10A" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital5.Add(new CoreMain.MenuItemDescription("K11\tInvesteraravdrag" , "P_K11" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital5.Add(new CoreMain.MenuItemDescription("K12\tUtdelning/Kapitalvinst - ej kvalificerade andelar i onoterade företag\t" , "P_K12" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital5.Add(new CoreMain.MenuItemDescription("K13\tAndelsbyte, kvalificerade andelar\t\t\t\t\t" , "P_K13" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital6.Add(new CoreMain.MenuItemDescription("K15A\tAvyttring av andel i handelsbolag\t\t\t\t\t" , "P_K15A" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital6.Add(new CoreMain.MenuItemDescription("K15B\tAvyttring av andel i handelsbolag som redovisas i näringsverksamhet\t" , "P_K15B" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;

                    // P2 lists only K7 and K8 in group 3. The test after the switch excludes P2,
                    // so group 7 stays empty and the capital menu has just these two entries.
                    case DeclarationType.P2:

                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K7\tFörsäljning av näringsfastighet\t\t" , "P_K7" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K8\tFörsäljning av näringsbostadsrätt\t" , "P_K8" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;

                    // P3 lists nine entries: K4, K5 to K8, K10A, K12, K15A and K15B. K2, K10, K11
                    // and K13 are left out.
                    case DeclarationType.P3:
                        _arrayKapital2.Add(new CoreMain.MenuItemDescription("K4\tFörsäljning av värdepapper\t" , "P_K4" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K5\tFörsäljning av småhus\t\t\t" , "P_K5" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K6\tFörsäljning av bostadsrätt\t\t" , "P_K6" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K7\tFörsäljning av näringsfastighet\t\t" , "P_K7" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K8\tFörsäljning av näringsbostadsrätt\t" , "P_K8" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital5.Add(new CoreMain.MenuItemDescription("K10A\tKvalificerade konvertibler, optioner, vinstandelsbevis m.m.\t\t" , "P_K10A" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital5.Add(new CoreMain.MenuItemDescription("K12\tUtdelning/Kapitalvinst - ej kvalificerade andelar i onoterade företag\t" , "P_K12" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital6.Add(new CoreMain.MenuItemDescription("K15A\tAvyttring av andel i handelsbolag\t\t\t\t\t" , "P_K15A" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital6.Add(new CoreMain.MenuItemDescription("K15B\tAvyttring av andel i handelsbolag som redovisas i näringsverksamhet\t" , "P_K15B" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;

                    // P4 adds 2197 to group 7 inside the switch because the test after it skips
                    // P4. Together with K7 and K8 this gives three entries.
                    case DeclarationType.P4:
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K7\tFörsäljning av näringsfastighet\t\t" , "P_K7" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K8\tFörsäljning av näringsbostadsrätt\t" , "P_K8" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital7.Add(new CoreMain.MenuItemDescription("2197\tFörbättringsutgifter\t\t\t" , "P_2197" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;

                    // Any other type lists the same thirteen entries as P1. The test below then
                    // adds all six group 7 forms, because it does not exclude the default case.
                    default:
                        _arrayKapital1.Add(new CoreMain.MenuItemDescription("K2\tSlutligt uppskov\t" , "P_K2" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital2.Add(new CoreMain.MenuItemDescription("K4\tFörsäljning av värdepapper\t" , "P_K4" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K5\tFörsäljning av småhus\t\t\t" , "P_K5" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K6\tFörsäljning av bostadsrätt\t\t" , "P_K6" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K7\tFörsäljning av näringsfastighet\t\t" , "P_K7" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital3.Add(new CoreMain.MenuItemDescription("K8\tFörsäljning av näringsbostadsrätt\t" , "P_K8" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital5.Add(new CoreMain.MenuItemDescription("K10\tDelägare i fåmansföretag, kvalificerade andelar\t\t\t\t" , "P_K10" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital5.Add(new CoreMain.MenuItemDescription("K10A\tKvalificerade konvertibler, optioner, vinstandelsbevis m.m.\t\t" , "P_K10A" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital5.Add(new CoreMain.MenuItemDescription("K11\tInvesteraravdrag" , "P_K11" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital5.Add(new CoreMain.MenuItemDescription("K12\tUtdelning/Kapitalvinst - ej kvalificerade andelar i onoterade företag\t" , "P_K12" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital5.Add(new CoreMain.MenuItemDescription("K13\tAndelsbyte, kvalificerade andelar\t\t\t\t\t" , "P_K13" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital6.Add(new CoreMain.MenuItemDescription("K15A\tAvyttring av andel i handelsbolag\t\t\t\t\t" , "P_K15A" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayKapital6.Add(new CoreMain.MenuItemDescription("K15B\tAvyttring av andel i handelsbolag som redovisas i näringsverksamhet\t" , "P_K15B" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;


                }

                // GetTypeOfDeclaration() is called again for each test here, so these conditions
                // agree with the switch only while it returns the same value throughout the
                // method. Traced per type: P1 and any unlisted type get all six entries, P3 gets
                // four (2110B, 2191, 2197, 2198), and P2 and P4 get none from this block.
                if ((GetTypeOfDeclaration() != DeclarationType.P2) && (GetTypeOfDeclaration() != DeclarationType.P4))
                {
                    _arrayKapital7.Add(new CoreMain.MenuItemDescription("2110B\tOmräknat omkostnadsbelopp\t\t" , "P_2110B" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));

                    _arrayKapital7.Add(new CoreMain.MenuItemDescription("2191\tSkuld i utländsk valuta\t        " , "P_2191" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                    // Skips 2192 for P3. For P1 and any other admitted type, it lands between 2191
                    // and 2197.
                    if (GetTypeOfDeclaration() != DeclarationType.P3)
                    {
                        _arrayKapital7.Add(new CoreMain.MenuItemDescription("2192\tPersonliga tillgångar    " , "P_2192" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                    }
                    _arrayKapital7.Add(new CoreMain.MenuItemDescription("2197\tFörbättringsutgifter\t\t\t" , "P_2197" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                    _arrayKapital7.Add(new CoreMain.MenuItemDescription("2198\tGenomsnittligt omkostnadsbelopp\t" , "P_2198" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                    // Likewise skips 2199 for P3, so P3's group 7 ends with 2198.
                    if (GetTypeOfDeclaration() != DeclarationType.P3)
                    {
                        _arrayKapital7.Add(new CoreMain.MenuItemDescription("2199\tUthyrning m.m.\t\t\t\t" , "P_2199" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                    }
                }
            }

            // All seven sublists are added in order regardless of content, so the outer list
            // always has seven elements with group N at index N-1. For P2 it reads as two empty
            // lists, one list holding K7 and K8, then four empty lists.
            _arrayKapital.Add(_arrayKapital1);
            _arrayKapital.Add(_arrayKapital2);
            _arrayKapital.Add(_arrayKapital3);
            _arrayKapital.Add(_arrayKapital4);
            _arrayKapital.Add(_arrayKapital5);
            _arrayKapital.Add(_arrayKapital6);
            _arrayKapital.Add(_arrayKapital7);
        }

        //************************************
        // InitMenuNaringsverksamhet
        //************************************
        public void InitMenuNaringsverksamhet()
        {


            // A fresh outer list is made on every call. Unlike the other two methods, sublists are
            // added to it only on the non-private path.
            _arrayNaringsverksamhet = new ArrayList();

            // Six groups. On the non-private path every group keeps its slot even when no case
            // below fills it, so group 6 stays at index 5.
            _arrayNaringsverksamhet1 = new ArrayList();
            _arrayNaringsverksamhet2 = new ArrayList();
            _arrayNaringsverksamhet3 = new ArrayList();
            _arrayNaringsverksamhet4 = new ArrayList();
            _arrayNaringsverksamhet5 = new ArrayList();
            _arrayNaringsverksamhet6 = new ArrayList();

            // Looks up the popup button by its XAML name in MainWindow. The as-cast gives null if
            // no element of that name and type exists, and the code below uses pb without a check,
            // so the window must define it as a PopupButton.
            PopupButton pb = MainWindow.FindName("rpbNaringsverksamhet") as PopupButton;

            // The private license disables the whole business-activity button instead of listing a
            // subset of forms.
            if (Instance.LicensePrivat)
            {
                // In this branch nothing is added to _arrayNaringsverksamhet, which stays an outer
                // list with no sublists. Reading a group from it by index would therefore throw
                // while this license is set.
                pb.IsEnabled = (false);
            }
            else
            {
                // The button is enabled explicitly because an earlier call made under the private
                // license may have disabled it.
                pb.IsEnabled = (true);

                // Unlike the capital menu, no test after this switch adds entries, so each case
                // here gives the complete list for its declaration type.
                switch (GetTypeOfDeclaration())
                {
                    // P1 gets eight entries: the sole-trader forms NE, NEA and 2150 in group 1,
                    // N3A in group 2, N4 in group 3, N7 and N8 in group 4, and 2196 in group 6.
                    case DeclarationType.P1:

                        _arrayNaringsverksamhet1.Add(new CoreMain.MenuItemDescription("NE\tInkomst av näringsverksamhet, Enskild näringsidkare\t\t" , "P_NE" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet1.Add(new CoreMain.MenuItemDescription("NEA\tInkomst av näringsverksamhet, Enskild näringsidkare (underverksamhet)" , "P_NEA" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet1.Add(new CoreMain.MenuItemDescription("2150\tFörenklat årsbokslut\t\t\t\t\t\t" , "P_2150" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet2.Add(new CoreMain.MenuItemDescription("N3A\tAndel i handelsbolag - Fysisk person och dödsbo\t\t" , "P_N3A" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet3.Add(new CoreMain.MenuItemDescription("N4\tUppskov näringsverksamhet\t\t\t" , "P_N4" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet4.Add(new CoreMain.MenuItemDescription("N7\tÖvertagande av fonder och fördelningsbelopp" , "P_N7" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet4.Add(new CoreMain.MenuItemDescription("N8\tSkogsavdrag\t\t\t\t" , "P_N8" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet6.Add(new CoreMain.MenuItemDescription("2196 Räntefördelning och expansionsfond" , "P_2196" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;


                    // P2 and P3 share one case body: N3B and N4 in group 3, N7 and N8 in group 4.
                    // N3A, 2196 and the group 1 forms are left out.
                    case DeclarationType.P2:
                    case DeclarationType.P3:
                        _arrayNaringsverksamhet3.Add(new CoreMain.MenuItemDescription("N3B\tAndel i handelsbolag - Juridisk person, ej dödsbo" , "P_N3B" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet3.Add(new CoreMain.MenuItemDescription("N4\tUppskov näringsverksamhet\t\t\t" , "P_N4" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet4.Add(new CoreMain.MenuItemDescription("N7\tÖvertagande av fonder och fördelningsbelopp" , "P_N7" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet4.Add(new CoreMain.MenuItemDescription("N8\tSkogsavdrag\t\t\t\t" , "P_N8" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;

                    // P4 gets the P2/P3 list without N4: N3B in group 3, and N7 and N8 in group 4.
                    case DeclarationType.P4:
                        _arrayNaringsverksamhet3.Add(new CoreMain.MenuItemDescription("N3B\tAndel i handelsbolag - Juridisk person, ej dödsbo" , "P_N3B" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet4.Add(new CoreMain.MenuItemDescription("N7\tÖvertagande av fonder och fördelningsbelopp" , "P_N7" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet4.Add(new CoreMain.MenuItemDescription("N8\tSkogsavdrag\t\t\t\t" , "P_N8" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;

                    // Any other type lists every entry of the cases above once, nine in all, with
                    // group 3 holding N3B before N4.
                    default:
                        _arrayNaringsverksamhet1.Add(new CoreMain.MenuItemDescription("NE\tInkomst av näringsverksamhet, Enskild näringsidkare\t\t" , "P_NE" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet1.Add(new CoreMain.MenuItemDescription("NEA\tInkomst av näringsverksamhet, Enskild näringsidkare (underverksamhet)" , "P_NEA" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet1.Add(new CoreMain.MenuItemDescription("2150\tFörenklat årsbokslut\t\t\t\t\t\t" , "P_2150" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet2.Add(new CoreMain.MenuItemDescription("N3A\tAndel i handelsbolag - Fysisk person och dödsbo\t\t" , "P_N3A" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet3.Add(new CoreMain.MenuItemDescription("N3B\tAndel i handelsbolag - Juridisk person, ej dödsbo" , "P_N3B" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet3.Add(new CoreMain.MenuItemDescription("N4\tUppskov näringsverksamhet\t\t\t" , "P_N4" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet4.Add(new CoreMain.MenuItemDescription("N7\tÖvertagande av fonder och fördelningsbelopp" , "P_N7" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet4.Add(new CoreMain.MenuItemDescription("N8\tSkogsavdrag\t\t\t\t" , "P_N8" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        _arrayNaringsverksamhet6.Add(new CoreMain.MenuItemDescription("2196 Räntefördelning och expansionsfond" , "P_2196" , "/Resources/Images/Bilaga_blankett_vit_16.png" , true));
                        break;
                }

                // These adds sit inside the non-private branch, so the outer list holds six
                // sublists here and none on the private path. Group N is at index N-1; for
                // example, N7 and N8 are at index 3.
                _arrayNaringsverksamhet.Add(_arrayNaringsverksamhet1);
                _arrayNaringsverksamhet.Add(_arrayNaringsverksamhet2);
                _arrayNaringsverksamhet.Add(_arrayNaringsverksamhet3);
                _arrayNaringsverksamhet.Add(_arrayNaringsverksamhet4);
                _arrayNaringsverksamhet.Add(_arrayNaringsverksamhet5);
                _arrayNaringsverksamhet.Add(_arrayNaringsverksamhet6);
            }
        }
    }



}
