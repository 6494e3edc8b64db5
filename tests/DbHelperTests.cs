using System.Collections.Generic;
using System.Data.SQLite;
using MELTATIX.shuitongapp;
using MELTATIX.shuitongapp.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DbHelperTests
{
    [Fact]
    public void InsertUpdateAndLoadByParameters()
    {
        DbHelper.Execute("delete from cst_corp where id in ('db1', 'db2')", null);
        DbHelper.InsertData("cst_corp", new Dictionary<string, object> { { "id", "db1" }, { "unitname", "甲公司" }, { "is_small_company", (byte)1 } });
        DbHelper.InsertData("cst_corp", new Dictionary<string, object> { { "id", "db2" }, { "unitname", "乙公司" } });
        DbHelper.UpdateTable("cst_corp", new Dictionary<string, object> { { "id", "db1" } }, new Dictionary<string, object> { { "unitname", "丙公司" } });
        var dt = DbHelper.LoadDataBySql("select id, unitname, is_small_company from cst_corp where id in (@a, @b) order by id", new SQLiteParameter("@a", "db1"), new SQLiteParameter("@b", "db2"));
        Assert.Equal("丙公司", dt.Rows[0]["unitname"]);
        Assert.Equal("乙公司", dt.Rows[1]["unitname"]);
        Assert.Equal((byte)1, dt.Rows[0]["is_small_company"]);
        DbHelper.Execute("delete from cst_corp where id=@id", new Dictionary<string, object> { { "@id", "db2" } });
        Assert.False(DbHelper.IsDataExists("cst_corp", "id=@id", new Dictionary<string, object> { { "@id", "db2" } }));
    }

    [Fact]
    public void GetDataGivesZeroForEmptyNumberAndNullForNoRow()
    {
        DbHelper.Execute("delete from cst_asset_detail_accrual where id='gd1'", null);
        DbHelper.InsertData("cst_asset_detail_accrual", new Dictionary<string, object> { { "id", "gd1" }, { "corp_id", "c9" } });
        var cond = new Dictionary<string, object> { { "@id", "gd1" } };
        Assert.Equal(0, DbHelper.GetData("cst_asset_detail_accrual", "id=@id", cond, "ori_value"));
        Assert.Equal(0, DbHelper.GetData("cst_asset_detail_accrual", "id=@id", cond, "import_year"));
        Assert.Equal(System.DBNull.Value, DbHelper.GetData("cst_asset_detail_accrual", "id=@id", cond, "asset_id"));
        Assert.Null(DbHelper.GetData("cst_asset_detail_accrual", "id=@id", new Dictionary<string, object> { { "@id", "none" } }, "ori_value"));
    }

    [Fact]
    public void ShippedDatabaseGivesClientVersion()
    {
        Assert.Equal("1.0", Global.getFKVersion());
    }
}
