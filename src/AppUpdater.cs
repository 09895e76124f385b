/*
 * Fetches a server update manifest and works out which files a client needs. DownAutoUpdateFile
 * saves the manifest as UpdateListEx.xml in a folder. CheckForUpdate then reads that file, and
 * optionally a local manifest, matching entries by path and name.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Xml;

namespace NorlaDor
{
    /// <summary>
    /// 升级清单UpdateListEx.xml:  &lt;AutoUpdater&gt;&lt;Files&gt;&lt;File Name="" Ver="" Path=""/&gt;&lt;/Files&gt;&lt;/AutoUpdater&gt;
    /// </summary>
    public class AppUpdater : IDisposable
    {
        public string UpdaterUrl { get; set; }

        /// <summary>
        /// 下载服务器上的升级清单到指定目录
        /// </summary>
        public bool DownAutoUpdateFile(string filepath)
        {
            // DownloadFile does not create folders, so the folder is made first; a failed download
            // throws instead of returning false.
            if (!Directory.Exists(filepath)) Directory.CreateDirectory(filepath);
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(UpdaterUrl, Path.Combine(filepath, "UpdateListEx.xml"));
            }
            return true;
        }

        public int CheckForUpdate(string serverXmlFile, out Hashtable updateFileList)
        {
            return CheckForUpdate(serverXmlFile, null, out updateFileList);
        }

        /// <summary>
        /// 新文件及版本更高的文件计入; list[i] = {文件名, 版本, 子目录}
        /// </summary>
        public int CheckForUpdate(string serverXmlFile, string localXmlFile, out Hashtable updateFileList)
        {
            // Keys run 0, 1, 2… in the server's order; with no local manifest every named server
            // entry is listed.
            updateFileList = new Hashtable();
            Hashtable localVers = new Hashtable();
            if (localXmlFile != null)
            {
                foreach (XmlNode node in new XmlFiles(localXmlFile).GetNodeList("AutoUpdater/Files"))
                {
                    if (node.Attributes == null || node.Attributes["Name"] == null) continue;
                    localVers[FileKey(node)] = Attr(node, "Ver");
                }
            }
            foreach (XmlNode node in new XmlFiles(serverXmlFile).GetNodeList("AutoUpdater/Files"))
            {
                if (node.Attributes == null || node.Attributes["Name"] == null) continue;
                string ver = Attr(node, "Ver");
                string oldVer = localVers[FileKey(node)] as string;
                // A file missing locally counts as new; otherwise its version must be strictly
                // higher, so equal or older ones are skipped.
                if (oldVer == null || CompareVersion(ver, oldVer) > 0)
                {
                    updateFileList.Add(updateFileList.Count, new string[] { Attr(node, "Name"), ver, Attr(node, "Path") });
                }
            }
            return updateFileList.Count;
        }

        private static string Attr(XmlNode node, string name)
        {
            return node.Attributes[name] == null ? "" : node.Attributes[name].Value.Trim();
        }

        private static string FileKey(XmlNode node)
        {
            // Lower-cased so "Bin/App.dll" and "bin/app.dll" match; an empty Path still gives
            // "/app.dll".
            return (Attr(node, "Path") + "/" + Attr(node, "Name")).ToLower();
        }

        private static int CompareVersion(string a, string b)
        {
            Version va, vb;
            // Parsable versions compare numerically, so "1.10" beats "1.9"; otherwise an ordinal
            // compare ranks "1.10" below "1.9".
            if (Version.TryParse(a, out va) && Version.TryParse(b, out vb)) return va.CompareTo(vb);
            return string.CompareOrdinal(a, b);
        }

        public void Dispose()
        {
        }
    }
}
