// Stand-in for the maker's crash-report server, reached through the FTPLib FTP client
// (WinSkattMain.HandleException uploads the report zip with it). It is NOT an FTP client: nothing
// goes over the network and the server named by the caller is not contacted. Connect only notes the
// names; the "upload" copies the zip into a local folder, %LOCALAPPDATA%\CrashReports, in steps as
// an upload would, so the caller's progress loop runs.
using System;
using System.IO;

namespace FTPLib
{
    public class FTP
    {
        const int BlockSize = 4096;
        FileStream source, target;

        public long BytesTotal { get; private set; }
        public long FileSize { get; private set; }

        public void Connect(string server, string user, string password)
        {
        }

        public void OpenUpload(string fileName, string remoteFileName)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CrashReports");
            Directory.CreateDirectory(folder);
            source = File.OpenRead(fileName);
            target = File.Create(Path.Combine(folder, remoteFileName));
            FileSize = source.Length;
            BytesTotal = 0;
        }

        /// <summary>Copies the next block; 0 when the whole file is there.</summary>
        public long DoUpload()
        {
            var buffer = new byte[BlockSize];
            int read = source.Read(buffer, 0, buffer.Length);
            target.Write(buffer, 0, read);
            BytesTotal += read;
            if (read == 0)
                Disconnect();
            return read;
        }

        public void Disconnect()
        {
            source?.Dispose();
            target?.Dispose();
            source = target = null;
        }
    }
}
