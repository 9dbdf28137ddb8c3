/*
 * Tests the setup-authorizations policy against real SQLite files. Each test writes a temporary
 * data folder holding AccountingData.db, whose control table has one row of five BOOLEAN flags,
 * then configures a policy as the host would and calls Evaluate. The tests check three cases: the
 * line shows when any flag differs from HideValue, a failed read keeps the earlier answer and logs
 * to standard error, and a missing data folder throws.
 */
namespace Sage.CRE.Business.AP.Desktop.Tests
{
    using System;
    using System.IO;

    using Microsoft.Data.Sqlite;
    using Xunit;

    public class apSetupAuthorizationsTaskPolicyTests
    {
        /// <summary>
        /// Makes a data folder whose control row holds the five flags.
        /// </summary>
        private static string MakeDataFolder(params bool[] flags)
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(folder, "AccountingData.db")))
            {
                conn.Open();
                SqliteCommand cmd = conn.CreateCommand();
                // Columns are declared BOOLEAN so that the data provider's Execute types them
                // bool; the flags go in through the parameters $1 to $5.
                cmd.CommandText = "create table APM_MASTER_AP_CONTROLS (DCAUTH1 BOOLEAN, DCAUTH2 BOOLEAN, DCAUTH3 BOOLEAN, DCAUTH4 BOOLEAN, DCAUTH5 BOOLEAN);"
                    + "insert into APM_MASTER_AP_CONTROLS values ($1, $2, $3, $4, $5)";
                for (int i = 0; i < 5; i++)
                {
                    // Needs at least five flags; fewer throws IndexOutOfRangeException.
                    cmd.Parameters.AddWithValue("$" + (i + 1), flags[i]);
                }

                cmd.ExecuteNonQuery();
            }

            return folder;
        }

        private static apSetupAuthorizationsTaskPolicy MakePolicy(string dataFolder, string hideValue)
        {
            return new apSetupAuthorizationsTaskPolicy { DataFolder = dataFolder, HideValue = hideValue, File = "APM_MASTER_AP_CONTROLS", HeaderChanged = true };
        }

        [Fact]
        public void ShownWhenOneFlagDiffersFromHideValueAndHiddenWhenAllEqualIt()
        {
            Assert.True(MakePolicy(MakeDataFolder(true, true, true, true, false), "1").Evaluate());
            Assert.False(MakePolicy(MakeDataFolder(true, true, true, true, true), "1").Evaluate());
        }

        [Fact]
        public void FailedReadLogsAndReturnsPreviousAnswer()
        {
            apSetupAuthorizationsTaskPolicy policy = MakePolicy(MakeDataFolder(true, true, true, true, true), "0");
            Assert.True(policy.Evaluate());

            StringWriter log = new StringWriter();
            TextWriter error = Console.Error;
            Console.SetError(log);
            policy.HeaderChanged = true;
            // A fresh folder has no AccountingData.db, and the provider opens read-only, so this
            // read fails instead of creating the file.
            policy.DataFolder = Directory.CreateTempSubdirectory().FullName;
            bool answer = policy.Evaluate();
            string db = Path.Combine(policy.DataFolder, "AccountingData.db");
            File.Create(db).Close();
            policy.Evaluate();
            Console.SetError(error);

            Assert.True(answer);
            Assert.Contains("Unable to read DCAUTH1, DCAUTH2, DCAUTH3, DCAUTH4, or DCAUTH5 in APM_MASTER_AP_CONTROLS file.\nSQLite Error", log.ToString());
            Assert.False(policy.HeaderChanged);
            SqliteConnection.ClearAllPools();
            // Once pooled connections are closed, any descriptor still pointing at the database
            // file was left open by the policy; reading /proc/self/fd makes this check Linux-only.
            Assert.DoesNotContain(new DirectoryInfo("/proc/self/fd").GetFiles(), fd => fd.LinkTarget == db);
        }

        [Fact]
        public void NoDataFolderIsRefused()
        {
            Assert.Throws<ArgumentNullException>(() => MakePolicy(null, "0").Evaluate());
        }
    }
}
