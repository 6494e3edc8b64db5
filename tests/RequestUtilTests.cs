using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MELTATIX.shuitongapp.Server;
using MELTATIX.shuitongapp.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // RequestUtil 对服务器替身的各个请求: 登录、改密码、剩余次数、风控检查、报税字段对照
    public class RequestUtilTests
    {
        const string Sheet = "A100000中华人民共和国企业所得税年度纳税申报表（A类）";
        const string Auth = "\"ucode\":\"demo\",\"u_pwd\":\"123456\",\"vtokenid\":\"demo-token\"";

        public RequestUtilTests()
        {
            FkServer.Start();
        }

        static JObject Post(string key, string action, string json)
        {
            string ret = RequestUtil.requestPost(key, action, "{" + json + "}", 1024);
            Assert.True(RequestUtil.isSuccess(ret), ret);
            return JObject.Parse(ret);
        }

        static string Refusal(string key, string action, string json)
        {
            string ret = RequestUtil.requestPost(key, action, "{" + json + "}", 1024);
            Assert.False(RequestUtil.isSuccess(ret));
            return RequestUtil.getRetMsg(ret);
        }

        [Fact]
        public void LoginAndPasswordChange()
        {
            // 从别的工作目录启动: 服务器地址仍从程序目录的 meltatix.ini 读
            string cwd = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = Path.GetTempPath();
                typeof(RequestUtil).GetField("serveraddr", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                Post("demo", "fk/fk_useract!login.action", "\"ucode\":\"demo\",\"u_pwd\":\"123456\"");
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
            Assert.Equal("1001", (string)Post("demo", "fk/fk_useract!login.action", "\"ucode\":\"demo\",\"u_pwd\":\"123456\"")["data"]["uid"]);
            Assert.Equal("用户名或密码错误", Refusal("demo", "fk/fk_useract!login.action", "\"ucode\":\"demo\",\"u_pwd\":\"12345\""));
            string change = "\"uid\":\"1001\",\"ucode\":\"demo\",\"old_pwd\":\"123456\",\"u_pwd\":\"abc\",\"vtokenid\":\"";
            Assert.Contains("重新登录", Refusal("demo", "fk/fk_useract!modifyPwd.action", change + "old\""));
            string token = (string)Post("demo", "fk/fk_useract!modifyPwd.action", change + "demo-token\"")["data"]["vtokenid"];
            Assert.Equal(token, (string)Post("demo", "fk/fk_useract!login.action", "\"ucode\":\"demo\",\"u_pwd\":\"abc\"")["data"]["vtokenid"]);
            Assert.Contains("重新登录", Refusal("1001", "fk/fk_useract!queryNum.action", "\"ucode\":\"demo\",\"u_pwd\":\"abc\",\"vtokenid\":\"demo-token\""));
        }

        [Fact]
        public void RiskCheckIsRefusedUnpaidAndFindsRisksWhenGranted()
        {
            JObject num = Post("1001", "fk/fk_useract!queryNum.action", Auth);
            Assert.Equal("0 0", num["synumber"] + " " + num["gmnumber"]);
            string tabs = Auth + ",\"tabnames\":[\"" + Sheet + "\"]";
            Assert.Contains("超过最大的使用数", Refusal("1001", "fk/fk_riskrpt!query.action", tabs));
            FkServer.GrantUses("demo", 1);
            JArray cells = (JArray)Post("1001", "fk/fk_riskrpt!query.action", tabs)["data"];
            Assert.Equal(new[] { Sheet + "!C3", Sheet + "!C4", "A101010一般企业收入明细表!C3" }, cells.Values<string>().Take(3));
            Assert.Equal(new[] { Sheet + "!C19" }, Post("1001", "fk/fk_riskrpt!query.action", tabs + ",\"isrecordprompt\":1")["data"].Values<string>());
            string map = string.Join(",", cells.Values<string>().Select(c => "\"" + c + "\":\"" + (c.EndsWith("!C4") ? "150.5" : c.EndsWith("!C3") ? "100" : "0") + "\""));
            JObject ret = Post("1001", "fk/fk_riskrpt!calformula.action", tabs + ",\"rptmap\":{" + map + "}");
            JObject found = (JObject)ret["data"].Single();
            Assert.Equal("FK0002|A100000|2|0", found["id"] + "|" + found["tab_code"] + "|" + found["checktype"] + "|" + found["isrecordprompt"]);
            Assert.Equal(Sheet + "!C4（营业成本）大于 " + Sheet + "!C3（营业收入）", (string)found["riskitem"]);
            Assert.StartsWith("营业成本150.5大于营业收入100", (string)found["riskdesc"]);
            Assert.Matches("^[0-9]{17}$", (string)ret["rptversionno"]);
            Assert.Equal(0, (int)ret["synumber"]);
            Assert.Contains("超过最大的使用数", Refusal("1001", "fk/fk_riskrpt!calformula.action", tabs + ",\"rptmap\":{" + map + "}"));
        }

        [Fact]
        public void FieldMappingsForTheFormsAsked()
        {
            string ask = Auth + ",\"year\":\"2023\",\"nscode\":\"n\",\"gsmc\":\"g\",\"reportno\":[\"FM\",\"A000000\",\"A105080\"]";
            Assert.Contains("超过最大的使用数", Refusal("1001", "fk/fk_bsact!query.action", ask));
            FkServer.GrantUses("demo", 1);
            JArray maps = (JArray)Post("1001", "fk/fk_bsact!query.action", ask)["data"];
            Assert.Equal(10 + 28 * 6, maps.Count);
            Assert.Contains(maps, m => m.ToString(Newtonsoft.Json.Formatting.None) == "{\"reportno\":\"A105080\",\"fromcell\":\"r29c7\",\"tocell\":\"r28c6\",\"ismul\":\"\",\"isreference\":\"\",\"isnumber\":\"Y\",\"defaultvalue\":\"0\"}");
            Assert.Equal(0, (int)Post("1001", "fk/fk_useract!queryNum.action", Auth)["gmnumber"]);
        }
    }
}
