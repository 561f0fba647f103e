/*
 * Tests how station page addresses are built and read back, and how the settings reader loads a
 * station list and an ini file from the current folder. WorkFolder switches the whole process to a
 * fresh temporary folder holding "AMEDAS list.csv" and "AMEDAS.ini", so an AmedasSetting built
 * inside the using block reads those files. Disposing it returns to the earlier folder and removes
 * the temporary one. The Node tests need no files: they build an address for one day and parse
 * station and prefecture back out of it, and they check which page kind a block number gets.
 */
using System;
using System.IO;
using Xunit;

// The settings are read from the current folder, which the whole process shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AmedasDownloader4Cmd.Tests
{
    /// <summary>
    /// Runs a test in a new temporary folder as the current folder, holding the given input files.
    /// </summary>
    internal sealed class WorkFolder : IDisposable
    {
        /// <summary>
        /// Captured by the field initializer, before the constructor changes folders, so Dispose
        /// can return to it.
        /// </summary>
        private readonly string previous = Directory.GetCurrentDirectory();
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each WorkFolder gets its own
        /// folder name.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public WorkFolder(string list, string ini)
        {
            Directory.CreateDirectory(Path);
            // A null argument writes no file, so a test can run with the list or the ini missing.
            if (list != null) File.WriteAllText(System.IO.Path.Combine(Path, "AMEDAS list.csv"), list);
            if (ini != null) File.WriteAllText(System.IO.Path.Combine(Path, "AMEDAS.ini"), ini);
            // Switched last, once both files exist.
            Directory.SetCurrentDirectory(Path);
        }

        public void Dispose()
        {
            // Leaving the folder first lets the recursive delete remove it together with
            // everything the test wrote there.
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(Path, true);
        }
    }

    public class AmedasTests
    {
        /// <summary>
        /// Each list line gives the prefecture number, station id and name, as the Node calls below
        /// pair them. "0366" keeps its leading zero in every path and address built from it.
        /// </summary>
        internal const string List = "44,47662,Tokyo\n44,0366,Nerima\n";
        /// <summary>
        /// Two days and two targets, so runs over these files cover four station-days.
        /// </summary>
        internal const string Ini = "start=2012/03/05\nstop=2012/03/06\ntarget=47662\ntarget=0366\n";

        [Fact]
        public void StationAndPrefectureAreReadBackFromThePageAddress()
        {
            var id = "47662";
            var node = new Amedas.Node(ref id, "Tokyo", 44);
            var url = (string)node.GetURL_10min(new DateTime(2012, 3, 5));

            Assert.Equal(47662, node.GetAmedasId(url));
            Assert.Equal(44, node.GetPrecNo(url));
            // An address with no query part reads back as 0 for both the station and the
            // prefecture.
            Assert.Equal(0, node.GetAmedasId("http://www.data.jma.go.jp/obd/stats/etrn/view/10min_s1.php"));
            Assert.Equal(0, node.GetPrecNo("http://www.data.jma.go.jp/obd/stats/etrn/view/10min_s1.php"));
        }

        [Fact]
        public void StationsBelow10000GetThe10minA1Page()
        {
            string low = "0366", high = "10000";
            var day = new DateTime(2012, 3, 5);

            Assert.StartsWith("http://www.data.jma.go.jp/obd/stats/etrn/view/10min_a1.php?prec_no=44&block_no=0366&",
                              (string)new Amedas.Node(ref low, "Nerima", 44).GetURL_10min(day));
            Assert.StartsWith("http://www.data.jma.go.jp/obd/stats/etrn/view/10min_s1.php?prec_no=44&block_no=10000&",
                              (string)new Amedas.Node(ref high, "X", 44).GetURL_10min(day));
        }

        [Fact]
        public void ProcessedOutputIsNamedAfterStationAndDay()
        {
            using (var folder = new WorkFolder(List, Ini))
            {
                var setting = new AmedasSetting();
                var day = new DateTime(2012, 3, 5);

                Assert.True(setting.IsOpen);
                Assert.Equal(day, setting.StartDate);
                Assert.Equal(new DateTime(2012, 3, 6), setting.StopDate);
                // One entry for each target line in the ini.
                Assert.Equal(2, setting.Length);
                // Index 0 is the first target, 47662, which gets its name from the list. The
                // folder is created under the current folder, and the relative path is returned.
                Assert.Equal("Processed HTML/47662_Tokyo/2012", setting.CreateDirectory4processedHtmls(day, 0));
                Assert.True(Directory.Exists(Path.Combine(folder.Path, "Processed HTML", "47662_Tokyo", "2012")));
                Assert.Equal("47662_Tokyo_2012_03_05.csv", setting.GetFileName4Process(day, 0));
            }
        }

        /// <summary>
        /// The cases are: no ini, no files at all, and an ini with no stop date. Each one leaves
        /// IsOpen false and Length 0.
        /// </summary>
        [Theory]
        [InlineData(List, null)]
        [InlineData(null, null)]
        [InlineData(List, "start=2012/03/05\ntarget=47662\n")]
        public void WithoutBothDatesNothingIsOpen(string list, string ini)
        {
            using (new WorkFolder(list, ini))
            {
                var setting = new AmedasSetting();

                Assert.False(setting.IsOpen);
                Assert.Equal(0, setting.Length);
            }
        }
    }
}
