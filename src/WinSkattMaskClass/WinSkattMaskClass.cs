/*
 * Defines the control numbers of the wage-base fields on form 774 for four income years, and a
 * wrapper type F that carries one of them. Code names a field as an FR member, casts it explicitly
 * to F, and passes the F wherever a long control number is expected, since F converts to long
 * implicitly. Each number packs form, page and field in decimal: form times 1,000,000, plus page
 * times 1,000, plus field.
 */
namespace WinSkattMaskClass
{
    /// <summary>
    /// A field of a form mask, as the form model takes it: (F)FR.X gives the control number
    /// (form 774, page, field) that GetField/SetField/EmptyField read and write.
    /// </summary>
    public struct F
    {
        /// <summary>
        /// Holds the packed number; e.g. 774080001 is form 774, page 080, field 001.
        /// </summary>
        private readonly long controlNo;

        /// <summary>
        /// The constructor is private, so an F comes only from an FR cast or as default(F), which
        /// holds 0.
        /// </summary>
        private F(long controlNo)
        {
            this.controlNo = controlNo;
        }

        /// <summary>
        /// The FR value is taken over unchanged, so casting back to long gives the same number.
        /// </summary>
        public static explicit operator F(FR field)
        {
            return new F((long)field);
        }

        /// <summary>
        /// Implicit, so an F can be passed directly as a long argument to GetField, SetField or
        /// EmptyField.
        /// </summary>
        public static implicit operator long(F field)
        {
            return field.controlNo;
        }
    }

