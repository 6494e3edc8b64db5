/*
 * Sends requests to the application's server and interprets its JSON replies. The server base
 * address is read once from meltatix.ini in the application directory and cached. requestPost
 * appends the RSA-encrypted key to the action, sends the UTF-8 JSON body as base64 through
 * CstInvoker, decodes the base64 reply, and checks its fk_version against the client version,
 * which may open an update dialog and exit. Helpers pull success, msg and data out of a reply.
 */
using MELTATIX.shuitongapp.InvokeCPP;
using MELTATIX.shuitongapp.Utils.BouncyCastleRSAUtils;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp.Utils
{
    class RequestUtil
    {
        [DllImport("kernel32")]

        private static extern long GetPrivateProfileString(string section, string key,
        string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Null means not read yet. After the first read, even an empty result is reused for the
        /// life of the process.
        /// </summary>
        private static string serveraddr = null;
        private static string ReadIniData()
        {
            if (serveraddr == null)
            {
                string section = "server";
                string key = "server";
                string def = "";
                string iniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "meltatix.ini");
                if (File.Exists(iniPath))
                {
                    StringBuilder temp = new StringBuilder(1024);
                    // A missing key yields the empty default, which the slash check below turns
                    // into "/". A missing file leaves the address empty.
                    GetPrivateProfileString(section, key, def, temp, 1024, iniPath);
                    serveraddr = temp.ToString();
                    if (!serveraddr.EndsWith("/"))
                    {
                        serveraddr += "/";
                    }
                }
                else
                {
                    serveraddr = string.Empty;
                }
            }
            return serveraddr;
        }

        //在app内注册获取短信验证码
        public static string getSMVerifyCode(string telephone)
        {
            // The limit uses Global.LastGetVerifyCodeTime, which this method does not set. The
            // refusal text is not JSON, so isSuccess on it returns false.
            if (!canGetVerifyCode())
            {
                return "距上次请求验证码时间间隔还未超过1分钟，请稍后再试!";
            }

            string action = "fk/fk_register!getCheckCode.action";

            string postdata = "{\"phone\":\"" + telephone + "\"}";

            return requestPost("admin", action, postdata, 1024);
        }


        public static bool isSuccess(string retstr)
        {
            if (!string.IsNullOrEmpty(retstr))
            {
                try
                {
                    JObject respJo = (JObject)JsonTool<object>.FromJson(retstr);
                    // A JSON true reads back as "True" and is lowercased. A missing success field
                    // or a reply that is not an object throws, and the catch turns that into
                    // false.
                    string success = respJo["success"].ToString().ToLower().Trim();
                    return "true".Equals(success);
                }
                catch
                {
                    return false;
                }
            }
            else {
                return false;
            }
        }

        public static string getRetMsg(string retstr)
        {
            string msg = retstr;
            if (!string.IsNullOrEmpty(retstr))
            {
                try
                {
                    JObject respJo = (JObject)JsonTool<object>.FromJson(retstr);
                    // The message is lowercased. An array msg comes back as its JSON text, and any
                    // parse failure returns the input unchanged.
                    msg = respJo["msg"].ToString().ToLower().Trim();
                }catch{
                }
            }
            return msg;
        }

        public static bool canGetVerifyCode()
        {
            TimeSpan ts = DateTime.Now - Global.LastGetVerifyCodeTime;
            // Exactly 60 seconds already counts as allowed.
            return ts.TotalSeconds >= 60;
        }

        //标准的发送json数据给服务器
        public static string requestPost(string decodekey, string action, string postdata, int size)
        {
            // action should carry no query string of its own, since ?dzfkey= is appended directly.
            action = action + "?dzfkey=" + BouncyCastle_RSAHelper.EncryptUIInputText(decodekey);
            string retstr = null;
            try
            {
                //修改 基础app不管服务器类型 测试和正式--只要调对应action即可
                string serveraddr = ReadIniData();
                int respCode = -1;
                //base64加密请求bug问题解决
                CstInvoker.updateUser(decodekey);
                byte[] arr = Encoding.GetEncoding("utf-8").GetBytes(postdata);
                string strbase64 = Convert.ToBase64String(arr, 0, arr.Length);
                retstr = CstInvoker.httpRequestPost(serveraddr + action, strbase64, size, ref respCode);
                // A reply that is not base64, or not a JSON object for the version check below,
                // throws and ends in the catch, so its text is replaced by the network-failure
                // message.
                arr = Convert.FromBase64String(retstr);
                retstr = Encoding.GetEncoding("utf-8").GetString(arr);

                if (checkVersionRunUpdate(retstr)) {
                    // Application.Exit asks the message loops to close and then returns, so this
                    // method still returns the reply.
                    Application.Exit();
                }
            }
            catch (Exception e)
            {
                retstr = "执行失败，请确认您的网络状态是否异常。" + e.Message;
            }

            return retstr;
        }

        private static bool checkVersionRunUpdate(string rtnStr) { 
			//{"rk_platform_version":["2020.3.12.15"],"event":-25772,"fk_version":["2021.2.10.15"],"msg":["最早请在8:30使用本应用发送请求"],"success":false,"serverVer":[]
			JObject respJo = (JObject)JsonTool<object>.FromJson(rtnStr);

			// fk_version comes as an array of dotted versions, as in the sample above, or as one
			// string. A missing or empty fk_version counts as 1.0, so no update prompt follows.
			JToken fk_version = respJo["fk_version"] is JArray ? respJo["fk_version"].First : respJo["fk_version"];
			// new Version needs at least major.minor, as in "2021.2.10.15". A one-part value
			// throws, which requestPost catches.
			Version fk_svn_ver = (fk_version == null || string.IsNullOrEmpty(fk_version.ToString())) ? new Version(1, 0) : new Version(fk_version.ToString());
			Version fk_cur_ver = new Version(Global.getFKVersion());
			// Versions compare part by part, so 2021.2.10.15 > 2021.2.9.20. The flag is set before
			// the dialog, so later replies in this run do not prompt again unless the flag is
			// cleared.
			if (!Global.isPromptUpdate && fk_svn_ver > fk_cur_ver) {
                Global.isPromptUpdate = true;
				using (FormUpdateDown form = new FormUpdateDown())
				{
					form.setText("软件最新版本为 V" + fk_svn_ver + ", " + "您的客户端版本是 V" + fk_cur_ver + ", " + "建议您下载最新版本升级安装!");
					return form.ShowDialog() == DialogResult.OK;
				}
			}
			return false;
		}

        public static string encodeStr(string encryptstr, string key,int bufSize)
        {
            //加密
            //netcsharputil库会导致串改变 加密解密一定要使用同一个库
            AESUtils.updateByUser(key);
            return AESUtils.Encrypt(Encoding.UTF8.GetBytes(encryptstr));
        }

        public static string decodeStr(string encryptstr, string key,int bufSize)
        {
            //netcsharputil库会导致串改变 加密解密一定要使用同一个库
            AESUtils.updateByUser(key);
            return AESUtils.Decrypt(encryptstr);
        }

        public static int init() {
            int handler = -1;
            return handler;
        }

        //从一个查询多个账簿的json里面取数出来
        public static JObject getRetData(string strRet)
        {
            JObject jo = (JObject)JsonTool<object>.FromJson(strRet);

            // A reply without data gives null. A data value that is not an object throws
            // InvalidCastException, and nothing here catches parse errors.
            return (JObject)jo["data"];
        }

    }
}
