/*
 * Static helpers that read and write client records (BASINFO, APPDATA, ANSTAND, HANDLAGGARE, FAAB)
 * in either an OLE DB file database or a SQL Server database, chosen by a registry value that
 * GetDataBaseType reads. Each read method opens a connection through GetGenericConnection, builds
 * a matching adapter with GetGenericDataAdapter, binds values with AddParameter and fills a
 * DataSet whose result table is named "Table". The Set methods and AddOrUpdateHandlaggare load a
 * whole table with its schema, change one row in memory, attach a command builder and call Update.
 * Lock, unlock, file-name update and ExecuteQuestion work only with the OLE DB database. Most
 * failures are shown with QuickMessage and returned as false, "" or null.
 */
using System;
using System.IO;
using System.Data; // Dataset
using System.Data.OleDb; // db-stuff
using System.Data.SqlClient;
using System.Security.Principal;
using CoreUtilities;
using CoreSharedResources.Dialogs;

namespace CoreDataBase
{
    /// <summary>
    /// Has no fields. Each call rereads the registry and opens its own connection, so changed
    /// settings take effect on the next call.
    /// </summary>
    public class DataBase 
	{     
        /// <summary>
        /// Returns true only when exactly one BASINFO row for the number has Locked = 1 and its
        /// value at position 18 differs from the current Windows account name. A lock held by the
        /// current account counts as unlocked. ShowWarning only controls whether the message is
        /// shown, not the result. Any failure shows an error and returns false, so a broken
        /// connection reads as "not locked".
        /// </summary>
        public static bool IsClientLocked(string PersonalNo, bool ShowWarning = true)
        {
            try
            {
                DataSet ds = new DataSet();
                string q = "Select * from BASINFO WHERE BASINFO.PersonalNo = @PersonalNo AND BASINFO.Locked = 1";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                // A null connection is turned into an exception so the catch below shows the
                // install hint and returns false, instead of continuing with a null connection.
                if (conn == null) 
                {
                    throw new Exception();
                }
                // The type is read again here. A non-null connection only comes from a non-null
                // type, so this cast can't meet null at this point.
                IDbDataAdapter adapter = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                AddParameter(adapter, "@PersonalNo", PersonalNo);
                // The connection is already open. Fill names its result table "Table" by default,
                // which is why every lookup below uses that name.
                adapter.Fill(ds);
                conn.Close();			

                // Zero matches (not locked) and two or more matches both fall through to false.
                if (ds.Tables["Table"].Rows.Count == 1)
                {
                    // When position 18 holds DBNull, ToString gives "", so the message without a
                    // name is used.
                    string name = ds.Tables["Table"].Rows[0].ItemArray[18].ToString();
                    string msg = "Klienten är låst av " + name + " för redigering. Försök igen senare.";
                    if (name == "")
                        msg = "Klienten är låst för redigering. Försök igen senare.";

                    // Plain string equality is case-sensitive. An account name stored in different
                    // casing does not match and is treated as another user's lock.
                    if (WindowsIdentity.GetCurrent().Name == name)
                        return false;

                    if (ShowWarning)
                        QuickMessage.Show(msg);
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                QuickMessage.Show("Fel i funktionen IsClientLocked. Kontrollera att Klient är korrekt installerad!");
                    return false;
            }
        }

        /// <summary>
        /// Runs the same locked-row query as IsClientLocked and returns the text at position 18 of
        /// the single match. It returns "" when the client is not locked, when several rows match,
        /// or when any step fails.
        /// </summary>
        public static string GetLockedByUserName(string PersonalNo)
        {
            try
            {
                DataSet ds = new DataSet();
                string q = "Select * from BASINFO WHERE BASINFO.PersonalNo = @PersonalNo AND BASINFO.Locked = 1";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter adapter = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                AddParameter(adapter, "@PersonalNo", PersonalNo);
                adapter.Fill(ds);
                conn.Close();

                if (ds.Tables["Table"].Rows.Count == 1)
                {
                    // DBNull at this position comes back as "", the same as "not locked".
                    return ds.Tables["Table"].Rows[0].ItemArray[18].ToString();
                }
                else
                    return "";
            }
            catch
            {
                QuickMessage.Show("Fel i funktionen IsClientLocked. Kontrollera att Klient är korrekt installerad!");
                return "";
            }
        }

        /// <summary>
        /// Sets Locked = 1 and writes the current Windows account name into LockedBy for every
        /// BASINFO row with the number. With no configured type or the SQL type, it returns true
        /// without writing anything, so callers see success on SQL setups.
        /// </summary>
        public static bool LockClient(string PersonalNo)
        {
            if (GetDataBaseType() == null || (bool)GetDataBaseType() == false) 
            {
                return true;
            }
            // Returns an open OLE DB connection, or null when the data folder setting is empty or
            // the database file does not exist.
            OleDbConnection connection = GetOleDbConnection(GetDataBaseType());
            try
            {
                if (connection == null)
                {
                    throw new Exception();
                }
                WindowsIdentity currUserId = WindowsIdentity.GetCurrent();
                // OLE DB binds "?" markers by position, not by name. The LockedBy value must be
                // added before PersonalNo to match the order in the statement.
                OleDbCommand myCommand = new OleDbCommand("UPDATE BASINFO SET Locked = 1 , LockedBy = ? WHERE PersonalNo = ?", connection);
                // A null account name or number is stored as "" rather than passed as null.
                myCommand.Parameters.AddWithValue("@LockedBy", currUserId.Name ?? "");
                myCommand.Parameters.AddWithValue("@PersonalNo", PersonalNo ?? "");
                // Updating a number with no row affects zero rows and still returns true.
                myCommand.ExecuteNonQuery();
                connection.Close();
                return true;
            }
            catch (Exception e)
            {
                QuickMessage.Show("Fel i funktionen LockClient. \nFelmeddelande = " + e.Message.ToString());
                if (connection != null)
                    connection.Close();
                return false;
            }
            finally
            {
                // Runs on every path. Closing an already closed ADO.NET connection does nothing,
                // so the earlier Close calls do no harm.
                if (connection != null)
                    connection.Close();
            }
        }

        /// <summary>
        /// Clears Locked and LockedBy for the number's BASINFO rows, whoever set the lock. Like
        /// LockClient, it does nothing when the type is missing or SQL.
        /// </summary>
        public static void UnLockClient(string PersonalNo)
        {
            if (GetDataBaseType() == null || (bool)GetDataBaseType() == false) 
            {
                return;
            }
            OleDbConnection connection = GetOleDbConnection(GetDataBaseType());
            try
            {
                if (connection == null)
                {
                    throw new Exception();
                }
                OleDbCommand myCommand = new OleDbCommand("UPDATE BASINFO SET Locked = 0, LockedBy = '' WHERE PersonalNo = ?", connection);
                // Only one positional parameter is bound, matching the single "?" in the
                // statement.
                myCommand.Parameters.AddWithValue("@PersonalNo", PersonalNo ?? "");
                myCommand.ExecuteNonQuery();
                connection.Close();
                return;
            }
            catch (Exception e)
            {
                QuickMessage.Show("Fel i funktionen UnLockClient. \nFelmeddelande = " + e.Message.ToString());
                if (connection != null)
                    connection.Close();
                return;
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }
        }

        /// <summary>
        /// Returns true only when exactly one BASINFO row has the number. Zero rows, duplicate rows
        /// and failures all return false. SetBasInfo and SetAppData rely on this result to choose
        /// between insert and update.
        /// </summary>
        public static bool PersonNoExist(string personalNo)
        {
            try
            {
                DataSet ds = new DataSet();
                string q = "Select * from BASINFO WHERE BASINFO.PersonalNo = @PersonalNo";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter adapter = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                AddParameter(adapter, "@PersonalNo", personalNo);
                adapter.Fill(ds);
                conn.Close();

                if (ds.Tables["Table"].Rows.Count == 1)
                {
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                QuickMessage.Show("Fel i funktionen PersonNoExist. Kontrollera att Klient är korrekt installerad!");
                    return false;
            }
        }

        /// <summary>
        /// Reads the APPDATA row for the number and program. Returns true only when its
        /// NoterasIWinKlient value prints as "1". For example, 0 or DBNull (printed as "") give
        /// false. When several rows match, the first one decides.
        /// </summary>
        public static bool GetExistInAppData(string personalNo, string winProg)
        {
            try
            {
                DataSet ds = new DataSet();
                // The AddParameter calls below must follow the order of the placeholders here,
                // PersonalNo before ProgramName, because OLE DB binds by position.
                string q = "Select * from APPDATA WHERE " +
                " APPDATA.PersonalNo = @PersonalNo" +
                " AND APPDATA.ProgramName = @ProgramName";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter adapter = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                AddParameter(adapter, "@PersonalNo", personalNo);
                AddParameter(adapter, "@ProgramName", winProg);
                adapter.Fill(ds);

                ds.Tables["Table"].NewRow();
               
                if (ds.Tables["Table"].Rows.Count == 0)
                {
                    return false;
                }
                conn.Close();
                // The ternary only turns the comparison into bool. The column must exist, or the
                // catch returns false.
                return ds.Tables["Table"].Rows[0]["NoterasIWinKlient"].ToString() == "1" ? true : false;
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel i kommunikationen med databasen.  Kontrollera att Klient är korrekt installerad!");
                return false;
            }
	    }

        /// <summary>
        /// Returns the Date value of the first ANSTAND row for the number as text, or "" when no
        /// row exists or on error.
        /// </summary>
        public static string GetAnstandsDatum(string personalNo)
        {
            try
            {
                DataSet ds = new DataSet();
                string q = "Select * from ANSTAND WHERE " +
                " PersonalNo = @PersonalNo";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter adapter = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                AddParameter(adapter, "@PersonalNo", personalNo);
                adapter.Fill(ds);

                ds.Tables["Table"].NewRow();

                if (ds.Tables["Table"].Rows.Count == 0)
                {
                    return "";
                }
                conn.Close();
                // DBNull.ToString() returns "", so a row with no date also comes back as "". Both
                // branches yield the same text, and the date is formatted by the current culture's
                // ToString.
                return ds.Tables["Table"].Rows[0]["Date"].ToString() != "" ?
                    ds.Tables["Table"].Rows[0]["Date"].ToString() : "";
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel i kommunikationen med databasen.  Kontrollera att Klient är korrekt installerad!");
                return "";
            }
        }

        /// <summary>
        /// True only when exactly one APPDATA row matches both number and program. SetAppData uses
        /// this to choose insert or update, so duplicate rows make it take the insert path.
        /// </summary>
        public static bool AppDataExist(string personalNo, string progName)
        {
            try
            {
                DataSet ds = new DataSet();
                string q = "Select * from APPDATA WHERE " +
                "PersonalNo = @PersonalNo" +
                " AND ProgramName = @ProgramName";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter adapter = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                AddParameter(adapter, "@PersonalNo", personalNo);
                AddParameter(adapter, "@ProgramName", progName);
                adapter.Fill(ds);
                conn.Close();			

                if (ds.Tables["Table"].Rows.Count == 1)
                {
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                QuickMessage.Show("Fel i funktionen AppDataExist.  Kontrollera att Klient är korrekt installerad!");
                return false;
            }
        }

        /// <summary>
        /// Returns the stored BASINFO row when exactly one matches the number. When none matches,
        /// it returns a new detached row with blank strings and zeros, so callers can read every
        /// listed column without DBNull checks. It returns null after an error.
        /// </summary>
        public static DataRow GetBasInfo(string personalNo)
        {
            try
            {
                DataSet ds = new DataSet();
                string q = "Select * from BASINFO WHERE BASINFO.PersonalNo = @PersonalNo";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter adapter = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                AddParameter(adapter, "@PersonalNo", personalNo);
                adapter.Fill(ds);             

                // NewRow builds a detached row with the table's columns. It is never added to the
                // table here and only reaches the database if a caller passes it to SetBasInfo.
                DataRow basInfoRow = ds.Tables["Table"].NewRow();
                // Only the no-match case gets these defaults. Each named column must exist in
                // BASINFO, or the indexer throws and the method returns null.
                if (ds.Tables["Table"].Rows.Count == 0)
                {
                    basInfoRow["PersonalNo"] = "";
                    basInfoRow["Name"] = "";
                    basInfoRow["StreetAddress"] = "";
                    basInfoRow["ZipCode"] = "";
                    basInfoRow["City"] = "";
                    basInfoRow["TelephoneNo"] = "";
                    basInfoRow["TelephoneNoArb"] = "";					
                    basInfoRow["CustomNo"] = "";
                    basInfoRow["Sate"] = "";
                    basInfoRow["Arkiverad"] = 0;		
                    basInfoRow["ExtraText3"] = "";
                    basInfoRow["ExtraText4"] = "";
                    basInfoRow["ExtraText5"] = "";
                    basInfoRow["ExtraText9"] = "";
                    basInfoRow["ExtraText11"] = "";
                    basInfoRow["ExtraText13"] = "";
                    basInfoRow["ExtraText14"] = 0;
                    basInfoRow["ExtraText15"] = 0;		
                    basInfoRow["Id"] = 0;  
                    basInfoRow["Losenord"] = "";
                    basInfoRow["NoAdressFormat"] = 0;
                    basInfoRow["String1"] = "";
                    basInfoRow["String2"] = "";
                    basInfoRow["String3"] = "";
                    basInfoRow["Locked"] = 0;
                    basInfoRow["LockedBy"] = "";

                    basInfoRow["ExtraNum1"] = 0;
                    basInfoRow["ExtraNum2"] = 0;
                    basInfoRow["ExtraNum3"] = 0;
                    basInfoRow["ExtraNum4"] = 0;
                    basInfoRow["ExtraNum5"] = 0;
                    basInfoRow["ExtraNum6"] = 0;
                    basInfoRow["ExtraNum7"] = 0;
                    basInfoRow["ExtraNum8"] = 0;
                    basInfoRow["ExtraNum9"] = 0;
                    basInfoRow["ExtraNum10"] = 0;
                    basInfoRow["ExtraNum11"] = 0;
                    basInfoRow["ExtraNum12"] = 0;
                    basInfoRow["ExtraNum13"] = 0;
                    basInfoRow["ExtraNum14"] = 0;
                    basInfoRow["ExtraNum15"] = 0;

                    basInfoRow["Civilstand"] = 0;
                }

                conn.Close();

                // With two or more matches, the new row is returned without the defaults above, so
                // its columns hold DBNull or schema defaults.
                if (ds.Tables["Table"].Rows.Count == 1)
				{
                    return ds.Tables["Table"].Rows[0];
				}
				else
					return basInfoRow;
            }
            catch (Exception)
            {
                QuickMessage.Show("Kontrollera att Klient 2017 är korrekt installerad!");
                return null;
            }
        }

        /// <summary>
        /// Returns every HANDLAGGARE row sorted by the Handlaggare column, or null on failure. An
        /// empty table is a valid result.
        /// </summary>
        public static DataTable GetHandlaggareList()
        {
            IDbConnection conn = null;
            try
            {
                DataSet ds = new DataSet();
                string q = "Select * from HANDLAGGARE Order by Handlaggare";
                conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                GetGenericDataAdapter((bool)GetDataBaseType(), q, conn).Fill(ds);              
                // The DataSet is disconnected, so the returned table stays usable after the
                // connection is closed.
                DataTable handlaggare = ds.Tables["Table"];
                conn.Close();

                return handlaggare;
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel i funktionen GetHandlaggareList. Kontrollera att Klient är korrekt installerad!");
                if (conn != null)
                    conn.Close();
                return null;
            }
        }

        /// <summary>
        /// Returns the single HANDLAGGARE row whose Handlaggare equals the name. Otherwise it
        /// returns a detached blank row. With the default empty name, it normally returns the blank
        /// row unless a row has an empty Handlaggare.
        /// </summary>
        public static DataRow GetHandlaggare(string name = "")
        {
            IDbConnection conn = null;
            try
            {
                DataSet ds = new DataSet();
                string q = "Select * from HANDLAGGARE Where Handlaggare = @Handlaggare";
                conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter adapter = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                AddParameter(adapter, "@Handlaggare", name);
                adapter.Fill(ds);               

                DataRow handlaggareRow = ds.Tables["Table"].NewRow();
                // Fills the blank row by position. For example, i = 7 gets 0, i = 10 gets "" and i
                // = 28 gets 0. The table must have numeric-compatible columns at those positions,
                // or the assignment throws and null is returned.
                for (int i = 0; i < handlaggareRow.ItemArray.Length; i++)
                {
                    // && binds tighter than ||, so this reads (6 <= i <= 9) or i == 28.
                    if (i >= 6 && i <= 9 || i == 28)
                    {
                        handlaggareRow[i] = 0;
                    }
                    else
                    {
                        handlaggareRow[i] = "";
                    }
                }
                conn.Close();

                if (ds.Tables["Table"].Rows.Count == 1)
                {
                    return ds.Tables["Table"].Rows[0];
                }
                else
                    return handlaggareRow;
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel i funktionen GetHandlaggare. Kontrollera att Klient är korrekt installerad!");
                if (conn != null)
                    conn.Close();
                return null;
            }
        }
            
        /// <summary>
        /// Inserts or updates one BASINFO row from basInfoRow, matching columns by position. Column
        /// 0 is treated as the personal number and must be exactly 11 characters. For example, a
        /// 10- or 12-character value returns false before any database access. Returns true once
        /// Update succeeds and false after a shown error.
        /// </summary>
        public static bool SetBasInfo(DataRow basInfoRow)
        {
            if (basInfoRow[0].ToString().Length != 11)
            {
                return false;
            }
            try
            {              
                string q = "SELECT * FROM BASINFO";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter iDbda = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                DataSet ds = new DataSet("BASINFO");
                // FillSchema loads the primary key so Rows.Find can work below. Fill then loads
                // every BASINFO row into memory.
                iDbda.FillSchema(ds, SchemaType.Source);
                iDbda.Fill(ds);
                DataTable table = ds.Tables["Table"];
                DataRow newRow = table.NewRow();
                string personalNo = basInfoRow.ItemArray[0].ToString();

                // PersonNoExist opens its own second connection. If it reports false, even because
                // of duplicate rows or a failure, the row is inserted.
                if (PersonNoExist(basInfoRow.ItemArray[0].ToString()) == false)
                {
                    for (int i = 0; i < basInfoRow.ItemArray.Length; i++)
                    {
                        // Copies by position, so basInfoRow needs the same column order and a
                        // count no larger than BASINFO's. A row from GetBasInfo has that layout
                        // because it comes from SELECT * on the same table.
                        newRow[i] = basInfoRow[i];
                    }
                    table.Rows.Add(newRow);
                }
                else
                {
                    // Rows.Find looks the number up by the primary key loaded by FillSchema. It
                    // returns null when no row matches, and BeginEdit then throws into the catch,
                    // which returns false.
                    newRow = table.Rows.Find(basInfoRow.ItemArray[0].ToString());
                    newRow.BeginEdit();
                    for (int i = 0; i < basInfoRow.ItemArray.Length; i++)
                    {
                        newRow[i] = basInfoRow[i];
                    }
                    newRow.EndEdit();
                }

                // Creating the builder attaches it to the adapter so Update can generate INSERT
                // and UPDATE commands. The object does not need to be stored.
                if ((bool)GetDataBaseType())
                    new OleDbCommandBuilder(iDbda as OleDbDataAdapter);
                else
                    new SqlCommandBuilder(iDbda as SqlDataAdapter);

                // Update sends only changed rows, so exactly one INSERT or UPDATE is issued for
                // the row handled above.
                iDbda.Update(ds);
                conn.Close();

                return true;
            }
            catch (Exception err)
            {
                QuickMessage.Show("Fel i funktionen SetBasInfo. \nFelmeddelande = " + err.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns the APPDATA row for the number and program, or a detached default row when none
        /// exists. It returns null on error. The default row already carries the given number and
        /// program name, so it can be saved with SetAppData as it is.
        /// </summary>
        public static DataRow GetAppData(string personalNo, string winProg)
        {
            try
            {
                DataSet ds = new DataSet();
                string q = "Select * from APPDATA WHERE " +
                " APPDATA.PersonalNo = @PersonalNo" +
                " AND APPDATA.ProgramName = @ProgramName";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter adapter = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                AddParameter(adapter, "@PersonalNo", personalNo);
                AddParameter(adapter, "@ProgramName", winProg);
                adapter.Fill(ds);
                DataRow appDataRow = ds.Tables["Table"].NewRow();

                if (ds.Tables["Table"].Rows.Count == 0)
                {
                    // Default values for a missing row: the number and program come from the
                    // arguments, Status starts at 32, and all other columns are "" or 0. Each
                    // named column must exist, or the catch returns null.
                    appDataRow["PersonalNo"] = personalNo;
                    appDataRow["Rakenskapsar"] = "";
                    appDataRow["ForegaendeRakenskapsar"] = "";
                    appDataRow["ProgramName"] = winProg;
                    appDataRow["DatumEjPaborjad"] = "";
                    appDataRow["DatumPaborjad"] = "";
                    appDataRow["DatumFardig"] = "";
                    appDataRow["DatumLamnadTillSKM"] = "";
                    appDataRow["Status"] = 32;
                    appDataRow["Comments"] = "";
                    appDataRow["FilNamn"] = "";
                    appDataRow["NoterasIWinKlient"] = 0;
                    appDataRow["ProgramText"] = "";
                    appDataRow["ProgramPath"] = "";
                    appDataRow["Id"] = 0;
                    appDataRow["Deklarationsombud"] = 0;
                    appDataRow["OKToExport"] = 0;
                    appDataRow["EgenForsamlingsSkatt"] = 0;
                    appDataRow["OrgNo"] = "";
                    appDataRow["ForetagsNamn"] = "";
                    appDataRow["DatumKontrollerad"] = "";
                    appDataRow["AvsnittIndelningFile"] = "";
                    appDataRow["wyAvsnittIndelningFile"] = "";
                    appDataRow["KontoPlan"] = 0;
                    appDataRow["Fordelningsnyckel"] = 0;
                    appDataRow["ExportedSRUDate"] = "";
                    appDataRow["ExtraText1"] = "";
                    appDataRow["ExtraText2"] = "";
                    appDataRow["ExtraText3"] = "";
                    appDataRow["ExtraNum1"] = 0;
                    appDataRow["ExtraNum2"] = 0;
                    appDataRow["ExtraNum3"] = 0;

                    appDataRow["Anstand"] = 0;
                    appDataRow["LamnasViaSRU"] = 0;
                    appDataRow["SRULamnad"] = 0;
                    appDataRow["MedlemISvenskaKyrkan"] = 0;
                    appDataRow["EgenKommunalSkatt"] = 0;
                    appDataRow["Kommun"] = "";
                    appDataRow["Forsamling"] = "";
                    appDataRow["LfkKod"] = 0;
                    appDataRow["KommunSkatt"] = 0;
                    appDataRow["ForsamlSkatt"] = 0;
                    appDataRow["BegravSkatt"] = 0;
                    appDataRow["AnstandsDatumEnligtPlan"] = "";
                    appDataRow["AnstandsDatumIndividuellt"] = "";
                    appDataRow["DatumSRULamnad"] = "";
                    appDataRow["MainForm"] = "";
                }

                conn.Close();

                // Two or more matches return the new row without the defaults above.
                if (ds.Tables["Table"].Rows.Count == 1)
				{
                    return ds.Tables["Table"].Rows[0];
				}
				else
					return appDataRow;
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel i kommunikationen med databasen.  Kontrollera att Klient är korrekt installerad!");
                return null;
            }
        }

        /// <summary>
        /// Inserts or updates one APPDATA row. Position 0 is read as the program name and position
        /// 1 as the personal number. The number must be 11 characters and already exist in BASINFO,
        /// otherwise the method returns false without writing.
        /// </summary>
        public static bool SetAppData(DataRow appDataRow)
        {
            string personalNo = appDataRow[1].ToString();
            string progName = appDataRow.ItemArray[0].ToString();

            if (personalNo.Length != 11)
            {
                return false;
            }
            if (PersonNoExist(personalNo) == false)
            {
                return false;
            }
            try
            {
                string q = "SELECT * FROM APPDATA";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter iDbda = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                DataSet ds = new DataSet("APPDATA");
                // FillSchema brings in the primary key if the table has one, and Fill loads every
                // APPDATA row.
                iDbda.FillSchema(ds, SchemaType.Source);
                iDbda.Fill(ds);
                DataTable table = ds.Tables["Table"];

                // With no primary key in the schema, an ALTER TABLE adds one on (ProgramName,
                // PersonalNo). The command runs on a second connection from GetGenericConnection,
                // not on conn.
                if (table.PrimaryKey.Length == 0)
                {
                    IDbCommand dbCommand;
                    if ((bool)GetDataBaseType())
                        dbCommand = new OleDbCommand(GetAlterTableString(true), GetGenericConnection((bool)GetDataBaseType()) as OleDbConnection);
                    else
                        dbCommand = new SqlCommand(GetAlterTableString(true), GetGenericConnection((bool)GetDataBaseType()) as SqlConnection);
                    dbCommand.ExecuteNonQuery();
                    // This closes only the first connection. The adapter's Update opens a closed
                    // connection itself and closes it again afterwards.
                    conn.Close();
                }

                DataRow newRow = table.NewRow();

                // AppDataExist opens its own connection and decides between adding a new row and
                // editing the existing one.
                if (AppDataExist(personalNo, progName) == false)
                {
                    for (int i = 0; i < appDataRow.ItemArray.Length; i++)
                    {
                        newRow[i] = appDataRow[i];
                    }
                    table.Rows.Add(newRow);
                }
                else
                {
                    // Sets the in-memory key to positions 0 and 1, so Find takes two values in
                    // that order: program name first, then personal number. For example, Find(new
                    // object[]{ programName, personalNo }).
                    table.PrimaryKey = new DataColumn[] { table.Columns[0], table.Columns[1] };
                    // Returns null when no row matches both values. BeginEdit then throws, and the
                    // catch returns false.
                    newRow = table.Rows.Find(new object[]{appDataRow.ItemArray[0].ToString(), appDataRow.ItemArray[1].ToString()});
                    newRow.BeginEdit();
                        for (int i = 0; i < appDataRow.ItemArray.Length; i++)
                        {
                            newRow[i] = appDataRow[i];
                        }
                    newRow.EndEdit();
                }
                if ((bool)GetDataBaseType())
                    new OleDbCommandBuilder(iDbda as OleDbDataAdapter);
                else
                    new SqlCommandBuilder(iDbda as SqlDataAdapter);

                // Only the one added or edited row is written, using commands generated by the
                // builder created above.
                iDbda.Update(ds);
                conn.Close();
            }
            catch (Exception err)
            {
                QuickMessage.Show("Fel i funktionen SetAppData. \nFelmeddelande = " + err.Message.ToString());

                return false;
            }
            return true;
        }

        /// <summary>
        /// True only when exactly one FAAB row matches both the number and PersonalNoFtg.
        /// SetFaabList uses this to choose insert or update.
        /// </summary>
        public static bool FaabFTGExist(string PersonalNo, string PersonalNoFtg)
        {
            try
            {
                DataSet ds = new DataSet();
                string q = "Select * from FAAB WHERE PersonalNo = @PersonalNo AND PersonalNoFtg = @PersonalNoFtg";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter adapter = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                AddParameter(adapter, "@PersonalNo", PersonalNo);
                AddParameter(adapter, "@PersonalNoFtg", PersonalNoFtg);
                adapter.Fill(ds);
                conn.Close();			

                if (ds.Tables["Table"].Rows.Count == 1)
                {
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                QuickMessage.Show("Fel i funktionen FaabFTGExist. Kontrollera att Klient är korrekt installerad!");
                    return false;
            }
        }

        /// <summary>
        /// Returns every FAAB row for the number, which may be an empty table, or null on failure.
        /// </summary>
        public static DataTable GetFaabList(string PersonalNo)
        {
            IDbConnection conn = null;
            try
            {
                DataSet ds = new DataSet();
                string q = "Select * from FAAB WHERE " +
                "PersonalNo = @PersonalNo";
                conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter adapter = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                AddParameter(adapter, "@PersonalNo", PersonalNo);
                adapter.Fill(ds);              
                DataTable faabList = ds.Tables["Table"];
                conn.Close();

                return faabList;
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel i funktionen GetFaabList. Kontrollera att Klient är korrekt installerad!");
                if (conn != null)
                    conn.Close();
                return null;
            }
        }

        /// <summary>
        /// Inserts or updates one FAAB row. Positions 0 and 2 of faabListRow are the number and
        /// PersonalNoFtg used to check whether the row exists. Returns true after Update succeeds
        /// and false after a shown error.
        /// </summary>
        public static bool SetFaabList(DataRow faabListRow)
        {
            try
            {
                string q = "SELECT * FROM FAAB";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter iDbda = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                DataSet ds = new DataSet("FAAB");
                iDbda.FillSchema(ds, SchemaType.Source);
                iDbda.Fill(ds);
                DataTable table = ds.Tables["Table"];
                DataRow newRow = table.NewRow();

                if (FaabFTGExist(faabListRow.ItemArray[0].ToString(), faabListRow.ItemArray[2].ToString()) == false)
                {
                    for (int i = 0; i < faabListRow.ItemArray.Length; i++)
                    {
                        newRow[i] = faabListRow[i];
                    }
                    table.Rows.Add(newRow);
                }
                else
                {
                    // Find with two values needs the schema key from FillSchema to have exactly
                    // two columns, matching positions 0 and 2 in key order. Otherwise Find throws
                    // and the catch returns false.
                    newRow = table.Rows.Find(new object[] { faabListRow.ItemArray[0].ToString(), faabListRow.ItemArray[2].ToString() });
                    newRow.BeginEdit();
                    for (int i = 0; i < faabListRow.ItemArray.Length; i++)
                    {
                        newRow[i] = faabListRow[i];
                    }
                    newRow.EndEdit();
                }

                if ((bool)GetDataBaseType())
                    new OleDbCommandBuilder(iDbda as OleDbDataAdapter);
                else
                    new SqlCommandBuilder(iDbda as SqlDataAdapter);

                iDbda.Update(ds);
                conn.Close();
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel i funktionen SetFaabList.  Kontrollera att Klient är korrekt installerad!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the ALTER TABLE text that adds (add = true) or drops the PK_APPDATA key. For OLE
        /// DB, the table is qualified with the database file path. For SQL Server, the plain table
        /// name is used. In this class it is called only with true, from SetAppData.
        /// </summary>
        private static string GetAlterTableString(bool add)
        {
            try
            {
                ModifyRegistry myRegistry = new ModifyRegistry();
                myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\mappar\\data";
                // Inställningar för Besked 2017 platsen for DataBas <---
                string ConString = myRegistry.Read("");
                // The folder read from the registry gets the file name appended. For example,
                // C:\Data becomes C:\Data\db2017.mdb, which is placed inside the brackets of the
                // statement below.
                ConString = ConString + "\\db2017.mdb";

                if ((bool)GetDataBaseType())
                {
                    if (add)
                        return "ALTER TABLE [" + ConString + "].[APPDATA] ADD CONSTRAINT PK_APPDATA PRIMARY KEY (ProgramName, PersonalNo)";
                    else
                        return "ALTER TABLE [" + ConString + "].[APPDATA] DROP CONSTRAINT [PK_APPDATA]";
                }
                else
                {
                    if (add)
                        return "ALTER TABLE APPDATA ADD CONSTRAINT PK_APPDATA PRIMARY KEY (ProgramName, PersonalNo)";
                    else
                        return "ALTER TABLE APPDATA DROP CONSTRAINT [PK_APPDATA]";
                }
            }
            catch
            {
                QuickMessage.Show("Fel i funktionen GetAlterTableString.  Kontrollera att Klient är korrekt installerad!");
                return "";
            }
        }
		
		/// <summary>
		/// Checks that the settings needed for a connection are present, without opening anything.
		/// It returns false when no type is set. For OLE DB, it returns false when the data folder
		/// setting is empty or the file is missing. For SQL, it returns false when the server or
		/// database name is empty.
		/// </summary>
		public static bool IsConnectionOK()
		{
			try
			{
				object dbType = GetDataBaseType(); 
				if (dbType == null) 
				{
					return false;
				} 
				if ((bool) dbType) 
				{
					// rutin för access
					string strConnect = "Provider=Microsoft.JET.OLEDB.4.0;data source=";
					ModifyRegistry myRegistry = new ModifyRegistry();
					myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\mappar\\data";
					string ConString = myRegistry.Read("");
					if (ConString != "" && ConString != null)
					{
						ConString = ConString + "\\db2017.mdb";
                        if (!File.Exists(ConString))
                            return false;
						strConnect = strConnect + strConnect + ConString;
						// Constructing a connection does not open it, so no login or file access
						// is tried and the check below always passes.
						OleDbConnection conn = new OleDbConnection(strConnect);
						if (conn != null)
						{
							return true;
						}
						else
							return false;
					}
					else
						return false;
				}
				else 
				{
					// rutin för annan databas
					ModifyRegistry myRegistry = new ModifyRegistry();
					myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\databas\\anvandarnamn";
					string anvName = myRegistry.Read("");
					myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\databas\\losenord";
					string losenord = myRegistry.Read("");
                    myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\databas\\server";
                    string server = myRegistry.Read("");
                    myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\databas\\namn";
                    string namn = myRegistry.Read("");

                    // Both the server and the database name are required. A missing user name or
                    // password is not checked here.
                    if (server == "" || namn == "")
                    {
                        QuickMessage.Show("Ingen kontakt med SQL-databasen. Kontrollera inställningarna.", "Fel i kommunikation med databasen", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
                        return false;
                    }
					
					SqlConnection sqlConnection = new SqlConnection("Server=" + server + 
                        ";Database=" + namn + 
						";Trusted_Connection=Yes");
					if (sqlConnection != null)
					{
						return true;
					}
					else
						return false;
				}
			}
			catch (Exception)
			{
				QuickMessage.Show("Fel i funktionen IsConnectionOK. Kontrollera att Klient är korrekt installerad!");
				return false;
			}
		}

        /// <summary>
        /// Returns an opened connection of the configured kind, or null. Passing true gives OLE DB
        /// on the file in the data folder. Passing false gives SQL Server built from the registry
        /// settings. The caller owns the returned connection and must close it. Failures are shown
        /// to the user and returned as null, never thrown.
        /// </summary>
        public static IDbConnection GetGenericConnection(object type)
        {
            string msg = "";
            try
            {
                if (type == null)
                    return null;
                if ((bool) type) 
                {
                    // rutin för access
                    string strConnect = "Provider=Microsoft.JET.OLEDB.4.0;data source=";
                    ModifyRegistry myRegistry = new ModifyRegistry();
                    myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\mappar\\data";
                    string ConString = myRegistry.Read("");
                    if (ConString != "" && ConString != null)
                    {
                        ConString = ConString + "\\db2017.mdb";
                        if (!File.Exists(ConString))
                            return null;
                        // The message is built before Open so the catch can name the folder. For
                        // example, C:\Data\db2017.mdb gives the folder C:\Data by cutting off the
                        // file name.
                        msg = "Fel med filen " + ConString + ". Möjlig felkälla:\nKontrollera rättigheter för mappen " + ConString.Remove(ConString.IndexOf("\\db2017.mdb"));
                        strConnect = strConnect + strConnect + ConString;
                        OleDbConnection conn = new OleDbConnection(strConnect);
                        conn.Open();
                        return conn;
                    }
                    else
                        return null;
                }
                else 
                {
                    // rutin för annan databas
                    ModifyRegistry myRegistry = new ModifyRegistry();
                    myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\databas\\anvandarnamn";
                    string anvName = myRegistry.Read("");
                    myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\databas\\losenord";
                    string losenord = myRegistry.Read("");
                    myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\databas\\server";
                    string server = myRegistry.Read("");
                    myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\databas\\namn";
                    string namn = myRegistry.Read("");

                    // Missing server or database settings show a warning and return null before
                    // any connection attempt.
                    if (server == "" || namn == "") 
                    {
                        QuickMessage.Show("Ingen kontakt med SQL-databasen. Kontrollera inställningarna.", "Fel i kommunikation med databasen", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
                        return null;
                    }
					SqlConnection sqlConnection = null;
                    // Only when both user name and password are empty is Windows authentication
                    // used. Otherwise a SQL login is used, even if one of the two values is empty.
                    if (anvName == "" && losenord == "")
                    {
                        sqlConnection = new SqlConnection("Server=" + server +
                            ";Database=" + namn +
                            ";Trusted_Connection=Yes");
                    }
                    else 
                    {
                        sqlConnection = new SqlConnection("user id=" + anvName + ";" +
                                                            "password=" + losenord + ";server=" + server + ";database=" + namn);
                    }

                    sqlConnection.Open();
                    return sqlConnection;
                }
            }
            catch (Exception err)
            {
                // A message containing "Login failed", as SQL Server reports it, gets its own
                // credentials warning. Other errors show the folder hint when one was prepared, or
                // the raw exception text.
                if (err.Message.Contains("Login failed") == true)
                {
                    QuickMessage.Show("Inloggning mot databasen misslyckades. Kontrollera användarnamn och lösenord!", "Fel inloggningsuppgifter", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
                }
                else if (msg != "")
                    QuickMessage.Show("Fel i funktionen GetGenericConnection. \n" + msg);
                else
                    QuickMessage.Show("Fel i funktionen GetGenericConnection. \nFelmeddelande = " + err.Message.ToString());

                return null;
            }
        }

        /// <summary>
        /// Creates an OLE DB or SQL adapter for the query. The connection is cast with "as", so a
        /// connection of the other kind becomes null. Callers pass the same GetDataBaseType value
        /// they used to open conn.
        /// </summary>
        public static IDbDataAdapter GetGenericDataAdapter(bool access, string question, IDbConnection conn)
        {
            try
            {
                if (access)
                    return new OleDbDataAdapter(question, conn as OleDbConnection);
                else
                    return new SqlDataAdapter(question, conn as SqlConnection);
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel i funktionen GetGenericDataAdapter.  Kontrollera att Klient är korrekt installerad!");
                return null;
            }
        }	

        /// <summary>
        /// Adds one value to the adapter's select command, turning null into "". OLE DB binds by
        /// order, not by name, so calls must follow the order of the placeholders in the query
        /// text.
        /// </summary>
        private static void AddParameter(IDbDataAdapter adapter, string name, string value)
        {
            IDbDataParameter parameter = adapter.SelectCommand.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? "";
            adapter.SelectCommand.Parameters.Add(parameter);
        }
		
		/// <summary>
		/// Maps the registry type setting to a tri-state value: null when it is missing or empty,
		/// true for "1" (OLE DB file database), and false for any other text, such as "0" or "2"
		/// (SQL Server). Callers test for null before casting to bool.
		/// </summary>
		public static object GetDataBaseType()
		{
			try
			{
				ModifyRegistry myRegistry = new ModifyRegistry();						
				myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\databas\\typ";
				string type = myRegistry.Read("");
                if (string.IsNullOrEmpty(type))
                    return null;
                else
                    if (type == "1")
                        return true;
                    else
                        return false;
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel i funktionen GetDataBaseType.  Kontrollera att Klient är korrekt installerad!");
                return null;
            }        
		}

        /// <summary>
        /// Adds a HANDLAGGARE row (update = false) or edits the one whose primary key equals
        /// position 0 (update = true). Values are copied by position. Returns false after a shown
        /// error, including when no row with that key exists in update mode.
        /// </summary>
        public static bool AddOrUpdateHandlaggare(DataRow handlaggareRow, bool update = false)
        {
            try
            {
                string q = "SELECT * FROM HANDLAGGARE";
                IDbConnection conn = GetGenericConnection(GetDataBaseType());
                if (conn == null)
                {
                    throw new Exception();
                }
                IDbDataAdapter iDbda = GetGenericDataAdapter((bool)GetDataBaseType(), q, conn);
                DataSet ds = new DataSet("HANDLAGGARE");
                iDbda.FillSchema(ds, SchemaType.Source);
                iDbda.Fill(ds);
                DataTable table = ds.Tables["Table"];
                DataRow newRow = table.NewRow();
                if (!update)
                {
                    // Insert mode copies every position and does not check for an existing row, so
                    // a duplicate key makes Update throw and the method return false.
                    for (int i = 0; i < handlaggareRow.ItemArray.Length; i++)
                    {
                        newRow[i] = handlaggareRow[i];
                    }
                    table.Rows.Add(newRow);
                }
                else
                {
                    newRow = table.Rows.Find(handlaggareRow.ItemArray[0].ToString());
                    newRow.BeginEdit();
                    for (int i = 0; i < handlaggareRow.ItemArray.Length; i++)
                    {
                        // In update mode, position 9 is skipped, so the stored value at that
                        // position is kept whatever the caller passes.
                        if (i != 9)
                            newRow[i] = handlaggareRow[i];
                    }
                    newRow.EndEdit();
                }

                if ((bool)GetDataBaseType())
                    new OleDbCommandBuilder(iDbda as OleDbDataAdapter);
                else
                    new SqlCommandBuilder(iDbda as SqlDataAdapter);

                iDbda.Update(ds);
                conn.Close();
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel i funktionen AddNewHandlaggare.  Kontrollera att Klient är korrekt installerad!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the given statement text as is with ExecuteNonQuery on the OLE DB database. It
        /// returns false, without running anything, when the type is missing or SQL, when no
        /// connection can be opened, or when the statement fails.
        /// </summary>
        public static bool ExecuteQuestion(string query)
        {
            if (GetDataBaseType() == null || (bool)(GetDataBaseType()) == false)
            {
                return false;
            }
            OleDbConnection connection = GetOleDbConnection(GetDataBaseType());
            try
            {
                if (connection == null)
                {
                    throw new Exception();
                }
                // The number of affected rows is ignored, so a statement that matches nothing
                // still returns true.
                new OleDbCommand(query, connection).ExecuteNonQuery();
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel i funktionen ExecuteQuestion.  Kontrollera att Klient är korrekt installerad!");
                return false;
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }
            return true;
        }

        /// <summary>
        /// Stores a file name in the APPDATA row for the number and program. It returns false when
        /// the type is missing or SQL, when no connection opens, or on error. A row that does not
        /// exist is not an error, because the update simply affects nothing.
        /// </summary>
        public static bool SetFileNameToDataBase(string FileName, string PersonalNo, string programName)
        {
            if (GetDataBaseType() == null || (bool)(GetDataBaseType()) == false)
            {
                return false;
            }
            OleDbConnection connection = GetOleDbConnection(GetDataBaseType());
            try
            {
                if (connection == null)
                {
                    return false;
                }
                // The three "?" markers are bound by position in this order: file name, number,
                // program. The AddWithValue calls below follow that order.
                OleDbCommand myCommand = new OleDbCommand("UPDATE APPDATA SET Filnamn = ? WHERE PersonalNo = ? AND ProgramName = ?", connection);
                myCommand.Parameters.AddWithValue("@Filnamn", FileName ?? "");
                myCommand.Parameters.AddWithValue("@PersonalNo", PersonalNo ?? "");
                myCommand.Parameters.AddWithValue("@ProgramName", programName ?? "");
                myCommand.ExecuteNonQuery();
                connection.Close();
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel i funktionen SetFileNameToDataBase.  Kontrollera att Klient är korrekt installerad!");
                connection.Close();
                return false;
            }
            finally
            {
                if (connection != null)
                    connection.Close();
            }
            return true;
        }

        /// <summary>
        /// Opens a connection to the OLE DB file database when type is true and the data folder
        /// setting and file exist. Every other case returns null, including the SQL type. The
        /// caller must close the returned connection.
        /// </summary>
        public static OleDbConnection GetOleDbConnection(object type)
        {
            try
            {
                bool isMdb = true;
                if (type == null)
                    return null;
                isMdb = (bool)type;
                if (isMdb)
                {
                    // rutin för access
                    string strConnect = "Provider=Microsoft.JET.OLEDB.4.0;data source=";
                    ModifyRegistry myRegistry = new ModifyRegistry();
                    myRegistry.SubKey = "Software\\BL\\BL Klient\\BL Klient Besk 2017\\mappar\\data";
                    string conString = myRegistry.Read("");
                    if (conString != "" && conString != null)
                    {
                        conString = conString + "\\db2017.mdb";
                        if (File.Exists(conString))
                        {
                            strConnect = strConnect + strConnect + conString;
                            OleDbConnection conn = new OleDbConnection(strConnect);
                            conn.Open();
                            return conn;
                        }
                    }
                    else
                        return null;
                }
                else
                    return null;
                // Reached when the folder setting is present but the database file does not exist.
                return null;
            }
            catch
            {
                QuickMessage.Show("Fel i funktionen GetGenericConnection. Kontrollera att Klient är korrekt installerad!");
                return null;
            }
        }
    }     
}
