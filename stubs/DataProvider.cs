// Stand-in for the accounting data provider, which is not to be had: it hands the work on to
// Microsoft.Data.Sqlite, reading the data folder's tables from its one file AccountingData.db.
// Sign-in (uid, pwd) and the compatibility check are not rebuilt.
namespace Sage.Data.CRE
{
    using System.Data;
    using System.Data.Common;
    using System.IO;

    using Microsoft.Data.Sqlite;

    /// <summary>
    /// Connection to a company data folder.
    /// </summary>
    public class tsDbConnection : SqliteConnection
    {
        /// <summary>
        /// Provider string; its dbq opens the data folder's file read-only.
        /// </summary>
        public override string ConnectionString
        {
            set
            {
                object dataFolder = null;
                if (value != null)
                {
                    new DbConnectionStringBuilder { ConnectionString = value }.TryGetValue("dbq", out dataFolder);
                }

                base.ConnectionString = dataFolder == null ? value : new SqliteConnectionStringBuilder
                {
                    DataSource = Path.Combine((string)dataFolder, "AccountingData.db"),
                    Mode = SqliteOpenMode.ReadOnly
                }.ToString();
            }
        }

        /// <summary>
        /// Creates a command on this connection.
        /// </summary>
        public override SqliteCommand CreateCommand()
        {
            return new tsDbCommand { Connection = this };
        }
    }

    /// <summary>
    /// Command on a company data folder.
    /// </summary>
    public class tsDbCommand : SqliteCommand
    {
        /// <summary>
        /// Runs the command text into a DataSet of one table; records is its row count.
        /// A column declared BOOLEAN comes back typed bool.
        /// </summary>
        public object Execute(out int records)
        {
            DataTable table = new DataTable();
            using (SqliteDataReader reader = this.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    bool logical = string.Equals(reader.GetDataTypeName(i), "BOOLEAN", System.StringComparison.OrdinalIgnoreCase);
                    table.Columns.Add(reader.GetName(i), logical ? typeof(bool) : typeof(object));
                }

                object[] values = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
            }

            records = table.Rows.Count;
            DataSet ds = new DataSet();
            ds.Tables.Add(table);
            return ds;
        }
    }
}
