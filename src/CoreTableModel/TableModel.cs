/*
 * Keeps a list of DataTables and finds them by name, using DataTable.ToString(), which returns the
 * table name when no display expression is set. CreateTable is the only method here that adds a
 * table, and FromSaveList rebuilds the whole list through it. The other members clear, replace,
 * remove, count or search tables found by that name, or trim rows whose cells are all empty.
 * GetAsSaveList writes a flat sequence bracketed by "~<~" and "~>~" marker strings, while
 * FromSaveList reads lists that are already nested.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml.Serialization;

namespace CoreTableModel
{
    [Serializable]
    public class TableModel
    {
        
        /// <summary>
        /// Untyped list of DataTable objects that callers cast back on each read; the TableList
        /// property hands out this same instance, so entries can also be added or replaced from
        /// outside.
        /// </summary>
        [XmlElement]
        private ArrayList _tableList;
        
        public TableModel()
        {
            _tableList = new ArrayList();
        }

        /// <summary>
        /// If a table with this name already exists it is returned unchanged and the column
        /// arguments are ignored. Otherwise each columnType entry is cast to Type, pairing by index
        /// with columnName, so columnType needs at least as many entries.
        /// </summary>
        public DataTable CreateTable(string name, string[] columnName, object[] columnType)
        {
            DataTable dataTable = GetTable(name);
            if (dataTable != null)
            {
                return dataTable;
            }

            dataTable = new DataTable(name);
            dataTable.RemotingFormat = SerializationFormat.Binary;
            for (int i = 0; i < columnName.Length; i++)
            {
                dataTable.Columns.Add(columnName[i],(Type)columnType[i]);
            }
            dataTable.AcceptChanges();

            _tableList.Add(dataTable);

            return dataTable;
        }

        /// <summary>
        /// Clear removes rows but keeps columns. A non-empty list must hold strings naming existing
        /// tables, because a name GetTable cannot find gives null and Clear then throws. An empty
        /// list clears every table.
        /// </summary>
        public void ResetTables(ArrayList tableList)
        {
            if (tableList.Count > 0)
            {
                foreach (string tableName in tableList)
                {
                    DataTable dt = GetTable(tableName);
                    dt.Clear();
                }
            }
            else
            {
                foreach (DataTable dt in _tableList)
                {
                    dt.Clear();
                }
            }
        }

        /// <summary>
        /// Matches by reference, not by name, and removes only the first match; it does nothing
        /// when the table is absent.
        /// </summary>
        public void RemoveTable(DataTable table)
        {
            for (int i = 0; i < _tableList.Count; i++)
            {
                if (table == _tableList[i])
                {
                    _tableList.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Linear scan using ordinal, case-sensitive string equality; the first matching entry wins
        /// and null means none matched.
        /// </summary>
        public DataTable GetTable(string tableName)
        {
            for (int i = 0; i < _tableList.Count; i++)
            {
                if (tableName == _tableList[i].ToString())
                {
                    return _tableList[i] as DataTable;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns 0 both for a missing table and for an empty one, so callers cannot tell the two
        /// apart from this value.
        /// </summary>
        public int GetTableNoOfRows(string tableName)
        {
            for (int i = 0; i < _tableList.Count; i++)
            {
                if (tableName == _tableList[i].ToString())
                {
                    return (_tableList[i] as DataTable).Rows.Count;
                }
            }

            return 0;
        }

        // Replace the existing table
        public void SetTable(string tableName, DataTable table)
        {
            // Replaces every entry whose name matches, not only the first, and does nothing when
            // none match. The new table's own name is not checked, so later lookups find it under
            // that name.
            for (int i = 0; i < _tableList.Count; i++)
            {
                if (tableName == _tableList[i].ToString())
                {
                    _tableList[i] = table;
                }
            }
        }
       
        /// <summary>
        /// Case-sensitive match on ColumnName; -1 means no such column.
        /// </summary>
        public static int GetColumnIndex(string columnName, DataTable dataTable)
        {
            for (int i = 0; i < dataTable.Columns.Count; i++)
            {
                if (dataTable.Columns[i].ColumnName == columnName)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// A negative index, such as the -1 from GetColumnIndex, gives the literal text "NULL"; an
        /// index past the last column throws.
        /// </summary>
        public static string GetColumnName(int columnIndex, DataTable dataTable)
        {
            if (columnIndex < 0)
            {
                return "NULL";
            }
            return dataTable.Columns[columnIndex].ColumnName;
        }

        public ArrayList TableList
        {
            get { return _tableList; }
            set { _tableList = value; }
        }

        /// <summary>
        /// rowNo is reset to 0 first, so a miss also leaves 0 and only the return value tells a
        /// match from row 0. An empty search string returns false without scanning. Example: a
        /// match in the fourth row sets rowNo to 3. A DBNull or non-string cell makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public bool ExistString(string tableName, int columnNo, string s, ref int rowNo)
        {
            DataTable dataTable = null;
            bool exists = false;
  
            rowNo = 0;

            if (s == "")
            {
                return exists;
            }

            for (int i = 0; i < _tableList.Count; i++)
            {
                if (tableName == _tableList[i].ToString())
                {
                    dataTable = _tableList[i] as DataTable;

                    for (int j = 0; j < dataTable.Rows.Count; j++)
                    {
                        if ((string)dataTable.Rows[j][columnNo] == s)
                        {
                            rowNo = j;
                            return true;
                        }
                    }
                }
            }
            return exists;
        }

        /// <summary>
        /// Unboxing needs the cell to hold exactly a long, so an int column or a DBNull cell throws
        /// InvalidCastException instead of comparing.
        /// </summary>
        public bool ExistLong(string tableName, int columnNo, long s)
        {
            DataTable dataTable = null;
            bool exists = false;

            for (int i = 0; i < _tableList.Count; i++)
            {
                if (tableName == _tableList[i].ToString())
                {
                    dataTable = _tableList[i] as DataTable;

                    for (int j = 0; j < dataTable.Rows.Count; j++)
                    {
                        if ((long)dataTable.Rows[j][columnNo] == s)
                        {
                            return true;
                        }
                    }
                }
            }
            return exists;
        }

        /// <summary>
        /// Returns false and changes nothing if either table is null. Otherwise toTable is emptied,
        /// filled from fromTable by Merge, and AcceptChanges marks the merged rows unchanged.
        /// </summary>
        public bool CopyTable(DataTable fromTable, DataTable toTable)
        {
            bool returnValue = false;
            if (fromTable != null && toTable != null)
            {
                toTable.Clear();
                toTable.Merge(fromTable);
                toTable.AcceptChanges();
                return returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// A row is removed when every cell outside ignoreList is null or has empty text; DBNull
        /// counts as empty because its ToString is "". ignoreList holds column indexes, and null
        /// ignores none. If every column is ignored, every row is removed.
        /// </summary>
        public void TrimTable(DataTable table, List<int> ignoreList)
        {
            DataTable tab = table;

            for (int rowIndex = 0; rowIndex < tab.Rows.Count; rowIndex++)
            {
                DataRow row = tab.Rows[rowIndex];
                bool remove = true;
                for (int colIndex = 0; colIndex < row.ItemArray.Length; colIndex++)
                {
                    if (ignoreList != null && ignoreList.Contains(colIndex))
                    {
                        continue;
                    }
                    if (row[colIndex] != null && row[colIndex].ToString() != "")
                    {
                        remove = false;
                        break;
                    }
                }
                if (remove)
                {
                    tab.Rows.RemoveAt(rowIndex);
                    // RemoveAt shifts the following rows up, so stepping back re-examines the same
                    // index. Example: rows empty, empty, "x" remove index 0 twice and then keep
                    // "x".
                    rowIndex--;
                }
            }
        }

        /// <summary>
        /// Trims every table with no columns ignored.
        /// </summary>
        public void TrimAllTables()
        {
            for (int i = 0; i < TableList.Count; i++)
            {
                DataTable dt = (DataTable)TableList[i];
                TrimTable(dt, null);
            }
        }

        /// <summary>
        /// Cells and column types are stored as ToString text. Example: table "T" with string
        /// column "A" and one row "x" gives 16 entries: ~&lt;~, ~&lt;~, T, ~&lt;~, ~&lt;~, A,
        /// System.String, ~&gt;~, ~&gt;~, ~&lt;~, ~&lt;~, x, ~&gt;~, ~&gt;~, ~&gt;~, ~&gt;~.
        /// </summary>
        public List<object>  GetAsSaveList()
        {
            List<object> returnList = new List<object>();
            returnList.Add("~<~");
            for (int i = 0; i < TableList.Count; i++)
            {
                DataTable dataTable = TableList[i] as DataTable;
                returnList.Add("~<~");
                returnList.Add(dataTable.TableName);
                returnList.Add("~<~");
                for (int c = 0; c < dataTable.Columns.Count; c++)
                {
                    DataColumn dataColumn = dataTable.Columns[c];
                    returnList.Add("~<~");
                    returnList.Add(dataColumn.ColumnName);
                    returnList.Add(dataColumn.DataType.ToString());
                    returnList.Add("~>~");
                }
                returnList.Add("~>~");

                returnList.Add("~<~");
                for (int r = 0; r < dataTable.Rows.Count; r++)
                {
                    DataRow dataRow = dataTable.Rows[r];
                    returnList.Add("~<~");
                    for (int c = 0; c < dataRow.ItemArray.Length; c++)
                    {
                        returnList.Add(dataRow.ItemArray[c].ToString());
                    }
                    returnList.Add("~>~");
                }
                returnList.Add("~>~");
                returnList.Add("~>~");
            }
            returnList.Add("~>~");
            return returnList;
        }

        /// <summary>
        /// Each entry must be a List&lt;object&gt; holding the name, a column list of [name, type
        /// name] pairs, and a row list. Because the list is cleared first, CreateTable only finds
        /// an existing table when a name repeats, and the later rows are then added to that first
        /// table.
        /// </summary>
        public void FromSaveList(List<object> saveList)
        {
            TableList.Clear();
            for (int tableIndex = 0; tableIndex < saveList.Count; tableIndex++)
            {
                List<object> table = (List<object>)saveList[tableIndex];
                string tableName = (string)table[0];
                List<object> columns = (List<object>)table[1];
                List<object> rows = (List<object>)table[2];

                List<string> columnNames = new List<string>();
                List<object> columnTypes = new List<object>();

                for (int ci = 0; ci < columns.Count; ci++)
                {
                    List<object> column = columns[ci] as List<object>;
                    columnNames.Add((string)column[0]);
                    // Type.GetType resolves full names such as System.String, which matches the
                    // DataType.ToString text written by GetAsSaveList.
                    columnTypes.Add(Type.GetType((string)column[1]));
                }
                DataTable newTable = CreateTable(tableName, columnNames.ToArray(), columnTypes.ToArray());
                for (int ri = 0; ri < rows.Count; ri++)
                {
                    List<object> row = rows[ri] as List<object>;
                    DataRow newRow = newTable.NewRow();
                    for (int i = 0; i < row.Count; i++)
                    {
                        // For the non-string types, an empty value leaves the cell unset, so it
                        // keeps the column default.
                        string val = row[i].ToString();
                        Type t = null;
                        t = columnTypes[i] as Type;
                        if (t == typeof(string))
                        {
                            newRow[i] = val;
                        }
                        else if (t == typeof(double))
                        {
                            if (val != "")
                            {
                                // A "." becomes the current culture's decimal separator before
                                // parsing, so "1.5" still reads as 1.5 under a comma-decimal
                                // culture.
                                newRow[i] = double.Parse(val.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                            }
                        }
                        else if (t == typeof(bool))
                        {
                            if (val != "")
                            {
                                newRow[i] = bool.Parse(val);
                            }
                        }
                        else if (t == typeof(int))
                        {
                            if (val != "")
                            {
                                newRow[i] = int.Parse(val);
                            }
                        }
                        else if (t == typeof(Guid))
                        {
                            if (val != "")
                            {
                                newRow[i] = Guid.Parse(val);
                            }
                        }
                        else
                        {
                            // Only string, double, bool, int and Guid columns can be loaded; any
                            // other type stops the load with NotSupportedException.
                            throw new NotSupportedException();
                        }
                    }
                    newTable.Rows.Add(newRow);
                }

                columnNames.Clear();
                columnTypes.Clear();
            }
        }
    }
}
