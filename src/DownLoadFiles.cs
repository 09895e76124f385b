/*
 * Downloads queued files on worker threads. AddDown enqueues tasks under a lock on the shared
 * queue. StartDown starts the workers and blocks until every one of them has drained the queue and
 * exited. Each failed download is logged and its worker moves on to the next task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace DownLoadFile
{
    /// <summary>
    /// 多线程文件下载:AddDown加入任务,StartDown按线程数下载,文件保存为 保存目录+文件名
    /// </summary>
    public class DownLoadFiles
    {
        /// <summary>
        /// Each entry is url, save directory, file name and id, in that order. Every access locks
        /// the queue itself.
        /// </summary>
        private readonly Queue<string[]> tasks = new Queue<string[]>();

        public void AddDown(string url, string saveDir, int id, string fileName)
        {
            lock (tasks) tasks.Enqueue(new string[] { url, saveDir, fileName, id.ToString() });
        }

        public void StartDown(int threadCount)
        {
            List<Thread> threads = new List<Thread>();
            // At least one worker runs, even when threadCount is 0 or negative.
            for (int i = 0; i < Math.Max(1, threadCount); i++)
            {
                Thread t = new Thread(DownWork);
                t.IsBackground = true;
                t.Start();
                threads.Add(t);
            }
            foreach (Thread t in threads) t.Join();
        }

        private void DownWork()
        {
            while (true)
            {
                string[] task;
                lock (tasks)
                {
                    // A worker exits as soon as it finds the queue empty. Tasks added after that
                    // wait for the next StartDown.
                    if (tasks.Count == 0) return;
                    task = tasks.Dequeue();
                }
                try
                {
                    if (!Directory.Exists(task[1])) Directory.CreateDirectory(task[1]);
                    using (WebClient client = new WebClient())
                    {
                        // The target path is the directory and file name joined without a
                        // separator, so saveDir must end with one.
                        client.DownloadFile(task[0], task[1] + task[2]);
                    }
                }
                catch (Exception ex)
                {
                    NorlaDor.CommonFun.WriteTxtLog("下载文件失败:" + task[0] + " " + ex.Message);
                }
            }
        }
    }
}
