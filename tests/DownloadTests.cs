/*
 * Runs the whole program through its entry point against a fake site and checks which pages it
 * requests and what it saves. Run gets a free loopback port and serves every request there with a
 * page that echoes the requested address. It points WebRequest.DefaultWebProxy at that port so the
 * program's requests arrive there, runs the entry point, then restores the proxy and stops the
 * server. Each test first sets up a WorkFolder with its own list and ini. It then compares the
 * requested addresses in order and the raw HTML files written under "Raw HTML".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace AmedasDownloader4Cmd.Tests
{
    /// <summary>
    /// Runs the program from its entry point, with a loopback HttpListener in place of the agency's
    /// site, reached through the proxy setting.
    /// </summary>
    public class DownloadTests
    {
        private static List<string> Run()
        {
            // Port 0 lets the operating system choose a free port. Stopping the probe releases it
            // for the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // Filled on the server thread and read by the caller, so every add is done under a
            // lock. Entries stay in arrival order.
            var asked = new List<string>();
            var listener = new HttpListener();
            // Requests through a proxy name the agency's host, so the prefix takes any host.
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            var site = new Thread(() =>
            {
                try
                {
                    // The loop ends only when listener.Close makes GetContext throw. The catches
                    // below then let the thread finish quietly.
                    while (true)
                    {
                        var context = listener.GetContext();
                        var url = context.Request.RawUrl;
                        lock (asked) asked.Add(url);
                        var bytes = Encoding.UTF8.GetBytes(Page(url));
                        context.Response.ContentType = "text/html; charset=utf-8";
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException) { }
                catch (ObjectDisposedException) { }
            });
            site.Start();

            // The default proxy is process-wide, so the old value is kept and restored afterwards.
            var proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port + "/");
            try
            {
                // Main runs on this thread, so every request has been served by the time it
                // returns.
                typeof(AmedasSetting).Assembly.EntryPoint.Invoke(null, null);
            }
            finally
            {
                // Restoring in finally happens even if the program throws. Join waits for the
                // server thread, so asked is complete before it is returned.
                WebRequest.DefaultWebProxy = proxy;
                listener.Close();
                site.Join();
            }
            return asked;
        }

        private static string Page(string url)
        {
            // HtmlEncode escapes the '&' separators of the query, so the echoed address is valid
            // markup and differs for every request.
            return "<html><body><h1>10分ごとの値</h1><p>" + WebUtility.HtmlEncode(url) + "</p></body></html>";
        }

        [Fact]
        public void EachDayAndStationIsFetchedAndSaved()
        {
            using (var folder = new WorkFolder(AmedasTests.List, AmedasTests.Ini))
            {
                var asked = Run();

                const string view = "http://www.data.jma.go.jp/obd/stats/etrn/view/";
                // Days form the outer loop and targets the inner one, in ini order. 0366 is sent
                // to 10min_a1 and 47662 to 10min_s1, and view is left empty.
                var expected = new[]
                {
                    view + "10min_s1.php?prec_no=44&block_no=47662&year=2012&month=03&day=05&view=",
                    view + "10min_a1.php?prec_no=44&block_no=0366&year=2012&month=03&day=05&view=",
                    view + "10min_s1.php?prec_no=44&block_no=47662&year=2012&month=03&day=06&view=",
                    view + "10min_a1.php?prec_no=44&block_no=0366&year=2012&month=03&day=06&view=",
                };
                Assert.Equal(expected, asked);

                var files = new[]
                {
                    "Raw HTML/47662_Tokyo/2012/47662_Tokyo_2012_03_05.html",
                    "Raw HTML/0366_Nerima/2012/0366_Nerima_2012_03_05.html",
                    "Raw HTML/47662_Tokyo/2012/47662_Tokyo_2012_03_06.html",
                    "Raw HTML/0366_Nerima/2012/0366_Nerima_2012_03_06.html",
                };
                // Each saved file must hold exactly the page served for the matching request, read
                // as UTF-8.
                for (int i = 0; i < files.Length; i++)
                    Assert.Equal(Page(expected[i]), File.ReadAllText(Path.Combine(folder.Path, files[i]), Encoding.UTF8));
            }
        }

        [Fact]
        public void ATargetMissingFromTheListIsSkipped()
        {
            // 99999 is not in the list. Start equal to stop makes a single day, so one request for
            // 47662 is the whole run.
            using (var folder = new WorkFolder(AmedasTests.List, "start=2012/03/05\nstop=2012/03/05\ntarget=99999\ntarget=47662\n"))
            {
                var asked = Run();

                Assert.Equal(new[] { "http://www.data.jma.go.jp/obd/stats/etrn/view/10min_s1.php?prec_no=44&block_no=47662&year=2012&month=03&day=05&view=" }, asked);
                Assert.True(File.Exists(Path.Combine(folder.Path, "Raw HTML/47662_Tokyo/2012/47662_Tokyo_2012_03_05.html")));
            }
        }

        [Fact]
        public void AStartAfterTheStopFetchesNothing()
        {
            // With the start after the stop, no request is made and not even the Raw HTML folder
            // is created.
            using (var folder = new WorkFolder(AmedasTests.List, "start=2012/03/06\nstop=2012/03/05\ntarget=47662\ntarget=0366\n"))
            {
                Assert.Empty(Run());
                Assert.False(Directory.Exists(Path.Combine(folder.Path, "Raw HTML")));
            }
        }
    }
}
