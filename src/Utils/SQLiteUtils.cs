using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace MELTATIX.shuitongapp.Utils
{
    /// <summary>
    /// 在调用方已打开的连接上执行SQL, 所有值均以参数传入
    /// </summary>
    public class SQLiteUtils
    {
        /// <summary>
        /// One command is reused: every call replaces its text and parameters, so one instance
        /// serves one caller at a time.
        /// </summary>
        private SQLiteCommand cmd;

        public SQLiteUtils(SQLiteCommand command)
        {
            cmd = command;
        }

        public void BeginTransaction()
        {
            // Statements run through this instance belong to the transaction until Commit.
            cmd.Transaction = cmd.Connection.BeginTransaction();
        }

        public void Commit()
        {
            cmd.Transaction.Commit();
        }

        public void Execute(string sql, Dictionary<string, object> dictParams)
        {
            prepare(sql, dictParams);
            cmd.ExecuteNonQuery();
        }

        public DataTable Select(string sql, Dictionary<string, object> dictParams)
        {
            prepare(sql, dictParams);
            return fill();
        }

        public DataTable Select(string sql, params SQLiteParameter[] parameters)
        {
            cmd.CommandText = sql;
            cmd.Parameters.Clear();
            if (parameters != null)
            {
                cmd.Parameters.AddRange(parameters);
            }
            return fill();
        }

        public DataTable GetColumnStatus(string table)
        {
            return Select("PRAGMA table_info(" + quote(table) + ")");
        }

        public DataTable GetTableList()
        {
            return Select("select name from sqlite_master where type='table' order by name");
        }

        public void Insert(string table, Dictionary<string, object> values)
        {
            // {"id":1,"name":"x"} gives insert into "t"("id","name") values(@id,@name).
            Execute("insert into " + quote(table) + "(" + string.Join(",", values.Keys.Select(quote)) + ") values("
                + string.Join(",", values.Keys.Select(k => "@" + k)) + ")", values);
        }

        public void Update(string table, Dictionary<string, object> data, Dictionary<string, object> cond)
        {
            // The @v_ and @c_ prefixes let one column appear in both set and where without a
            // parameter clash; an empty cond leaves an empty where clause, which SQLite rejects.
            var all = new Dictionary<string, object>();
            foreach (var kv in data) all.Add("@v_" + kv.Key, kv.Value);
            foreach (var kv in cond) all.Add("@c_" + kv.Key, kv.Value);
            Execute("update " + quote(table) + " set " + string.Join(",", data.Keys.Select(k => quote(k) + "=@v_" + k))
                + " where " + string.Join(" and ", cond.Keys.Select(k => quote(k) + "=@c_" + k)), all);
        }

        private void prepare(string sql, Dictionary<string, object> dictParams)
        {
            cmd.CommandText = sql;
            cmd.Parameters.Clear();
            if (dictParams != null)
            {
                foreach (var kv in dictParams)
                {
                    // Keys are accepted with or without the leading @.
                    cmd.Parameters.AddWithValue(kv.Key.StartsWith("@") ? kv.Key : "@" + kv.Key, kv.Value);
                }
            }
        }

        private DataTable fill()
        {
            var table = new DataTable();
            using (var adapter = new SQLiteDataAdapter(cmd))
            {
                adapter.Fill(table);
            }
            return table;
        }

        private static string quote(string name)
        {
            // a"b becomes "a""b".
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
