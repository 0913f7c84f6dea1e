/*
 * Runs the cloud client against a CloudServer on loopback. Each test gets its own instance, and
 * with it a new temporary folder, a server for one user and one organisation number, and a client
 * that finds the server through NORTAVEL_API_URI. Dispose stops the server and removes the folder.
 * The tests cover uploading, listing, reading, import and reject marks, renaming and deleting a
 * file; an upload that keeps the earlier date; and a wrong password.
 */
using CloudService;
using NORTAVEL.API.Clients;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Exception;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Xunit;

namespace WinSkatt.Tests
{
    /// <summary>
    /// The cloud client (src/NORTAVEL/API) against the stand-in file service on loopback.
    /// </summary>
    public class CloudClientTests : IDisposable
    {
        private const string Service = "BLS_CLOUD", Cin = "5560000000", Folder = "BL Skatt 2017/Skattefiler";
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cloud" + Guid.NewGuid().ToString("N"));
        private readonly CloudServer server;
        private readonly Client client;

        public CloudClientTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
            Directory.CreateDirectory(dir);
            // The server is set up for Cin, and the permission check in the first test expects
            // that number back as the data owner.
            server = new CloudServer(dir, "anna", "hemligt", Cin);
            server.Start();
            // The variable must be set before the Client is constructed on the next line, which
            // points the client at the local server.
            System.Environment.SetEnvironmentVariable("NORTAVEL_API_URI", server.BaseUri.ToString());
            client = new Client(NORTAVEL.API.Common.Config.Environment.Production, "key", "secret");
        }

        public void Dispose()
        {
            server.Dispose();
            // The local source files are written into this same folder, so the recursive delete
            // removes them along with the server's files.
            Directory.Delete(dir, true);
        }

        private string LocalFile(string name, params byte[] data)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        [Fact]
        public void SignedInUserUploadsListsReadsMarksRenamesAndDeletesAFile()
        {
            Assert.True(client.Login("anna", "hemligt"));
            Assert.Equal(Cin, client.CheckPermission(PermissionIdentifier.Create(Service, ""))[0].DataOwner.CorporateIdentityNumber);
            Assert.True(client.CreateFolder(Service, Cin, Folder));

            // The byte 250 checks that values above 127 come back unchanged.
            NavetFileMeta meta = client.UploadFile(Service, Cin, LocalFile("Anna.sk7", 0, 1, 2, 250), Folder);
            Assert.Equal(Folder + "/Anna.sk7", meta.Path);
            Assert.Equal("Anna.sk7", client.GetFileList(Service, Cin, Folder).Single().Name);
            Assert.Equal(new byte[] { 0, 1, 2, 250 }, client.GetFile(Service, Cin, meta.Path).Data);

            client.ImportFile(Service, Cin, meta.Path, "111");
            Assert.True(client.RejectFile(Service, Cin, meta.Path, "222"));
            // Importing by 111 is stored as the property importedBy_111 with the value "Yes", and
            // the imported list is filtered by that id. So 111 finds the file, and 222, who only
            // rejected it, does not.
            Assert.Equal("Yes", client.GetProperties(Service, Cin, meta.Path)["importedBy_111"]);
            Assert.Single(client.GetAllImportedFiles(Service, Cin, Folder, "111"));
            Assert.Empty(client.GetAllImportedFiles(Service, Cin, Folder, "222"));
            Assert.Single(client.GetAllRejectedFiles(Service, Cin, Folder, "222"));

            Assert.True(client.RenameFile(Service, Cin, "Anna.sk7", "Berit.sk7", Folder));
            // The reject mark set before the rename is still there on the new name, so a rename
            // carries the file's properties along.
            Assert.Equal("Yes", client.GetProperties(Service, Cin, Folder + "/Berit.sk7")["rejectedBy_222"]);
            Assert.True(client.DeleteFile(Service, Cin, Folder + "/Berit.sk7"));
            Assert.Empty(client.GetFileList(Service, Cin, Folder));
            // After the delete, a read of the old path fails with an APIException whose code is
            // NotFound.
            Assert.Equal(HttpStatusCode.NotFound, Assert.Throws<APIException>(() => client.GetFile(Service, Cin, meta.Path)).ReponseCode);
        }

        [Fact]
        public void UploadThatKeepsTheDateShowsTheReplacedFilesDate()
        {
            Assert.True(client.Login("anna", "hemligt"));
            DateTime first = client.UploadFile(Service, Cin, LocalFile("Anna.sk7", 1), Folder).LastModified;
            // The pause ensures that a fresh upload gets a LastModified that differs from the
            // first one.
            Thread.Sleep(50);

            // Passing false keeps the replaced file's date both in the upload's answer and in the
            // listing. The default upload on the last line gives a new date.
            Assert.Equal(first, client.UploadFile(Service, Cin, LocalFile("Anna.sk7", 2), Folder, false).LastModified);
            Assert.Equal(first, client.GetFileList(Service, Cin, Folder).Single().LastModified);
            Assert.NotEqual(first, client.UploadFile(Service, Cin, LocalFile("Anna.sk7", 3), Folder).LastModified);
        }

        [Fact]
        public void WrongPasswordIsRefusedAndGivesNoAccess()
        {
            Assert.False(client.Login("anna", "fel"));
            // Once the login has failed, any later call is refused with Unauthorized.
            Assert.Equal(HttpStatusCode.Unauthorized, Assert.Throws<APIException>(() => client.GetFileList(Service, Cin, Folder)).ReponseCode);
        }
    }
}
