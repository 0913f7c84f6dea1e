/*
 * Holds one row of eight text values, each behind a plain get/set property over its own private
 * field, with no checks, conversion or change notification.
 */
using System.Windows;
using System.Windows.Controls;
using System.Printing;
using System.Windows.Forms;
using CoreTableModel;
using CoreFormModel;
using CoreSharedResources;
using WinSkattFunctions=CommonWinSkattFunctions.WinSkattFormWorksheet;

namespace Forms
{
    /// <summary>
    /// Every property is a string, so numbers or dates stored here stay as text, and any parsing is
    /// left to the code that reads them. Unset properties are null.
    /// </summary>
    public class VardepapperCollectionObject
    {
        /// <summary>
        /// The property below reads and writes this field directly, so the two always hold the same
        /// value.
        /// </summary>
        private string _Namn;

        public string Namn
        {
            get { return _Namn; }
            set { _Namn = value; }
        }

        private string _Aktuelltantal;

        /// <summary>
        /// Amount-like values are kept as text exactly as set, including their formatting.
        /// </summary>
        public string Aktuelltantal
        {
            get { return _Aktuelltantal; }
            set { _Aktuelltantal = value; }
        }

        private string _Anskaffningspris;

        public string Anskaffningspris
        {
            get { return _Anskaffningspris; }
            set { _Anskaffningspris = value; }
        }

        private string _Marknadsvarde;

        public string Marknadsvarde
        {
            get { return _Marknadsvarde; }
            set { _Marknadsvarde = value; }
        }

        private string _Datumforsenastekurs;

        public string Datumforsenastekurs
        {
            get { return _Datumforsenastekurs; }
            set { _Datumforsenastekurs = value; }
        }

        private string _Forandringkr;

        public string Forandringkr
        {
            get { return _Forandringkr; }
            set { _Forandringkr = value; }
        }

        private string _Forandringprocent;

        public string Forandringprocent
        {
            get { return _Forandringprocent; }
            set { _Forandringprocent = value; }
        }

        private string _Genomsnitt_ansk;

        public string Genomsnitt_ansk
        {
            get { return _Genomsnitt_ansk; }
            set { _Genomsnitt_ansk = value; }
        }

    }
}
