/*
 * Writes two AutoUpdater file lists into a fresh folder and checks what AppUpdater.CheckForUpdate
 * counts. On the server list, a.dll is newer, b.dll has the same version, and c.txt is absent from
 * the local list, so the two-list call returns 2 and fills a Hashtable keyed 0, 1 with name,
 * version and path arrays. The one-argument overload counts all three server entries here, and
 * comparing a list with itself yields 0.
 */
using System.Collections;
using System.IO;
using NorlaDor;
using Xunit;

namespace NorlaDor.Tests
{
    public class UpdateTests
    {
        /// <summary>
        /// Wraps the given File elements in the AutoUpdater root and returns the written path.
        /// </summary>
        static string List(string dir, string name, string files)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><AutoUpdater><Files>" + files + "</Files></AutoUpdater>");
            return path;
        }

        [Fact]
        public void CheckForUpdateCountsNewAndHigherVersionsOnly()
        {
            // Create is used for its unique folder and also points SysVar.mCurrentPath there.
            string dir = Path.GetDirectoryName(TestDb.Create());
            string server = List(dir, "new.xml",
                "<File Name=\"a.dll\" Ver=\"1.0.0.2\" Path=\"\" /><File Name=\"b.dll\" Ver=\"1.0.0.1\" Path=\"\" />" +
                "<File Name=\"c.txt\" Ver=\"1.0\" Path=\"sub\" />");
            string local = List(dir, "old.xml",
                "<File Name=\"a.dll\" Ver=\"1.0.0.1\" Path=\"\" /><File Name=\"b.dll\" Ver=\"1.0.0.1\" Path=\"\" />");
            Hashtable list;
            using (AppUpdater up = new AppUpdater())
            {
                Assert.Equal(2, up.CheckForUpdate(server, local, out list));
                // b.dll is skipped because its version is equal, so c.txt takes the second slot.
                Assert.Equal(new[] { "a.dll", "1.0.0.2", "" }, (string[])list[0]);
                Assert.Equal(new[] { "c.txt", "1.0", "sub" }, (string[])list[1]);
                Assert.Equal(3, up.CheckForUpdate(server, out list));
                Assert.Equal(0, up.CheckForUpdate(server, server, out list));
            }
        }
    }
}
