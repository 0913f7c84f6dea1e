/*
 * Checks that FileSerializer keeps the order and nesting of a save list, using blocks framed by
 * "~<~" and "~>~". One test writes a file laid out like a client file and reads it back. The other
 * feeds the loader text that ends inside an open block.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CoreFileSerializer;
using CoreTableModel;
using Xunit;

namespace WinSkatt.Tests
{
    public class CoreFileSerializerTests
    {
        /// <summary>
        /// Frames the values as one block, the way the model objects' save lists are framed.
        /// </summary>
        static List<object> Block(params string[] values)
        {
            var block = new List<object> { "~<~" };
            block.AddRange(values);
            block.Add("~>~");
            return block;
        }

        [Fact]
        public void ClientFileReadsBackInTheOrderItWasSaved()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
            var tables = new TableModel();
            tables.CreateTable("Aktier", new[] { "Namn", "Antal" }, new object[] { typeof(string), typeof(int) }).Rows.Add("Företaget AB", 120);

            // Laid out as WinSkattMain.SaveObjectsToFile lays out a client file: base info, forms,
            // app data, document settings, tables, an empty FÅAB list, declarations.
            var saveList = new List<object> { Block("556036-0793", "Företaget AB"), Block(), Block("2017"), Block(), tables.GetAsSaveList(), "~<~", new List<object>(), "~>~", Block() };
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sk7");
            FileSerializer.Serialize(file, saveList);
            List<object> loaded = FileSerializer.Deserialize(file, false);

            // The nine top-level entries include a loose "~<~", an empty list and "~>~", which
            // together load as a single empty block. That leaves 7 entries, with the markers
            // dropped on loading.
            Assert.Equal(7, loaded.Count);
            Assert.Equal(new object[] { "556036-0793", "Företaget AB" }, (List<object>)loaded[0]);
            Assert.Equal(new object[] { "2017" }, (List<object>)loaded[2]);
            Assert.Empty((List<object>)loaded[5]);
            var opened = new TableModel();
            opened.FromSaveList((List<object>)loaded[4]);
            Assert.Equal(new object[] { "Företaget AB", 120 }, opened.GetTable("Aktier").Rows[0].ItemArray);
        }

        [Fact]
        public void ACutOffFileWhoseLastBlockHasNoEndStopsAtTheEnd()
        {
            var root = new List<object>();
            var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes("556036-0793\n~<~\n2017\n")));

            // The ten-second wait guards against the loader waiting forever on a block that never
            // ends.
            Assert.True(Task.Run(() => FileSerializer.Load(reader, root, root)).Wait(10000));
            // The value before the block stays at the top level, and the open block is closed at
            // the end of the input and kept.
            Assert.Equal(new object[] { "556036-0793", new List<object> { "2017" } }, root);
        }
    }
}