    /// <summary>
    /// Field names of the wage-base sheets (form 774) for the income years 2009 (mask 0937, page
    /// 080), 2010 (0945, 085), 2011 (0950, 090) and 2012 (0951, 095). The numbers are the ones
    /// the FAAB43/FAAB47 wage-base dialogs and SumNLoneunderlag2008/2013 use for the same fields.
    /// </summary>
    public enum FR : long
    {
        // 2009
        FR0937RIJXu1 = 774080001,
        /// <summary>
        /// The years share their field numbers and differ only in the page; e.g. FR0937RIJXu2 is
        /// 774080002 and FR0945RIJXu2 is 774085002.
        /// </summary>
        FR0937RIJXu2 = 774080002,
        FR0937RIJXu3 = 774080003,
        FR0937RLoneVuXu8 = 774080007,
        FR0937RLoneVuXu5 = 774080009,
        FR0937RLoneVuXu1 = 774080010,
        FR0937RLoneVuXu2 = 774080011,
        FR0937RIJXu8 = 774080013,
        FR0937RFsaldotrenkande2 = 774080014,
        FR0937RFsaldotrenkande3 = 774080015,
        FR0937RFsaldotrenkande4 = 774080016,
        FR0937RFsaldotrenkande5 = 774080017,
        FR0937RFsaldotrenkande7 = 774080019,
        FR0937RLoneVuXu7 = 774080039,
        FR0937RLoneunderlag1 = 774080040,
        FR0937RLoneunderlag3 = 774080041,
        FR0937RBelBilavdragresp1 = 774080050,
        FR0937RBelBilavdragresp2 = 774080051,
        FR0937RBelLTavdragresp1 = 774080052,
        FR0937RBelLTavdragresp2 = 774080053,
        FR0937RBelINJXu8 = 774080054,
        FR0937RBelLTavdragresp3 = 774080055,
        FR0937RBelaldersford = 774080056,
        FR0937RBelBilavdragresp3 = 774080060,
        FR0937RForanglarbet1 = 774080061,
        // 2010
        FR0945RIJXu1 = 774085001,
        FR0945RIJXu2 = 774085002,
        FR0945RIJXu3 = 774085003,
        FR0945RLoneVuXu8 = 774085007,
        FR0945RLoneVuXu5 = 774085009,
        FR0945RLoneVuXu1 = 774085010,
        FR0945RLoneVuXu2 = 774085011,
        FR0945RIJXu8 = 774085013,
        FR0945RFsaldotrenkande2 = 774085014,
        FR0945RFsaldotrenkande3 = 774085015,
        FR0945RFsaldotrenkande4 = 774085016,
        FR0945RFsaldotrenkande5 = 774085017,
        FR0945RFsaldotrenkande7 = 774085019,
        FR0945RLoneVuXu7 = 774085039,
        FR0945RLoneunderlag1 = 774085040,
        FR0945RLoneunderlag3 = 774085041,
        FR0945RBelBilavdragresp1 = 774085050,
        FR0945RBelBilavdragresp2 = 774085051,
        FR0945RBelLTavdragresp1 = 774085052,
        FR0945RBelLTavdragresp2 = 774085053,
        FR0945RBelINJXu8 = 774085054,
        FR0945RBelLTavdragresp3 = 774085055,
        FR0945RBelaldersford = 774085056,
        FR0945RBelBilavdragresp3 = 774085060,
        FR0945RForanglarbet1 = 774085061,
        // 2011
        FR0950RIJXu1 = 774090001,
        FR0950RIJXu2 = 774090002,
        /// <summary>
        /// 2011 has no IJXu3 member, so field 003 of page 090 is not named here.
        /// </summary>
        FR0950RLoneVuXu8 = 774090007,
        FR0950RLoneVuXu5 = 774090009,
        FR0950RLoneVuXu1 = 774090010,
        FR0950RLoneVuXu2 = 774090011,
        FR0950RIJXu8 = 774090013,
        FR0950RFsaldotrenkande2 = 774090014,
        FR0950RFsaldotrenkande3 = 774090015,
        FR0950RFsaldotrenkande4 = 774090016,
        FR0950RFsaldotrenkande5 = 774090017,
        FR0950RFsaldotrenkande7 = 774090019,
        FR0950RLoneVuXu7 = 774090039,
        FR0950RLoneunderlag1 = 774090040,
        FR0950RLoneunderlag3 = 774090041,
        FR0950RBelBilavdragresp1 = 774090050,
        FR0950RBelBilavdragresp2 = 774090051,
        FR0950RBelLTavdragresp1 = 774090052,
        /// <summary>
        /// In 2011 and 2012, field 053 is named LoneVuXu3, where 2009 and 2010 name it
        /// BelLTavdragresp2.
        /// </summary>
        FR0950RLoneVuXu3 = 774090053,
        FR0950RBelINJXu8 = 774090054,
        FR0950RBelLTavdragresp3 = 774090055,
        FR0950RBelaldersford = 774090056,
        FR0950RBelBilavdragresp3 = 774090060,
        FR0950RForanglarbet1 = 774090061,
        /// <summary>
        /// Field 150 is named only for 2011 and 2012.
        /// </summary>
        FR0950RAnkningFSGrupp6 = 774090150,
        // 2012
        FR0951RIJXu1 = 774095001,
        /// <summary>
        /// 2012 has the same members and field numbers as 2011, on page 095.
        /// </summary>
        FR0951RIJXu2 = 774095002,
        FR0951RLoneVuXu8 = 774095007,
        FR0951RLoneVuXu5 = 774095009,
        FR0951RLoneVuXu1 = 774095010,
        FR0951RLoneVuXu2 = 774095011,
        FR0951RIJXu8 = 774095013,
        FR0951RFsaldotrenkande2 = 774095014,
        FR0951RFsaldotrenkande3 = 774095015,
        FR0951RFsaldotrenkande4 = 774095016,
        FR0951RFsaldotrenkande5 = 774095017,
        FR0951RFsaldotrenkande7 = 774095019,
        FR0951RLoneVuXu7 = 774095039,
        FR0951RLoneunderlag1 = 774095040,
        FR0951RLoneunderlag3 = 774095041,
        FR0951RBelBilavdragresp1 = 774095050,
        FR0951RBelBilavdragresp2 = 774095051,
        FR0951RBelLTavdragresp1 = 774095052,
        FR0951RLoneVuXu3 = 774095053,
        FR0951RBelINJXu8 = 774095054,
        FR0951RBelLTavdragresp3 = 774095055,
        FR0951RBelaldersford = 774095056,
        FR0951RBelBilavdragresp3 = 774095060,
        FR0951RForanglarbet1 = 774095061,
        FR0951RAnkningFSGrupp6 = 774095150
    }
}
