/*
 * Tests two helpers: the list of recent folders kept in EvnoMexPaths.txt in the toolbox folder,
 * and the log writer. The list test saves that file's text first and puts it back at the end, or
 * deletes the file if there was none. This way the list starts from no file, and whatever the file
 * held before the test comes back afterwards.
 */
using System;
using System.IO;
using System.Linq;
using EvnoMex;
using Xunit;

namespace EvnoMex.Tests
{
    public class AuxiliaryTests
    {
        [Fact]
        public void RecentPathsNewestFirstAtMost15MissingLast()
        {
            string file = Path.Combine(Registration.GetGartenixToolboxPath(), "EvnoMexPaths.txt");
            string saved = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                // With the file gone the new list starts empty, and the first path added is a
                // folder that does not exist.
                File.Delete(file);
                FilePathList list = new FilePathList();
                string gone = Path.Combine(Path.GetTempPath(), "evnomex_gone_" + Guid.NewGuid().ToString("N"));
                list.updatePathList(gone);
                string[] folders = Enumerable.Range(0, 16).Select(n => DfsTests.NewFolder()).ToArray();
                string[] paths = null;
                // After 13 existing folders plus the one that does not exist, the list is expected
                // to hold 14 paths. The newest existing folder, folders[12], comes first and the
                // absent folder sits at index 13, after every existing one.
                for (int n = 0; n <= 12; n++) paths = list.updatePathList(folders[n]);
                Assert.Equal(folders[12], paths[0]);
                Assert.Equal(gone, paths[13]); // missing folders last
                // Three more adds make 17 candidates, but the list keeps at most 15. So the absent
                // path and folders[0] drop out, and folders[1] ends last at index 14.
                for (int n = 13; n <= 15; n++) paths = list.updatePathList(folders[n]);
                Assert.Equal(15, paths.Length);
                Assert.Equal(folders[15], paths[0]);
                Assert.Equal(folders[1], paths[14]);
                // An empty path is expected to add nothing and leave the order as it was. That
                // makes folders[14], the second newest, index 1.
                Assert.Equal(folders[15], list.updatePathList("")[0]);
                Assert.Equal(1, list.GetIndex(folders[14]));
            }
            finally
            {
                // This runs even when an assertion fails, so the file's earlier content is always
                // restored.
                if (saved != null) File.WriteAllText(file, saved); else File.Delete(file);
            }
        }

        [Fact]
        public void LogWritesItsFile()
        {
            string path = DfsTests.NewFolder();
            Log log = new Log();
            // Open is expected to create run.log in the folder with the header as its first line.
            // Write adds no line break, so the file ends with "second".
            Assert.True(log.Open(path, "run", "Header line"));
            log.WriteLine("first");
            log.Write("second");
            log.Close(false);
            Assert.False(log.IsOpen());
            Assert.Equal("Header line" + Environment.NewLine + "first" + Environment.NewLine + "second", File.ReadAllText(Path.Combine(path, "run.log")));
        }
    }
}
