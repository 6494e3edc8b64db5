/*
 * Static SQLite helpers matching DbHelper, but bound to a separate database file,
 * update/shuitong.db under the application's base directory, instead of Global.DataSource. The
 * connection string is built from that path on first use and cached for the process. Each
 * operation opens its own connection, runs one SQLiteUtils call on a fresh command and closes.
 * Apart from the cached connection string, the only shared state is the report-period values set
 * in the static constructor. Table names and where clauses are spliced into the SQL text, while
 * values are bound from the parameter dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace MELTATIX.shuitongapp.Utils
{
    public class DbHelper_Update
    {
        /// <summary>
        /// Holds the connection string once DataSource has built it. Null means it is not built
        /// yet.
        /// </summary>
        private static string _dataSource;
        /// <summary>
        /// Relative path joined to the base directory by DatabaseFile.
        /// </summary>
        private static readonly string DbFileName = System.IO.Path.Combine("update", "shuitong.db");

        /// <summary>
        /// Cache for SeasonPeriod. An empty string means it was computed in a month that does not
        /// start a quarter.
        /// </summary>
        private static string _seasonPeriod;
        public static readonly string CurrentPeriod;  //报表年月
        public static readonly string CurrentPeriodString;  //报表年月字符串

        private static readonly int[] SeasonArray;   //季度数组
        public static readonly bool IsSeaonPeriod;   //是否所属报表期间

        /// <summary>
        /// Runs once before the type is first used, so the values below stay at what the clock gave
        /// then. Both periods are the previous month, so in January they roll back to December of
        /// the prior year.
        /// </summary>
        static DbHelper_Update()
        {
            CurrentPeriod = DateTime.Now.AddMonths(-1).ToString("yyyyMM");
            CurrentPeriodString = DateTime.Now.AddMonths(-1).ToString("yyyy年MM月");

            // Months 1, 4, 7 and 10 come right after a quarter ends, so IsSeaonPeriod is true only
            // when the previous month closed a quarter.
            SeasonArray = new[] { 1, 4, 7, 10 };
            IsSeaonPeriod = Array.IndexOf(SeasonArray, DateTime.Now.Month) >= 0;
        }

        /// <summary>
        /// Parses any value to a double rounded to two places, away from zero on a midpoint. Null
        /// or unparseable text gives 0. Parsing uses the current culture, so "2.675x" gives 0 and
        /// "1.125" gives 1.13.
        /// </summary>
        public static double CorrectCellData(object data)
        {
            if (data == null)
            {
                return 0;
            }
            double d;
            if (!double.TryParse(data.ToString(), out d))
            {
                d = 0;
            }
            return Math.Round(d, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 数据库文件
        /// </summary>
        private static string DatabaseFile
        {
            get
            {
                // Resolves against the application's base directory, not the working directory, so
                // the file location does not depend on where the process was started.
                return System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, DbFileName);
            }
        }

        private static string DataSource
        {
            get
            {
                // Built on the first access and reused afterwards, so a change to DatabaseFile
                // after that has no effect.
                if (_dataSource == null)
                {
                    var conn = new SQLiteConnectionStringBuilder
                    {
                        DataSource = DatabaseFile
                    };
                    _dataSource = conn.ToString();
                }
                return _dataSource;
            }
        }

        /// <summary>
        /// 执行语句,无查询数据
        /// </summary>
        public static void Execute(string sql, Dictionary<string, object> dictParams)
        {
            // The command is given the connection before opening, and SQLiteUtils runs the
            // statement. Exceptions propagate, and the using blocks still dispose both objects.
            using (var cnn = new SQLiteConnection(DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cmd.Connection = cnn;
                    cnn.Open();
                    var sqlUtil = new SQLiteUtils(cmd);
                    sqlUtil.Execute(sql, dictParams);
                    cnn.Close();
                }
            }
        }

        /// <summary>
        /// 获取数据表所有字段
        /// </summary>
        public static List<string> GetColumns(string tableName)
        {
            // Names come from the "name" column of GetColumnStatus, in row order. Any exception is
            // swallowed and the partly filled or empty list is returned, so failure cannot be told
            // apart from a table with no columns.
            var list = new List<string>();
            try
            {
                using (var cnn = new SQLiteConnection(DataSource))
                {
                    using (var cmd = new SQLiteCommand())
                    {
                        cnn.Open();
                        cmd.Connection = cnn;

                        var sqlUtil = new SQLiteUtils(cmd);
                        var dataTable = sqlUtil.GetColumnStatus(tableName);

                        foreach (DataRow row in dataTable.Rows)
                        {
                            list.Add(row["name"].ToString());
                        }
                        cnn.Close();
                    }
                    return list;
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// 获取列值
        /// </summary>
        public static object GetData(string tableName, string whereClause, Dictionary<string, object> dictParams, string field)
        {
            // Reads only the first row, and returns null when there are none. An empty whereClause
            // selects every row and leaves dictParams unused. A field that is not a result column
            // makes the DataRow indexer throw.
            using (var cnn = new SQLiteConnection(DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cnn.Open();
                    cmd.Connection = cnn;

                    var sqlUtil = new SQLiteUtils(cmd);
                    var dataTable = string.IsNullOrEmpty(whereClause)
                        ? sqlUtil.Select("select * from " + tableName)
                        : sqlUtil.Select("select * from " + tableName + " where " + whereClause, dictParams);
                    if (dataTable.Rows.Count > 0)
                    {
                        var result = dataTable.Rows[0][field];
                        // NULL comes back as DBNull, whose ToString is empty, so this covers NULL
                        // and empty text alike. The field's declared type then decides: an exact,
                        // case-sensitive "INTEGER" or "REAL" yields 0, and other types return the
                        // empty value unchanged.
                        if (result == null || string.IsNullOrEmpty(result.ToString()))
                        {
                            foreach (DataRow row in sqlUtil.GetColumnStatus(tableName).Rows)
                            {
                                if (row["name"].Equals(field))
                                {
                                    //数据库默认值
                                    if (row["type"].Equals("INTEGER") || row["type"].Equals("REAL"))
                                    {
                                        result = 0;
                                    }
                                    break;
                                }
                            }
                        }
                        cnn.Close();
                        return result;
                    }
                    cnn.Close();
                    return null;
                }
            }
        }


        public static object GetData(string tableName, string accId, string period, string field)
        {
            // Keys must match the placeholders in the clause passed below.
            var dictParams = new Dictionary<string, object>()
            {
                {"@acc_id", accId},
                {"@period", period}
            };
            return GetData(tableName, "acc_id=@acc_id and period=@period", dictParams, field);
        }

        public static DataTable GetTableList()
        {
            using (var cnn = new SQLiteConnection(DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cnn.Open();
                    cmd.Connection = cnn;
                    var sqlUtil = new SQLiteUtils(cmd);
                    // The list is read on a dedicated connection and returned after it closes.
                    var data = sqlUtil.GetTableList();
                    cnn.Close();
                    return data;
                }
            }


        }

        public static void InsertData(string tableName, Dictionary<string, object> dictParams)
        {
            using (var cnn = new SQLiteConnection(DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cmd.Connection = cnn;
                    cnn.Open();
                    var sqlUtil = new SQLiteUtils(cmd);
                    // dictParams supplies the columns and values for the new row.
                    sqlUtil.Insert(tableName, dictParams);
                    cnn.Close();
                }
            }
        }


        /// <summary>
        /// True when any row has this acc_id, whatever its period.
        /// </summary>
        public static bool IsDataExists(string tableName, string accid)
        {
            var dictParams = new Dictionary<string, object>()
            {
                {"@acc_id", accid}
            };
            return IsDataExists(tableName, "acc_id=@acc_id", dictParams);
        }

        public static bool IsDataExists(string tableName, string whereClause, Dictionary<string, object> dictParams)
        {
            using (var cnn = new SQLiteConnection(DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cnn.Open();
                    cmd.Connection = cnn;
                    var sqlUtil = new SQLiteUtils(cmd);
                    // whereClause is always appended after "where" with no empty-clause branch, so
                    // a condition is required. Every matching row is fetched just to check the
                    // count.
                    var data = sqlUtil.Select("select * from " + tableName + " where " + whereClause, dictParams);
                    var result = data.Rows.Count > 0;
                    cnn.Close();
                    return result;
                }
            }
        }

        public static bool IsValueEmpty(object value)
        {
            // Null, DBNull and empty text are empty; a string of spaces is not.
            return value == null || string.IsNullOrEmpty(value.ToString());
        }


        /// <summary>
        /// Variant of LoadDataBySql that takes a name-to-value dictionary instead of
        /// SQLiteParameter objects, and returns the whole result table.
        /// </summary>
        public static DataTable LoadDataBySql1(string sql, Dictionary<string, object> dictParams)
        {
            using (var cnn = new SQLiteConnection(DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cnn.Open();
                    cmd.Connection = cnn;
                    var sqlUtil = new SQLiteUtils(cmd);
                    var result = sqlUtil.Select(sql, dictParams);
                    cnn.Close();
                    return result;
                }
            }
        }

        public static DataTable LoadDataBySql(string sql, params SQLiteParameter[] dictParams)
        {
            using (var cnn = new SQLiteConnection(DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cnn.Open();
                    cmd.Connection = cnn;
                    var sqlUtil = new SQLiteUtils(cmd);
                    var result = sqlUtil.Select(sql, dictParams);
                    cnn.Close();
                    return result;
                }
            }
        }

        /// <summary>
        /// Returns the first row, or null when nothing matches. The row stays attached to its
        /// DataTable. An empty whereClause reads the whole table.
        /// </summary>
        public static DataRow LoadData(string tableName, string whereClause, Dictionary<string, object> dictParams)
        {
            DataRow data = null;
            using (var cnn = new SQLiteConnection(DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cnn.Open();
                    cmd.Connection = cnn;

                    var sqlUtil = new SQLiteUtils(cmd);
                    var dataTable = string.IsNullOrEmpty(whereClause)
                        ? sqlUtil.Select("select * from " + tableName)
                        : sqlUtil.Select("select * from " + tableName + " where " + whereClause, dictParams);
                    if (dataTable.Rows.Count > 0)
                    {
                        data = dataTable.Rows[0];
                    }
                    cnn.Close();
                    return data;
                }
            }
        }

        public static void RemoveData(string tableName, string whereClause, Dictionary<string, object> dictParams)
        {
            using (var cnn = new SQLiteConnection(DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cmd.Connection = cnn;
                    cnn.Open();
                    var sqlUtil = new SQLiteUtils(cmd);
                    // The condition must be given: it follows "where" unchecked, with values bound
                    // from dictParams.
                    sqlUtil.Execute("delete from " + tableName + " where " + whereClause, dictParams);
                    cnn.Close();
                }
            }
        }

        /// <summary>
        /// Returns "start-end" in yyyyMM ending at last month, or an empty string outside
        /// quarter-start months. Run in July, the range is April to June. A startPeriod later than
        /// April, such as May, moves the start to May. Only the first call computes the value, and
        /// every later call returns that cached string regardless of its argument.
        /// </summary>
        public static string SeasonPeriod(object startPeriod)
        {
            if (_seasonPeriod == null)
            {
                var period = "";
                if (IsSeaonPeriod)
                {
                    var start = DateTime.Now.AddMonths(-3).ToString("yyyyMM");

                    if (!IsValueEmpty(startPeriod))
                    {
                        // Integer comparison orders yyyyMM values by date. A startPeriod that is
                        // not an integer makes Convert throw.
                        if (Convert.ToInt32(startPeriod) > Convert.ToInt32(start))
                        {
                            start = startPeriod.ToString();
                        }
                    }
                    period = string.Format("{0}-{1}", start, DateTime.Now.AddMonths(-1).ToString("yyyyMM"));
                }
                _seasonPeriod = period;
            }
            return _seasonPeriod;
        }
        /// <summary>
        /// 更新数据表,无查询数据
        /// </summary>
        public static void UpdateTable(string tableName, Dictionary<string, object> dicCond, Dictionary<string, object> dicData)
        {
            using (var cnn = new SQLiteConnection(DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cmd.Connection = cnn;
                    cnn.Open();
                    var sqlUtil = new SQLiteUtils(cmd);
                    // SQLiteUtils.Update receives the data first and the condition second, the
                    // opposite of this method's parameter order.
                    sqlUtil.Update(tableName, dicData, dicCond);
                    cnn.Close();
                }
            }

        }

    }
}
