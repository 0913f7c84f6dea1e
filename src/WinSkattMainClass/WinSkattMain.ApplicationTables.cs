/*
 * Builds the schemas of the application's in-memory tables through TableModel.CreateTable, and
 * fills the menu-item lists that back parts of the ribbon. Each table is defined by two parallel
 * arrays, column names and column types, where position i of one matches position i of the other.
 * CreateVardePapperTables ends by calling CreateDepaer, which creates the Depa table and then has
 * CreateINGENDEPA add a default depot row; that row can only be added after the table exists,
 * because it is looked up by name. InitApplicationMenu runs the InitMenu methods in a fixed order.
 * Each InitMenu method replaces its ArrayList fields with new lists, so calling it again rebuilds
 * the items rather than adding to them.
 */
using System.Collections;
using System;
using System.Windows;
using CoreMain;
using CoreCommonTypes;
using CoreTableModel;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : MainCore
    {
        public void UpdateRegistry()
        {
        }
        //
        // Sätter upp tabeller för hanteringen.
        //

        public void InitApplicationTables()
        {
            // Passes the instance's own TableModel property to the overload below, so the tables
            // are registered on the application's shared model.
            InitApplicationTables(TableModel);
        }

        /// <summary>
        /// Creates three tables on the given model. Adding a column means adding its type at the
        /// same index in the types array, or the two arrays no longer line up.
        /// </summary>
        public void InitApplicationTables(TableModel tableModel)
        {
            // Both locals are reassigned with fresh arrays before each CreateTable call, so each
            // table gets its own column and type arrays.
            string[] columns = null;
            Object[] types = null;
            //
            // Tabell för respektive behandlingsblankett.
            //
            columns = new[] { "Rad",
                              "Kontonummer",
                              "Benämning",
                              "UB",
                              "SRU1",
                              "SRU2",
                              "FORMNO",
                              "MULTNO" };
            // There are eight types for eight columns. Only Rad is int; every other column,
            // including the amount UB, holds strings.
            types = new Object[] { typeof(int), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) };

            // The table name is the key that later lookups use, as CreateINGENDEPA does with
            // GetTable("Depa").
            tableModel.CreateTable("SruKontroll", columns, types);

            columns = new[] { "Rad",
                              "Kontointervall",
                              "SRU1",
                              "SRU2" };
            // Here Rad is typed string, unlike the int Rad in SruKontroll, so code reading both
            // tables cannot treat the column the same way.
            types = new Object[] { typeof(string), typeof(string), typeof(string), typeof(string) };

            tableModel.CreateTable("SruIndelning", columns, types);

            /*
             * Berakningshjalp
             */

            columns = new[] { "Typ",
                              "FormNo",
                              "MultNo",
                              "PageNo",
                              "FieldNo",
                              "Rubrik",
                              "Specifikation",
                              "Belopp",
                              "Summa",
                              "Anteckningar",
                              "Formel",
                              "RadioButtonStatus"};
            // There are twelve string types for the twelve Berakningshjalp columns. Amounts such
            // as Belopp and Summa are stored as text and must be parsed to be used as numbers.
            types = new Object[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) };

            tableModel.CreateTable("Berakningshjalp", columns, types);
        }

        /// <summary>
        /// Creates the securities, transaction and transaction-history tables on the instance's
        /// TableModel, then the Depa table through CreateDepaer. Unlike InitApplicationTables, it
        /// takes no model parameter.
        /// </summary>
        public void CreateVardePapperTables()
        {
            string[] columns = null;
            Object[] types = null;

            // Vardepapper
            columns = new[] { "Namn", // VisningsNamnet
                              "Typ",
                              "IsInkod",
                              "Antal",
                              "Kurs",
                              "Utdelning",
                              "ShowZeroAntal",
                              "ShowZeroKurs",
                              "ShowZeroUtdelning",
                              "Dagenskurs",
                              "Dagenskursdatum" };
            // There are eleven types, all string, for the eleven Vardepapper columns. Quantities,
            // prices and the ShowZero flags are therefore text values.
            types = new Object[] { typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string)};

            TableModel.CreateTable("Vardepapper", columns, types);

            // Transaktioner
            columns = new[] { "GUID",
                              "IsInkod",
                              "Namn",
                              "Datum",
                              "Händelse",
                              "Pris/Styck",
                              "Antal",
                              "Courtage",
                              "Värdetyp",
                              "Depa",
                              "Tid",
                              "Kommentar",
                              "Anskaffningspris",
                              "Försäljningsintäkt",
                              "AntalAvyttradeAktier",
                              "AvgårKontantVederlag",
                              "Uppskovsbelopp",
                              "ResterandeReavinst",
                              "AntalMottagnaAktier",
                              "NamnMottagnaAktier",
                              "ReavinstFörVilkenUppskovYrkas",
                              "AktietypMottagenAktie",
                              "Anskaffningsvärde(-)",
                              "AntalRätter",
                              "RätterPris/Styck",
                              "RätterTotalPris",
                              "ProcentsatsAvknoppning",
                              "KopplatIDNummer",
                              "KopplatAntalAktier",
                              "Återuppskovförsäljning",
                              "Återuppskovanskaff",
                              "FormNo",
                              "ProcentuellFördelning",
                              "AntalUrsprung",
                              "APrisUrsprung",
                              "FprisUrsprung"
            };
            // Twelve rows of three give 36 string types, one for each of the 36 Transaktioner
            // columns, from GUID to FprisUrsprung.
            types = new Object[] { typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string)};

            // The Depa column here holds text only; nothing in this method links it to rows of the
            // Depa table created later.
            TableModel.CreateTable("Transaktioner", columns, types);

            // TransaktionerHistorik

            columns = new[] { "GUID",
                              "IsInkod",
                              "Namn",
                              "Datum",
                              "Händelse",
                              "Pris/Styck",
                              "Antal",
                              "Courtage",
                              "Värdetyp",
                              "Depa",
                              "Tid",
                              "Kommentar",
                              "Anskaffningspris",
                              "Försäljningsintäkt",
                              "AntalAvyttradeAktier",
                              "AvgårKontantVederlag",
                              "Uppskovsbelopp",
                              "ResterandeReavinst",
                              "AntalMottagnaAktier",
                              "NamnMottagnaAktier",
                              "ReavinstFörVilkenUppskovYrkas",
                              "AktietypMottagenAktie",
                              "Anskaffningsvärde(-)",
                              "AntalRätter",
                              "RätterPris/Styck",
                              "RätterTotalPris",
                              "ProcentsatsAvknoppning",
                              "KopplatIDNummer",
                              "KopplatAntalAktier",
                              "Återuppskovförsäljning",
                              "Återuppskovanskaff",
                              "FormNo",
                              "ProcentuellFördelning",
                              "AntalUrsprung",
                              "APrisUrsprung",
                              "FprisUrsprung"
            };
            // The columns and types repeat Transaktioner exactly, so the two tables share one
            // schema. An edit to one list makes them differ unless it is repeated in the other.
            types = new Object[] { typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string),
                                   typeof(string), typeof(string), typeof(string)};

            // The history table is created after Transaktioner and before the depot table. The
            // order only matters for CreateDepaer, which must run last in this method.
            TableModel.CreateTable("TransaktionerHistorik", columns, types);

            // Depa

            CreateDepaer();
        }
        /// <summary>
        /// Creates the Depa table and then seeds it. The seeding step needs the table to exist,
        /// because it finds the table by name.
        /// </summary>
        public void CreateDepaer()
        {
            string[] columns = null;
            Object[] types = null;


            // Depa is at index 1. CreateINGENDEPA writes the default depot name by that position,
            // so inserting a column before it would send the value to the wrong column.
            columns = new[] { "Procent",
                              "Depa",
                              "EjTillK4"
            };
            // There are three string types for the three columns; Procent and EjTillK4 are text as
            // well.
            types = new Object[] { typeof(string), typeof(string), typeof(string) };
            TableModel.CreateTable("Depa", columns, types);

            // This call goes through the static Instance rather than this. It runs only after
            // CreateTable so that GetTable("Depa") finds the table.
            Instance.CreateINGENDEPA();
        }
        /// <summary>
        /// Adds the default depot row "Värdepappersdepå" unless a row with that Depa value already
        /// exists. Calling it again therefore adds no duplicate.
        /// </summary>
        public void CreateINGENDEPA()
        {
            // It reads the table from Instance.TableModel, so it depends on CreateDepaer having
            // already created Depa on that same model.
            System.Data.DataTable table = Instance.TableModel.GetTable("Depa");

            // The pattern has no wildcard, so LIKE matches only a Depa value equal to the whole
            // string.
            string criteria = "Depa LIKE 'Värdepappersdepå'";

            // Select with an empty sort string returns the matching rows. A length of zero means
            // the default depot is missing and must be added.
            if (table.Select(criteria, "").Length == 0)
            {
                // NewRow gives a row with the Depa table's schema. Procent and EjTillK4 are never
                // set here and stay DBNull.
                System.Data.DataRow dr = table.NewRow();
                // Index 1 is the Depa column, as defined in CreateDepaer.
                dr[1] = "Värdepappersdepå";
                table.Rows.Add(dr);
                // AcceptChanges marks every pending change in the table as committed, not only the
                // new row. The seeded row then reads as Unchanged rather than Added.
                table.AcceptChanges();
            }
        }

        /// <summary>
        /// Each call replaces the matching menu-list fields, so this method can be run again, for
        /// example after the license or declaration type changes, to rebuild the lists.
        /// </summary>
        public void InitApplicationMenu()
        {
            InitMenuAnstand();
            InitMenuAvskrivningsbilagor();
            InitMenuBerakningsbilagor();
            InitMenuForberedandeDeklaration();
            InitMenuHuvudblanketter();
            InitMenuKapital();
            InitMenuNaringsverksamhet();
            InitMenuTjanst();
            InitMenuOvriga();
            InitMenuPreliminar();
            InitMenuFaab();
        }
        /// <summary>
        /// Builds the outer list _arrayAnstandsbilagor holding one inner list of menu items. Item
        /// 2600 is always present; item 2604 depends on the license checks.
        /// </summary>
        public void InitMenuAnstand()
        {
            _arrayAnstandsbilagor = new ArrayList();
            _arrayAnstandsbilagor1 = new ArrayList();
            // The label holds the form number and title separated by tabs. The second argument,
            // for example P_2600, is the item's identifier, and the third is its icon path.
            _arrayAnstandsbilagor1.Add(new MenuItemDescription("2600\tIndividuellt anstånd\t\t\t\t\t", "P_2600", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
            // Item 2604 is added only when LicenseLimit is 0 or 20 and LicensePrivat is false. For
            // example, LicenseLimit 5 leaves the inner list with 2600 alone, and LicenseLimit 20
            // with LicensePrivat true does the same.
            if (WinSkattMain.Instance.LicenseLimit == 0 || WinSkattMain.Instance.LicenseLimit == 20)
            {
                if (!WinSkattMain.Instance.LicensePrivat)
                {
                    _arrayAnstandsbilagor1.Add(new MenuItemDescription("2604\tAnstånd enligt tidsplan (Byråanstånd)    ", "P_2604", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                }
            }
            // The inner list is added whether or not 2604 was included, so the outer list always
            // ends with exactly one entry.
            _arrayAnstandsbilagor.Add(_arrayAnstandsbilagor1);
        }
        /// <summary>
        /// Fills the depreciation-form menu and turns its ribbon button on or off. Private licenses
        /// get a disabled button and an empty outer list.
        /// </summary>
        public void InitMenuAvskrivningsbilagor()
        {
            _arrayAvskrivningsbilagor = new ArrayList();
            _arrayAvskrivningsbilagor1 = new ArrayList();
            // The window must contain an element named rpbAvskrivningsbilagor of type PopupButton.
            // Otherwise the variable is null and setting IsEnabled throws.
            var rpbAvskrivningsbilagor = MainWindow.FindName("rpbAvskrivningsbilagor") as PopupButton;
            if (!WinSkattMain.Instance.LicensePrivat)
            {
                rpbAvskrivningsbilagor.IsEnabled = true;
                // The declaration type picks the item set. P2 and any unlisted type get nine
                // items; P1 and P4 get seven, without 1200F and 1200IF.
                switch (GetTypeOfDeclaration())
                {
                    case DeclarationType.P2:
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1110J\tJordbruksbyggnader\t\t\t\t\t", "P_1110J", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1110R\tRörelsebyggnader\t\t\t\t\t", "P_1110R", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1150\tÖvriga markanläggningar\t\t\t\t\t", "P_1150", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1200\tSkattemässiga avskrivningar maskiner och inventarier\t", "P_1200", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1200F\tSkattemässiga avskrivningar maskiner och inventarier\t", "P_1200F", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1200IF\tFörteckning maskiner och inventarier\t", "P_1200IF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1200R\tRestvärdesavskrivning maskiner och inventarier\t", "P_1200R", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1212\tMaskinell utrustning som ingår i byggnader m.m.\t\t", "P_1212", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1233\tFörbättringsutgifter på annans fastighet\t\t\t", "P_1233", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        break;
                    case DeclarationType.P4:
                    // P4 falls through to the P1 branch, so both types produce the same seven-item
                    // list.
                    case DeclarationType.P1:
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1110J\tJordbruksbyggnader\t\t\t\t\t", "P_1110J", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1110R\tRörelsebyggnader\t\t\t\t\t", "P_1110R", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1150\tÖvriga markanläggningar\t\t\t\t\t", "P_1150", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1200\tSkattemässiga avskrivningar maskiner och inventarier\t", "P_1200", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1200R\tRestvärdesavskrivning maskiner och inventarier\t", "P_1200R", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1212\tMaskinell utrustning som ingår i byggnader m.m.\t\t", "P_1212", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1233\tFörbättringsutgifter på annans fastighet\t\t\t", "P_1233", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        break;
                    // This list is identical to the P2 list. A change to one item set must be
                    // repeated here to keep the unlisted types matching P2.
                    default:
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1110J\tJordbruksbyggnader\t\t\t\t\t", "P_1110J", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1110R\tRörelsebyggnader\t\t\t\t\t", "P_1110R", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1150\tÖvriga markanläggningar\t\t\t\t\t", "P_1150", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1200\tSkattemässiga avskrivningar maskiner och inventarier\t", "P_1200", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1200F\tSkattemässiga avskrivningar maskiner och inventarier\t", "P_1200F", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1200IF\tFörteckning maskiner och inventarier\t", "P_1200IF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1200R\tRestvärdesavskrivning maskiner och inventarier\t", "P_1200R", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1212\tMaskinell utrustning som ingår i byggnader m.m.\t\t", "P_1212", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayAvskrivningsbilagor1.Add(new MenuItemDescription("1233\tFörbättringsutgifter på annans fastighet\t\t\t", "P_1233", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        break;
                }
                // The inner list is added only in the non-private branch. With a private license,
                // _arrayAvskrivningsbilagor stays empty and _arrayAvskrivningsbilagor1 stays an
                // empty list.
                _arrayAvskrivningsbilagor.Add(_arrayAvskrivningsbilagor1);
            }
            else
            {
                // Disabling the button stops the user from opening the depreciation forms when the
                // lists are empty.
                rpbAvskrivningsbilagor.IsEnabled = false;
            }
        }
    }
}
