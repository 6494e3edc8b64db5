/*
 * Loads the enabled, non-deleted cst_uiformula rows on the first call and keeps them in a static
 * field, so later calls return those same rows without querying again.
 */
using System.Data;
using System.Linq;
using MELTATIX.shuitongapp.Utils;

class FormulaCondition
{
    public static DataRowCollection drcondition;

    public static DataRowCollection getCondition()
    {
        if(drcondition == null)
        {
            DataTable dtcondition = DbHelper.LoadDataBySql("select * from cst_uiformula where enabled=1 and ifnull(dr,0)=0", null);
            drcondition = dtcondition.Rows;
        }
        return drcondition;
    }
}
