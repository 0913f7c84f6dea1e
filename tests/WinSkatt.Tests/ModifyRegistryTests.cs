/*
 * Tests ModifyRegistry against a random subkey of the current user's registry, unique to each
 * instance. Dispose removes that subkey after each test. The tests cover reading, writing and
 * deleting values, and copying defaults from the previous year's key without overwriting values
 * already set. They also cover the four-slot list of recent files.
 */
using System;
using CoreUtilities;
using Microsoft.Win32;
using Xunit;

namespace WinSkatt.Tests
{
    public class ModifyRegistryTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives the GUID as 32 hex digits with no dashes, so the subkey path holds
        /// no extra separators.
        /// </summary>
        private readonly string root = "Software\\WinSkattTests\\" + Guid.NewGuid().ToString("N");

        private ModifyRegistry Reg(string sub) => new ModifyRegistry { BaseRegistryKey = Registry.CurrentUser, SubKey = root + "\\" + sub };

        /// <summary>
        /// Passing false means no exception is thrown when a test never created the tree.
        /// </summary>
        public void Dispose() => Registry.CurrentUser.DeleteSubKeyTree(root, false);

        [Fact]
        public void WrittenValueReadsBackAndDeletedValueIsNull()
        {
            ModifyRegistry reg = Reg("installningar");
            Assert.Null(reg.Read("zoomBlankett"));
            reg.Write("zoomBlankett", "1,25");
            Assert.Equal("1,25", reg.Read("zoomBlankett"));
            reg.DeleteKey("zoomBlankett");
            Assert.Null(reg.Read("zoomBlankett"));

            // Open, a recent file that is gone: "ta bort genvägen?" Yes writes null to its slot.
            reg.Write("filnamn1", @"C:\a.sk7");
            // Writing null is expected to clear the slot, so the next Read gives null.
            reg.Write("filnamn1", null);
            Assert.Null(reg.Read("filnamn1"));
        }

        [Fact]
        public void DefaultsComeFromLastYearOrTheDefaultAndNeverOverwrite()
        {
            ModifyRegistry now = Reg("2017"), last = Reg("2016");
            last.Write("ColorFormat", "2");
            now.Write("YMarginsPaper", "5");
            // ColorFormat exists only in last and is copied as "2". YMarginsSKV exists in neither
            // key and gets the default "0". YMarginsPaper is already set in now and keeps "5".
            ModifyRegistry.SetDefaultKeyInRegistry(now, last, "ColorFormat", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(now, last, "YMarginsSKV", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(now, last, "YMarginsPaper", "0");
            Assert.Equal(new[] { "2", "0", "5" }, new[] { now.Read("ColorFormat"), now.Read("YMarginsSKV"), now.Read("YMarginsPaper") });
        }

        [Fact]
        public void RecentFileGoesFirstOnceAndTheListKeepsFour()
        {
            ModifyRegistry reg = Reg("filLista");
            // After a through e the list is e, d, c, b, and a drops off. C:\C.SK7 matches c when
            // case is ignored, so it moves to the front once, giving C.SK7, e, d, b.
            foreach (string f in new[] { @"C:\a.sk7", @"C:\b.sk7", @"C:\c.sk7", @"C:\d.sk7", @"C:\e.sk7", @"C:\C.SK7" })
                reg.SetFileName(f);
            Assert.Equal(new[] { @"C:\C.SK7", @"C:\e.sk7", @"C:\d.sk7", @"C:\b.sk7" },
                new[] { reg.Read("filnamn1"), reg.Read("filnamn2"), reg.Read("filnamn3"), reg.Read("filnamn4") });
        }
    }
}
