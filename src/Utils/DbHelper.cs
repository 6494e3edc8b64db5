/*
 * Static data-access helpers over the SQLite database named by Global.DataSource, plus
 * report-period values fixed when the type is first used. Each database method opens its own
 * connection, attaches a fresh command, wraps it in SQLiteUtils, runs one operation and closes, so
 * no connection or transaction is shared across calls. Queries return in-memory DataTable or
 * DataRow objects, or a single value. The acc_id and period overloads build a parameter dictionary
 * and forward to the general where-clause versions. Table names and where clauses are spliced into
 * the SQL text, while values travel through the parameter dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace MELTATIX.shuitongapp.Utils
{
    public class DbHelper
    {
        /// <summary>
        /// Cache for SeasonPeriod. Null means not yet computed, while an empty string is a computed
        /// result for a month that does not start a quarter.
        /// </summary>
        private static string _seasonPeriod;
        public static readonly string CurrentPeriod;  //报表年月
        public static readonly string CurrentPeriodString;  //报表年月字符串

        private static readonly int[] SeasonArray;   //季度数组
        public static readonly bool IsSeaonPeriod;   //是否所属报表期间

        /// <summary>
        /// Runs once before the type is first used, so these values reflect the clock at that
        /// moment and stay fixed if the process runs on into a new month. Both periods name the
        /// previous month, so run in January they give December of the prior year.
        /// </summary>
        static DbHelper()
        {
            CurrentPeriod = DateTime.Now.AddMonths(-1).ToString("yyyyMM");
            CurrentPeriodString = DateTime.Now.AddMonths(-1).ToString("yyyy年MM月");

            // Months 1, 4, 7 and 10 follow the end of each quarter, so IsSeaonPeriod is true only
            // when the previous month closed a quarter.
            SeasonArray = new[] { 1, 4, 7, 10 };
            IsSeaonPeriod = Array.IndexOf(SeasonArray, DateTime.Now.Month) >= 0;
        }

        /// <summary>
        /// Turns any cell value into a number rounded to two places. Null, or text that
        /// double.TryParse rejects under the current culture, gives 0. Midpoints round away from
        /// zero, so "1.125" becomes 1.13 and "-1.125" becomes -1.13.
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
        /// 执行语句,无查询数据
        /// </summary>
        public static void Execute(string sql, Dictionary<string, object> dictParams)
        {
            // The command is bound to the connection and the connection is opened before
            // SQLiteUtils runs the statement. Exceptions reach the caller, and the using blocks
            // still dispose both objects.
            using (var cnn = new SQLiteConnection(Global.DataSource))
            {
                using (var cmd=new SQLiteCommand())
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
        /// 执行事务
        /// </summary>
        public static void ExecuteTransaction(string sql, Dictionary<string, object> dictParams)
        {
            using (var cnn = new SQLiteConnection(Global.DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cmd.Connection = cnn;
                    cnn.Open();
                    var sqlUtil = new SQLiteUtils(cmd);
                    // BeginTransaction, Execute and Commit all run on this one connection. If
                    // Execute throws, Commit is skipped and the exception leaves the method.
                    sqlUtil.BeginTransaction();
                    sqlUtil.Execute(sql, dictParams);
                    sqlUtil.Commit();
                    cnn.Close();
                }
            }
        }

        /// <summary>
        /// 获取数据表所有字段
        /// </summary>
        public static List<string> GetColumns(string tableName)
        {
            // Column names come from the "name" column of the table description returned by
            // GetColumnStatus, in its row order. Any exception is caught and the list is returned
            // as gathered so far, which may be empty, so an error looks the same as a table with
            // no columns.
            var list=new List<string>();
            try
            {
                using (var cnn = new SQLiteConnection(Global.DataSource))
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
        public static object GetData(string tableName, string accId,  string field)
        {
            // Reads the previous month's row for an account, because period is fixed to
            // CurrentPeriod.
            return GetData(tableName, accId, CurrentPeriod, field);
        }

        /// <summary>
        /// 获取列值
        /// </summary>
        public static object GetData(string tableName, string whereClause, Dictionary<string, object> dictParams, string field)
        {
            // Only the first row of the result is read, and with no rows the method returns null.
            // An empty whereClause selects the whole table and ignores dictParams. field must name
            // a column of the result, or the DataRow indexer throws.
            using (var cnn = new SQLiteConnection(Global.DataSource))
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
                        // A database NULL arrives as DBNull, whose ToString is empty, so this test
                        // catches both NULL and empty text. The column's declared type is then
                        // looked up: an exact "INTEGER" or "REAL" turns the value into 0, and any
                        // other type returns the DBNull or empty string unchanged. Name and type
                        // comparisons are case-sensitive.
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

        public static object GetData(string tableName, string accId, string period,  string field)
        {
            // These keys must match the placeholders in the fixed clause passed below.
            var dictParams = new Dictionary<string, object>()
            {
                {"@acc_id", accId},
                {"@period", period}
            };
            return GetData(tableName, "acc_id=@acc_id and period=@period", dictParams, field);
        }

        public static DataTable GetTableList()
        {
            using (var cnn = new SQLiteConnection(Global.DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cnn.Open();
                    cmd.Connection = cnn;
                    var sqlUtil = new SQLiteUtils(cmd);
                    // The table list is read on its own connection and returned after that
                    // connection closes.
                    var data= sqlUtil.GetTableList();
                    cnn.Close();
                    return data;
                }
            }
        }

        public static void InsertData(string tableName, Dictionary<string, object> dictParams)
        {
            using (var cnn=new SQLiteConnection(Global.DataSource))
            {
                using (var cmd=new SQLiteCommand())
                {
                    cmd.Connection = cnn;
                    cnn.Open();
                    var sqlUtil = new SQLiteUtils(cmd);
                    // The columns and values to insert are taken from dictParams.
                    sqlUtil.Insert(tableName, dictParams);
                    cnn.Close();
                }
            }
        }


        /// <summary>
        /// True when at least one row of tableName has this acc_id, in any period.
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
            using (var cnn = new SQLiteConnection(Global.DataSource))
            {
                using (var cmd=new SQLiteCommand())
                {
                    cnn.Open();
                    cmd.Connection = cnn;
                    var sqlUtil = new SQLiteUtils(cmd);
                    // Unlike GetData and LoadData, there is no empty-clause branch here:
                    // whereClause is always appended after "where", so callers must supply a
                    // condition. All matching rows are loaded only to test the row count.
                    var data = sqlUtil.Select("select * from " + tableName + " where " + whereClause, dictParams);
                    var result = data.Rows.Count > 0;
                    cnn.Close();
                    return result;
                }
            }
        }

        /// <summary>
        /// Null, DBNull and empty text count as empty, but whitespace does not.
        /// </summary>
        public static bool IsValueEmpty(object value)
        {
            return value == null || string.IsNullOrEmpty(value.ToString());
        }


        /// <summary>
        /// Works like LoadDataBySql but takes parameters as a name-to-value dictionary rather than
        /// SQLiteParameter objects. The whole result table is returned.
        /// </summary>
        public static DataTable LoadDataBySql1(string sql, Dictionary<string, object> dictParams)
        {
            using (var cnn = new SQLiteConnection(Global.DataSource))
            {
                using (var cmd=new SQLiteCommand())
                {
                    cnn.Open();
                    cmd.Connection = cnn;
                    var sqlUtil = new SQLiteUtils(cmd);
                    var result=sqlUtil.Select(sql, dictParams);
                    cnn.Close();
                    return result;
                }
            }
        }

        public static DataTable LoadDataBySql(string sql, params SQLiteParameter[] dictParams)
        {
            using (var cnn = new SQLiteConnection(Global.DataSource))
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
        /// Returns the first row or null. The row keeps its owning DataTable, so the other rows
        /// stay reachable through row.Table. An empty whereClause means the whole table.
        /// </summary>
        public static DataRow LoadData(string tableName, string whereClause, Dictionary<string, object> dictParams)
        {
            DataRow data = null;
            using (var cnn= new SQLiteConnection(Global.DataSource))
            {
                using (var cmd=new SQLiteCommand())
                {
                    cnn.Open();
                    cmd.Connection = cnn;

                    var sqlUtil=new SQLiteUtils(cmd);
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
            using (var cnn = new SQLiteConnection(Global.DataSource))
            {
                using (var cmd = new SQLiteCommand())
                {
                    cmd.Connection = cnn;
                    cnn.Open();
                    var sqlUtil = new SQLiteUtils(cmd);
                    // The condition is required: it is appended after "where" with no empty check,
                    // and its values bind from dictParams.
                    sqlUtil.Execute("delete from " + tableName + " where " + whereClause, dictParams);
                    cnn.Close();
                }
            }
        }

        /// <summary>
        /// Builds a "start-end" range in yyyyMM form that ends at the previous month, or an empty
        /// string outside quarter-start months. Run in April, start is January and end is March. If
        /// startPeriod is a later month inside that span, such as February, the range begins there
        /// instead. The first call's result is cached, and later calls return it whatever
        /// startPeriod they pass.
        /// </summary>
        public static string SeasonPeriod(object startPeriod)
        {
            if(_seasonPeriod==null)
            {
                var period = "";
                if (IsSeaonPeriod)
                {
                    var start = DateTime.Now.AddMonths(-3).ToString("yyyyMM");

                    if (!IsValueEmpty(startPeriod))
                    {
                        // Comparing as integers orders yyyyMM values by date. startPeriod must
                        // parse as an int, or Convert throws.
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
            using (var cnn = new SQLiteConnection(Global.DataSource))
            {
                using (var cmd=new SQLiteCommand())
                {
                    cmd.Connection = cnn;
                    cnn.Open();
                    var sqlUtil = new SQLiteUtils(cmd);
                    // SQLiteUtils.Update takes the data before the condition, the reverse of this
                    // method's parameter order.
                    sqlUtil.Update(tableName, dicData, dicCond);
                    cnn.Close();
                }
            }

        }

    }
}
