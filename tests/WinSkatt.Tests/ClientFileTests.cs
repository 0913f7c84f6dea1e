/*
 * Checks that a client file can be saved and read back. The test builds the save blocks of the
 * base info, form model, app data, document settings and table model, then adds a company and a
 * declaration status, each wrapped in block markers. FileSerializer writes them to a temporary
 * .sk7 file and reads them back, and each object is rebuilt from its block so its values can be
 * compared.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using CoreFileSerializer;
using CoreFormModel;
using CoreInfo;
using CoreTableModel;
using DocumentSettings;
using Forms;
using WinSkattFaab;
using WinSkattInfo;
using Xunit;

namespace WinSkatt.Tests
{
    public class ClientFileTests
    {
        public ClientFileTests()
        {
            // xUnit builds a fresh instance for each test, so every test runs with the Swedish
            // culture set on its thread.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
        }

        [Fact]
        public void SavedClientFileReadsBackWithTablesCompaniesAndStatuses()
        {
            var basInfo = new BasInfo { ProgramVersion = "2017.7.103", PersonNo = "19121212-1212", Name = "Test Testsson", Comments = "rad 1\nrad 2" };
            var tables = new TableModel();
            DataTable table = tables.CreateTable("Transaktioner", new[] { "GUID", "Namn" }, new object[] { typeof(string), typeof(string) });
            table.Rows.Add("g1", "Aktie A");
            var company = new ForetagFAAB { Namn = "Test AB", OrgNr = "556000-0000" };
            var status = new P_BILAGEHANTERARE.DeklarationObjects("Klar", "rad", "status", true, false, 2, 5, 7, 1);

            // The blocks in the order WinSkattConversionManager.GetSaveList writes them and GetLoadList reads them
            // (that class and P_BILAGEHANTERARE have WPF-typed members, so they do not load under Mono).
            var saveList = new List<object> { basInfo.GetAsSaveList(), new FormModel().GetAsSaveList(), new WinSkattAppData().GetAsSaveList(), new WinSkattDocSettings().GetAsSaveList(), tables.GetAsSaveList() };
            // The markers are added by hand, so on loading the company becomes a nested list with
            // one entry; that is why it is later taken out with Assert.Single.
            saveList.Add(new List<object> { "~<~", company.GetAsSaveList(), "~>~" });
            saveList.Add(new List<object> { "~<~", status.GetAsSaveList(), "~>~" });
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sk7");
            FileSerializer.Serialize(file, saveList);
            List<object> loaded = FileSerializer.Deserialize(file, false);
            // The file is deleted before any assert, so a failing assert leaves no temporary file
            // behind.
            File.Delete(file);
            // Five plain blocks plus the two wrapped lists make 7 top-level entries.
            Assert.Equal(7, loaded.Count);


            var readBasInfo = new BasInfo();
            readBasInfo.FromSaveList((List<object>)loaded[0]);
            // The document settings block is only parsed, to show that it reads back without
            // error. Blocks 1 and 2 are not read back at all.
            new WinSkattDocSettings().FromSaveList((List<object>)loaded[3]);
            var readTables = new TableModel();
            readTables.FromSaveList((List<object>)loaded[4]);
            var readCompany = new ForetagFAAB();
            readCompany.FromSaveList((List<object>)Assert.Single((List<object>)loaded[5]));
            var readStatus = new P_BILAGEHANTERARE.DeklarationObjects();
            readStatus.FromSaveList((List<object>)Assert.Single((List<object>)loaded[6]));

            Assert.Equal("Test Testsson", readBasInfo.Name);
            // The comment holds a line break, so this checks that a value spanning several lines
            // survives the file format.
            Assert.Equal("rad 1\nrad 2", readBasInfo.Comments);
            Assert.Equal("Aktie A", readTables.GetTable("Transaktioner").Rows[0]["Namn"]);
            Assert.Equal("556000-0000", readCompany.OrgNr);
            Assert.Equal("Klar", readStatus.message);
        }
    }
}
