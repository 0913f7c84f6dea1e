/*
 * Drives a second form page whose fields are computed by UpdatePage2. It runs that method when the
 * page is prepared. When one of its three inputs changes, it recalculates both that page and the
 * fields SumAll fills, and it warns when the amount in 784005021 is below 784005020.
 */
using System;

// Koden bakom blankett Löneutrymme2 korttabell

namespace Forms
{
    /// <summary>
    /// ;Blankett Lucode;  Löneutrymme - Information om preliminär lönekrav" "5170" "00000005" "2013" "00000" "00000" "00000" "00000" "00000" "00000" "00000" "000000" "000000" "000000" "000000" "000000" "000000" "000000" "000000" "000000" "52170005 Lucode" "1-ITU" "UTG" 
    /// </summary>
    public class P_UTDELUTRYMME2_2 : Forms.P_UTDELUTRYMME2
    {
        public P_UTDELUTRYMME2_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {

        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            this.UpdatePage2();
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

            switch (controlNo)
            {
                case 784005010: // Indirekt runt klarat lönekrav
                case 784005020:
                    // UpdatePage2 must run first because SumAll reads 784005024, which UpdatePage2
                    // writes.
                    UpdatePage2();
                    SumAll();
                    break;
                case 784005021: // Har man råd att betala
                    // The message is only a warning. The entered amount is kept and used in both
                    // recalculations.
                    if (GetField(784005021) < GetField(784005020))
                    {
                        CoreSharedResources.Dialogs.QuickMessage.Show("Beloppet kan inte vara lägre än din kontanta ersättning i fältet ovan.", "Fel",
                        CoreSharedResources.Dialogs.QuickMessage.Type.OK,
                        CoreSharedResources.Dialogs.QuickMessage.Image.Warning, false);
                    }

                    UpdatePage2();
                    SumAll();
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
