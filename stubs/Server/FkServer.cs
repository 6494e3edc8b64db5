// 厂商服务器的替身: 按 RequestUtil/CstInvoker/AESUtils 的协议应答, 数据 (账户、风控规则、报税字段对照) 取自 fkserver.json
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace MELTATIX.shuitongapp.Server
{
    public static class FkServer
    {
        private static TcpListener listener;
        private static JObject data;
        // 付费次数只在内存里, 默认 0
        private static Dictionary<string, int> uses = new Dictionary<string, int>();

        public static void Main()
        {
            Console.WriteLine("服务已启动: " + Start());
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// 端口取自运行目录下 meltatix.ini 的 server= 地址; 每次调用重新载入数据, 次数清零, 已在监听时不再重开
        /// </summary>
        public static string Start()
        {
            string ini = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "meltatix.ini"));
            int port = new Uri(Regex.Match(ini, @"server\s*=\s*(\S+)").Groups[1].Value).Port;
            using (StreamReader reader = new StreamReader(typeof(FkServer).Assembly.GetManifestResourceStream("fkserver.json")))
            {
                data = JObject.Parse(reader.ReadToEnd());
            }
            uses.Clear();
            if (listener == null)
            {
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }
            return "http://127.0.0.1:" + port + "/";
        }

        /// <summary>
        /// 只供测试在进程内调用
        /// </summary>
        public static void GrantUses(string loginName, int n)
        {
            uses[loginName] = Uses(loginName) + n;
        }

        private static int Uses(string login)
        {
            int n;
            return uses.TryGetValue(login, out n) ? n : 0;
        }

        private static void Serve()
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Connection(client)) { IsBackground = true }.Start();
            }
        }

        // HTTP/1.1 长连接, 只由客户端关闭: Mono 的客户端会在服务端已关闭的空闲连接上再发请求, 然后等到超时
        private static void Connection(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                string head;
                while ((head = ReadHead(stream)) != null)
                {
                    if (Regex.IsMatch(head, @"^Expect:\s*100-continue", RegexOptions.IgnoreCase | RegexOptions.Multiline))
                    {
                        Write(stream, "HTTP/1.1 100 Continue\r\n\r\n", new byte[0]);
                    }
                    byte[] body = new byte[int.Parse("0" + Regex.Match(head, @"^Content-Length:\s*(\d+)", RegexOptions.IgnoreCase | RegexOptions.Multiline).Groups[1].Value)];
                    int read = 0, r;
                    while (read < body.Length && (r = stream.Read(body, read, body.Length - read)) > 0)
                    {
                        read += r;
                    }
                    string path = Uri.UnescapeDataString(head.Split(' ')[1].Split('?')[0].TrimStart('/'));
                    byte[] reply;
                    lock (uses)
                    {
                        reply = Reply(path, Encoding.UTF8.GetString(body));
                    }
                    Write(stream, reply == null ? "HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\n\r\n" : "HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + reply.Length + "\r\n\r\n", reply ?? new byte[0]);
                }
            }
        }

        // 请求头直到空行; 连接已关闭时为 null
        private static string ReadHead(NetworkStream stream)
        {
            StringBuilder head = new StringBuilder();
            int b;
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                if ((b = stream.ReadByte()) < 0)
                {
                    return null;
                }
                head.Append((char)b);
            }
            return head.ToString();
        }

        private static void Write(NetworkStream stream, string head, byte[] body)
        {
            byte[] h = Encoding.ASCII.GetBytes(head);
            stream.Write(h, 0, h.Length);
            stream.Write(body, 0, body.Length);
        }

        // 请求体 encodeParams=<AES 十六进制>&mcode=…; 无法解密时为 null
        private static byte[] Reply(string path, string body)
        {
            string hex = Regex.Match(body, "encodeParams=([0-9a-fA-F]*)").Groups[1].Value;
            // dzfkey 需要仓库里没有的私钥, 不读; 依次用 "admin" 和各账户的登录名、用户id 试解
            string key = new[] { "admin" }.Concat(Accounts().SelectMany(a => new[] { (string)a["login"], (string)a["id"] }))
                .FirstOrDefault(k => Decode(hex, k) != null);
            if (key == null)
            {
                return null;
            }
            JObject ret;
            try
            {
                ret = Handle(path, Decode(hex, key));
            }
            catch (Exception e)
            {
                ret = Fail("服务器处理失败:" + e.Message);
            }
            ret["fk_version"] = data["fk_version"];
            byte[] b64 = Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(ret.ToString(Formatting.None))));
            return Encoding.UTF8.GetBytes(BitConverter.ToString(Aes(key, true, b64)).Replace("-", "").ToLower());
        }

        // AESUtils: 密钥 = MD5(decodekey), 向量 = 其反序, CBC/PKCS7
        private static byte[] Aes(string key, bool encrypt, byte[] input)
        {
            byte[] k = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(key));
            using (RijndaelManaged aes = new RijndaelManaged { Key = k, IV = k.Reverse().ToArray(), Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
            using (ICryptoTransform t = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
            {
                return t.TransformFinalBlock(input, 0, input.Length);
            }
        }

        // AES 十六进制 → Base64 → UTF-8 JSON; 密钥不对时为 null
        private static JObject Decode(string hex, string key)
        {
            try
            {
                byte[] b = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
                string json = Encoding.UTF8.GetString(Convert.FromBase64String(Encoding.UTF8.GetString(Aes(key, false, b))));
                return JObject.Parse(json);
            }
            catch
            {
                return null;
            }
        }

        private static IEnumerable<JObject> Accounts()
        {
            return data["accounts"].Children<JObject>();
        }

        private static JObject Fail(string msg)
        {
            return new JObject { ["success"] = false, ["msg"] = msg };
        }

        private static JObject Ok(JToken ret)
        {
            return new JObject { ["success"] = true, ["msg"] = "成功", ["data"] = ret };
        }

        private static JObject Handle(string action, JObject p)
        {
            JObject acc = Accounts().FirstOrDefault(a => (string)a["login"] == (string)p["ucode"]);
            // 改密码时核对 old_pwd, 其余核对 u_pwd
            if (acc == null || (string)acc["pwd"] != (string)(p["old_pwd"] ?? p["u_pwd"]))
            {
                return Fail("用户名或密码错误");
            }
            if (action == "fk/fk_useract!login.action")
            {
                return Ok(new JObject { ["uid"] = acc["id"], ["vtokenid"] = acc["token"] });
            }
            if ((string)acc["token"] != (string)p["vtokenid"] || (p["uid"] != null && (string)p["uid"] != (string)acc["id"]))
            {
                return Fail("登录信息已失效，请重新登录");
            }
            string login = (string)acc["login"];
            int left = Uses(login);
            string quota = "您的账户已超过最大的使用数，请充值后使用";
            if (action == "fk/fk_useract!modifyPwd.action")
            {
                acc["pwd"] = p["u_pwd"];
                acc["token"] = Guid.NewGuid().ToString("N");
                return Ok(new JObject { ["vtokenid"] = acc["token"] });
            }
            if (action == "fk/fk_useract!queryNum.action")
            {
                JObject ret = Ok(null);
                ret["msg"] = left > 0 ? "成功" : quota;
                ret["synumber"] = ret["gmnumber"] = left;
                return ret;
            }
            if (left <= 0)
            {
                return Fail(quota);
            }
            if (action == "fk/fk_bsact!query.action")
            {
                HashSet<string> reportnos = new HashSet<string>(p["reportno"].Values<string>());
                JArray maps = new JArray();
                // 一条对照可带 rows: 自 fromcell/tocell 起向下连续若干行
                foreach (JObject m in data["mappings"].Where(m => reportnos.Contains((string)m["reportno"])))
                {
                    for (int i = 0; i < ((int?)m["rows"] ?? 1); i++)
                    {
                        JObject f = new JObject { ["reportno"] = m["reportno"], ["fromcell"] = Down((string)m["fromcell"], i), ["tocell"] = Down((string)m["tocell"], i) };
                        foreach (string field in new[] { "ismul", "isreference", "isnumber", "defaultvalue" })
                        {
                            f[field] = (string)m[field] ?? "";
                        }
                        maps.Add(f);
                    }
                }
                uses[login] = left - 1;
                return Ok(maps);
            }
            // 风控规则: 送来的表名里的规则, isrecordprompt=1 时只要备案提示类; 不带表名的单元格属规则自己的表, 公式原样
            HashSet<string> tabs = new HashSet<string>(p["tabnames"].Values<string>());
            var rules = data["rules"].Children<JObject>()
                .Where(r => tabs.Contains((string)r["tab_name"]) && ((int?)p["isrecordprompt"] != 1 || (int)r["isrecordprompt"] == 1))
                .Select(r => new { rule = r, cells = r["cells"].Values<string>().Select(c => Regex.IsMatch(c, "^[A-Z]+[0-9]+$") ? r["tab_name"] + "!" + c : c).ToArray() }).ToList();
            if (action == "fk/fk_riskrpt!query.action")
            {
                return Ok(new JArray(rules.SelectMany(r => r.cells).Distinct()));
            }
            if (action == "fk/fk_riskrpt!calformula.action")
            {
                JArray found = new JArray();
                foreach (var r in rules)
                {
                    string[] values = r.cells.Select(c => (string)p["rptmap"][c] ?? "0").ToArray();
                    if ((bool)new DataTable().Compute(string.Format((string)r.rule["condition"], values.Select(Literal).ToArray()), ""))
                    {
                        JObject f = (JObject)r.rule.DeepClone();
                        f.Remove("cells");
                        f.Remove("condition");
                        f["riskitem"] = string.Format((string)f["riskitem"], r.cells);
                        f["riskdesc"] = string.Format((string)f["riskdesc"], values);
                        found.Add(f);
                    }
                }
                JObject ret = Ok(found);
                ret["rptversionno"] = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                ret["synumber"] = uses[login] = left - 1;
                return ret;
            }
            return Fail("未知的请求:" + action);
        }

        // "r7c01" 下移 i 行, 列的写法不变
        private static string Down(string cell, int i)
        {
            Match m = Regex.Match(cell, "r([0-9]+)(c[0-9]+)");
            return "r" + (int.Parse(m.Groups[1].Value) + i) + m.Groups[2].Value;
        }

        // 数值原样 (加括号以便负数参与运算), 其余作字符串
        private static string Literal(string v)
        {
            decimal d;
            return decimal.TryParse(v, NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? "(" + d.ToString(CultureInfo.InvariantCulture) + ")" : "'" + v.Replace("'", "''") + "'";
        }
    }
}
