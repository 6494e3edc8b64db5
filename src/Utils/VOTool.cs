using System.Collections.Generic;
using System.Data;
using System.Linq;
using MELTATIX.shuitongapp.ValueObject;

namespace MELTATIX.shuitongapp.Utils
{
    class VOTool
    {
        /// <summary>
        /// 按条件(字段=值)查询表, 每行转为一个SuperVO
        /// </summary>
        public static List<SuperVO> getVO(string table, Dictionary<string, object> cond)
        {
            // Keys serve as both unquoted column names and parameter names; {corp_id:"1"} gives
            // select * from t where corp_id=@corp_id.
            var dictParams = cond.ToDictionary(kv => "@" + kv.Key, kv => kv.Value);
            string where = string.Join(" and ", cond.Keys.Select(k => k + "=@" + k));
            // An empty cond adds no where clause and returns every row.
            DataTable dt = DbHelper.LoadDataBySql1("select * from " + table + (where.Length > 0 ? " where " + where : ""), dictParams);
            List<SuperVO> list = new List<SuperVO>();
            foreach (DataRow row in dt.Rows)
            {
                SuperVO vo = new SuperVO();
                foreach (DataColumn col in dt.Columns)
                {
                    vo.setValue(col.ColumnName, row[col]);
                }
                list.Add(vo);
            }
            return list;
        }
    }
}
