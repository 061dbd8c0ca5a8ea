/*
 * Records tool sessions through UsageTracking against a live database and reads the tables back. A
 * session is recorded directly when the server answers; otherwise it goes into a usagetmp csv file
 * in the given folder, which a later UsageTracking for the same folder uploads and deletes. The
 * test follows one MAC through a recorded session, a failed one, a start where the csv is locked
 * and a start that uploads it, then checks the totals and a tool name holding an underscore.
 */
using System;
using System.Configuration;
using System.IO;
using EvnoMex;
using MySql.Data.MySqlClient;
using Xunit;

namespace EvnoMex.Tests
{
    /// <summary>
    /// Needs the MariaDB database of EvnoMex/tut.sql (App.config)
    /// </summary>
    public class UsageTrackingTests
    {
        const string Tool = "UsageTrackingTest";

        static long Count(string sql, string mac, string tool = Tool)
        {
            using (MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["UsageTracking"].ConnectionString))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@mac", mac);
                cmd.Parameters.AddWithValue("@tool", tool);
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Sessions of one MAC for one tool, joined through both name tables.
        /// </summary>
        const string Sessions = "SELECT COUNT(*) FROM toolsusage u JOIN macaddress m ON u.macid = m.id JOIN tools t ON u.toolid = t.id WHERE m.name = @mac AND t.name = @tool";

        [Fact]
        public void SessionsAreRecordedOrKeptUntilTheServerIsBack()
        {
            // A fresh 12-character MAC each run, so every count starts from zero.
            string mac = "T" + Guid.NewGuid().ToString("N").Substring(0, 11).ToUpper();
            string dir = DfsTests.NewFolder();
            UsageTracking ut = new UsageTracking(mac, Tool, dir);
            ut.nExecutions = 3;
            Assert.True(ut.Record());
            Assert.Equal(1, Count("SELECT COUNT(*) FROM macaddress WHERE name = @mac", mac));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM tools WHERE name = @tool", mac));
            Assert.Equal(1, Count(Sessions, mac));

            // the server goes away before the session ends
            UsageTracking down = new UsageTracking(mac, Tool, dir);
            // The private connection is pointed at port 1, where the session can't reach the
            // server, so Record fails and writes the csv.
            FormHelper.Get<MySqlConnection>(down, "conn").ConnectionString = "server=localhost;port=1;uid=evnomex;pwd=evnomex;database=tut;";
            down.nExecutions = 5;
            Assert.False(down.Record());
            string csv = Path.Combine(dir, "usagetmp");
            Assert.StartsWith(mac + "," + Tool + ",", File.ReadAllText(csv));
            Assert.Equal(1, Count(Sessions, mac));

            // the csv file can't be read at the next start: it is kept for a later one
            using (new FileStream(csv, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                new UsageTracking(mac, Tool, dir);
            Assert.True(File.Exists(csv));
            Assert.Equal(1, Count(Sessions, mac));

            UsageTracking back = new UsageTracking(mac, Tool, dir);
            Assert.False(File.Exists(csv));
            Assert.Equal(2, Count(Sessions, mac));

            string[] tname; int[] nSessions, nExec, nPCs; int nPCsTotal;
            Assert.True(back.GetUsageStats(0, 0, 100000, out tname, out nSessions, out nExec, out nPCs, out nPCsTotal));
            int k = Array.IndexOf(tname, Tool);
            Assert.Equal(2, nSessions[k]);
            // Executions add up over both sessions: 3 + 5 = 8.
            Assert.Equal(8, nExec[k]);
            Assert.Equal(1, nPCs[k]);
            Assert.Equal(1, nPCsTotal);

            // a tool name with an underscore is not taken for another tool that it would match as a pattern
            new UsageTracking(mac, "UsageTrackingXTest", dir);
            UsageTracking underscore = new UsageTracking(mac, "UsageTracking_Test", dir);
            Assert.True(underscore.Record());
            Assert.Equal(1, Count(Sessions, mac, "UsageTracking_Test"));
        }
    }
}
