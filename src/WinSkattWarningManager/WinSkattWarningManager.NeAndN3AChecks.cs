/*
 * Scans the loaded declaration forms for suspicious or inconsistent entries and appends a warning
 * or tip to the caller's list for each problem found. Each private static check reads the shared
 * WinSkattMain.Instance, walks every instance of one or more form types with
 * GetFirstMultNoInForm/GetNextMultNoInForm until the number 0 comes back, and reads numeric values
 * with GetField and text with GetXField. A finding becomes a FormMessage holding a type ("Varning"
 * or "Tips"), a brief and a full text, the form instance and a field id. The checks are
 * independent of each other and only add to the list. Inside CheckK2K5K6K7K8 the K5 and K6 loops
 * must run before the K2 loop, because they set the flag that loop reads.
 */
using System;
using System.Collections.Generic;
using CoreCommonTypes;
using CoreWarningManager;
using CoreEventManager;
using CoreFormModel;

using WinSkattMainClass;

namespace WinSkattWarningManager
{
    public partial class WinSkattWarningManager : WarningManager
    {
        /// <summary>
        /// Runs three comparisons on every instance of form 196, so one instance can add up to
        /// three messages. The list is passed by ref but only Add is called on it, so the caller's
        /// list grows in place.
        /// </summary>
        private static void CheckN3A(ref List<FormMessage> messageList)
        {
            string messageType;
            string briefDesc;
            string fullDesc;

            long n3AId = 196;
            // A returned number of 0 means there are no instances, so the loop body runs once per
            // existing instance and not at all on an empty declaration.
            long n3ANo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(n3AId);
            while (n3ANo != 0)
            {
                // Fires only when the current-year field is exactly zero and its paired field is
                // positive. For example, 0 and 45 000 gives a warning that quotes 45 000. A zero
                // or negative paired value gives no message, and so does any nonzero current
                // value, even a smaller one.
                if (WinSkattMain.Instance.AnyForm.GetField(196000015, n3ANo) == 0 && WinSkattMain.Instance.AnyForm.GetField(196000915, n3ANo) > 0)
                {
                    messageType = "Varning";
                    briefDesc = "Förra året tog du upp en bilförmån vid kod 802";
                    fullDesc = "Du har öppnat denna deklarationsfil från föregående år.\nFörra årets taxering hade du förmånsvärde av fri bil, vid punkt 802 på N3A sidan 1 med  " +
                                FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(196000915, n3ANo)) + " kr.\nDet kan vara troligt att du ska ta upp sådan förmån även i år.";
                    // The message points at 196000015, the field the user is expected to fill in,
                    // not at the paired field that triggered it.
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(n3AId, n3ANo), 196000015));
                }

