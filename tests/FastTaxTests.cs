using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using MELTATIX.shuitongapp;
using MELTATIX.shuitongapp.Server;
using MELTATIX.shuitongapp.UserControls;
using MELTATIX.shuitongapp.Utils;
using Xunit;

// 一键报税: 未付费被拒; 一证通密码错误; 付费后把税表界面保存的税表填入报税客户端替身 (停止、暂停、继续)
public class FastTaxTests
{
    private UserControlFastTax control;

    // 处理界面消息直到条件成立 (最多 seconds 秒)
    private static void Wait(Func<bool> done, int seconds = 120)
    {
        for (DateTime end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end; Thread.Sleep(20))
        {
            Application.DoEvents();
        }
    }

    private List<string> Click(string button, Func<bool> done, int seconds = 120)
    {
        return Ui.Answer(() =>
        {
            Ui.Find<Button>(control, button).PerformClick();
            Wait(done, seconds);
        });
    }

    // 基础信息表的复选组: 未勾的在前, 代码串不以逗号开头
    [Fact]
    public void CheckBoxGroupJoinsCheckedCodes()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        object tool = new shuitongapp.Utils.GssbTool(null);
        foreach (string[] c in new[] { new[] { "r24c4", "N否" }, new[] { "r26c4", "Y是" }, new[] { "r27c4", "Y是" } })
            Ui.Call(tool, "setMulCells", dic, c[0], c[1], "r10c1", "A000000企业基础信息表");
        Assert.Equal("21,22", dic["r10c1"]);
    }

    [Fact]
    public void FillsSavedWorkbookIntoTaxClient()
    {
        FkServer.Start();
        int year = DateTime.Now.Year - 1;
        string client = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(client, "taxpc.0.0.1"));
        foreach (string f in new[] { "MAIN.exe", "client.txt", "taxpc.0.0.1/qidong.exe" })
        {
            File.Copy(Path.Combine("..", "..", "stubs", "bjgs", f), Path.Combine(client, f));
        }
        Global.BjgsInstallPath = client;
        Global.User_Pwd = "123456";
        DbHelper.Execute("insert or replace into cst_user(id, login_name, token) values('1001', 'demo', 'demo-token');" +
            "insert or replace into cst_corp(id, unitcode, unitname) values('ft', '91110108MA01DEMO0X', '北京示例科技有限公司');" +
            "delete from cst_reporttbhistory where corp_id='ft'", null);
        Form form = new Form { Width = 1200, Height = 700 };
        UserControlTaxTab taxTab = new UserControlTaxTab { Corp_ID = "ft", IYear = year, Dock = DockStyle.Fill };
        form.Controls.Add(taxTab);
        form.Show();
        Ui.Answer(taxTab.loadData);
        FpSpread spread = Ui.Field<FpSpread>(taxTab, "fpSpread1");
        spread.Sheets[0].Cells[26, 0].Value = "91110108MA01DEMO0X";
        SpreadTool.getSheetByName(spread, "A101010一般企业收入明细表").Cells[4, 2].Value = 12345.67;
        Ui.Answer(Ui.Find<Button>(taxTab, "buttonSave").PerformClick);
        form.Controls.Clear();
        control = new UserControlFastTax { Corp_ID = "ft", IYear = year, User_ID = "1001", Dock = DockStyle.Fill };
        form.Controls.Add(control);
        control.loadData();
        Func<string, int> lines = text => File.Exists(Path.Combine(client, "saved.txt")) ? File.ReadAllLines(Path.Combine(client, "saved.txt")).Count(l => l.Contains(text)) : 0;
        Func<bool> stopped = () => Ui.Find<Button>(control, "buttonStart").Enabled;

        Assert.StartsWith("错误:", Click("buttonStart", () => true).Single());
        FkServer.GrantUses("demo", 1);
        Ui.Find<TextBox>(control, "textBoxPwd").Text = "654321";
        Assert.Equal(new[] { "登录失败！客户的名称或一证通密码错误！" }, Click("buttonStart", stopped));

        // 封面保存后停止: 之后的报表不再填写, 不用次数
        Ui.Find<TextBox>(control, "textBoxPwd").Text = "123456";
        Click("buttonStart", () => lines("\t封面\tr0c9\t91110108MA01DEMO0X") == 1);
        Click("buttonStop", () => false, 3);
        Assert.True(stopped());
        Assert.Equal(0, lines("\tA000000-企业基础信息表\t"));

        // 再填 (不跳过已填写完毕的): 封面保存后暂停, 两秒内没有新的保存; 继续后填完全部报表
        Ui.Find<CheckBox>(control, "checkBoxIsbl").Checked = false;
        Click("buttonStart", () => lines("\t封面\tr0c9\t") == 2);
        int count = lines("");
        Click("buttonPause", () => false, 2);
        Assert.Equal(count, lines(""));
        Assert.Equal(new[] { "填报完毕，请您登陆到税务系统核对所有申报表数据无误后再手动上报。 " }, Click("buttonGoon", stopped));
        Assert.Equal(1, lines("\t企业所得税年度纳税申报表填报表单\tr1c1\t(1:Y)填报"));
        Assert.Equal(1, lines("\tA101010一般企业收入明细表\tr1c1\t12345.67"));
        Assert.Equal(1, lines("\tA100000中华人民共和国企业所得税年度纳税申报表（A类）\tr1c1\t12345.67"));
        Assert.Equal(1, lines("\tA105080-资产折旧、摊销及纳税调整明细表\tr28c6\t0.00"));
        Wait(() => DbHelper.LoadDataBySql("select * from cst_reporttbhistory where corp_id='ft' and reportcode='A105080' and reprotstatus='填写完毕' and content=''").Rows.Count == 1);
        control.loadData();
        Assert.Equal(9, Ui.Find<DataGridView>(control, "dataGridView1").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ColumnReportname"].Value).Distinct().Count());
        form.Close();
        Directory.Delete(client, true);
    }
}
