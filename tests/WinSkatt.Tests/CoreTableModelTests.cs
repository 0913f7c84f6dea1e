/*
 * Checks that a TableModel written and read back through FileSerializer gets its column types and
 * cell values back, including empty cells, and that a column type the loader does not handle is
 * refused.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using CoreFileSerializer;
using CoreTableModel;
using Xunit;

namespace WinSkatt.Tests
{
    public class CoreTableModelTests
    {
        // Written and read back as lines, the way FileSerializer writes and loads a client file.
        static List<object> WrittenAndLoaded(List<object> saveList)
        {
            var writer = new StringWriter();
            FileSerializer.Write(writer, saveList);
            var root = new List<object>();
            FileSerializer.Load(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(writer.ToString()))), root, root);
            // A table model's save list is one block, so the loaded model is the first entry of
            // the root.
            return (List<object>)root[0];
        }

        [Fact]
        public void TableSavedUnderSwedishCultureLoadsWithItsValuesAndEmptyCells()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
            var model = new TableModel();
            var id = Guid.NewGuid();
            var table = model.CreateTable("Depa", new[] { "Namn", "Kurs", "Sald", "Antal", "Id" },
                new object[] { typeof(string), typeof(double), typeof(bool), typeof(int), typeof(Guid) });
            table.Rows.Add("Aktie A", 1234.5, true, 3, id);
            // DBNull cells in the double and int columns must come back as DBNull, not as 0.
            table.Rows.Add("Aktie B", DBNull.Value, false, DBNull.Value, id);

            var loaded = new TableModel();
            loaded.FromSaveList(WrittenAndLoaded(model.GetAsSaveList()));

            var rows = loaded.GetTable("Depa").Rows;
            // The double, bool, int and Guid cells come back with their own types, so they compare
            // equal to the originals.
            Assert.Equal(new object[] { "Aktie A", 1234.5, true, 3, id }, rows[0].ItemArray);
            Assert.Equal(new object[] { "Aktie B", DBNull.Value, false, DBNull.Value, id }, rows[1].ItemArray);
        }

        [Fact]
        public void TableWithAColumnTypeTheLoaderDoesNotKnowIsRefused()
        {
            var model = new TableModel();
            model.CreateTable("Belopp", new[] { "Summa" }, new object[] { typeof(long) }).Rows.Add(5L);
            // A long column is written without complaint, but loading it throws
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => new TableModel().FromSaveList(WrittenAndLoaded(model.GetAsSaveList())));
        }
    }
}