                // Same zero-versus-positive test as above, applied to the 196000016 / 196000916
                // pair.
                if (WinSkattMain.Instance.AnyForm.GetField(196000016, n3ANo) == 0 && WinSkattMain.Instance.AnyForm.GetField(196000916, n3ANo) > 0)
                {
                    messageType = "Varning";
                    briefDesc = "Förra året tog du upp hyresvärde av fri bostad och/eller andra förmåner vid kod 803";
                    fullDesc = "Du har öppnat denna deklarationsfil från föregående år.\nFörra årets taxering hade du förmånsvärde av fri bostad eller andra förmåner, vid punkt 803 på N3A sidan 1 med " +
                                FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(196000916, n3ANo)) + " kr.\nDet kan vara troligt att du ska ta upp sådan förmån även i år.";
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(196, n3ANo), 196000016));
                }

                // Fires when 196000033 is positive and 196005028 is exactly zero. A negative
                // 196000033 never warns.
                if (WinSkattMain.Instance.AnyForm.GetField(196000033, n3ANo) > 0 && WinSkattMain.Instance.AnyForm.GetField(196005028, n3ANo) == 0)
                {
                    messageType = "Varning";
                    briefDesc = "Du har gjort positiv räntefördelning vid punkt 15 på N3A  men har inget" + "\n" + "räntefördelningsbelopp för i år vid punkt 40";
                    // The amount is appended by the default double-to-string conversion instead of
                    // FormatString.DoubleToString, so its formatting can differ from the amounts
                    // in the other messages.
                    fullDesc = "Du har begärt positiv räntefördelning vid punkt 15 med " + WinSkattMain.Instance.AnyForm.GetField(196000033, n3ANo)
                                + " kr." + "\n" + "Du har dock inget fördelningsbelopp för i år vid punkt 40, och" + "\n" +
                                "då får du heller inte använda sparat fördelningsbelopp från tidigare år.";
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(196, n3ANo), 196000033));
                }

                string n3AFromInt = FormatString.StringToLong(
                        WinSkattMain.Instance.AnyForm.GetXField(196000008, n3ANo).Replace("-", "")).ToString();
                string n3AToInt = FormatString.StringToLong(
                        WinSkattMain.Instance.AnyForm.GetXField(196000009, n3ANo).Replace("-", "")).ToString();

                // Advancing must stay the last step of the loop body. Without it the same instance
                // number would be checked forever.
                n3ANo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(n3AId, n3ANo);
            }
        }

        /// <summary>
        /// Checks every instance of form 187 on its own fields. For each one it then walks all
        /// instances of form 185, and compares values only for those that FormModel reports as
        /// linked to that instance.
        /// </summary>
        private static void CheckNE(ref List<FormMessage> messageList)
        {
            string messageType;
            string briefDesc;
            string fullDesc;

            long neId = 187;
            long neNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(neId);
            long brEId = 185;
            long brENo = 0;
            while (neNo != 0)
            {
                // Reset for every NE instance so that each one scans the 185 instances from the
                // first. Without the reset the inner loop would start at 0 after the first NE and
                // never run again.
                brENo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(brEId);

                // Either of the two fields being negative is enough. The message is always
                // anchored at 187005001, even when only 187005002 was negative.
                if (WinSkattMain.Instance.AnyForm.GetField(187005001, neNo) < 0 || WinSkattMain.Instance.AnyForm.GetField(187005002, neNo) < 0)
                {
                    messageType = "Varning";
                    briefDesc = "Du har ett negativt värde vid punkten R20";
                    fullDesc = "Du har angett ett negativt värde vid kod R20 på NE sidan 2.\nVid filöverföring godkänns inte negativa belopp här.\nFlytta värdet till det andra fältet vid R20 och ta bort minustecknet";
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(neId, neNo), 187005001));
                }

                // Uses the "Tips" type rather than "Varning". Apart from that it follows the same
                // rule: the current field is zero and the paired field is positive.
                if (WinSkattMain.Instance.AnyForm.GetField(187005030, neNo) == 0 && WinSkattMain.Instance.AnyForm.GetField(187005940, neNo) > 0)
                {
                    messageType = "Tips";
                    briefDesc = "Förra året hade du skattemässiga justeringar";
                    fullDesc = "Du har öppnat denna deklarationsfil från föregående år.\nFörra årets taxering hade du skattemässiga justeringar vid punkten R22 på NE sidan 2 med " +
                                    FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(187005940, neNo)) +
                                    " kr.\nDet kan vara troligt att du ska göra sådana justeringar även i år.";
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(neId, neNo), 187005031));
                }

                if (WinSkattMain.Instance.AnyForm.GetField(187005031, neNo) == 0 && WinSkattMain.Instance.AnyForm.GetField(187005941, neNo) > 0)
                {
                    messageType = "Varning";
                    briefDesc = "Förra året hade du en intäkt som skattemässig justering";
                    fullDesc = "Du har öppnat denna deklarationsfil från föregående år.\nFörra årets taxering hade du skattemässiga justeringar, intäkt min andel,\nvid punkten R23 på NE sidan 2 med " +
                                    FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(187005941, neNo)) +
                                    " kr.\nDet kan vara troligt att du ska göra sådana justeringar även i år.";
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(neId, neNo), 187005031));
                }

                while ((brENo != 0) && (brENo != 0))
                {
                    // Only linked 185 instances are compared, so an NE is never measured against
                    // another NE's BRE.
                    if (WinSkattMain.Instance.FormModel.IsLinkedTo(brEId, brENo, neId, neNo))
                    {
                        // The value is read from the NE instance and the amount from the linked
                        // 185 instance. For example, 10 000 on the NE and 0 on the BRE gives a
                        // warning. The message is attached to the 185 form, where the missing
                        // amount belongs.
                        if (WinSkattMain.Instance.AnyForm.GetField(187005040, neNo) > 0 && WinSkattMain.Instance.AnyForm.GetField(185000050, brENo) == 0)
                        {
                            messageType = "Varning";
                            briefDesc = "Du har gjort positiv räntefördelning vid R30 men har inget" + "\n" + "räntefördelningsbelopp för i år.";
                            fullDesc = "Du har begärt positiv räntefördelning vid kod R30 med " + WinSkattMain.Instance.AnyForm.GetField(187005040, neNo)
                                        + " kr." + "\n" + "Du har dock inget fördelningsbelopp för i år på bilaga BRE, och" + "\n" +
                                        "då får du heller inte använda sparat fördelningsbelopp från tidigare år.";
                            messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(brEId, brENo), 185000050));
                        }
                    }
                    // Advancing through the 185 instances is done outside the link test, so
                    // unlinked instances are skipped rather than ending the scan.
                    brENo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(brEId, brENo);
                }
                neNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(neId, neNo);
            }
        }

        /// <summary>
        /// Flags any form 120 instance that has at least one of six fields negative. The check adds
        /// a single message per instance, however many of the six fields are negative, and the
        /// message always points at 120000003.
        /// </summary>
        private static void CheckK15A(ref List<FormMessage> messageList)
        {
            string messageType;
            string briefDesc;
            string fullDesc;

            long k15AId = 120;
            long k15ANo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(k15AId);
            while (k15ANo != 0)
            {
                // The six tests are joined with OR, so their order does not change the result and
                // evaluation stops at the first negative field.
                if (WinSkattMain.Instance.AnyForm.GetField(120000009, k15ANo) < 0 || WinSkattMain.Instance.AnyForm.GetField(120000015, k15ANo) < 0 ||
                    WinSkattMain.Instance.AnyForm.GetField(120000021, k15ANo) < 0 || WinSkattMain.Instance.AnyForm.GetField(120000027, k15ANo) < 0 ||
                    WinSkattMain.Instance.AnyForm.GetField(120000049, k15ANo) < 0 || WinSkattMain.Instance.AnyForm.GetField(120000059, k15ANo) < 0)
                {
                    messageType = "Varning";
                    briefDesc = "Du har en negativ justerad anskaffningsutgift på K15A";
                    fullDesc = "Om du ska exportera denna fil till Skatteverket måste du öka ersättningen med din negativa justerade anskaffningsutgift.\n" +
                            "Deklarationen går annars inte igenom deras filkontroll";
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(k15AId, k15ANo), 120000003));
                }

                k15ANo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(k15AId, k15ANo);
            }
        }

        /// <summary>
        /// Runs a separate per-instance check on each of the form types 180, 195, 240, 115 and 245.
        /// The flag A links the loops: it is set by the first two loops and read by the 240 loop,
        /// so that order must be kept.
        /// </summary>
        private static void CheckK2K5K6K7K8(ref List<FormMessage> messageList)
        {
            string messageType;
            string briefDesc;
            string fullDesc;
            // Becomes true if any instance of 180 has 180000019 nonzero, or any instance of 195
            // has 195000027 nonzero. Once set it is never cleared.
            bool A = false;

            long k5FormId = 180;
            long k5No = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(k5FormId);
            while (k5No != 0)
            {
                if (WinSkattMain.Instance.AnyForm.GetField(180000019, k5No) != 0)
                {
                    A = true;
                }
                // Only an empty text value triggers the warning. Any content, even a single
                // character, passes.
                if (WinSkattMain.Instance.AnyForm.GetXField(180000003, k5No).Length == 0)
                {
                    messageType = "Varning";
                    briefDesc = "Du har inte fyllt i någon fastighetsbeteckning.";
                    fullDesc = "Om du ska skicka in denna deklaration till skatteverket via filöverföring måste\n" +
                                    "du fylla i avsnitt A Uppgifter om den sålda bostaden på sidan 1 på K5.";
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(k5FormId, k5No), 180000003));
                }
                k5No = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(k5FormId, k5No);
            }

            long k6FormId = 195;
            long k6No = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(k6FormId);
            while (k6No != 0l)
            {
                if (WinSkattMain.Instance.AnyForm.GetField(195000027, k6No) != 0)
                {
                    A = true;
                }
                // Same empty-text rule as for form 180, applied to 195000006 on each 195 instance.
                if (WinSkattMain.Instance.AnyForm.GetXField(195000006, k6No).Length == 0)
                {
                    messageType = "Varning";
                    briefDesc = "Du har inte fyllt i något namn på bostadsrättsföreningen.";
                    fullDesc = "Om du ska skicka in denna deklaration till skatteverket via filöverföring måste\n" +
                                "du fylla i avsnitt A Uppgifter om den sålda bostadsrätten på sidan 1 på K6.";
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(k6FormId, k6No), 195000006));
                }
                k6No = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(k6FormId, k6No);
            }

            long k2FormId = 240;
            long k2No = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(k2FormId);
            while (k2No != 0l)
            {
                // Warns on every 240 instance whose 240005032 is nonzero, but only if A was set by
                // an earlier loop. The message points at 240000034, not at the field that was
                // tested.
                if (!(WinSkattMain.Instance.AnyForm.GetField(240005032, k2No) == 0) && A)
                {
                    messageType = "Varning";
                    briefDesc = "Du har återfört uppskovsbelopp på K2 samtidigt som du har en K5 eller K6.";
                    fullDesc = "Om du har sålt ersättningsfastigheten och deklarerat det på K5 eller K6 så ska\n" +
                                    "uppskovsbeloppet återföras på K5 eller K6 till sin helhet enligt SKV:s riktlinjer.\n" +
                                    "Om avyttringen inte avser ersättningsfastigheten så kan du bortse från denna varning.";
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(k2FormId, k2No), 240000034));
                }
                k2No = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(k2FormId, k2No);
            }

            long k7FormId = 115;
            long k7No = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(k7FormId);
            while (k7No != 0l)
            {
                // The empty-text warning for 115 is suppressed as soon as instance 1 of form 135
                // exists, that is, when GetForm returns non-null.
                if (WinSkattMain.Instance.AnyForm.GetXField(115000003, k7No).Length == 0
                    && WinSkattMain.Instance.FormModel.GetForm(135, 1) == null)
                {
                    messageType = "Varning";
                    briefDesc = "Du har inte fyllt i någon fastighetsbeteckning.";
                    fullDesc = "Om du ska skicka in denna deklaration till skatteverket via filöverföring måste\n" +
                                    "du fylla i avsnitt A Uppgifter om den sålda näringsfastigheten på sidan 1 på K7.";
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(k7FormId, k7No), 115000003));
                }
                k7No = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(k7FormId, k7No);
            }

            long k8FormId = 245;
            long k8No = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(k8FormId);
            // Here the whole 245 loop is skipped if any instance of 135 exists, which differs from
            // the 115 check that looks only at instance 1 of 135. k8No is fetched before this test
            // but used only inside it.
            if (WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(135) == 0)
            {
                while (k8No != 0l)
                {
                    if (WinSkattMain.Instance.AnyForm.GetXField(245000020, k8No).Length == 0)
                    {
                        messageType = "Varning";
                        briefDesc = "Du har inte fyllt i något namn på bostadsrättsföreningen";
                        fullDesc = "Om du ska skicka in denna deklaration till skatteverket via filöverföring måste\n" +
                                    "du fylla i avsnitt A Uppgifter om den sålda bostaden på sidan 1 på K8.";
                        messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(k8FormId, k8No), 245000020));
                    }
                    k8No = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(k8FormId, k8No);
                }
            }
        }

        /// <summary>
        /// Walks every instance of form 265 and compares 11 field pairs in each one. The first
        /// field of a pair starts at 265000071 and steps by 5 up to 265000121, and each pair is (i,
        /// i+1).
        /// </summary>
        private static void CheckFR(ref List<FormMessage> messageList)
        {
            string messageType;
            string briefDesc;
            string fullDesc;

            long brFId = 265;
            long brFNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(brFId);
            // Holds the first field of the pair that failed, so the message opens at that row.
            long fieldNo = 0;
            while (brFNo != 0)
            {
                // Guards the field reads. Instances for which FormExist is false are skipped but
                // still advanced past.
                if (WinSkattMain.Instance.AnyForm.FormExist(brFId, brFNo))
                {
                    for (long i = 265000071; i <= 265000121; i = i + 5)
                    {
                        // Both values must be nonzero and the first strictly smaller than the
                        // second. For example, 100 and 150 warns, while 150 and 150 or 0 and 150
                        // does not. Each failing pair adds its own message, so one form can
                        // produce up to 11.
                        if (WinSkattMain.Instance.AnyForm.GetField(i, brFNo) != 0 && WinSkattMain.Instance.AnyForm.GetField(i + 1, brFNo) != 0 &&
                            WinSkattMain.Instance.AnyForm.GetField(i, brFNo) < WinSkattMain.Instance.AnyForm.GetField(i + 1, brFNo))
                        {
                            fieldNo = i;
                            messageType = "Varning";
                            briefDesc = "Avdragen prel. skatt på ränteinkomst överstiger angiven ränta på FR sidan 1";
                            // The full description is empty, so the brief text is the only
                            // explanation the user sees.
                            fullDesc = "";
                            messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(brFId, brFNo), fieldNo));
                        }
                    }
                }
                brFNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(brFId, brFNo);
            }
        }

        /// <summary>
        /// Adds at most one warning, and only when the main form is 102 and it is linked to form
        /// 535. It compares income/tax pairs on every 535 instance, with tax in the field after the
        /// income field. The message points at the first instance where a problem was found.
        /// </summary>
        private static void CheckSkattLagreAnInkomst(ref List<FormMessage> messageList)
        {
            string messageType;
            string briefDesc;
            string fullDesc;
            bool isKLLinked = false;
            // Any main form other than 102 leaves isKLLinked false, so the whole check is skipped.
            long startForm = WinSkattMain.Instance.AnyForm.GetMainForm(null);

            if (startForm == 102)
            {
                isKLLinked = WinSkattMain.Instance.AnyForm.IsLinked(102, 535);
            }

            if (isKLLinked)
            {
                long i;
                long klFormId = 535;
                long income = 0;
                bool foundMessage = false;
                long foundKLNo = 0;
                long klFormNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(klFormId);

                while (klFormNo != 0)
                {
                    // First pass covers 10 pairs: i goes 535000004, 007, …, 031 and tax is read
                    // from i+1. A pair counts only when both values are nonzero.
                    for (i = 535000004; i <= 535000031; i = i + 3)
                    {
                        if (WinSkattMain.Instance.AnyForm.GetField(i, klFormNo) != 0 && WinSkattMain.Instance.AnyForm.GetField(i + 1, klFormNo) != 0)
                        {
                            // Both values are truncated to long before the comparison. For
                            // example, 1000.9 income and 1000.5 tax both become 1000 and are not
                            // flagged.
                            income = (long)WinSkattMain.Instance.AnyForm.GetField(i, klFormNo);
                            if ((long)WinSkattMain.Instance.AnyForm.GetField(i + 1, klFormNo) > income)
                            {
                                foundMessage = true;
                            }
                        }
                    }
                    // foundMessage is never reset, so foundKLNo takes the number of the instance
                    // on which the flag first became true and keeps it. Later instances cannot
                    // overwrite it because it is no longer 0.
                    if (foundMessage && foundKLNo == 0) foundKLNo = klFormNo;
                    klFormNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(klFormId, klFormNo);
                }
                // The second pass runs only when the first found nothing, so these remaining
                // fields are never checked if the first rows already flagged a problem.
                if (!foundMessage)
                {
                    klFormNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(klFormId);
                    while (klFormNo != 0)
                    {
                        // Covers four more pairs (535000038, 041, 044, 047 with their next fields)
                        // under the same rule that both values must be nonzero.
                        for (i = 535000038; i <= 535000047; i = i + 3)
                        {
                            if (WinSkattMain.Instance.AnyForm.GetField(i, klFormNo) != 0 &&
                                WinSkattMain.Instance.AnyForm.GetField(i + 1, klFormNo) != 0)
                            {
                                income = (long)WinSkattMain.Instance.AnyForm.GetField(i, klFormNo);
                                if ((long)WinSkattMain.Instance.AnyForm.GetField(i + 1, klFormNo) > income)
                                {
                                    foundMessage = true;
                                }
                            }
                        }
                        // The two fixed pairs 56/57 and 59/60 have no nonzero requirement. Income
                        // 0 with tax 500 is therefore flagged here, unlike in the loops above.
                        if (!foundMessage)
                        {
                            income = (long)WinSkattMain.Instance.AnyForm.GetField(535000056, klFormNo);
                            if ((long)WinSkattMain.Instance.AnyForm.GetField(535000057, klFormNo) > income)
                            {
                                foundMessage = true;
                            }
                            income = (long)WinSkattMain.Instance.AnyForm.GetField(535000059, klFormNo);
                            if ((long)WinSkattMain.Instance.AnyForm.GetField(535000060, klFormNo) > income)
                            {
                                foundMessage = true;
                            }
                        }
                        if (foundMessage && foundKLNo == 0) foundKLNo = klFormNo;
                        klFormNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(klFormId, klFormNo);
                    }
                }
                if (foundMessage)
                {
                    messageType = "Varning";
                    briefDesc = "På blankett KL har du angivit mer i preliminär skatt än vad inkomsten är.";
                    fullDesc = "";
                    // The message is anchored at 535000004 on the recorded instance, whichever
                    // pair actually triggered it.
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(klFormId, foundKLNo), 535000004));
                }
            }
        }

        /// <summary>
        /// Runs only when form 410 is linked to 661 or to 414. It counts the instances of both form
        /// types that are linked to instance 1 of 410. One linked form gives no message, while for
        /// example one 661 plus one 414, or two 661, gives a single warning at 410000026.
        /// </summary>
        private static void Check4314(ref List<FormMessage> messageList)
        {
            if (WinSkattMain.Instance.AnyForm.IsLinked(410, 661) || WinSkattMain.Instance.AnyForm.IsLinked(410, 414))
            {
                string messageType;
                string briefDesc;
                string fullDesc;

                // The count is shared across both loops, so the limit of one applies to the two
                // form types together.
                int marker = 0;
                long fromFormID = 661;
                long fromFormNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(fromFormID);
                while (fromFormNo != 0)
                {
                    if (WinSkattMain.Instance.AnyForm.FormModel.IsLinkedTo(fromFormID, fromFormNo, 410, 1))
                    {
                        marker++;
                    }
                    fromFormNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(fromFormID, fromFormNo);
                }

                fromFormID = 414;
                fromFormNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(fromFormID);
                while (fromFormNo != 0)
                {
                    if (WinSkattMain.Instance.AnyForm.FormModel.IsLinkedTo(fromFormID, fromFormNo, 410, 1))
                    {
                        marker++;
                    }
                    fromFormNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(fromFormID, fromFormNo);
                }
                if (marker > 1)
                {
                    messageType = "Varning";
                    briefDesc = "Du har flera än en bilaga kopplad till din inkomst av näringsverksamhet";
                    fullDesc = "Du bör kontrollera så det inte blir dubbelt vid överföring till avsnitt 1 på blankett 4314 då du har mer än en bilaga kopplad";
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(410, 1), 410000026));
                }
            }
        }

        /// <summary>
        /// Runs two independent numeric consistency checks on every instance of form 196. Each one
        /// can add its own message.
        /// </summary>
        private static void CheckExpansionsfond(ref List<FormMessage> messageList)
        {
            string messageType;
            string briefDesc;
            string fullDesc;
            Double newMinus = 0;
            Double oldMinus = 0;

            long n3AId = 196;
            long n3ANo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(n3AId);
            while (n3ANo != 0)
            {
                // Fires when 196005042 is negative and 196000042 exceeds 1.3889 times its absolute
                // value plus a tolerance of 2. For example, -1000 gives a limit of 1388.9 + 2 =
                // 1390.9, so 1400 warns and 1390 does not. A zero or positive 196005042 never
                // warns.
                if (WinSkattMain.Instance.AnyForm.GetField(196005042, n3ANo) < 0 && WinSkattMain.Instance.AnyForm.GetField(196000042, n3ANo)
                > (CTMath.AbsValue(1.3889 * WinSkattMain.Instance.AnyForm.GetField(196005042, n3ANo))) + 2)
                {
                    messageType = "Varning";
                    briefDesc = "Du har en minskat dina expansionsmedel fast du inte behöver";
                    // The text shows the entered amount through GetFieldString and the expected
                    // amount, 1.3889 times 196005042, passed through CTMath.RoundUp and then made
                    // positive with AbsValue.
                    fullDesc = "Du har en minskning av expansionsmedel som är " + GetFieldString(196000042, n3ANo) + " kr vid kod 878 på N3A sidan 1." +
                    "\nDu behöver bara minska med " + FormatString.DoubleToString(CTMath.AbsValue(CTMath.RoundUp(1, 1.3889 * WinSkattMain.Instance.AnyForm.GetField(196005042, n3ANo)))) + " enl kod 868 sidan 2." +
                    "\nI vissa fall kan det uppkomma en 'omöjlig situation' i programmet som gör att denna minskning inte uppdateras som den ska." +
                    "\nDärför har vi lagt in en varning istället." +
                    "\nDu kan bortse från varningen om du manuellt har lagt in denna minskning.";
                    messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(n3AId, n3ANo), 196000042));
                }

                if (WinSkattMain.Instance.AnyForm.GetField(196010045, n3ANo) != 0)
                {
                    // The expected amount is 22 percent of 196010045 passed through
                    // CTMath.RoundDown. For example, 10 000 gives 2 200 before rounding.
                    newMinus = CTMath.RoundDown(1, WinSkattMain.Instance.AnyForm.GetField(196010045, n3ANo) * 0.22);
                    oldMinus = WinSkattMain.Instance.AnyForm.GetField(196010046, n3ANo);
                    // Allows a difference of up to 1 either way. With an expected 2 200, a stored
                    // 2 199 to 2 201 passes and 2 202 warns. The message points at 196010030, not
                    // at either compared field.
                    if (newMinus < (oldMinus - 1) || newMinus > (oldMinus + 1))
                    {
                        messageType = "Varning";
                        briefDesc = "Beräkningen för punkt 83 stämmer inte överens med värdet för punkt 82 på N3A sid 3";
                        fullDesc = "Går ej att lösa med automatik";
                        messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(n3AId, n3ANo), 196010030));
                    }

                }

                n3ANo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(n3AId, n3ANo);
            }
        }

        /// <summary>
        /// Emits one warning when instance 1 of form 102 exists and 102005927 is nonzero. The text
        /// speaks of two tax types, but only that single field is tested.
        /// </summary>
        private static void CheckFochASkatt(ref List<FormMessage> messageList)
        {
            string messageType;
            string briefDesc;
            string fullDesc;
            if (WinSkattMain.Instance.AnyForm.FormExist(102, 1) && WinSkattMain.Instance.AnyForm.GetField(102005927, 1) != 0)
            {
                messageType = "Varning";
                briefDesc = "Ni har fyllt i värde för både F-skatt och särskild A-skatt";
                fullDesc = "Ni har fyllt i värde för både F-skatt och särskild A-skatt,\n" + "men har sannolikt bara en av dem. Kontrollera om detta stämmer";
                messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(102, 1), 102005927));
            }
        }
        /// <summary>
        /// Requires instance 1 of form 585 and instance 1 of form 185 to exist. It first looks for
        /// any 585 instance linked to 185 instance 1, then warns once for each form 590 instance
        /// linked directly to that same 185 instance.
        /// </summary>
        private static void CheckBN6_FN6(ref List<FormMessage> messageList)
        {
            string messageType;
            string briefDesc;
            string fullDesc;
            bool bn6LinkedToBre = false;

            if (WinSkattMain.Instance.AnyForm.FormExist(585, 1) && WinSkattMain.Instance.AnyForm.FormExist(185, 1))
            {
                long bn6MultNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(585);
                while (bn6MultNo != 0)
                {
                    // The scan does not stop at the first link. It only sets the flag, so further
                    // instances are still visited.
                    if (WinSkattMain.Instance.AnyForm.FormModel.IsLinkedTo(585, bn6MultNo, 185, 1))
                    {
                        bn6LinkedToBre = true;
                    }
                    bn6MultNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(585, bn6MultNo);
                }
                long _fn6nr = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(590);
                // When no BN6 is linked to the BRE, bn6LinkedToBre is false and the FN6 loop does not
                // run, so FN6 forms linked directly to the BRE are accepted then.
                while (_fn6nr != 0 && bn6LinkedToBre)
                {
                    if (WinSkattMain.Instance.AnyForm.FormModel.IsLinkedTo(590, _fn6nr, 185, 1))
                    {
                        messageType = "Varning";
                        // The brief text names the offending 590 instance by its enclosure number
                        // from GetEnclNo, since several can be linked at once.
                        briefDesc = "FN6 (Bilaga: " + FormatString.LongToString(WinSkattMain.Instance.AnyForm.FormModel.GetEnclNo(590, _fn6nr)) + ") ligger direkt kopplad till BRE.";
                        fullDesc = "Eftersom BN6 finns skapad, koppla FN6 till BN6.";
                        // Passes 0 as the field id instead of a field of the 590 form, unlike
                        // every other message in these checks.
                        messageList.Add(new FormMessage(messageType, briefDesc, fullDesc, WinSkattMain.Instance.AnyForm.FormModel.GetForm(590, _fn6nr), 0));
                    }
                    _fn6nr = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(590, _fn6nr);
                }
            }
        }
    }
}
