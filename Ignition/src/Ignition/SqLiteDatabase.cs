using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using log4net;

namespace Ignition
{
    /// <summary>
    /// The event log database. Every call opens its own connection, so the reader thread and the
    /// forms can use it side by side. Values go in as parameters; table and column names are the
    /// callers' own.
    /// </summary>
    public class SqLiteDatabase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SqLiteDatabase));

        /// <summary>
        /// Event type texts are not known to this program; types 1 to 255 read "Event N".
        /// </summary>
        private const int EventTypeCount = 255;

        private readonly string _connectionString;

        public SqLiteDatabase()
            : this(Path.Combine(CommPort.m_gDataFolderPath, "Ignition.db"))
        {
        }

        /// <summary>
        /// Opens (or creates) the database file and creates the lookup and settings tables the
        /// program reads but never creates itself.
        /// </summary>
        public SqLiteDatabase(string databaseFile)
        {
            string fullPath = Path.GetFullPath(databaseFile);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = fullPath;
            builder.Version = 3;
            _connectionString = builder.ToString();
            CreateTables();
        }

        public string GetConnection()
        {
            return _connectionString;
        }

        /// <summary>
        /// Every caller passes false for allowDBNullColumns.
        /// </summary>
        public DataTable GetDataTable(string sql, bool allowDBNullColumns = false)
        {
            DataTable dt = new DataTable();
            using (SQLiteConnection cn = new SQLiteConnection(_connectionString))
            {
                cn.Open();
                using (SQLiteDataAdapter da = new SQLiteDataAdapter(sql, cn))
                {
                    da.Fill(dt);
                }
            }
            if (allowDBNullColumns)
            {
                foreach (DataColumn column in dt.Columns)
                {
                    column.AllowDBNull = true;
                }
            }
            return dt;
        }

        /// <summary>
        /// Returns the number of rows changed; statements that change no rows (CREATE, ALTER)
        /// return 0.
        /// </summary>
        public int ExecuteNonQuery(string sql)
        {
            using (SQLiteConnection cn = new SQLiteConnection(_connectionString))
            {
                cn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, cn))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row as text, or "" when there is no row or the
        /// value is NULL; never null.
        /// </summary>
        public string ExecuteScalar(string sql)
        {
            using (SQLiteConnection cn = new SQLiteConnection(_connectionString))
            {
                cn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, cn))
                {
                    return ScalarText(cmd.ExecuteScalar());
                }
            }
        }

        public bool TableExists(string tableName)
        {
            return Count("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = @p0",
                tableName) > 0;
        }

        /// <summary>
        /// Deletes every row; the table itself stays. False when the delete fails, for example
        /// because the table does not exist.
        /// </summary>
        public bool ClearTable(string tableName)
        {
            try
            {
                ExecuteNonQuery("DELETE FROM " + Quote(tableName));
                return true;
            }
            catch (Exception ex)
            {
                log.Error("ClearTable " + tableName + ": " + ex.Message);
                return false;
            }
        }

        public bool Insert(string tableName, Dictionary<string, string> data)
        {
            return InsertRow(tableName, data.ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value));
        }

        /// <summary>
        /// Stores one event-view slot: parameter name para in slot seqNo of LogView_Parameter.
        /// </summary>
        public bool Insert(int seqNo, string para)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("SeqNo", seqNo);
            data.Add("Paramater", para);
            return InsertRow("LogView_Parameter", data);
        }

        /// <summary>
        /// Inserts one row made of all three dictionaries' columns.
        /// </summary>
        public bool InsertMulti(string tableName, Dictionary<string, int> integerData,
            Dictionary<string, string> textData, Dictionary<string, DateTime> dateTimeData)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            foreach (KeyValuePair<string, int> kvp in integerData)
            {
                data.Add(kvp.Key, kvp.Value);
            }
            foreach (KeyValuePair<string, string> kvp in textData)
            {
                data.Add(kvp.Key, kvp.Value);
            }
            foreach (KeyValuePair<string, DateTime> kvp in dateTimeData)
            {
                data.Add(kvp.Key, kvp.Value);
            }
            return InsertRow(tableName, data);
        }

        /// <summary>
        /// Sets the given columns and crc_no on the rows matching where (an SQL condition such as
        /// "log_id = 5"). Returns the number of rows changed, 0 on failure.
        /// </summary>
        public int Update(string tableName, Dictionary<string, string> data, ushort crc, string where)
        {
            try
            {
                List<string> sets = new List<string>();
                using (SQLiteConnection cn = new SQLiteConnection(_connectionString))
                {
                    cn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(cn))
                    {
                        foreach (KeyValuePair<string, string> kvp in data)
                        {
                            string name = "@p" + sets.Count;
                            sets.Add(kvp.Key + " = " + name);
                            cmd.Parameters.AddWithValue(name, kvp.Value);
                        }
                        sets.Add("crc_no = @crc");
                        cmd.Parameters.AddWithValue("@crc", (int)crc);
                        cmd.CommandText = "UPDATE " + Quote(tableName) + " SET " + string.Join(", ", sets) +
                                          " WHERE " + where;
                        return cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Update " + tableName + ": " + ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// True when an event record with this log_id is stored.
        /// </summary>
        public bool RowExists(string tableName, string logId)
        {
            return Count("SELECT count(*) FROM " + Quote(tableName) + " WHERE log_id = @p0", logId) > 0;
        }

        /// <summary>
        /// True when the record is stored with this very CRC, that is, unchanged.
        /// </summary>
        public bool RowExists(string tableName, int logId, ushort crc)
        {
            return Count("SELECT count(*) FROM " + Quote(tableName) + " WHERE log_id = @p0 AND crc_no = @p1",
                logId, (int)crc) > 0;
        }

        public bool DeviceRowExists(string tableName, string deviceId)
        {
            return Count("SELECT count(*) FROM " + Quote(tableName) + " WHERE Device_id = @p0", deviceId) > 0;
        }

        /// <summary>
        /// True when some event-view slot holds the parameter named value.
        /// </summary>
        public bool IsLogColumnExists(string tableName, string value)
        {
            return Count("SELECT count(*) FROM " + Quote(tableName) + " WHERE Paramater = @p0", value) > 0;
        }

        private bool InsertRow(string tableName, Dictionary<string, object> data)
        {
            try
            {
                List<string> names = new List<string>();
                using (SQLiteConnection cn = new SQLiteConnection(_connectionString))
                {
                    cn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(cn))
                    {
                        foreach (KeyValuePair<string, object> kvp in data)
                        {
                            string name = "@p" + names.Count;
                            names.Add(name);
                            cmd.Parameters.AddWithValue(name, kvp.Value);
                        }
                        cmd.CommandText = "INSERT INTO " + Quote(tableName) + " (" + string.Join(", ", data.Keys) +
                                          ") VALUES (" + string.Join(", ", names) + ")";
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Insert " + tableName + ": " + ex.Message);
                return false;
            }
        }

        private long Count(string sql, params object[] values)
        {
            using (SQLiteConnection cn = new SQLiteConnection(_connectionString))
            {
                cn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, cn))
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("@p" + i, values[i]);
                    }
                    return Convert.ToInt64(cmd.ExecuteScalar());
                }
            }
        }

        private static string ScalarText(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return "";
            }
            return value.ToString();
        }

        private static string Quote(string tableName)
        {
            return "\"" + tableName.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Tables the program reads but has no CREATE statement for; LogView_Parameter with the
        /// SeqNo column the forms use. The others are made by CommPort's Check...Table methods.
        /// </summary>
        private void CreateTables()
        {
            using (SQLiteConnection cn = new SQLiteConnection(_connectionString))
            {
                cn.Open();
                using (SQLiteTransaction tr = cn.BeginTransaction())
                {
                    if (!Exists(cn, "event_type"))
                    {
                        Execute(cn, "CREATE TABLE event_type ([type_id] integer, [event_type_text] text)");
                        SeedEventTypes(cn, "event_type");
                    }
                    if (!Exists(cn, "event_type_1"))
                    {
                        Execute(cn, "CREATE TABLE event_type_1 ([type_id] integer, [event_type_text] text)");
                        SeedEventTypes(cn, "event_type_1");
                    }
                    if (!Exists(cn, "event_attribute"))
                    {
                        Execute(cn, "CREATE TABLE event_attribute ([attribute_id] integer, [event_attribute_text] text)");
                        Execute(cn, "INSERT INTO event_attribute (attribute_id, event_attribute_text) VALUES (1, 'Information'), (2, 'Warning'), (3, 'Error')");
                    }
                    Execute(cn, "CREATE TABLE IF NOT EXISTS LogView_Parameter ([Paramater] text, [SeqNo] integer)");
                    tr.Commit();
                }
            }
        }

        private static void SeedEventTypes(SQLiteConnection cn, string tableName)
        {
            for (int id = 1; id <= EventTypeCount; id++)
            {
                Execute(cn, "INSERT INTO " + tableName + " (type_id, event_type_text) VALUES (@p0, @p1)", id, "Event " + id);
            }
        }

        private static bool Exists(SQLiteConnection cn, string tableName)
        {
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = @p0", cn))
            {
                cmd.Parameters.AddWithValue("@p0", tableName);
                return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
            }
        }

        private static void Execute(SQLiteConnection cn, string sql, params object[] values)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(sql, cn))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                cmd.ExecuteNonQuery();
            }
        }
    }
}
