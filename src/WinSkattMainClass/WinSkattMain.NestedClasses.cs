/*
 * Part of the application class that holds several nested helpers. The theme manager moves brush
 * values between in-memory key, name and value lists, the theme resource dictionaries, and a
 * '¤'-separated text file in the application's Resources\Textfiles folder. AccountTester checks an
 * account number against a comma-separated list whose items are single accounts or ranges. The
 * metadata reader turns a saved declaration file, or one stored text row, into a
 * deklarationFileMetadata object holding 24 string fields. That object writes the same 24 fields
 * back as one row. The file ends with a declaration-type enum and string constants that name
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Resources;
using System.Reflection;

namespace WinSkattMainClass
{
    /// <summary>
    /// En singel-instans klass, initieras automatiskt av Instance-propertyn
    /// Man kan alltid när som helst använda GetIntance, det garanterar att Instance blir initierar i runtime
    /// </summary>
    public partial class WinSkattMain : CoreMain.MainCore
    {
        public partial class CThemeManager
        {
            /// <summary>
            /// Fills the theme value lists from the custom dictionaries. For each key that has a
            /// listed counterpart, the dictionary's value is stored at that counterpart's index. A
            /// slot is set only while it is still null, so the first dictionary found for a key
            /// wins and later duplicates are ignored.
            /// </summary>
            private void GetValuesFromCustomDictionary()
            {
                // The dictionaries are matched to groups by each key's assembly, not by their
                // position in the list, so this loop does not depend on the order of
                // CustomResourceDictionaryList.
                for (int i = 0; i < CustomResourceDictionaryList.Count; i++)
                {
                    ResourceDictionary dict = CustomResourceDictionaryList[i];

                    // GetAllResourceDictionaries fills this list starting from dict, so that the
                    // key scan below covers every dictionary it collects and not only the top one.
                    List<ResourceDictionary> dictionaries = new List<ResourceDictionary>();
                    GetAllResourceDictionaries(dict, dictionaries);

                    for (int d = 0; d < dictionaries.Count; d++)
                    {
                        ResourceDictionary dict2 = dictionaries[d];
                        IEnumerator enumerator = dict2.Keys.GetEnumerator();

                        enumerator.Reset();

                        while (enumerator.MoveNext())
                        {
                            object resource = enumerator.Current;

                            // Only keys of type ResourceKey are handled; keys of any other type,
                            // such as plain strings, are skipped.
                            if (resource is ResourceKey)
                            {
                                ResourceKey key = resource as ResourceKey;
                                ComponentResourceKey compKey = resource as ComponentResourceKey;

                                List<object> l = null;
                                List<ResourceKey> l2 = null;

                                // The group is chosen from the name of the key assembly's manifest
                                // module, checked in this order: Ribbon, Explorer, Navigation,
                                // Wizard. The first match wins, so a module name that contains
                                // both "Ribbon" and "Wizard" goes to the Ribbon lists. A key from
                                // any other assembly leaves l and l2 null and is ignored.
                                if (key.Assembly.ManifestModule.Name.Contains("Ribbon")) { l = ResourceKeyRibbonValues; l2 = ResourceKeysRibbon; }
                                else if (key.Assembly.ManifestModule.Name.Contains("Explorer")) { l = ResourceKeyExplorerBarValues; l2 = ResourceKeysExplorerBar; }
                                else if (key.Assembly.ManifestModule.Name.Contains("Navigation")) { l = ResourceKeyNavigationBarValues; l2 = ResourceKeysNavigationBar; }
                                else if (key.Assembly.ManifestModule.Name.Contains("Wizard")) { l = ResourceKeyWizardValues; l2 = ResourceKeysWizard; }

                                if (l != null && l2 != null)
                                {
                                    // The key's ResourceId text is what GetResourceKey compares
                                    // against the group's known keys. A null result means the
                                    // group lists no such key, and the entry is skipped.
                                    string resourceId = compKey.ResourceId.ToString();
                                    ResourceKey resKey2 = GetResourceKey(resourceId, l2);

                                    if (resKey2 != null)
                                    {
                                        // The Keys, Names and Values lists of a group are
                                        // parallel, so the key's position in l2 is also its slot
                                        // in the value list l.
                                        int index = l2.IndexOf(resKey2);

                                        if (l[index] == null)
                                        {
                                            object value = dict2[resource];
                                            l[index] = value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Writes every group's values to ThemeVariables.txt, one line per key, in the form
            /// group¤name¤brush. SetupCustomDictionaryFromTextFile reads that same format back.
            /// </summary>
            public void SaveCustomDictionaryToTextFile()
            {
                // The false argument overwrites any existing file instead of appending to it.
                // ISO-8859-1 stores '¤' as a single byte, and the reader uses the same encoding,
                // so the separator survives the round trip.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(WinSkattMain.instance.ApplicationPath + @"\Resources\Textfiles\ThemeVariables.txt", false, Encoding.GetEncoding("ISO-8859-1"));

                List<List<ResourceKey>> groupOfKeyLists = new List<List<ResourceKey>>();
                List<List<string>> groupOfNameLists = new List<List<string>>();
                List<List<object>> groupOfValueLists = new List<List<object>>();

                // The groups are added in the order Ribbon, Wizard, ExplorerBar, NavigationBar.
                // The loop below maps g = 0..3 to these names, so both orders must change
                // together.
                groupOfKeyLists.Add(ResourceKeysRibbon);
                groupOfNameLists.Add(ResourceKeyRibbonNames);
                groupOfValueLists.Add(ResourceKeyRibbonValues);

                groupOfKeyLists.Add(ResourceKeysWizard);
                groupOfNameLists.Add(ResourceKeyWizardNames);
                groupOfValueLists.Add(ResourceKeyWizardValues);

                groupOfKeyLists.Add(ResourceKeysExplorerBar);
                groupOfNameLists.Add(ResourceKeyExplorerBarNames);
                groupOfValueLists.Add(ResourceKeyExplorerBarValues);

                groupOfKeyLists.Add(ResourceKeysNavigationBar);
                groupOfNameLists.Add(ResourceKeyNavigationBarNames);
                groupOfValueLists.Add(ResourceKeyNavigationBarValues);
                

                for (int g = 0; g < groupOfKeyLists.Count; g++)
                {
                    List<ResourceKey> keyList = groupOfKeyLists[g];
                    List<string> nameList = groupOfNameLists[g];
                    List<object> valueList = groupOfValueLists[g];

                    // Reads Names and Values at the same index as Keys, which relies on the three
                    // lists of a group having equal length.
                    for (int i = 0; i < keyList.Count; i++)
                    {
                        ResourceKey key = keyList[i];
                        string name = nameList[i];
                        object value = valueList[i];

                        string groupName = "";

                        if (g == 0) groupName = "Ribbon";
                        else if (g == 1) groupName = "Wizard";
                        else if (g == 2) groupName = "ExplorerBar";
                        else if (g == 3) groupName = "NavigationBar";

                        // Example: a solid opaque red Ribbon entry named Back gives
                        // "Ribbon¤Back¤SolidColorBrush-255@0@0@255". A null value gives
                        // "Ribbon¤Back¤", which StringToBrush later reads back as null.
                        string data = groupName + "¤" + name + "¤" + BrushToString(value);

                        sw.WriteLine(data);
                    }
                }

                groupOfKeyLists.Clear();
                groupOfNameLists.Clear();
                groupOfValueLists.Clear();

                sw.Close();
            }

            /// <summary>
            /// Reads ThemeVariables.txt line by line and applies each stored brush to both the
            /// value list and the matching theme resource dictionary. If the file cannot be opened,
            /// it returns without changing anything.
            /// </summary>
            public void SetupCustomDictionaryFromTextFile()
            {
                System.IO.TextReader tr = null;

                // Any exception while opening the file is caught. The method then treats it the
                // same as a missing file and returns early.
                try
                {
                    tr = new System.IO.StreamReader(WinSkattMain.instance.ApplicationPath + @"\Resources\Textfiles\ThemeVariables.txt", Encoding.GetEncoding("ISO-8859-1"));
                }
                catch { tr = null; }

                
                if(tr == null)
                {
                    return;
                }

                string rl = tr.ReadLine();

                while (rl != null)
                {
                    // Fields are group, name and brush string, in the order
                    // SaveCustomDictionaryToTextFile writes them. The brush string itself uses
                    // '-', '@', '#' and '&' but never '¤', so splitting here yields exactly three
                    // parts for a line written by the save method.
                    string[] data = rl.Split('¤');

                    string groupName = data[0];
                    string valueName = data[1];
                    object value = StringToBrush(data[2]);

                    // indexOfGroup stays -1 when the group name is unknown, or when the name is
                    // not listed in that group. The line is then skipped without touching any
                    // dictionary.
                    System.Windows.ResourceKey keyToChange = null;
                    int indexOfGroup = -1;

                    // Each branch looks up the name's position in the group's Names list, then
                    // uses that index to fetch the key and overwrite the value in the parallel
                    // lists.
                    if (groupName == "Ribbon" && ResourceKeyRibbonNames.Contains(valueName))
                    {
                        int index = ResourceKeyRibbonNames.IndexOf(valueName);
                        keyToChange = ResourceKeysRibbon[index];
                        indexOfGroup = 0;
                        ResourceKeyRibbonValues[index] = value;
                    }
                    if (groupName == "Wizard" && ResourceKeyWizardNames.Contains(valueName))
                    {
                        int index = ResourceKeyWizardNames.IndexOf(valueName);
                        keyToChange = ResourceKeysWizard[index];
                        indexOfGroup = 1;
                        ResourceKeyWizardValues[index] = value;
                    }
                    if (groupName == "ExplorerBar" && ResourceKeyExplorerBarNames.Contains(valueName))
                    {
                        int index = ResourceKeyExplorerBarNames.IndexOf(valueName);
                        keyToChange = ResourceKeysExplorerBar[index];
                        indexOfGroup = 2;
                        ResourceKeyExplorerBarValues[index] = value;
                    }
                    if (groupName == "NavigationBar" && ResourceKeyNavigationBarNames.Contains(valueName))
                    {
                        int index = ResourceKeyNavigationBarNames.IndexOf(valueName);
                        keyToChange = ResourceKeysNavigationBar[index];
                        indexOfGroup = 3;
                        ResourceKeyNavigationBarValues[index] = value;
                    }

                    // indexOfGroup indexes CustomResourceDictionaryList directly, as 0 Ribbon, 1
                    // Wizard, 2 ExplorerBar, 3 NavigationBar. That list must therefore hold the
                    // dictionaries in this same order.
                    if (indexOfGroup != -1)
                    {
                        // The key is removed before Add so that a key already in the dictionary is
                        // replaced rather than rejected by Add as a duplicate.
                        CustomResourceDictionaryList[indexOfGroup].Remove(keyToChange);
                        CustomResourceDictionaryList[indexOfGroup].Add(keyToChange, value);
                    }

                    rl = tr.ReadLine();
                }

                tr.Close();
            }
            /// <summary>
            /// Rebuilds a brush from the text produced by BrushToString. Fields are separated by
            /// '-', colours are "R@G@B@A", and gradient stops are "colour#offset" joined by
            /// '&amp;'. A string whose first field names none of the three brush types, including
            /// the empty string, returns null.
            /// </summary>
            private object StringToBrush(string str)
            {
                string[] strData = str.Split('-');

                if(strData[0] == "SolidColorBrush")
                {
                    return new System.Windows.Media.SolidColorBrush() { Color = StringToColor(strData[1]) };
                }
                else
                {
                    if(strData[0] == "LinearGradientBrush")
                    {
                        System.Windows.Media.LinearGradientBrush brush = new System.Windows.Media.LinearGradientBrush();
                        
                        // Linear layout is type-startX-startY-endX-endY-opacity-stops. Example:
                        // "LinearGradientBrush-0-0-0-1-1-255@0@0@255#0&0@0@255@255#1" gives start
                        // (0,0), end (0,1), opacity 1, a red stop at offset 0 and a blue stop at
                        // offset 1.
                        double p1 = double.Parse(strData[1]);
                        double p2 = double.Parse(strData[2]);
                        double p3 = double.Parse(strData[3]);
                        double p4 = double.Parse(strData[4]);
                        double opacity = double.Parse(strData[5]);

                        brush.StartPoint = new Point(p1, p2);
                        brush.EndPoint = new Point(p3, p4);
                        brush.Opacity = opacity;

                        // Field 6 holds all gradient stops. Splitting on '&' gives one
                        // "colour#offset" string per stop, in the order they were written.
                        string[] gradientStops = strData[6].Split('&');

                        foreach (string gs in gradientStops)
                        {
                            string[] gsData = gs.Split('#');

                            System.Windows.Media.GradientStop stop = new System.Windows.Media.GradientStop();
                            System.Windows.Media.Color color = StringToColor(gsData[0]);
                            double gOffset = double.Parse(gsData[1]);

                            stop.Color = color;
                            stop.Offset = gOffset;

                            brush.GradientStops.Add(stop);
                        }

                        return brush;
                    }
                    else if (strData[0] == "RadialGradientBrush")
                    {
                        System.Windows.Media.RadialGradientBrush brush = new System.Windows.Media.RadialGradientBrush();

                        // Radial layout differs from linear:
                        // type-originX-originY-opacity-radiusX-radiusY-stops. Opacity comes before
                        // the two radii here.
                        double p1 = double.Parse(strData[1]);
                        double p2 = double.Parse(strData[2]);
                        double opacity = double.Parse(strData[3]);
                        double radius1 = double.Parse(strData[4]);
                        double radius2 = double.Parse(strData[5]);

                        // Only the gradient origin, opacity, the two radii and the stops are
                        // restored; other brush properties keep the values the new brush starts
                        // with.
                        brush.GradientOrigin = new Point(p1, p2);
                        brush.Opacity = opacity;
                        brush.RadiusX = radius1;
                        brush.RadiusY = radius2;

                        string[] gradientStops = strData[6].Split('&');

                        foreach (string gs in gradientStops)
                        {
                            string[] gsData = gs.Split('#');

                            System.Windows.Media.GradientStop stop = new System.Windows.Media.GradientStop();
                            System.Windows.Media.Color color = StringToColor(gsData[0]);
                            double gOffset = double.Parse(gsData[1]);

                            stop.Color = color;
                            stop.Offset = gOffset;

                            brush.GradientStops.Add(stop);
                        }

                        return brush;
                    }
                }

                return null;
            }
            /// <summary>
            /// Turns a brush into the text that StringToBrush parses, with fields in exactly the
            /// order that method reads them. Null, and any type other than the three handled
            /// brushes, become "", which parses back to null.
            /// </summary>
            private string BrushToString(object brush)
            {
                if(brush == null)
                {
                    return "";
                }

                if (brush is System.Windows.Media.LinearGradientBrush)
                {
                    System.Windows.Media.LinearGradientBrush b = brush as System.Windows.Media.LinearGradientBrush;

                    string ret = "LinearGradientBrush-";

                    ret += b.StartPoint.X.ToString() + "-";
                    ret += b.StartPoint.Y.ToString() + "-";
                    ret += b.EndPoint.X.ToString() + "-";
                    ret += b.EndPoint.Y.ToString() + "-";
                    ret += b.Opacity.ToString() + "-";

                    // Stops are written as colour#offset and joined with '&'. The check on the
                    // last index keeps a trailing '&' off the end, so the split on read yields
                    // exactly one entry per stop.
                    for (int i = 0; i < b.GradientStops.Count; i++)
                    {
                        ret += ColorToString(b.GradientStops[i].Color);
                        ret += "#" + b.GradientStops[i].Offset;

                        if (i != b.GradientStops.Count - 1)
                        {
                            ret += "&";
                        }
                    }

                    return ret;
                }
                else if (brush is System.Windows.Media.RadialGradientBrush)
                {
                    System.Windows.Media.RadialGradientBrush b = brush as System.Windows.Media.RadialGradientBrush;

                    string ret = "RadialGradientBrush-";

                    // The order origin X, origin Y, opacity, radius X, radius Y matches the field
                    // indexes 1 to 5 read by the radial branch of StringToBrush.
                    ret += b.GradientOrigin.X.ToString() + "-";
                    ret += b.GradientOrigin.Y.ToString() + "-";
                    ret += b.Opacity.ToString() + "-";
                    ret += b.RadiusX.ToString() + "-";
                    ret += b.RadiusY.ToString() + "-";


                    for (int i = 0; i < b.GradientStops.Count; i++)
                    {
                        ret += ColorToString(b.GradientStops[i].Color);
                        ret += "#" + b.GradientStops[i].Offset;

                        if (i != b.GradientStops.Count - 1)
                        {
                            ret += "&";
                        }
                    }

                    return ret;
                }
                else if(brush is System.Windows.Media.SolidColorBrush)
                {
                    System.Windows.Media.SolidColorBrush b = brush as System.Windows.Media.SolidColorBrush;

                    // Example: an opaque white brush becomes "SolidColorBrush-255@255@255@255".
                    return "SolidColorBrush-" + ColorToString(b.Color);
                }

                return "";
            }
            /// <summary>
            /// Writes the channels in R, G, B, A order as decimal bytes. StringToColor reads them
            /// back in the same order.
            /// </summary>
            private string ColorToString(System.Windows.Media.Color color)
            {
                return color.R.ToString() + "@" + color.G.ToString() + "@" + color.B.ToString() + "@" + color.A.ToString();
            }
            /// <summary>
            /// Each of the four parts must parse as a byte (0 to 255) and appear in R, G, B, A
            /// order. Example: "0@128@255@64" gives R 0, G 128, B 255 and A 64.
            /// </summary>
            private System.Windows.Media.Color StringToColor(string str)
            {
                string[] syData = str.Split('@');
                return new System.Windows.Media.Color() { R = byte.Parse(syData[0]), G = byte.Parse(syData[1]), B = byte.Parse(syData[2]), A = byte.Parse(syData[3]) };
            }
            /// <summary>
            /// Applies the theme stored at CurrentTheme in AvailableThemes to target, through the
            /// theme library's ThemeManager.
            /// </summary>
            public void SetTheme(System.Windows.DependencyObject target)
            {
                ActiproSoftware.Windows.Themes.ThemeManager.SetTheme(target, this.AvailableThemes[this.CurrentTheme]);
            }
        }

        /// <summary>
        /// Static helpers that test account-number strings, both against a single account and
        /// against lists that mix single accounts with ranges.
        /// </summary>
        public class AccountTester
        {
            /// <summary>
            /// Only the first character decides the result: an account starting with digit 3 or
            /// higher returns true. Example: "3010" gives true, "1930" gives false, and "" gives
            /// false without parsing anything.
            /// </summary>
            public static bool IsAccountRR(string accountToTest)
            {
                if (accountToTest == "") { return false; }
                return int.Parse(accountToTest.Substring(0, 1)) >= 3;
            }

            /// <summary>
            /// Tests accountToTest against a comma-separated list whose items are single accounts
            /// or "low-high" ranges. Spaces are removed first, so "1113, 1200 - 1299" becomes the
            /// items "1113" and "1200-1299". It returns true as soon as one item matches.
            /// </summary>
            public static bool IsAccountInAccounts(string accountToTest, string accounts)
            {
                accountToTest = accountToTest.Replace(" ", "");
                accounts = accounts.Replace(" ", "");

                List<string> accountsList = new List<string>();

                // Without a comma, the whole string is treated as one item. An empty item, for
                // example from a trailing comma, never matches, because
                // Internal_IsAccountInAccounts returns false for "".
                if (accounts.Contains(','))
                {
                    string[] strPar = accounts.Split(',');

                    for (int i = 0; i < strPar.Length; i++)
                    {
                        accountsList.Add(strPar[i]);
                    }
                }
                else
                {
                    accountsList.Add(accounts);
                }

                for (int i = 0; i < accountsList.Count; i++)
                {
                    if (Internal_IsAccountInAccounts(accountToTest, accountsList[i]) == true)
                    {
                        accountsList.Clear();
                        return true;
                    }
                }

                accountsList.Clear();
                return false;
            }

            //Tar ingang både "1113" och "1113-1341" (alltså matchar både specifikt konto och en intervall-test av konton)
            public static bool Internal_IsAccountInAccounts(string accountToTest, string accounts)
            {
                // An empty account or empty pattern never matches.
                if (accountToTest == "" || accounts == "") { return false; }

                //här hanteras "1113" och "1113-1341" i accounts-variabeln.
                if (accounts.Contains('-'))
                {
                    // For a range, moms_konton[0] is the lower bound and moms_konton[1] the upper
                    // bound. The two length checks reject accounts shorter than the lower bound or
                    // longer than the upper bound. Example: with "1113-1341", both "12" and
                    // "11130" are rejected.
                    string[] moms_konton = accounts.Split('-');

                    //Test om längden på kontot som ska testas är mindre
                    if (moms_konton[1].Length < accountToTest.Length) { return false; }

                    if (accountToTest.Length < moms_konton[0].Length) { return false; }

                    // The range test sorts the bounds together with the account and checks whether
                    // the account lands in the middle. Example: with "1113-1341", "1200" sorts to
                    // "1113","1200","1341" and matches. "1500" sorts to "1113","1341","1500"; the
                    // middle is "1341", so it fails. Both bounds are inclusive, because "1113"
                    // sorts as "1113","1113","1341" and the middle equals the account.
                    List<string> testList = new List<string>()
                    {
                        moms_konton[0],
                        moms_konton[1],
                        accountToTest
                    };

                    testList.Sort((obj0, obj1) => obj0.CompareTo(obj1));

                    return (testList[1] == accountToTest);
                }
                else
                {
                    //här hanteras enbart "1113"
                    if (accounts == accountToTest) { return true; }
                }

                return false;
            }
        }

        /// <summary>
        /// Builds declaration file metadata either from a saved declaration file or from one
        /// '¤'-separated row of the metadata text file.
        /// </summary>
        public class deklarationFileMetaDataReader : CoreSharedResources.IFileMetaDataReader
        {
            /// <summary>
            /// The number of '¤'-separated fields in one metadata row. It must equal the field
            /// count used by the deklarationFileMetadata constructor and by GetMetadataString.
            /// </summary>
            public int ColumnCount()
            {
                return 24;
            }

            /// <summary>
            /// Returns null when fileName does not exist. Otherwise it deserializes the file into a
            /// list of saved sections and reads the metadata fields from those sections.
            /// </summary>
            public CoreSharedResources.IFileMetadata CreateMetadataFromFile(string fileName)
            {
                CoreSharedResources.IFileMetadata retval = null;

                if (System.IO.File.Exists(fileName))
                {
                    List<object> o = null;
                    // Section positions in the deserialized list: 0 is the basic info, 1 the form
                    // model, 2 the application data and 4 the table model. Section 5 is optional
                    // and is checked below.
                    o = CoreFileSerializer.FileSerializer.Deserialize(fileName, true, false);

                    CoreInfo.BasInfo basinfo = new CoreInfo.BasInfo();
                    basinfo.FromSaveList(o[0] as List<object>);

                    CoreFormModel.FormModel fm = new CoreFormModel.FormModel();
                    fm.FromSaveList(o[1] as List<object>);

                    WinSkattInfo.WinSkattAppData fileAppData = new WinSkattInfo.WinSkattAppData();
                    fileAppData.FromSaveList(o[2] as List<object>);

                    CoreTableModel.TableModel tm = new CoreTableModel.TableModel();
                    tm.FromSaveList(o[4] as List<object>);

                    string programversion = basinfo.ProgramVersion;
                    string orgnr = basinfo.PersonNo;
                    string foretag = basinfo.Name;
                    string kundnr = basinfo.CustomNo;
                    string status = fileAppData.Status;

                    // The change date is the file system's last write time as a short date string,
                    // not a value stored inside the file.
                    string ändrad = System.IO.File.GetLastWriteTime(fileName).ToShortDateString();
                    // Boolean fields are stored as "1" or "0" text, so every metadata field can be
                    // written as a plain string.
                    string lämnasViaSRU = fileAppData.LamnasViaSRU ? "1" : "0";
                    string exporterad = CoreCommonTypes.Date.DateWithHyphen(fileAppData.DatumSRULamnad);
                    string containsFormForExportSRU = fileAppData.ContainsFormForExportSRU ? "1" : "0";
                    string period = WinSkattMain.GetPeriod(fileAppData.RakenAr,basinfo.PersonNo, true);
                    string handlaggare = fileAppData.Handlaggare;
                    // The StatusAnstand value is stored as the text of its numeric value.
                    string anstand = ((int)fileAppData.StatusAnstand).ToString();
                    string deklombud = fileAppData.Deklarationsombud ? "1" : "0";
                    string faab = "0";

                    // Older files may have only five sections. faab becomes "1" only when a sixth
                    // section exists and is a non-empty list.
                    if (o.Count > 5)
                    {
                        List<object> faabDossierStorageList = o[5] as List<object>;

                        if (faabDossierStorageList != null && faabDossierStorageList.Count > 0)
                        {
                            faab = "1";
                        }
                    }

                    string vardepapper = "0";

                    // The vardepapper flag comes from a call on WinSkattMain.Instance, not from
                    // the sections read from fileName.
                    if (WinSkattMain.Instance.HasVardePapper())
                    {
                        vardepapper = "1";
                    }

                    string datumPaborjad = CoreCommonTypes.Date.DateWithHyphen(fileAppData.DatumPoborjad);
                    string datumFardig = CoreCommonTypes.Date.DateWithHyphen(fileAppData.DatumFardig);
                    string datumHosKlient = CoreCommonTypes.Date.DateWithHyphen(fileAppData.DatumHosKlient);
                    string datumUnderskriven = CoreCommonTypes.Date.DateWithHyphen(fileAppData.DatumUnderskriven);
                    string datumTillSKM = CoreCommonTypes.Date.DateWithHyphen(fileAppData.DatumTillSKM);
                    // The main form id from the file's form model is mapped to a short code
                    // string. Any id not listed keeps the code "0".
                    long mainFormId = WinSkattMain.Instance.AnyForm.GetMainForm(fm);
                    string mainForm = "0";

                    if (mainFormId == 102)
                    {
                        mainForm = "1";
                    }
                    else if (mainFormId == 135) { mainForm = "2"; }
                    else if (mainFormId == 182) { mainForm = "2P4"; }
                    else if (mainFormId == 190) { mainForm = "3"; }
                    else if (mainFormId == 214) { mainForm = "3P4"; }
                    else if (mainFormId == 140) { mainForm = "4"; }
                    else if (mainFormId == 217) { mainForm = "4P4"; }

                    string clientAPIKey = fileAppData.ClientAPIKey;
                    string datumAnstandSokt = CoreCommonTypes.Date.DateWithHyphen(fileAppData.DatumAnstandSokt);

                    // Argument order must match the constructor's parameter order, which is also
                    // the column order of the metadata row.
                    retval = new deklarationFileMetadata(fileName, programversion, orgnr, foretag, kundnr, status, ändrad, lämnasViaSRU,exporterad,containsFormForExportSRU, period, handlaggare, anstand, deklombud,faab,vardepapper,datumPaborjad,datumFardig,datumHosKlient,datumUnderskriven,datumTillSKM, mainForm, clientAPIKey, datumAnstandSokt);

                }

                return retval;
            }

            /// <summary>
            /// Rebuilds metadata from one stored row. Returns null unless splitting on '¤' yields
            /// exactly ColumnCount() parts, 24; a row with 23 separators passes, and a row with any
            /// other number is rejected.
            /// </summary>
            public CoreSharedResources.IFileMetadata ParseMetadata(string rawData)
            {
                CoreSharedResources.IFileMetadata retval = null;

                string[] data = rawData.Split(new char[] { '¤' });

                if (data.Length == ColumnCount())
                {
                    // Column indexes 0 to 23 follow the order in which GetMetadataString writes
                    // the fields.
                    string fileName = data[0];
                    string programversion = data[1];
                    string orgnr = data[2];
                    string foretag = data[3];
                    string kundnr = data[4];
                    string status = data[5];
                    string ändrad = data[6];
                    string lämnasViaSRU = data[7];
                    string exporterad = data[8];
                    string containsFormForExportSRU = data[9];
                    string period = data[10];
                    string handlaggare = data[11];
                    string anstand = data[12];
                    string deklombud = data[13];

                    string faab = data[14];
                    string vardepapper = data[15];
                    string datumPaborjad = data[16];
                    string datumFardig = data[17];
                    string datumHosKlient = data[18];
                    string datumUnderskriven = data[19];
                    string datumTillSKM = data[20];
                    string mainForm = data[21];
                    string clientAPIKey = data[22];
                    string datumAnstandSokt = data[23];

                    retval = new deklarationFileMetadata(fileName, programversion, orgnr, foretag, kundnr, status, ändrad, lämnasViaSRU, exporterad, containsFormForExportSRU, period, handlaggare,anstand,deklombud,faab,vardepapper,datumPaborjad,datumFardig,datumHosKlient,datumUnderskriven,datumTillSKM,mainForm, clientAPIKey, datumAnstandSokt );

                }

                return retval;
            }

            /// <summary>
            /// The returned name begins with a backslash.
            /// </summary>
            public string MetadataFileName()
            {
                return @"\metadata_sk7.txt";
            }
        }
        /// <summary>
        /// Holds the 24 metadata strings of one declaration file. They are set once in the
        /// constructor, and nothing in this class changes them afterwards.
        /// </summary>
        public class deklarationFileMetadata : CoreSharedResources.IFileMetadata
        {
            private string _fileName;
            private string _programversion;
            private string _orgnr;
            private string _foretag;
            private string _kundnr;
            private string _status;
            private string _ändrad;
            private string _lämnasViaSRU;
            private string _exporterad;
            private string _containsFormForExportSRU;
            private string _period;
            private string _handlaggare;
            private string _anstand;
            private string _deklombud;
            private string _faab;
            private string _vardepapper;
            private string _datumPaborjad;
            private string _datumFardig;
            private string _datumHosKlient;
            private string _datumUnderskriven;
            private string _datumTillSKM;
            private string _mainForm;
            private string _clientAPIKey;
            private string _datumAnstandSokt;

            /// <summary>
            /// FileName is the only public accessor. The private properties below are read only by
            /// GetInfo.
            /// </summary>
            public string FileName
            {
                get
                {
                    return _fileName;
                }
            }

            private string Orgnr
            {
                get
                {
                    return _orgnr;
                }
            }
            private string Foretag
            {
                get
                {
                    return _foretag;
                }
            }
            private string Kundnr
            {
                get
                {
                    return _kundnr;
                }
            }
            private string Status
            {
                get
                {
                    return _status;
                }
            }
            private string Ändrad
            {
                get
                {
                    return _ändrad;
                }
            }
            private string LämnasViaSRU
            {
                get
                {
                    return _lämnasViaSRU;
                }
            }
            private string Exporterad
            {
                get
                {
                    return _exporterad;
                }
            }

            private string ContainsFormForExportSRU
            {
                get
                {
                    return _containsFormForExportSRU;
                }
            }

            private string Period
            {
                get
                {
                    return _period;
                }
            }
            private string Handlaggare
            {
                get
                {
                    return _handlaggare;
                }
            }

            private string Anstand
            {
                get
                {
                    return _anstand;
                }
            }

            private string Deklombud
            {
                get
                {
                    return _deklombud;
                }
            }
            private string Faab
            {
                get
                {
                    return _faab;
                }
            }
            private string Vardepapper
            {
                get
                {
                    return _vardepapper;
                }
            }
            private string DatumPaborjad
            {
                get
                {
                    return _datumPaborjad;
                }
            }
            private string DatumFardig
            {
                get
                {
                    return _datumFardig;
                }
            }
            private string DatumHosKlient
            {
                get
                {
                    return _datumHosKlient;
                }
            }
            private string DatumUnderskriven
            {
                get
                {
                    return _datumUnderskriven;
                }
            }
            private string DatumTillSKM
            {
                get
                {
                    return _datumTillSKM;
                }
            }

            private string MainForm
            {
                get
                {
                    return _mainForm;
                }
            }

            private string ClientAPIKey
            {
                get
                {
                    return _clientAPIKey;
                }
            }

            private string DatumAnstandSokt
            {
                get
                {
                    return _datumAnstandSokt;
                }
            }

            /// <summary>
            /// Parameters are stored in the same order they are written to the row. No value is
            /// checked or converted here.
            /// </summary>
            public deklarationFileMetadata(string filename, string programversion, string orgnr, string foretag, string kundnr, string status, string ändrad, string lämnasViaSRU, string exporterad, string containsFormForExportSRU, string period, String handlaggare, String anstand, String deklombud,String faab, String vardepapper,String datumPaborjad,String datumFardig,String datumHosKlient,String datumUnderskriven,String datumTillSKM,String mainForm, String clientAPIKey, String datumAnstandSokt)
            {
                _fileName = filename;
                _programversion = programversion;
                _orgnr = orgnr;
                _foretag = foretag;
                _kundnr = kundnr;
                _status = status;
                _ändrad = ändrad;
                _lämnasViaSRU = lämnasViaSRU;
                _exporterad = exporterad;
                _containsFormForExportSRU = containsFormForExportSRU;
                _period = period;
                _handlaggare = handlaggare;
                _anstand = anstand;
                _deklombud = deklombud;
                _faab = faab;
                _vardepapper = vardepapper;
                _datumPaborjad = datumPaborjad;
                _datumFardig = datumFardig;
                _datumHosKlient = datumHosKlient;
                _datumUnderskriven = datumUnderskriven;
                _datumTillSKM = datumTillSKM;
                _mainForm = mainForm;
                _clientAPIKey = clientAPIKey;
                _datumAnstandSokt = datumAnstandSokt;
            }

            /// <summary>
            /// Joins all 24 fields with '¤' in the column order ParseMetadata expects. A field
            /// value containing '¤' would add columns, and ParseMetadata would then reject the row.
            /// An empty file name yields "".
            /// </summary>
            public string GetMetadataString()
            {
                string retval = "";

                if (_fileName.Length > 0)
                {
                    retval = _fileName + "¤" + _programversion + "¤" + _orgnr + "¤" + _foretag+ "¤" +_kundnr+ "¤" +_status+ "¤" +_ändrad+ "¤" +_lämnasViaSRU+"¤"+_exporterad+"¤"+_containsFormForExportSRU+"¤"+ _period+"¤"+_handlaggare+"¤" +_anstand+"¤" +_deklombud+"¤"+_faab+"¤"+_vardepapper+"¤"+_datumPaborjad+"¤"+_datumFardig+"¤"+_datumHosKlient+"¤"+_datumUnderskriven+"¤"+_datumTillSKM+"¤"+_mainForm+"¤"+_clientAPIKey+"¤"+_datumAnstandSokt;
                }

                return retval;
            }

            /// <summary>
            /// Returns 23 values: the same order as the metadata row, but without the file name.
            /// </summary>
            public List<object> GetInfo()
            {
                List<object> retval = new List<object> { _programversion, _orgnr, _foretag, _kundnr, _status, _ändrad, _lämnasViaSRU, _exporterad, _containsFormForExportSRU, _period, Handlaggare, Anstand, Deklombud, Faab, Vardepapper, DatumPaborjad, DatumFardig, DatumHosKlient, DatumUnderskriven, DatumTillSKM, MainForm, ClientAPIKey, DatumAnstandSokt};

                return retval;
            }
        }

        /// <summary>
        /// Members have explicit int values, so casts to and from int stay fixed even if members
        /// are reordered.
        /// </summary>
        public enum DeclarationType : int
        {
            /// <summary>
            /// No revenue-type
            /// </summary>
            None = 0,
            P1 = 1,
            P2 = 2,
            P3 = 3,
            P4 = 4
        }

        /// <summary>
        /// String names of tables, gathered here so that callers share one spelling.
        /// </summary>
        public static class Table
        {
            /// <summary>
            /// Kontrollista i Admin.
            /// </summary>
            public const string SruKontroll = "SruKontroll";

            /// <summary>
            /// Indelning i kontogrupp i Admin.
            /// </summary>
            public const string SruIndelning = "SruIndelning";

            /// <summary>
            /// Each constant's value equals its own field name.
            /// </summary>
            public const string Berakningshjalp = "Berakningshjalp";
            public const string Vardepapper = "Vardepapper";
            public const string Transaktioner = "Transaktioner";
            public const string Depa = "Depa";
            public const string TransaktionerHistorik = "TransaktionerHistorik";

            /// <summary>
            /// Faab - FormA14_21Förändring
            /// </summary>
            public const string FaabForandring = "FaabForandring";

            /// <summary>
            /// Faab - FormA14_22Uttagen
            /// </summary>
            public const string FaabUttagenUtdelning = "FaabUttagenUtdelning";

            /// <summary>
            /// Faab - FormA14_23Lön
            /// </summary>
            public const string FaabLoneunderlag = "FaabLoneunderlag";

            /// <summary>
            /// Faab - FormA14_26Uppräkning
            /// </summary>
            public const string FaabIndexUppraknat = "FaabIndexUppraknat";

            /// <summary>
            /// Faab - FormA14_26Beräkning
            /// </summary>
            public const string FaabUtdelningsBerakning = "FaabUtdelningsBerakning";


            /// <summary>
            /// Faab - Form105
            /// </summary>
            public const string FaabBesk93 = "FaabBesk93"; 
           }
    }
}
