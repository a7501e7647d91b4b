// Stands in for Mono.Data.Sqlite, handing on to Microsoft.Data.Sqlite. Accepts the Mono connection
// strings the app builds ("URI=file:<path>", "Data Source=<path>;Version=3").
using System;
using System.Collections.Generic;
using System.IO;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection(string connectionString) : base(ToMicrosoft(connectionString))
        {
        }

        /// <summary>Creates (or empties) the database file.</summary>
        public static void CreateFile(string databaseFileName)
        {
            using (File.Create(databaseFileName)) { }
        }

        public new SqliteCommand CreateCommand()
        {
            return new SqliteCommand { Connection = this };
        }

        static string ToMicrosoft(string connectionString)
        {
            List<string> parts = new List<string>();
            foreach (string part in connectionString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                string key = (eq < 0 ? part : part.Substring(0, eq)).Trim();
                string value = eq < 0 ? "" : part.Substring(eq + 1).Trim();
                if (key.Equals("Version", StringComparison.OrdinalIgnoreCase)) continue;
                if (key.Equals("URI", StringComparison.OrdinalIgnoreCase))
                {
                    key = "Data Source";
                    if (value.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) value = value.Substring(7);
                    else if (value.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) value = value.Substring(5);
                }
                parts.Add(key + "=" + value);
            }
            return string.Join(";", parts);
        }
    }

    public class SqliteCommand : Microsoft.Data.Sqlite.SqliteCommand
    {
        public new SqliteDataReader ExecuteReader()
        {
            return new SqliteDataReader(base.ExecuteReader());
        }
    }

    public class SqliteDataReader : IDisposable
    {
        readonly Microsoft.Data.Sqlite.SqliteDataReader inner;

        internal SqliteDataReader(Microsoft.Data.Sqlite.SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public bool HasRows { get { return inner.HasRows; } }
        public int RecordsAffected { get { return inner.RecordsAffected; } }
        public object this[string name] { get { return inner[name]; } }

        public bool Read()
        {
            return inner.Read();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
