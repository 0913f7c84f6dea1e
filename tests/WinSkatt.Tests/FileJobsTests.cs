using System;
using CoreUtilities;
using Microsoft.Win32;
using Xunit;

namespace WinSkatt.Tests
{
    public class FileJobsTests : IDisposable
    {
        private readonly string root = "Software\\WinSkattTests\\" + Guid.NewGuid().ToString("N");

        public void Dispose() => Registry.CurrentUser.DeleteSubKeyTree(root, false);

        // Open, a recent file that is gone: "ta bort genvägen?" Yes writes null to its slot.
        [Fact]
        public void RecentFileShortcutOfAMissingFileIsRemoved()
        {
            ModifyRegistry reg = new ModifyRegistry { SubKey = root + "\\filLista" };
            reg.SetFileName(@"C:\a.sk7");
            reg.Write("filnamn1", null);
            Assert.Null(reg.Read("filnamn1"));
        }
    }
}
