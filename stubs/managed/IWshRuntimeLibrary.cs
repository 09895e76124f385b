// Stand-in for the Windows Script Host COM interop IWshRuntimeLibrary (WshShell and
// IWshShortcut), as AutoStartHelper.SetAutoStartShortCut uses it. Save() writes the shortcut
// as a desktop-entry text file at the path given to CreateShortcut.
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        int WindowStyle { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new Shortcut { FullName = PathLink };
        }

        class Shortcut : IWshShortcut
        {
            public string FullName { get; set; }
            public string TargetPath { get; set; }
            public string WorkingDirectory { get; set; }
            public string Description { get; set; }
            public string IconLocation { get; set; }
            public int WindowStyle { get; set; }

            public void Save()
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(FullName));
                Directory.CreateDirectory(dir);
                File.WriteAllText(FullName, "[Desktop Entry]\nType=Application\nName=" + Description + "\nExec=mono \"" + TargetPath
                    + "\"\nPath=" + WorkingDirectory + "\nIcon=" + IconLocation + "\nX-WindowStyle=" + WindowStyle + "\n", new UTF8Encoding(false));
            }
        }
    }
}
