using System;
using System.Collections.Generic;
using System.Data;
using MySqlConnector;

namespace Common
{
    /// <summary>
    /// Runs queries on the test server's MySQL/MariaDB database. The server address the callers
    /// name (a channel's SvrIP) is not dialled: the environment variable BTSDA_MYSQL, a
    /// MySqlConnector connection string (Server, Port, User ID, Password, Database), points every
    /// connection at the database; without it the database "btsda" on localhost is used.
    /// </summary>
    public static class MySqlHelper
    {
        public const string SettingName = "BTSDA_MYSQL";

        public const string DefaultConnection = "Server=localhost;Port=3306;User ID=btsda;Password=btsda;Database=btsda";

        public static string ConnectionString(string strIP)
        {
            string setting = Environment.GetEnvironmentVariable(SettingName);
            return string.IsNullOrWhiteSpace(setting) ? DefaultConnection : setting;
        }

        /// <summary>
        /// Runs strSql as written and returns its rows; null when the query fails (logged, and
        /// shown to the user when bShowErr is set).
        /// </summary>
        public static DataView Execute(string strIP, string strSql, bool bShowErr)
        {
            return Execute(strIP, strSql, bShowErr, null);
        }

        /// <summary>
        /// Runs strSql with its values given as parameters (name without "@" to value).
        /// </summary>
        public static DataView Execute(string strIP, string strSql, bool bShowErr, IDictionary<string, object> parameters)
        {
            try
            {
                using (var conn = new MySqlConnection(ConnectionString(strIP)))
                using (var cmd = new MySqlCommand(strSql, conn))
                {
                    if (parameters != null)
                    {
                        foreach (KeyValuePair<string, object> p in parameters)
                        {
                            cmd.Parameters.AddWithValue("@" + p.Key, p.Value);
                        }
                    }
                    conn.Open();
                    var table = new DataTable();
                    using (MySqlDataReader reader = cmd.ExecuteReader())
                    {
                        table.Load(reader);
                    }
                    return table.DefaultView;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("{0}: {1}", strSql, ex.Message));
                if (bShowErr)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                return null;
            }
        }
    }
}
