/*
 * Exercises DownloadImageFileTask against a local HttpListener on a free loopback port. Each test
 * gets a fresh temporary cache folder and request count, since xUnit creates a new instance per
 * test. The tests share the DownloadServices singleton, and the assembly setting that runs one
 * test at a time keeps them from overlapping on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using ZALRELIN.Tasks.Download;

namespace ZALRELIN.Tests
{
    /// <summary>
    /// Serves /image.png on 127.0.0.1, else 404, counting requests.
    /// </summary>
    public class DownloadImageFileTaskTests : IDisposable
    {
        private static readonly byte[] Image = new byte[] { 137, 80, 78, 71 };

        private HttpListener listener = new HttpListener();

        private int requests;

        private string url;

        private string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public DownloadImageFileTaskTests()
        {
            // Binding to port 0 lets the system pick a free port, which is read and released so
            // HttpListener can take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            url += "image.png";
            new Thread(Serve).Start();
        }

        /// <summary>
        /// Runs until Dispose closes the listener, which makes GetContext throw and ends the loop
        /// through the empty catch.
        /// </summary>
        private void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    Interlocked.Increment(ref requests);
                    // Any other path, such as the test's image.pngx, gets 404 with an empty body.
                    bool found = context.Request.Url.AbsolutePath == "/image.png";
                    context.Response.StatusCode = found ? 200 : 404;
                    context.Response.Close(found ? Image : new byte[0], true);
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private IDownloadFileTask GetAndWait(string address, DownloadFileExistBehavior existBehavior)
        {
            IDownloadFileTask task = DownloadImageFileTask.Get(folder, address, existBehavior, null);
            // Fails the test if the download has not finished within ten seconds.
            Assert.True(task.Wait(10000));
            return task;
        }

        [Fact]
        public void GetDownloadsOnceAndRaisesEvents()
        {
            List<string> events = new List<string>();
            DownloadFileTaskEventHandler added = delegate(object sender, IDownloadFileTaskEventArgs e) { events.Add("added"); };
            DownloadFileTaskEventHandler removed = delegate(object sender, IDownloadFileTaskEventArgs e) { events.Add("removed"); };
            DownloadServices.Instance.TaskAdded += added;
            DownloadServices.Instance.TaskRemoved += removed;

            // Suspending holds the first task in the queue. The second Get must therefore find it
            // by path and return the same object, and only one request follows.
            DownloadServices.Instance.Suspend();
            IDownloadFileTask task = DownloadImageFileTask.Get(folder, url, DownloadFileExistBehavior.Skip, null);
            Assert.Same(task, DownloadImageFileTask.Get(folder, url, DownloadFileExistBehavior.Skip, null));
            DownloadServices.Instance.Resume();

            Assert.True(task.Wait(10000));
            DownloadServices.Instance.TaskAdded -= added;
            DownloadServices.Instance.TaskRemoved -= removed;
            Assert.Null(task.Error);
            Assert.Equal(DownloadImageFileTask.GetImageCacheFilePath(url, folder), task.Result);
            Assert.Equal(Image, File.ReadAllBytes(task.FilePath));
            // TaskAdded fired once for the shared task, and TaskRemoved fired once when it
            // completed.
            Assert.Equal(new string[] { "added", "removed" }, events);
            Assert.Equal(1, requests);
        }

        [Fact]
        public void SkipKeepsTheFileOverwriteReplacesItAndNotFoundFails()
        {
            string path = DownloadImageFileTask.GetImageCacheFilePath(url, folder);
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, "old");

            GetAndWait(url, DownloadFileExistBehavior.Skip);
            // Skip found the file on disk, so no request was made and the old text stays.
            Assert.Equal(0, requests);
            Assert.Equal("old", File.ReadAllText(path));

            GetAndWait(url, DownloadFileExistBehavior.Overwrite);
            Assert.Equal(Image, File.ReadAllBytes(path));

            Assert.NotNull(GetAndWait(url + "x", DownloadFileExistBehavior.Skip).Error);
            // The 404 left no file, so only the original cache file remains.
            Assert.Single(Directory.GetFiles(folder));
        }

        [Fact]
        public void CacheFileNames()
        {
            // Expects the URL's file name, an underscore and a number, with the extension kept
            // when the path has one; a relative URL throws while parsing.
            Assert.Equal("photo_3473454421.png", DownloadImageFileTask.GetImageCacheFileName("http://127.0.0.1/images/photo.png"));
            Assert.Equal("photo_2595713976", DownloadImageFileTask.GetImageCacheFileName("http://127.0.0.1/images/photo"));
            Assert.Throws<UriFormatException>(delegate { DownloadImageFileTask.GetImageCacheFileName("images/photo.png"); });
        }
    }
}
