/*
 * Copies numeric field values from one source form into a target form held by the shared
 * WinSkattMain instance, addressing every field by a numeric id through AnyForm. GetValuesFromHB
 * chooses the target from the calculation type: form 370 for Handelsbolag, form 375 for any other
 * type. It creates that form if it is missing, stores the chosen combo-box label in it, then reads
 * the label back and splits it on '-' to pick a source. Labels containing INK4 are copied from
 * form 140, or from form 217 when 140 is absent; a label whose first part is 4313 is copied from
 * instance v of form 409. The outcome depends on which forms already exist and on the target's
 * stored flag and label when the method runs.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SkatteberakningMain
{
    public partial class Skatteberakning : Window
    {
        /// <summary>
        /// Both outer branches make the same three-way choice of source, each for its own target
        /// form. The 375 ids are the 370 ids with the form prefix swapped, so a change to one
        /// mapping usually needs the same change in the other. Nothing is returned; the only effect
        /// is the SetField calls. Any target field that the chosen branch does not write keeps
        /// whatever value it held before.
        /// </summary>
        void GetValuesFromHB(TypeOfBerakning type)
        {
            // Only TypeOfBerakning.Handelsbolag takes this branch; every other enum value falls
            // through to form 375 in the else branch.
            if (type == TypeOfBerakning.Handelsbolag)
            {
                // The target form is created once. On later calls the stored flag and label are
                // reused, so changing the combo-box selection afterwards does not change which
                // source is read.
                if (!WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(370))
                {
                    WinSkattMainClass.WinSkattMain.Instance.CreateForm(370);
                    // Field 370000005 is the gate that all three branches below test, and each
                    // requires it to equal 1. Because a newly created form 370 gets 0 here, no
                    // values are copied on the call that creates it.
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000005, 0);

                    // With no selection the label field is not written, so the branch choice below
                    // rests on whatever GetXField returns for the fresh form.
                    if (HBChooseBilaga.SelectedItem != null)
                    {
                        // The item's Content text is stored unchanged. The part before the first
                        // '-' picks the source, and the part after it, if there is one, picks the
                        // instance of form 409.
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000003,
                            ((ComboBoxItem)(HBChooseBilaga.SelectedItem)).Content.ToString());
                    }
                }

                // Example: a stored label of 4313-2 splits into "4313" and "2". A label with no
                // '-' yields one element holding the whole label, and the instance number then
                // stays at its default.
                string[] blankettNr =
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(370000003).
                    Split(new char[] { '-' });

                // The form 140 test comes first, so when forms 140 and 217 both exist the INK4
                // values come from 140 and form 217 is not read. Contains is case-sensitive and
                // matches INK4 anywhere in the first part.
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000005) == 1
                    && WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(140)
                    && blankettNr[0].Contains("INK4"))
                {
                    //INK4 R7.24.162/182
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000010,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000112)); // 7.162
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000011,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000111)); //7.182

                    //INK4 R7.24.204
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000015, 0);
                    // Apart from this line, every target in the branch copies one source field
                    // unchanged. Here the difference 140000110 minus 140000113 is computed first
                    // and then passed through CTMath.PosValue before it is stored.
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000015,
                        CoreCommonTypes.CTMath.PosValue((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000110)
                        - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000113))));

                    //Nettot
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000170,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000076));

                    //Periodiseringsfonder
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000060,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000130));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000061,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000132));

                    //Expansionsfonder
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000062,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000075));
                    // The source ids are not in target order: 140000075 feeds 370000062, while
                    // 140000073 and 140000074 feed 370000063 and 370000064.
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000063,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000073));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000064,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000074));

                    //Ianspekta avsattningar
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000065,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000081));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000066,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000086));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000067,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000090));

                    //Resultatfordelning
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000068,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000134));
                }

                else if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000005) == 1
                    && WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(217)
                    && blankettNr[0].Contains("INK4"))
                {
                    //INK4 R7.24.162/182
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000010,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000112)); // 7.162
                    // Every target in this branch reads the same-numbered field of form 217 that
                    // the form 140 branch reads from form 140. The exceptions are 370000018 and
                    // 370000019, which only this branch writes.
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000011,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000111)); //7.182

                    //Nedskrivningar bundna aktier, andelar
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000018,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000114));
                    //Ianskaffningsvarden bundna aktier
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000019,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000115));
                    
                    //INK4 R7.24.204
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000015, 0);
                    // This is the same clear-then-PosValue step as in the form 140 branch, here
                    // using 217000110 minus 217000113.
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000015,
                        CoreCommonTypes.CTMath.PosValue((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000110)
                        - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000113))));

                    // From here to the end of the branch the copies match the form 140 branch one
                    // to one.
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000170,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000076));

                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000060,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000130));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000061,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000132));

                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000062,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000075));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000063,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000073));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000064,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000074));

                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000065,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000081));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000066,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000086));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000067,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000090));

                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000068,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000134));
                }

                else if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000005) == 1 && !blankettNr[0].Contains("INK4"))
                {
                    // The instance number defaults to 1 when the label has no '-' part. Only the
                    // second part is read, so any further '-' parts are ignored.
                    long v = 1;
                    if (blankettNr.Length > 1)
                    {
                        // Example: the label 4313-3 gives v = 3, so the copies read instance 3 of
                        // form 409. long.Parse accepts surrounding whitespace, so "4313 - 3" also
                        // gives 3. A second part that is not an integer makes long.Parse throw a
                        // FormatException before anything is copied.
                        v = long.Parse(blankettNr[1]);
                    }

                    // Trim lets a space before the '-' still match. Any other first part, or a
                    // missing instance v of form 409, leaves every target field as it was.
                    if (blankettNr[0].Trim() == "4313" && 
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(409, v))
                    {
                        //INC
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000170,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000052, v));
                   
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000060,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000057, v));
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000061,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000058, v));

                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000062,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000059, v));
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000063,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000050, v));
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000064,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000051, v));

                        // The source ids here follow a different numbering from the INK4 branches,
                        // and 370000067 is filled before 370000065 and 370000066. Each write is
                        // independent, so the order has no effect on the stored values.
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000067,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000055, v));
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000065,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000053, v));
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000066,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000054, v));

                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000068,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000056, v));

                        //assuming blankettsumma blankett
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000010,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000034, v));
                        // All reads pass v, so every value comes from the same instance of form
                        // 409 that the FormExist test checked.
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000011,
                           WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000033, v));
                      
                        // Unlike the INK4 branches, 370000015 is copied straight from 409000032,
                        // with no clearing first and no PosValue step.
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000015,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000032, v));

                        // 370000032 is written only by this branch; the INK4 branches leave it
                        // unchanged.
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000032,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000035, v));
                    }
                }
            }
            else
            {
                // Every type other than Handelsbolag uses form 375 with the same layout of field
                // numbers as form 370.
                if (!WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(375))
                {
                    WinSkattMainClass.WinSkattMain.Instance.CreateForm(375);
                    // Unlike form 370, the gate field starts at 1 here. The branches below can
                    // therefore copy on the same call that creates the form, as long as the label
                    // selects a source that exists.
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000005, 1);

                    // The label comes from HBNYChooseBilaga rather than HBChooseBilaga, and it is
                    // written only when the form is first created.
                    if (HBNYChooseBilaga.SelectedItem != null)
                    {
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000003,
                            ((ComboBoxItem)(HBNYChooseBilaga.SelectedItem)).Content.ToString());
                    }
                }

                // This is the same split as for form 370. Example: a label of INK4 gives one
                // element, which sends the flow to the form 140 or form 217 branch.
                string[] blankettNr =
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(375000003).
                    Split(new char[] { '-' });

                // Form 140 is again tested before form 217, so 140 wins when both exist.
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000005) == 1
                    && WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(140)
                    && blankettNr[0].Contains("INK4"))
                {
                    //INK4 R7.24.162/182
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000010,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000112)); // 7.162
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000011,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000111)); //7.182

                    //INK4 R7.24.204
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000015, 0);
                    // This clears 375000015 and then stores CTMath.PosValue of 140000110 minus
                    // 140000113, as in the form 370 branch.
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000015,
                        CoreCommonTypes.CTMath.PosValue((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000110)
                        - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000113))));

                    //Nettot
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000170,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000076));

                    //Periodiseringsfonder
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000060,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000130));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000061,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000132));

                    //Expansionsfonder
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000062,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000075));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000063,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000073));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000064,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000074));

                    //Ianspekta avsattningar
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000065,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000081));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000066,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000086));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000067,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000090));

                    //Resultatfordelning
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000068,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000134));
                }

                else if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000005) == 1
                    && WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(217)
                    && blankettNr[0].Contains("INK4"))
                {
                    //INK4 R7.24.162/182
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000010,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000112)); // 7.162
                    // Only this branch writes 375000018 and 375000019, reading 217000114 and
                    // 217000115.
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000011,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000111)); //7.182

                    //Nedskrivningar bundna aktier, andelar
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000018,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000114));
                    //Ianskaffningsvarden bundna aktier
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000019,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000115));

                    //INK4 R7.24.204
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000015, 0);
                    // This is the same clear-then-PosValue step, using 217000110 minus 217000113.
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000015,
                        CoreCommonTypes.CTMath.PosValue((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000110)
                        - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000113))));

                    // The remaining copies read the same form 217 field numbers as the form 370
                    // branch does.
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000170,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000076));

                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000060,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000130));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000061,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000132));

                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000062,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000075));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000063,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000073));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000064,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000074));

                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000065,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000081));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000066,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000086));
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000067,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000090));

                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000068,
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000134));
                }

                else if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000005) == 1 && !blankettNr[0].Contains("INK4"))
                {
                    long v = 1;
                    if (blankettNr.Length > 1)
                    {
                        // The instance parsing matches the form 370 branch: the default is 1, and
                        // a non-integer second part throws before any copy.
                        v = long.Parse(blankettNr[1]);
                    }

                    // Only a first part of exactly 4313 after trimming, together with an existing
                    // instance v of form 409, leads to any copy here.
                    if (blankettNr[0].Trim() == "4313" &&
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(409, v))
                    {
                        //INC
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000170,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000052, v));

                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000060,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000057, v));
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000061,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000058, v));

                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000062,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000059, v));
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000063,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000050, v));
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000064,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000051, v));

                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000067,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000055, v));
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000065,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000053, v));
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000066,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000054, v));

                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000068,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000056, v));

                        //assuming blankettsumma blankett
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000010,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000034, v));
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000011,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000033, v));

                        // 375000015 is copied directly from 409000032 here, without the PosValue
                        // step used in the INK4 branches.
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000015,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000032, v));
                        
                        // 375000032 is set only in this branch, from 409000035.
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000032,
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000035, v));
                    }
                }
            }
        }
    }
}
