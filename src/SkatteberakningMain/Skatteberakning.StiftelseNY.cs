/*
 * Recomputes a summary held in form 925 for the Skatteberakning window in one ordered pass over
 * fields reached through the WinSkattMain.Instance.AnyForm singleton. StiftelseNYSummering first
 * makes sure forms 925 and 941 exist. Unless aChoice is 2, it then copies values from form 941
 * into form 925. Next it loads form 925 into a fresh Stiftelse_Indata_New, runs
 * Stiftelse_New.Compute and writes the results from both data objects back into form 925. Finally
 * it refreshes the window's controls from those stored fields, copies the 925 inputs back into
 * form 941, and refreshes the active form when that is form 846 with a matching index. Each stage
 * reads what the previous one stored, so the steps must keep this order, and the window field
 * typeOfdebitering picks which block of form 941 is exchanged in both directions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CoreInfo;
using CoreCommonTypes;
using CoreUtilities;
using CoreTableModel;
using WinSkattMainClass;
using CommonWinSkattFunctions;

namespace SkatteberakningMain
{
    public partial class Skatteberakning : Window
    {

        /// <summary>
        /// Runs one full recompute. aChoice is handed unchanged to the calculator, and when it
        /// equals 2 the import from form 941 is skipped, so form 925 is computed from its own
        /// current values. Every other value, including 0 and negative numbers, takes the import
        /// path. The method returns nothing; its results live only in the form fields and the
        /// window controls it updates.
        /// </summary>
        private void StiftelseNYSummering(
            long aChoice)
        {
            // Both data objects are created anew on every call, so nothing from an earlier call
            // carries over in them. The calculator receives them in its constructor, and the
            // method reads its results from them after Compute.
            Stiftelse_Indata_New indataItem = new Stiftelse_Indata_New();
            Stiftelse_Utdata_New utdataItem = new Stiftelse_Utdata_New();

            Stiftelse_New stiftelseNY = new Stiftelse_New(indataItem, utdataItem);

            // First-time setup runs only when form 925 is missing; on later calls the stored
            // values are kept and only the steps below this block run. The clearing zeroes a fixed
            // set of fields, including 925010002, which makes the form-941 block below run right
            // after creation.
            if (!WinSkattMain.Instance.AnyForm.FormExist(925, 1))
            {
                // Creation and clearing happen together, so a new form 925 never enters the
                // calculation with leftover values in the cleared fields.
                WinSkattMain.Instance.CreateForm(925, 1);

                //CLEAR 
                WinSkattMain.Instance.AnyForm.SetField(925010002, 0);
                WinSkattMain.Instance.AnyForm.SetField(925000002, 0);
                WinSkattMain.Instance.AnyForm.SetField(925000003, 0);
                WinSkattMain.Instance.AnyForm.SetField(925000004, 0);
                WinSkattMain.Instance.AnyForm.SetField(925000005, 0);
                WinSkattMain.Instance.AnyForm.SetField(925000012, 0);
                WinSkattMain.Instance.AnyForm.SetField(925000020, 0);
                WinSkattMain.Instance.AnyForm.SetField(925000001, 0);
                WinSkattMain.Instance.AnyForm.SetField(925000099, 0);
                WinSkattMain.Instance.AnyForm.SetField(925000015, 0);

                // IsChecked is a nullable bool, so an unchecked box and an indeterminate box both
                // store 0; only a checked box stores 1. In this method the checkbox is read only
                // here, at creation; further down it is set from the field, not the reverse.
                WinSkattMain.Instance.AnyForm.SetField(925000033,
                    Stiftelse_IdeelForeningNY.IsChecked == true ? 1 : 0);

                // A new form starts with 925000026 set to 1, so manuelTransfer is true on the
                // first computation and the Stiftelse_ManuelltNY button is the one shown checked.
                WinSkattMain.Instance.AnyForm.SetField(925000026, 1);

                // The recommended value from SetRecommendedFromActiveForm is stored only when the
                // combobox already has a selection. Otherwise 925010003 keeps whatever the new
                // form holds, and both the selection search and the index parsing at the end work
                // from that value.
                if (
                        (StiftelseNYChooseBilaga.SelectedItem != null)
                    )
                    WinSkattMain.Instance.AnyForm.SetField(
                        925010003,
                        SetRecommendedFromActiveForm()
                    );
            }

            // These four fields are written from a freshly built Stiftelse_Indata_New on every
            // call, overwriting anything stored, and are read back into the same properties just
            // before Compute. The calculator therefore always receives the values that object
            // starts with, not values edited in the form.
            WinSkattMain.Instance.AnyForm.SetField(925010052, indataItem.BOLAGSSKATT_PROCENT);
            WinSkattMain.Instance.AnyForm.SetField(925010053, indataItem.FORMOGENHETS_PROCENT_STIFTELSE);
            WinSkattMain.Instance.AnyForm.SetField(925010054, indataItem.BRYTPUNKT_FORMOGENHET_STIFTELSE);
            WinSkattMain.Instance.AnyForm.SetField(925010055, indataItem.GRUNDAVDRAG_ALLMANNYTTIG_STIFTELSE);

            // The block runs when form 941 is missing or when 925010002 is still 0. Since creating
            // form 925 clears 925010002, a new 925 form always triggers it once; after that the
            // flag is 1 and the block is skipped for as long as form 941 exists.
            if (!WinSkattMain.Instance.AnyForm.FormExist(941, 1) ||
                WinSkattMain.Instance.AnyForm.GetField(925010002) == 0)
            {
                // CreateForm is called here even when form 941 already exists and only the flag
                // was 0. The flag is set to 1 right after, so the block does not repeat on the
                // next call.
                WinSkattMain.Instance.CreateForm(941, 1);
                WinSkattMain.Instance.AnyForm.SetField(925010002, 1);
                // 941005111 and 941005112 are set as opposites from 925000099: a stored 0 gives 1
                // and 0, and any other value gives 0 and 1. Right after creation 925000099 has
                // just been cleared, so the pair starts as 1 and 0.
                WinSkattMain.Instance.AnyForm.SetField(941005111,
                    WinSkattMain.Instance.AnyForm.GetField(925000099) == 0 ? 1 : 0);
                WinSkattMain.Instance.AnyForm.SetField(941005112,
                    WinSkattMain.Instance.AnyForm.GetField(925000099) == 0 ? 0 : 1);
            }

            // With aChoice other than 2, the form 925 inputs are refreshed from form 941 before
            // they are read into indataItem. The reverse copy near the end runs for every aChoice,
            // so with 2 it is the values already in form 925 that end up in form 941.
            if (aChoice != 2)
            {
                #region Diverse //941
                // The copy runs pairwise from form 941 to form 925, and the mirror near the end
                // performs the same pairs in reverse. A field added to one list needs its partner
                // in the other for the value to round-trip.
                WinSkattMain.Instance.AnyForm.SetField(925000001, WinSkattMain.Instance.AnyForm.GetField(941000007));
                // 925000006, 925000007 and 925000008 are zeroed here rather than copied, and the
                // mirror at the end writes nothing back for them.
                WinSkattMain.Instance.AnyForm.SetField(925000006, 0);
                WinSkattMain.Instance.AnyForm.SetField(925000007, 0);
                WinSkattMain.Instance.AnyForm.SetField(925000002, WinSkattMain.Instance.AnyForm.GetField(941000015));
                WinSkattMain.Instance.AnyForm.SetField(925000003, WinSkattMain.Instance.AnyForm.GetField(941000017));
                WinSkattMain.Instance.AnyForm.SetField(925000004, WinSkattMain.Instance.AnyForm.GetField(941000018));
                WinSkattMain.Instance.AnyForm.SetField(925000005, WinSkattMain.Instance.AnyForm.GetField(941000019));
                WinSkattMain.Instance.AnyForm.SetField(925000008, 0);
                WinSkattMain.Instance.AnyForm.SetField(925000020, WinSkattMain.Instance.AnyForm.GetField(941000034));
                WinSkattMain.Instance.AnyForm.SetField(925000040, WinSkattMain.Instance.AnyForm.GetField(941000002));
                WinSkattMain.Instance.AnyForm.SetField(925000041, WinSkattMain.Instance.AnyForm.GetField(941000009));
                WinSkattMain.Instance.AnyForm.SetField(925000042, WinSkattMain.Instance.AnyForm.GetField(941000003));
                WinSkattMain.Instance.AnyForm.SetField(925000049, WinSkattMain.Instance.AnyForm.GetField(941000014));
                WinSkattMain.Instance.AnyForm.SetField(925000043, WinSkattMain.Instance.AnyForm.GetField(941000004));
                WinSkattMain.Instance.AnyForm.SetField(925000044, WinSkattMain.Instance.AnyForm.GetField(941000005));
                WinSkattMain.Instance.AnyForm.SetField(925000045, WinSkattMain.Instance.AnyForm.GetField(941000016));
                WinSkattMain.Instance.AnyForm.SetField(925000046, WinSkattMain.Instance.AnyForm.GetField(941000006));
                WinSkattMain.Instance.AnyForm.SetField(925000047, WinSkattMain.Instance.AnyForm.GetField(941000001));
                WinSkattMain.Instance.AnyForm.SetField(925000048, WinSkattMain.Instance.AnyForm.GetField(941000012));
                #endregion
                #region Debiteringsforteckning 941
                WinSkattMain.Instance.AnyForm.SetField(925000096, WinSkattMain.Instance.AnyForm.GetField(941005002));
                WinSkattMain.Instance.AnyForm.SetField(925000097, WinSkattMain.Instance.AnyForm.GetField(941005004));
                // Only an exact 1 in 941005112 turns the flag on; any other value stores 0. This
                // flag becomes kiRantaAutoCalculate and is written back to 941005112 at the end,
                // which keeps the two fields in step across calls.
                WinSkattMain.Instance.AnyForm.SetField(925000099,
                    WinSkattMain.Instance.AnyForm.GetField(941005112) == 1 ? 1 : 0);
                WinSkattMain.Instance.AnyForm.SetField(925000098, WinSkattMain.Instance.AnyForm.GetField(941005007));
                // Fields 941005001, 941005003, 941005005 and 941005006 are exchanged as text
                // through GetXField, which returns a string here, while their numeric neighbours
                // use GetField. The mirror at the end keeps the same pairing.
                WinSkattMain.Instance.AnyForm.SetField(925000110, WinSkattMain.Instance.AnyForm.GetXField(941005001));
                WinSkattMain.Instance.AnyForm.SetField(925000111, WinSkattMain.Instance.AnyForm.GetXField(941005003));
                WinSkattMain.Instance.AnyForm.SetField(925000112, WinSkattMain.Instance.AnyForm.GetXField(941005005));
                WinSkattMain.Instance.AnyForm.SetField(925000113, WinSkattMain.Instance.AnyForm.GetXField(941005006));
                #endregion
                #region Beslutsblankett //941
                // typeOfdebitering chooses which block of form 941 supplies the eighteen fields
                // 925000114 to 925000131. The DebiteringNextYear block reads 941010020 and
                // 941010022 to 941010037 for the first seventeen and 941010021 for the last; the
                // other block reads 941010001 to 941010018 in order. The mirror at the end uses
                // the same test, so changing typeOfdebitering between calls switches which block
                // is read and written.
                if (typeOfdebitering == DebiteringsForteckning.DebiteringNextYear)
                {
                    WinSkattMain.Instance.AnyForm.SetField(925000114,    WinSkattMain.Instance.AnyForm.GetField(941010020));
                    WinSkattMain.Instance.AnyForm.SetField(925000115,    WinSkattMain.Instance.AnyForm.GetField(941010022));
                    WinSkattMain.Instance.AnyForm.SetField(925000116,    WinSkattMain.Instance.AnyForm.GetField(941010023));
                    WinSkattMain.Instance.AnyForm.SetField(925000117,    WinSkattMain.Instance.AnyForm.GetField(941010024));
                    WinSkattMain.Instance.AnyForm.SetField(925000118,    WinSkattMain.Instance.AnyForm.GetField(941010025));
                    WinSkattMain.Instance.AnyForm.SetField(925000119,    WinSkattMain.Instance.AnyForm.GetField(941010026));
                    WinSkattMain.Instance.AnyForm.SetField(925000120,    WinSkattMain.Instance.AnyForm.GetField(941010027));
                    WinSkattMain.Instance.AnyForm.SetField(925000121,    WinSkattMain.Instance.AnyForm.GetField(941010028));
                    WinSkattMain.Instance.AnyForm.SetField(925000122,    WinSkattMain.Instance.AnyForm.GetField(941010029));
                    WinSkattMain.Instance.AnyForm.SetField(925000123,    WinSkattMain.Instance.AnyForm.GetField(941010030));
                    WinSkattMain.Instance.AnyForm.SetField(925000124,    WinSkattMain.Instance.AnyForm.GetField(941010031));
                    WinSkattMain.Instance.AnyForm.SetField(925000125,    WinSkattMain.Instance.AnyForm.GetField(941010032));
                    WinSkattMain.Instance.AnyForm.SetField(925000126,    WinSkattMain.Instance.AnyForm.GetField(941010033));
                    WinSkattMain.Instance.AnyForm.SetField(925000127,    WinSkattMain.Instance.AnyForm.GetField(941010034));
                    WinSkattMain.Instance.AnyForm.SetField(925000128,    WinSkattMain.Instance.AnyForm.GetField(941010035));
                    WinSkattMain.Instance.AnyForm.SetField(925000129,    WinSkattMain.Instance.AnyForm.GetField(941010036));
                    WinSkattMain.Instance.AnyForm.SetField(925000130,    WinSkattMain.Instance.AnyForm.GetField(941010037));
                    WinSkattMain.Instance.AnyForm.SetField(925000131,    WinSkattMain.Instance.AnyForm.GetField(941010021));
                } else
                {
                    WinSkattMain.Instance.AnyForm.SetField(925000114,    WinSkattMain.Instance.AnyForm.GetField(941010001));
                    WinSkattMain.Instance.AnyForm.SetField(925000115,    WinSkattMain.Instance.AnyForm.GetField(941010002));
                    WinSkattMain.Instance.AnyForm.SetField(925000116,    WinSkattMain.Instance.AnyForm.GetField(941010003));
                    WinSkattMain.Instance.AnyForm.SetField(925000117,    WinSkattMain.Instance.AnyForm.GetField(941010004));
                    WinSkattMain.Instance.AnyForm.SetField(925000118,    WinSkattMain.Instance.AnyForm.GetField(941010005));
                    WinSkattMain.Instance.AnyForm.SetField(925000119,    WinSkattMain.Instance.AnyForm.GetField(941010006));
                    WinSkattMain.Instance.AnyForm.SetField(925000120,    WinSkattMain.Instance.AnyForm.GetField(941010007));
                    WinSkattMain.Instance.AnyForm.SetField(925000121,    WinSkattMain.Instance.AnyForm.GetField(941010008));
                    WinSkattMain.Instance.AnyForm.SetField(925000122,    WinSkattMain.Instance.AnyForm.GetField(941010009));
                    WinSkattMain.Instance.AnyForm.SetField(925000123,    WinSkattMain.Instance.AnyForm.GetField(941010010));
                    WinSkattMain.Instance.AnyForm.SetField(925000124,    WinSkattMain.Instance.AnyForm.GetField(941010011));
                    WinSkattMain.Instance.AnyForm.SetField(925000125,    WinSkattMain.Instance.AnyForm.GetField(941010012));
                    WinSkattMain.Instance.AnyForm.SetField(925000126,    WinSkattMain.Instance.AnyForm.GetField(941010013));
                    WinSkattMain.Instance.AnyForm.SetField(925000127,    WinSkattMain.Instance.AnyForm.GetField(941010014));
                    WinSkattMain.Instance.AnyForm.SetField(925000128,    WinSkattMain.Instance.AnyForm.GetField(941010015));
                    WinSkattMain.Instance.AnyForm.SetField(925000129,    WinSkattMain.Instance.AnyForm.GetField(941010016));
                    WinSkattMain.Instance.AnyForm.SetField(925000130,    WinSkattMain.Instance.AnyForm.GetField(941010017));
                    WinSkattMain.Instance.AnyForm.SetField(925000131,    WinSkattMain.Instance.AnyForm.GetField(941010018));
                }
                #endregion
                #region Faktura för kostnadsräntan 941
                // Fields 941015022, 941015023 and 941015028 feed 925000016, 925000017 and
                // 925010050, which become betaltSenastFeb10, betaltSenastMaj03 and
                // saldoPaSkattekonto below.
                WinSkattMain.Instance.AnyForm.SetField(925000016, WinSkattMain.Instance.AnyForm.GetField(941015022));
                WinSkattMain.Instance.AnyForm.SetField(925000017, WinSkattMain.Instance.AnyForm.GetField(941015023));
                WinSkattMain.Instance.AnyForm.SetField(925010050, WinSkattMain.Instance.AnyForm.GetField(941015028));
                #endregion
                #region Faktura för avkastningsskatten 941
                // 941020014 feeds 925000015, which is both PreliminarSkatt for the calculator and
                // the value shown in Stiftelse_SkatteavdragNY. 941020100 feeds 925000027, which is
                // read as reduktionMikroEl.
                WinSkattMain.Instance.AnyForm.SetField(925000015, WinSkattMain.Instance.AnyForm.GetField(941020014));
                WinSkattMain.Instance.AnyForm.SetField(925000027, WinSkattMain.Instance.AnyForm.GetField(941020100));
                #endregion
            }

            // From here indataItem is filled entirely from form 925, so when aChoice is 2 the
            // values come from whatever form 925 already holds. Fields the import does not cover,
            // such as 925000012, 925000018, 925000019, 925000031 and 925000185, always come only
            // from form 925.
            indataItem.UnderlagBolagsSkatt = WinSkattMain.Instance.AnyForm.GetField(925000001);
            indataItem.UnderlagAvkastningsSkatt270 = WinSkattMain.Instance.AnyForm.GetField(925000002);
            indataItem.UnderlagAvkastningsSkatt150 = WinSkattMain.Instance.AnyForm.GetField(925000003);
            indataItem.UnderlagAvkastningsSkatt150_NY =
                WinSkattMain.Instance.AnyForm.GetField(925000004);
            indataItem.UnderlagAvkastningsSkatt300_NY =
                WinSkattMain.Instance.AnyForm.GetField(925000005);
            // These four properties are set to 0 on every call regardless of form content. The
            // related form values go to the properties with the Avgift suffix further down.
            indataItem.smahusHalvSkatt = 0;
            indataItem.hyreshusHalvSkatt = 0;
            indataItem.hyreshusFullSkatt = 0;
            indataItem.smahusFullSkatt = 0;
            indataItem.UnderlagPensionskostnader1789 =
                WinSkattMain.Instance.AnyForm.GetField(925000012);
            // namn and pNr are read as text via GetXField. They are passed to the calculator but
            // are not written back by this method.
            indataItem.namn = WinSkattMain.Instance.AnyForm.GetXField(925000013);
            indataItem.pNr = WinSkattMain.Instance.AnyForm.GetXField(
                925000014);
            indataItem.PreliminarSkatt = WinSkattMain.Instance.AnyForm.GetField(925000015);
            indataItem.betaltSenastFeb10 = WinSkattMain.Instance.AnyForm.GetField(925000016);
            indataItem.betaltSenastMaj03 = WinSkattMain.Instance.AnyForm.GetField(925000017);
            indataItem.betaltSenastJun30 = WinSkattMain.Instance.AnyForm.GetField(925000018);
            indataItem.kiRanta = WinSkattMain.Instance.AnyForm.GetField(925000019);
            indataItem.UnderlagPensionskostnader2426 =
                WinSkattMain.Instance.AnyForm.GetField(925000020);
            // industri, vindkraftverk, vattenkraft and lokaler are likewise forced to 0. Their
            // form values in 925000045 to 925000048 go to the Ny-suffixed properties instead.
            indataItem.industri = 0;
            indataItem.vindkraftverk = 0;
            indataItem.vattenkraft = 0;
            indataItem.lokaler = 0;
            // These inputs come from 925000040 to 925000049, which the import filled from the form
            // 941 fields in the first import region. With aChoice 2 they keep their earlier stored
            // values.
            indataItem.smahusFullAvgift =
                WinSkattMain.Instance.AnyForm.GetField(925000040);
            indataItem.smahusHalvAvgift =
                WinSkattMain.Instance.AnyForm.GetField(925000041);
            indataItem.tomtSmahusHusUnderUppforande =
                WinSkattMain.Instance.AnyForm.GetField(
                    925000042);
            indataItem.tomtHyreshusUnderUppforande =
                WinSkattMain.Instance.AnyForm.GetField(
                    925000049);
            indataItem.hyreshusFullAvgift =
                WinSkattMain.Instance.AnyForm.GetField(
                    925000043);
            indataItem.hyreshusHalvAvgift =
                WinSkattMain.Instance.AnyForm.GetField(
                    925000044);
            indataItem.lokalerNy =
                WinSkattMain.Instance.AnyForm.GetField(925000045);
            indataItem.industriNy =
                WinSkattMain.Instance.AnyForm.GetField(925000046);
            indataItem.vattenkraftNy =
                WinSkattMain.Instance.AnyForm.GetField(925000047);
            indataItem.vindkraftverkNy =
                WinSkattMain.Instance.AnyForm.GetField(925000048);
            // manuelTransfer is true only for an exact 1 in 925000026; 0 and any other value mean
            // false. The radio buttons further down read the same field.
            indataItem.manuelTransfer =
                WinSkattMain.Instance.AnyForm.GetField(925000026) == 1;
            indataItem.forseningsAvgift =
                WinSkattMain.Instance.AnyForm.GetField(925000031);
            // StiftelseAllman follows the checkbox state stored at form creation: 1 gives true,
            // and anything else gives false.
            indataItem.StiftelseAllman =
                WinSkattMain.Instance.AnyForm.GetField(925000033) == 1;

            // The interest inputs come from 925000096 to 925000099, and the dates come as text
            // from 925000110 to 925000113 and 925000185. The import refreshes all of them except
            // 925000185.
            indataItem.kiRantaBasRanta =
                WinSkattMain.Instance.AnyForm.GetField(925000096);
            indataItem.kiRantaBasRantaAndrat =
                WinSkattMain.Instance.AnyForm.GetField(925000097);
            indataItem.kiRantaBeraknad =
                WinSkattMain.Instance.AnyForm.GetField(925000098);
            // kiRantaAutoCalculate follows 925000099, which on the import path was just set from
            // 941005112. After Compute it is written back as 1 or 0.
            indataItem.kiRantaAutoCalculate =
                WinSkattMain.Instance.AnyForm.GetField(925000099) == 1;
            indataItem.kiRantaBasRantaDatum =
                WinSkattMain.Instance.AnyForm.GetXField(925000110);
            indataItem.kiRantaBasRantaDatumAndrat =
                WinSkattMain.Instance.AnyForm.GetXField(925000111);
            indataItem.kiRantaBeslutsDatum =
                WinSkattMain.Instance.AnyForm.GetXField(925000112);
            indataItem.kiRantaBetalningDatum =
                WinSkattMain.Instance.AnyForm.GetXField(925000113);
            indataItem.kiRantaKomplDatum2 =
                WinSkattMain.Instance.AnyForm.GetXField(925000185);

            // The eighteen Utl fields are read from the 925000114 to 925000131 range filled from
            // the block chosen by typeOfdebitering. The same fields are written back after
            // Compute, so any change the calculator makes to these properties reaches the form.
            indataItem.UtlSummaSkatt = WinSkattMain.Instance.AnyForm.GetField(925000114);
            indataItem.UtlStInkSkatt = WinSkattMain.Instance.AnyForm.GetField(925000115);
            indataItem.UtlAvkastskatt = WinSkattMain.Instance.AnyForm.GetField(925000116);
            indataItem.UtlSummaStInkSkatt = WinSkattMain.Instance.AnyForm.GetField(925000117);
            indataItem.UtlInkomst = WinSkattMain.Instance.AnyForm.GetField(925000118);
            indataItem.UtlTotInkomstForeAvdrag = WinSkattMain.Instance.AnyForm.GetField(925000119);
            indataItem.UtlSummaSparrbelopp = WinSkattMain.Instance.AnyForm.GetField(925000120);
            indataItem.UtlSkattAltSparrBelopp = WinSkattMain.Instance.AnyForm.GetField(925000121);
            indataItem.UtlSvenskSkattForeAvdrag = WinSkattMain.Instance.AnyForm.GetField(925000122);
            indataItem.UtlSvenskSkattEfterAvdrag = WinSkattMain.Instance.AnyForm.GetField(925000123);
            indataItem.UtlAvgarSkatteminskning = WinSkattMain.Instance.AnyForm.GetField(925000124);
            indataItem.UtlAterstar = WinSkattMain.Instance.AnyForm.GetField(925000125);
            indataItem.UtlSkatt = WinSkattMain.Instance.AnyForm.GetField(925000126);
            indataItem.UtlSkattCarryForward = WinSkattMain.Instance.AnyForm.GetField(925000127);

            indataItem.UtlSkattInkomstAr = WinSkattMain.Instance.AnyForm.GetField(925000128);
            indataItem.UtlSkatteMinskningCarryForward =
                WinSkattMain.Instance.AnyForm.GetField(925000129);
            indataItem.UtlSvenskSkattEfterAvrakning =
                WinSkattMain.Instance.AnyForm.GetField(925000130);
            indataItem.UtlManuellInmatning = WinSkattMain.Instance.AnyForm.GetField(925000131);
            // The four values written from the fresh object near the top are read back here, so
            // for these properties the form acts only as a pass-through.
            indataItem.BOLAGSSKATT_PROCENT =
                WinSkattMain.Instance.AnyForm.GetField(925010052);
            indataItem.FORMOGENHETS_PROCENT_STIFTELSE = WinSkattMain.Instance.AnyForm.GetField(
                925010053);
            indataItem.BRYTPUNKT_FORMOGENHET_STIFTELSE = WinSkattMain.Instance.AnyForm.GetField(925010054);
            indataItem.GRUNDAVDRAG_ALLMANNYTTIG_STIFTELSE = WinSkattMain.Instance.AnyForm.GetField(925010055);
            // saldoPaSkattekonto comes from 925010050 and reduktionMikroEl from 925000027; on the
            // import path both were just copied from form 941.
            indataItem.saldoPaSkattekonto = WinSkattMain.Instance.AnyForm.GetField(925010050);
            indataItem.reduktionMikroEl = WinSkattMain.Instance.AnyForm.GetField(925000027);
            // choice is assigned before Compute runs. Everything written to the form after this
            // point is read from indataItem and utdataItem once Compute has returned.
            stiftelseNY.choice = aChoice;
            stiftelseNY.Compute();

            // The interest and date values are written back from indataItem rather than from
            // utdataItem, so they carry whatever indataItem holds once Compute returns. 925000099
            // is stored as 1 or 0 from the bool, which keeps the exact-1 tests on the next call
            // consistent.
            WinSkattMain.Instance.AnyForm.SetField(925000019, indataItem.kiRanta);
            WinSkattMain.Instance.AnyForm.SetField(925000096, indataItem.kiRantaBasRanta);
            WinSkattMain.Instance.AnyForm.SetField(925000097, indataItem.kiRantaBasRantaAndrat);
            WinSkattMain.Instance.AnyForm.SetField(925000098, indataItem.kiRantaBeraknad);
            WinSkattMain.Instance.AnyForm.SetField(925000099, indataItem.kiRantaAutoCalculate ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(925000110, indataItem.kiRantaBasRantaDatum);
            WinSkattMain.Instance.AnyForm.SetField(925000111, indataItem.kiRantaBasRantaDatumAndrat);
            WinSkattMain.Instance.AnyForm.SetField(925000112, indataItem.kiRantaBeslutsDatum);
            WinSkattMain.Instance.AnyForm.SetField(925000113, indataItem.kiRantaBetalningDatum);
            WinSkattMain.Instance.AnyForm.SetField(925000185, indataItem.kiRantaKomplDatum2);

            WinSkattMain.Instance.AnyForm.SetField(925000114, indataItem.UtlSummaSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925000115, indataItem.UtlStInkSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925000116, indataItem.UtlAvkastskatt);
            WinSkattMain.Instance.AnyForm.SetField(925000117, indataItem.UtlSummaStInkSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925000118, indataItem.UtlInkomst);
            WinSkattMain.Instance.AnyForm.SetField(925000119, indataItem.UtlTotInkomstForeAvdrag);
            WinSkattMain.Instance.AnyForm.SetField(925000120, indataItem.UtlSummaSparrbelopp);
            WinSkattMain.Instance.AnyForm.SetField(925000121, indataItem.UtlSkattAltSparrBelopp);
            WinSkattMain.Instance.AnyForm.SetField(925000122, indataItem.UtlSvenskSkattForeAvdrag);
            WinSkattMain.Instance.AnyForm.SetField(925000123, indataItem.UtlSvenskSkattEfterAvdrag);
            WinSkattMain.Instance.AnyForm.SetField(925000124, indataItem.UtlAvgarSkatteminskning);
            WinSkattMain.Instance.AnyForm.SetField(925000125, indataItem.UtlAterstar);
            WinSkattMain.Instance.AnyForm.SetField(925000126, indataItem.UtlSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925000127, indataItem.UtlSkattCarryForward);
            WinSkattMain.Instance.AnyForm.SetField(925000128, indataItem.UtlSkattInkomstAr);
            WinSkattMain.Instance.AnyForm.SetField(925000129, indataItem.UtlSkatteMinskningCarryForward);
            WinSkattMain.Instance.AnyForm.SetField(925000130, indataItem.UtlSvenskSkattEfterAvrakning);
            WinSkattMain.Instance.AnyForm.SetField(925000131, indataItem.UtlManuellInmatning);

            // Results from utdataItem go to the 925005xxx range. Each bool is stored as 1 or 0,
            // and that is what the label choices near the end read back through
            // FormatString.DoubleToBool.
            WinSkattMain.Instance.AnyForm.SetField(925005001,
                utdataItem.InkomstKap);
            WinSkattMain.Instance.AnyForm.SetField(925005002,
                utdataItem.SkattepliktigInkomst);
            WinSkattMain.Instance.AnyForm.SetField(925005003,
                utdataItem.TaxeradInkomst);
            WinSkattMain.Instance.AnyForm.SetField(925005004,
                utdataItem.TaxeradForvarvsInkomst);
            WinSkattMain.Instance.AnyForm.SetField(925005005,
                utdataItem.UnderlagGd);
            WinSkattMain.Instance.AnyForm.SetField(925005006,
                utdataItem.GrundAvdragsTak);
            WinSkattMain.Instance.AnyForm.SetField(925005007,
                utdataItem.StatligSkattKap);
            WinSkattMain.Instance.AnyForm.SetField(925005008,
                utdataItem.statligInkomstSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005009,
                utdataItem.KommunalSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005010,
                utdataItem.FastighetsSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005011,
                utdataItem.avkastningsSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005013,
                utdataItem.expansionsmedelsSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005014,
                utdataItem.allmanSjukforsakringsavgift);
            WinSkattMain.Instance.AnyForm.SetField(925005015,
                utdataItem.pensionsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005016,
                utdataItem.pensionsAvgift75Procent);
            // summaSkatt and slutligSkatt land in 925005017 and 925005018, which the
            // Stiftelse_Summa_skatterNY and Stiftelse_Slutlig_skattNY displays read below.
            WinSkattMain.Instance.AnyForm.SetField(925005017,
                utdataItem.summaSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005018,
                utdataItem.slutligSkatt);
            WinSkattMain.Instance.AnyForm.SetField(
                925005019, utdataItem.preliminarSkatt);
            WinSkattMain.Instance.AnyForm.SetField(
                925005020, utdataItem.overskottEllerKvarSkatt);
            WinSkattMain.Instance.AnyForm.SetField(
                925005021, utdataItem.overskottsRantaEllerKvarSkatteAvgift);
            // attBetalaEllerAttAterfa goes to 925005022 and the attBetala flag to 925005026. The
            // display shows the amount from the first field and picks the Att betala or Att återfå
            // label from the second.
            WinSkattMain.Instance.AnyForm.SetField(925005022,
                utdataItem.attBetalaEllerAttAterfa);
            WinSkattMain.Instance.AnyForm.SetField(925005023,
                utdataItem.summaFyllnadsinbetalningar);
            // kvarSkatt, stored here in 925005024, picks the Kvarskatt or Överskjutande skatt
            // label, while the amount shown under that label comes from 925005020.
            WinSkattMain.Instance.AnyForm.SetField(925005024,
                utdataItem.kvarSkatt ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(925005025,
                utdataItem.kvarSkattAvgift ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(925005026,
                utdataItem.attBetala ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(925005027,
                utdataItem.sparrBelopp);
            WinSkattMain.Instance.AnyForm.SetField(925005028,
                utdataItem.avdragNyckelperson);
            WinSkattMain.Instance.AnyForm.SetField(925005029,
                utdataItem.slutligKommskatt);
            WinSkattMain.Instance.AnyForm.SetField(925005036,
                utdataItem.sjukforsakringsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005037,
                utdataItem.arbetsSkadeAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005038,
                utdataItem.arbetsmarknadsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005039,
                utdataItem.loneAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005040,
                utdataItem.egenAvgifter);
            WinSkattMain.Instance.AnyForm.SetField(925005041,
                utdataItem.loneSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005042,
                utdataItem.efterlevandeAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005043,
                utdataItem.aldersAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005044,
                utdataItem.foraldraForsakringsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005045,
                utdataItem.egenAvgiftsProcentAndrat ? 1 : 0);
            // 925005046 is overwritten with 0 on each call, so any earlier value in that slot is
            // replaced.
            WinSkattMain.Instance.AnyForm.SetField(925005046,
                0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005047,
                utdataItem.currentSjukforsakringsProcent);
            WinSkattMain.Instance.AnyForm.SetField(925005048,
                utdataItem.currentArbetsSkadeProcent);
            WinSkattMain.Instance.AnyForm.SetField(925005049,
                utdataItem.currentLoneAvgiftsProcent);
            WinSkattMain.Instance.AnyForm.SetField(925005050,
                utdataItem.currentArbetsmarknadsAvgiftsProcent);
            WinSkattMain.Instance.AnyForm.SetField(925005051,
                utdataItem.currentEfterlevandeAvgiftProcent);
            WinSkattMain.Instance.AnyForm.SetField(925005052,
                utdataItem.currentAldersAvgiftProcent);
            WinSkattMain.Instance.AnyForm.SetField(925005053,
                utdataItem.currentForaldraForsakringsAvgiftProcent);
            WinSkattMain.Instance.AnyForm.SetField(925005054,
                utdataItem.currentSjukforsakringsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005055,
                utdataItem.currentArbetsSkadeAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005056,
                utdataItem.currentArbetsmarknadsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005057,
                utdataItem.currentLoneAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005058,
                utdataItem.currentEfterlevandeAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005059,
                utdataItem.currentAldersAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005060,
                utdataItem.currentForaldraForsakringsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005061,
                utdataItem.takReduktion);
            WinSkattMain.Instance.AnyForm.SetField(925005062,
                utdataItem.maxReduktion);
            WinSkattMain.Instance.AnyForm.SetField(925005063,
                utdataItem.skatteReduktion);
            WinSkattMain.Instance.AnyForm.SetField(925005064,
                utdataItem.kvatAttUtnytja);
            WinSkattMain.Instance.AnyForm.SetField(925005065,
                utdataItem.reduktionKapital);
            WinSkattMain.Instance.AnyForm.SetField(925005066,
                utdataItem.reduktionRiskKapital);
            WinSkattMain.Instance.AnyForm.SetField(925005068,
                utdataItem.reduktionFastighetsSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005069,
                utdataItem.reduktionForvarvsInkomst);
            WinSkattMain.Instance.AnyForm.SetField(925005070,
                utdataItem.reduktionPensionsAvgift);
            WinSkattMain.Instance.AnyForm.SetField(925005072,
                utdataItem.grundAvdrag);
            WinSkattMain.Instance.AnyForm.SetField(925005073,
                utdataItem.sarskiltAvdrag);
            WinSkattMain.Instance.AnyForm.SetField(925005074,
                utdataItem.nedsattPension);
            WinSkattMain.Instance.AnyForm.SetField(925005075,
                utdataItem.totaltSarskiltAvdrag);
            // vanligtGrundAvdragAnvands, ackInkAnvands, begransningsRegelnAnvands, utlSkattAnvands
            // and kiRantaIsIntakt are likewise stored as 1 or 0.
            WinSkattMain.Instance.AnyForm.SetField(
                925005076, utdataItem.vanligtGrundAvdragAnvands ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(925005077,
                utdataItem.totalInkomstAttFordela);
            WinSkattMain.Instance.AnyForm.SetField(
                925005078, utdataItem.antalFordelningsAr);
            WinSkattMain.Instance.AnyForm.SetField(925005079,
                utdataItem.viktadInkomstAttFordela);
            WinSkattMain.Instance.AnyForm.SetField(925005080,
                utdataItem.beSkattningsbarInkomstEjAttFordela);
            WinSkattMain.Instance.AnyForm.SetField(925005081,
                utdataItem.genomsnittligInkomst);
            WinSkattMain.Instance.AnyForm.SetField(925005082,
                utdataItem.skattPaInkomstUtanAckInk);
            WinSkattMain.Instance.AnyForm.SetField(925005083,
                utdataItem.skattPerArPaAckInk);
            WinSkattMain.Instance.AnyForm.SetField(925005084,
                utdataItem.skattPaAckInk);
            WinSkattMain.Instance.AnyForm.SetField(925005085,
                utdataItem.skatteMinskningMedAckInk);
            WinSkattMain.Instance.AnyForm.SetField(925005086,
                utdataItem.sSkattMedAckInk);
            WinSkattMain.Instance.AnyForm.SetField(925005087,
                utdataItem.totalStatligSkattPaInkomst);
            WinSkattMain.Instance.AnyForm.SetField(
                925005088, utdataItem.ackInkAnvands ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(925005090,
                utdataItem.statligSkattForeNedS);
            WinSkattMain.Instance.AnyForm.SetField(925005091,
                utdataItem.kapSkattForeNedS);
            WinSkattMain.Instance.AnyForm.SetField(925005092,
                utdataItem.summaSkattForeNedS);
            WinSkattMain.Instance.AnyForm.SetField(925005094,
                utdataItem.maxStatligNedS);
            WinSkattMain.Instance.AnyForm.SetField(925005095,
                utdataItem.maxKapitalNedS);
            WinSkattMain.Instance.AnyForm.SetField(925005096,
                utdataItem.summaMaxNedS);
            WinSkattMain.Instance.AnyForm.SetField(925005098,
                utdataItem.faktiskStatligNedS);
            WinSkattMain.Instance.AnyForm.SetField(925005099,
                utdataItem.faktiskKapNedS);
            WinSkattMain.Instance.AnyForm.SetField(925005100,
                utdataItem.summaFaktiskNedS);
            WinSkattMain.Instance.AnyForm.SetField(925005102,
                utdataItem.statligSkattEfterNedS);
            WinSkattMain.Instance.AnyForm.SetField(925005103,
                utdataItem.kapSkattEfterNedS);
            WinSkattMain.Instance.AnyForm.SetField(
                925005104, utdataItem.summaSkattEfterNedS);
            WinSkattMain.Instance.AnyForm.SetField(925005105,
                utdataItem.miskningSkattBegrRegel);
            WinSkattMain.Instance.AnyForm.SetField(925005106,
                utdataItem.begransningsRegelnAnvands ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(925005107,
                utdataItem.utlStFastSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005108,
                utdataItem.utlStInkSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005109,
                utdataItem.utlStKomSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005110,
                utdataItem.utlStKapSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005111,
                utdataItem.utlSparrBelopp);
            WinSkattMain.Instance.AnyForm.SetField(925005112,
                utdataItem.utlExempSkatt);
            WinSkattMain.Instance.AnyForm.SetField(925005113,
                utdataItem.utlSkattAnvands ? 1 : 0);
            WinSkattMain.Instance.AnyForm.SetField(925005114,
                utdataItem.kiRantaIsIntakt ? 1 : 0);
            // summaTaxUnderlag goes to 925005117 and BolagsSkatt to 925005118; the
            // Stiftelse_BolagsskattNY display reads the latter.
            WinSkattMain.Instance.AnyForm.SetField(925005117,
                utdataItem.summaTaxUnderlag);
            WinSkattMain.Instance.AnyForm.SetField(925005118,
                  utdataItem.BolagsSkatt);

            // The thirteen slots 925005119 to 925005131 are set to 0 on each call, so whatever
            // they held before does not survive a recompute.
            WinSkattMain.Instance.AnyForm.SetField(925005119,
                  0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005120,
                  0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005121,
                  0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005122,
                  0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005123,
                  0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005124,
                  0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005125,
                  0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005126,
                  0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005127,
                  0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005128,
                  0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005129,
                  0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005130,
                  0); //Nytt skatteberakning nocalc
            WinSkattMain.Instance.AnyForm.SetField(925005131,
                  0); //Nytt skatteberakning nocalc

            // These interest and date fields repeat the write-back done right after Compute, using
            // the same indataItem values, so the stored result is the same either way.
            WinSkattMain.Instance.AnyForm.SetField(925000112, indataItem.kiRantaBeslutsDatum);
            WinSkattMain.Instance.AnyForm.SetField(925000113, indataItem.kiRantaBetalningDatum);
            WinSkattMain.Instance.AnyForm.SetField(925000110, indataItem.kiRantaBasRantaDatum);
            WinSkattMain.Instance.AnyForm.SetField(925000096, indataItem.kiRantaBasRanta);
            WinSkattMain.Instance.AnyForm.SetField(925000097, indataItem.kiRantaBasRantaAndrat);
            WinSkattMain.Instance.AnyForm.SetField(925000098, indataItem.kiRantaBeraknad);
            WinSkattMain.Instance.AnyForm.SetField(925000019, indataItem.kiRanta);
            // summaFyllnadsinbetalningar is stored a second time, in 925010051, which is the field
            // the Stiftelse_KompletteringbetalningNY display reads.
            WinSkattMain.Instance.AnyForm.SetField(925010051, utdataItem.summaFyllnadsinbetalningar);
            WinSkattMain.Instance.AnyForm.SetField(925000185, indataItem.kiRantaKomplDatum2);
            // The reduktionMikroEl result goes to 925000028, kept apart from the input field
            // 925000027, and both are copied to form 941 at the end. maxReduktionMikroEl in
            // 925005030 feeds Stiftelse_SkattereduktionNY.
            WinSkattMain.Instance.AnyForm.SetField(925000028, utdataItem.reduktionMikroEl);
            WinSkattMain.Instance.AnyForm.SetField(925005030, utdataItem.maxReduktionMikroEl);
            // BolagsSkattBeforeavrakning is stored in 925005132, separate from BolagsSkatt in
            // 925005118.
            WinSkattMain.Instance.AnyForm.SetField(925005132, utdataItem.BolagsSkattBeforeavrakning);

            #region Uppdatering av text "Skatt på skattekonto" i resultattabellen.
            // The displays read the stored form fields rather than the data objects, so they show
            // exactly what was written above, including pass-through input fields. Changing a
            // field number above without changing it here makes a display show a different value.
            Stiftelse_BolagsskattNY.Text =
            WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(925005118));
            Stiftelse_FastighetsskattNY.Text =
            WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(925005010));
            Stiftelse_AvkastningsskattNY.Text =
            WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(925005011));
            Stiftelse_LoneskattNY.Text =
            WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(925005041));
            Stiftelse_Summa_skatterNY.Text =
            WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(925005017));
            // Stiftelse_SkatteavdragNY shows the input field 925000015 rather than a computed
            // result, and Stiftelse_ForseningsavgiftNY likewise shows the input 925000031.
            Stiftelse_SkatteavdragNY.Text =
            WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(925000015));
            Stiftelse_KompletteringbetalningNY.Text =
            WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(925010051));
            Stiftelse_ForseningsavgiftNY.Text =
            WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(925000031));
            Stiftelse_OverskjutandeskattNY.Text =
            WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(925005020));
            // The interest is shown without its sign: a stored -350 and a stored 350 both give the
            // same text, so the sign is not visible in this display.
            Stiftelse_RantaNY.Text =
            WinSkattForm.FormatInput(
                    CTMath.AbsValue(
                        WinSkattMain.Instance.AnyForm.GetField(925000019)), true);
            Stiftelse_ATT_aterfa_betalaNY.Text =
            WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(925005022), true);
            Stiftelse_SkattereduktionNY.Text =
            WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(925005030), true);
            Stiftelse_Slutlig_skattNY.Text =
            WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(925005018));

            // Each label is picked from a 1-or-0 flag written above. A true flag from 925005024
            // gives Kvarskatt and otherwise Överskjutande skatt; a true flag from 925005026 gives
            // Att betala and otherwise Att återfå.
            Overskjutande_KvarSkattSS.Text =
            FormatString.DoubleToBool(WinSkattMain.Instance.AnyForm.GetField(925005024)) ? "Kvarskatt" :
                "Överskjutande skatt";
            AttFa_AttBetalaBlockNYSS.Text =
            FormatString.DoubleToBool(WinSkattMain.Instance.AnyForm.GetField(925005026)) ? "Att betala" :
                "Att återfå";

            #endregion

            #region Visa kommentarsfältet
            // The rich-text box is cleared before the single paragraph is added, so repeated calls
            // replace the comment text instead of appending to it.
            StiftelseNY_Kommentarer.Document.Blocks.Clear();
            StiftelseNY_Kommentarer.Document.Blocks.Add
            (new System.Windows.Documents.Paragraph(
                new System.Windows.Documents.Run(
                    WinSkattMain.Instance.AnyForm.GetXField(925005140))));
            // 925005139 is not written by this method; the checkbox only reflects what the form
            // already holds.
            StiftelseNY_Visa_pa_utskrift.IsChecked =
                CoreCommonTypes.FormatString.DoubleToBool(WinSkattMain.Instance.AnyForm.GetField(925005139));
            #endregion

            #region Manuella handlingar
            // The two buttons follow 925000026 separately: 1 checks the manual button, 0 checks
            // the automatic one, and any other value leaves both unchecked.
            Stiftelse_ManuelltNY.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(925000026) == 1);
            Stiftelse_AutoNY.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(925000026) == 0);

            // The interest box is disabled when 941005112 is exactly 1. That field is updated from
            // 925000099 only in the mirror further down, so here it still holds its value from
            // before this call's write-back.
            Stiftelse_RantaNY.IsEnabled = (WinSkattMain.Instance.AnyForm.GetField(941005112) == 1) ? false : true;
            // 925000033 is set from this checkbox only when form 925 is created. After that, the
            // checkbox is reset from the stored value on each recompute.
            Stiftelse_IdeelForeningNY.IsChecked = WinSkattMain.Instance.AnyForm.GetField(925000033) == 1;
            #endregion

            #region Komboboxvärdets selektering
            // The combobox is selected by an exact text match between the stored 925010003 value
            // and each item's content, and the first match wins. Each item must be a ComboBoxItem
            // with non-null Content, because the cast and the ToString call rely on it.
            bool assigned = false;
            string tmpBlankett = WinSkattMain.Instance.AnyForm.GetXField(925010003);

            for (int i = 0; i < StiftelseNYChooseBilaga.Items.Count; i++)
            {
                if (tmpBlankett == ((ComboBoxItem)StiftelseNYChooseBilaga.Items[i]).Content.ToString())
                {
                    StiftelseNYChooseBilaga.SelectedIndex = i;
                    assigned = true;
                    break;
                }
            }
            // When nothing matches, the first item is selected if the list is non-empty; an empty
            // list leaves the selection unchanged.
            if (!assigned)
            {
                if (StiftelseNYChooseBilaga.Items.Count > 0)
                    StiftelseNYChooseBilaga.SelectedIndex = 0;
            }
            #endregion

            #region Struct hos formuläret

            #region Diverse //941
            // The mirror copies the 925 inputs back into form 941 using the inverse of the import
            // mapping. It runs for every aChoice, so form 941 ends up with form 925's values after
            // each recompute.
            WinSkattMain.Instance.AnyForm.SetField(941000007, WinSkattMain.Instance.AnyForm.GetField(925000001));
            WinSkattMain.Instance.AnyForm.SetField(941000015, WinSkattMain.Instance.AnyForm.GetField(925000002));
            WinSkattMain.Instance.AnyForm.SetField(941000017, WinSkattMain.Instance.AnyForm.GetField(925000003));
            WinSkattMain.Instance.AnyForm.SetField(941000018, WinSkattMain.Instance.AnyForm.GetField(925000004));
            WinSkattMain.Instance.AnyForm.SetField(941000019, WinSkattMain.Instance.AnyForm.GetField(925000005));

            WinSkattMain.Instance.AnyForm.SetField(941000034, WinSkattMain.Instance.AnyForm.GetField(925000020));
            WinSkattMain.Instance.AnyForm.SetField(941000002, WinSkattMain.Instance.AnyForm.GetField(925000040));
            WinSkattMain.Instance.AnyForm.SetField(941000009, WinSkattMain.Instance.AnyForm.GetField(925000041));
            WinSkattMain.Instance.AnyForm.SetField(941000003, WinSkattMain.Instance.AnyForm.GetField(925000042));
            WinSkattMain.Instance.AnyForm.SetField(941000014, WinSkattMain.Instance.AnyForm.GetField(925000049));
            WinSkattMain.Instance.AnyForm.SetField(941000004, WinSkattMain.Instance.AnyForm.GetField(925000043));
            WinSkattMain.Instance.AnyForm.SetField(941000005, WinSkattMain.Instance.AnyForm.GetField(925000044));
            WinSkattMain.Instance.AnyForm.SetField(941000016, WinSkattMain.Instance.AnyForm.GetField(925000045));
            WinSkattMain.Instance.AnyForm.SetField(941000006, WinSkattMain.Instance.AnyForm.GetField(925000046));
            WinSkattMain.Instance.AnyForm.SetField(941000001, WinSkattMain.Instance.AnyForm.GetField(925000047));
            WinSkattMain.Instance.AnyForm.SetField(941000012, WinSkattMain.Instance.AnyForm.GetField(925000048));
            // 941005112 takes 925000099, which was just written as 1 or 0 from
            // kiRantaAutoCalculate, so the next import reads back the same flag. 941005111 is set
            // only in the setup block near the top.
            WinSkattMain.Instance.AnyForm.SetField(941005112, WinSkattMain.Instance.AnyForm.GetField(925000099));

            #endregion
            #region Debiteringsforteckning 941
            // Text fields are copied with GetXField and numeric ones with GetField, matching the
            // import pairs, so each value returns to the 941 field it came from.
            WinSkattMain.Instance.AnyForm.SetField(941005001,    WinSkattMain.Instance.AnyForm.GetXField(925000110));
            WinSkattMain.Instance.AnyForm.SetField(941005002,    WinSkattMain.Instance.AnyForm.GetField(925000096));
            WinSkattMain.Instance.AnyForm.SetField(941005003,    WinSkattMain.Instance.AnyForm.GetXField(925000111));
            WinSkattMain.Instance.AnyForm.SetField(941005004,    WinSkattMain.Instance.AnyForm.GetField(925000097));
            WinSkattMain.Instance.AnyForm.SetField(941005005,    WinSkattMain.Instance.AnyForm.GetXField(925000112));
            WinSkattMain.Instance.AnyForm.SetField(941005006,    WinSkattMain.Instance.AnyForm.GetXField(925000113));
            WinSkattMain.Instance.AnyForm.SetField(941005007,    WinSkattMain.Instance.AnyForm.GetField(925000098));
            #endregion
            #region Beslutsblankett //941
            // The same typeOfdebitering test as in the import picks the destination block. Values
            // therefore go back to the block they were read from, as long as typeOfdebitering did
            // not change during the call.
            if (typeOfdebitering == DebiteringsForteckning.DebiteringNextYear)
            {
                WinSkattMain.Instance.AnyForm.SetField(941010020,    WinSkattMain.Instance.AnyForm.GetField(925000114));
                WinSkattMain.Instance.AnyForm.SetField(941010022,    WinSkattMain.Instance.AnyForm.GetField(925000115));
                WinSkattMain.Instance.AnyForm.SetField(941010023,    WinSkattMain.Instance.AnyForm.GetField(925000116));
                WinSkattMain.Instance.AnyForm.SetField(941010024,    WinSkattMain.Instance.AnyForm.GetField(925000117));
                WinSkattMain.Instance.AnyForm.SetField(941010025,    WinSkattMain.Instance.AnyForm.GetField(925000118));
                WinSkattMain.Instance.AnyForm.SetField(941010026,    WinSkattMain.Instance.AnyForm.GetField(925000119));
                WinSkattMain.Instance.AnyForm.SetField(941010027,    WinSkattMain.Instance.AnyForm.GetField(925000120));
                WinSkattMain.Instance.AnyForm.SetField(941010028,    WinSkattMain.Instance.AnyForm.GetField(925000121));
                WinSkattMain.Instance.AnyForm.SetField(941010029,    WinSkattMain.Instance.AnyForm.GetField(925000122));
                WinSkattMain.Instance.AnyForm.SetField(941010030,    WinSkattMain.Instance.AnyForm.GetField(925000123));
                WinSkattMain.Instance.AnyForm.SetField(941010031,    WinSkattMain.Instance.AnyForm.GetField(925000124));
                WinSkattMain.Instance.AnyForm.SetField(941010032,    WinSkattMain.Instance.AnyForm.GetField(925000125));
                WinSkattMain.Instance.AnyForm.SetField(941010033,    WinSkattMain.Instance.AnyForm.GetField(925000126));
                WinSkattMain.Instance.AnyForm.SetField(941010034,    WinSkattMain.Instance.AnyForm.GetField(925000127));
                WinSkattMain.Instance.AnyForm.SetField(941010035,    WinSkattMain.Instance.AnyForm.GetField(925000128));
                WinSkattMain.Instance.AnyForm.SetField(941010036,    WinSkattMain.Instance.AnyForm.GetField(925000129));
                WinSkattMain.Instance.AnyForm.SetField(941010037,    WinSkattMain.Instance.AnyForm.GetField(925000130));
                WinSkattMain.Instance.AnyForm.SetField(941010021,    WinSkattMain.Instance.AnyForm.GetField(925000131));
            } else
            {
                WinSkattMain.Instance.AnyForm.SetField(941010001,    WinSkattMain.Instance.AnyForm.GetField(925000114));
                WinSkattMain.Instance.AnyForm.SetField(941010002,    WinSkattMain.Instance.AnyForm.GetField(925000115));
                WinSkattMain.Instance.AnyForm.SetField(941010003,    WinSkattMain.Instance.AnyForm.GetField(925000116));
                WinSkattMain.Instance.AnyForm.SetField(941010004,    WinSkattMain.Instance.AnyForm.GetField(925000117));
                WinSkattMain.Instance.AnyForm.SetField(941010005,    WinSkattMain.Instance.AnyForm.GetField(925000118));
                WinSkattMain.Instance.AnyForm.SetField(941010006,    WinSkattMain.Instance.AnyForm.GetField(925000119));
                WinSkattMain.Instance.AnyForm.SetField(941010007,    WinSkattMain.Instance.AnyForm.GetField(925000120));
                WinSkattMain.Instance.AnyForm.SetField(941010008,    WinSkattMain.Instance.AnyForm.GetField(925000121));
                WinSkattMain.Instance.AnyForm.SetField(941010009,    WinSkattMain.Instance.AnyForm.GetField(925000122));
                WinSkattMain.Instance.AnyForm.SetField(941010010,    WinSkattMain.Instance.AnyForm.GetField(925000123));
                WinSkattMain.Instance.AnyForm.SetField(941010011,    WinSkattMain.Instance.AnyForm.GetField(925000124));
                WinSkattMain.Instance.AnyForm.SetField(941010012,    WinSkattMain.Instance.AnyForm.GetField(925000125));
                WinSkattMain.Instance.AnyForm.SetField(941010013,    WinSkattMain.Instance.AnyForm.GetField(925000126));
                WinSkattMain.Instance.AnyForm.SetField(941010014,    WinSkattMain.Instance.AnyForm.GetField(925000127));
                WinSkattMain.Instance.AnyForm.SetField(941010015,    WinSkattMain.Instance.AnyForm.GetField(925000128));
                WinSkattMain.Instance.AnyForm.SetField(941010016,    WinSkattMain.Instance.AnyForm.GetField(925000129));
                WinSkattMain.Instance.AnyForm.SetField(941010017,    WinSkattMain.Instance.AnyForm.GetField(925000130));
                WinSkattMain.Instance.AnyForm.SetField(941010018,    WinSkattMain.Instance.AnyForm.GetField(925000131));
            }
            #endregion
            #region Faktura för kostnadsräntan 941
            // These three return the values imported from 941015022, 941015023 and 941015028 to
            // the same fields.
            WinSkattMain.Instance.AnyForm.SetField(941015022, WinSkattMain.Instance.AnyForm.GetField(925000016));
            WinSkattMain.Instance.AnyForm.SetField(941015023, WinSkattMain.Instance.AnyForm.GetField(925000017));
            WinSkattMain.Instance.AnyForm.SetField(941015028, WinSkattMain.Instance.AnyForm.GetField(925010050));
            #endregion
            #region Faktura för avkastningsskatten 941
            // 941020101 has no counterpart in the import: it receives the computed
            // reduktionMikroEl stored in 925000028, while 941020100 gets the input 925000027 back.
            WinSkattMain.Instance.AnyForm.SetField(941020100, WinSkattMain.Instance.AnyForm.GetField(925000027));
            WinSkattMain.Instance.AnyForm.SetField(941020101, WinSkattMain.Instance.AnyForm.GetField(925000028));
            WinSkattMain.Instance.AnyForm.SetField(941020014, WinSkattMain.Instance.AnyForm.GetField(925000015));
            #endregion

            #endregion

            // The stored 925010003 text is split on hyphens, and the second part, when present, is
            // parsed as the index. For example, X-2 gives index 2, while a value without a hyphen,
            // including an empty one, keeps index 1. Parts after the second are ignored, and a
            // non-numeric second part makes Convert.ToInt64 throw a FormatException.
            string[] arrTemp = WinSkattMain.Instance.AnyForm.GetXField(925010003).Split('-');
            long tmpBLIndex = 1;
            if (arrTemp.Length > 1) 
                tmpBLIndex = Convert.ToInt64(arrTemp[1]);          


            // The active form is refreshed only when it exists, is form 846, has a MultNo equal to
            // the parsed index, and the first part of 925010003 does not contain INK3. For X-2
            // this needs form 846 with MultNo 2.
            if((WinSkattMain.Instance.ActiveForm != null)
                &&
                ((WinSkattMain.Instance.ActiveForm.FormNo == 846) 
                    && (tmpBLIndex == WinSkattMain.Instance.ActiveForm.MultNo))
                    && !arrTemp[0].Contains("INK3"))
            {
                // PreProcessForm runs before UpdateCtrls, so the controls are updated from the
                // state PreProcessForm leaves.
                WinSkattMain.Instance.ActiveForm.PreProcessForm();
                WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            }
        }
    }
}
