/*
 * Registers the running executable to start with Windows, either as a value under the machine-wide
 * Run key in the WOW6432Node view or as shortcuts on the desktop and in the Startup folder. Both
 * registry methods name the value after the assembly's file name and store its full path, so
 * GetAutoRun and SetAutoRun read and write the same entry. Registry exceptions are caught and not
 * rethrown.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Security.AccessControl;
using IWshRuntimeLibrary;


namespace NorlaDor
{
    public class AutoStartHelper
    {
        public bool GetAutoRun()
        {
            string location = this.GetType().Assembly.Location;
            try
            {
                // Takes the text after the last backslash: C:\Apps\NorlaDor.exe gives
                // NorlaDor.exe, which is the value name that SetAutoRun writes.
                string fileName = location.Substring(location.LastIndexOf('\\') + 1);
                RegistryKey localMachine = Registry.LocalMachine;
                // Opening with full control needs write access to HKLM. If the open throws, the
                // catch falls through to false, and a missing key or a missing value also gives
                // false.
                using (RegistryKey registryKey = localMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Run", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl))
                if (registryKey != null && registryKey.GetValue(fileName) != null)
                    return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// The keyName and filePath arguments are not used; the entry always points to this
        /// assembly's location. AddOrCancel false removes the entry.
        /// </summary>
        public bool SetAutoRun(string keyName, string filePath, bool AddOrCancel)
        {
            string location = this.GetType().Assembly.Location;
            try
            {
                string fileName = location.Substring(location.LastIndexOf('\\') + 1);
                RegistryKey localMachine = Registry.LocalMachine;
                RegistryKey runKey = localMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Run", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);
                if (runKey == null)
                {
                    // Creates the key when it is absent, so the add branch below still has a key
                    // to write into.
                    runKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Run");
                }
                // An existing entry is deleted and, unless it is being cancelled, rewritten so it
                // tracks the current install path.
                if (runKey != null && runKey.GetValue(fileName) != null)
                {
                    runKey.DeleteValue(fileName);
                    if (AddOrCancel) runKey.SetValue(fileName, location);
                }
                else if (AddOrCancel && runKey != null && runKey.GetValue(fileName) == null)
                {
                    runKey.SetValue(fileName, location);
                }
                if (runKey != null) runKey.Close();
            }
            catch
            {
            }
            return true;
        }

        public bool SetAutoStartShortCut()
        {
            string startupDir = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            string desktopDir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            FileInfo startupShortcut = new FileInfo(Path.Combine(startupDir, "商琦云数据控制台.lnk"));
            FileInfo desktopShortcut = new FileInfo(desktopDir + "//商琦云数据控制台.lnk");

            // The desktop shortcut is made first because the Startup copy below reads it as its
            // source file.
            if (!desktopShortcut.Exists)
            {
                WshShell shell = new WshShell();
                IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "//商琦云数据控制台.lnk");
                shortcut.TargetPath = System.Windows.Forms.Application.StartupPath + "//NorlaDor.exe";
                shortcut.WorkingDirectory = Environment.CurrentDirectory;
                shortcut.WindowStyle = 1;
                shortcut.Description = "商琦云数据控制台";
                shortcut.IconLocation = System.Windows.Forms.Application.ExecutablePath;
                shortcut.Save();
            }

            // Copies the desktop shortcut instead of building a second one. Overwrite is true,
            // although this branch runs only when the Startup file was absent.
            if (!startupShortcut.Exists)
            {
                string sourceFile = desktopDir + "//商琦云数据控制台.lnk";
                System.IO.File.Copy(sourceFile, startupShortcut.FullName, true);
            }

            return true;
        }
    }
}
