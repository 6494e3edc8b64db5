/*
 * Holds process-wide static state for the app: login passwords, status constants, the database
 * file location and connection string, and the install path of a companion program. Several values
 * are loaded on first read and then cached in private static fields, so later changes in the
 * database or on disk are not seen unless a setter replaces the cache. The table-name list and the
 * client version come from SQLite queries through DbHelper. The install path combines a setting
 * stored through XmlHelper with a registry lookup and writes the chosen result back.
 */
using System;
using System.IO;
using MELTATIX.shuitongapp.Utils;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using Microsoft.Win32;

namespace MELTATIX.shuitongapp
{
    public static class Global
    {
        public static string User_Pwd { get; set; }
        public static string RiskCheckUser_Pwd { get; set; }

        private static string fkversion = string.Empty;

        /// <summary>
        /// 获取反控方的报表格式版本
        /// </summary>
        /// <returns></returns>
        public static String getFKVersion()
        {
            // An empty string counts as not loaded, so the query runs again on each call until a
            // non-empty value is cached. The table must hold at least one row, because Rows[0] is
            // indexed directly.
            if (string.IsNullOrEmpty(fkversion))
            {
                DataTable dt = DbHelper.LoadDataBySql("select * from cst_clientversion", null);
                fkversion = dt.Rows[0]["versionno"].ToString();
            }
            return fkversion;
        }
        /// <summary>
        /// 更新本地的反控方的报表格式版本
        /// </summary>
        /// <param name="decNewVersion"></param>
        public static void setFKVersion(decimal decNewVersion)
        {
            // Only the cached string is replaced; nothing here writes to the database, so the next
            // getFKVersion call returns this value instead of querying.
            fkversion = decNewVersion.ToString();
        }
        #region 报表格式版本
        public static String java_pubkey_modules = "00c743e227b9e90d7449e05b1119f5a4a2c8b0a68018060893073cbed32f2055cb5e25d8d0cd67f2134f520c8fe0d699d5a565582153cf62779210d37719b89a8b5e13ae361489dd1024345ea91d60e8e1b6edbfe20a813114fc2e59a1b35b18db8a3cec467cf46fcd4d3388bab84e9947d9d6a8855dcecb8dc8ee07bda1771dd9";
        public static String java_pubkey_exponent = "010001";
        #endregion
        #region 常量
        public static int MAX_ROW_COUNT = 100;
        public static int MAX_COLUMN_COUNT = 40;

        public static int iStatus_Unfill = 0; //未填报
        public static int iStatus_Saved = 1;  //已保存
        public static int iStatus_Fillfinish = 2; //已填报，待审核
        public static int iStatus_Approved = 3; //已审核
        public static int iUserStatus_Normal = 0;//正常
        public static int iUserStatus_Pause = 1;//停用
        public static int iUserStatus_Locked = 2;//锁定

        public static string DefaultDateFormat = "yyyy-MM-dd HH:mm:ss";
        #endregion
        #region 表格名
        /// <summary>
        /// Relative to the application base directory; DatabaseFile joins the two.
        /// </summary>
        public static readonly string DbFileName = Path.Combine("db", "shuitong.db");
        public static readonly string DbPassword = "<db-password>";
        /// <summary>
        /// Null means not loaded yet. Once it is built, every caller receives the same list
        /// instance, so a caller that modifies it changes the shared cache.
        /// </summary>
        private static List<string> ListTableName = null;

        /// <summary>
        /// 获取数据库连接对象中所有表格名称
        /// </summary>
        public static List<string> getListTableName()
        {
            if (ListTableName == null)
            {
                ListTableName = new List<string>();
                DataTable dt = DbHelper.LoadDataBySql("select tab_name from cst_taxtab_structs");
                foreach (DataRow dr in dt.Rows)
                {
                    // The as cast yields null for DBNull or non-string values, so the list can
                    // contain null entries.
                    ListTableName.Add(dr["tab_name"] as string);
                }
            }
            return ListTableName;
        }
        #endregion
        /// <summary>
        /// 避免登陆页面在未升级前查询BJGS文件夹找到软件路径导致下载升级失败问题，添加判断软件是否升级判断变量
        /// </summary>
        public static bool IsRestartingAPP = false;
        /// <summary>
        /// 弹出升级框判断
        /// </summary>
        public static bool isPromptUpdate = false;
        private static string _bjgsInstallPath = null;

        /// <summary>
        /// 获取屏常安装路径，按照优先序获取，从数据库，注册表
        /// </summary>
        public static string BjgsInstallPath
        {
            get
            {
                // An empty cached value also counts as unset. When no install is found, the whole
                // lookup, including the write-back, runs again on the next read.
                if (string.IsNullOrEmpty(_bjgsInstallPath))
                {
                    // 从数据库获取屏常安装目录
                    String strGetDBPath = XmlHelper.GetBjgsSoftwarePath();
                    // The registry is read even when a stored path exists, because it serves as
                    // the fallback if the stored path fails the file check.
                    String strGetRegPath = GetInstallPathFromReg();
                    if (string.IsNullOrEmpty(strGetDBPath))
                    {
                        strGetDBPath = strGetRegPath;
                    }
                    //检查该目录是否存在屏常程序，如果不存在
                    if (strGetDBPath != null)
                    {
                        String sPath = System.IO.Path.Combine(strGetDBPath, "MAIN.exe");
                        String sPath1 = System.IO.Path.Combine(strGetDBPath, @"taxpc.0.0.1\qidong.exe");
                        // A folder is accepted only if both MAIN.exe and taxpc.0.0.1\qidong.exe
                        // exist under it.
                        if (!File.Exists(sPath) || !File.Exists(sPath1))
                        {
                            strGetDBPath = null;
                        }
                    }
                    if (null == strGetDBPath)
                    {//注册表中存在路径结果
                        // This gives the registry path its own check after the stored path was
                        // rejected. If the stored path was empty, the registry path was already
                        // tested above, so the same test repeats and the result stays null.
                        if (null != strGetRegPath)
                        {
                            String sPath = System.IO.Path.Combine(strGetRegPath, "MAIN.exe");
                            String sPath1 = System.IO.Path.Combine(strGetRegPath, @"taxpc.0.0.1\qidong.exe");
                            if (File.Exists(sPath) && File.Exists(sPath1))
                            {
                                strGetDBPath = strGetRegPath;
                            }
                        }
                    }

                    // The result may be null. It is saved back so the stored setting matches what
                    // was found, which clears a path that no longer passes the check.
                    _bjgsInstallPath = strGetDBPath;
                    // 重置保存路径
                    XmlHelper.SetBjgsSoftwarePath(_bjgsInstallPath);
                }

                return _bjgsInstallPath;
            }
            set
            {
                // Unlike the getter, this path is cached and stored without the MAIN.exe check.
                _bjgsInstallPath = value;
                XmlHelper.SetBjgsSoftwarePath(value);
            }
        }

        /// <summary>
        ///从注册表中获取，屏常安装路径
        /// </summary>
        /// <returns></returns>
        private static String GetInstallPathFromReg()
        {
            // Reads the default value of HELPDIR under that TypeLib GUID and version 1.0 in
            // HKEY_CLASSES_ROOT. A missing TypeLib key or a missing value makes a dereference
            // throw, and the empty catch turns that into null.
            string retPath = null;
            try
            {
                using (RegistryKey hkml = Registry.ClassesRoot)
                using (RegistryKey software = hkml.OpenSubKey("TypeLib"))
                // guid类型的数据项对应BJGS使用的原始数据，1.0代表安装编号，HELPDIR是要读的路径KEY
                using (RegistryKey subsoft = software.OpenSubKey(@"{55BE9C75-F8B3-4803-835A-5546691B045F}\1.0\HELPDIR"))
                {
                    if (subsoft != null)
                    {
                        retPath = subsoft.GetValue("").ToString();
                        // A trailing backslash is appended; Path.Combine in the caller works with
                        // or without it.
                        return retPath + @"\";
                    }
                }
            }
            catch (Exception)
            { }
            return retPath;
        }

        public static string DatabaseFile
        {
            get
            {
                // BaseDirectory is used instead of the working directory, so the file is found
                // however the process was started.
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DbFileName);
            }
        }
        private static string _dataSource;
        public static string DataSource
        {
            get
            {
                if (_dataSource == null)
                {
                    // The string is built once and sets only the Data Source key.
                    SQLiteConnectionStringBuilder connectionStringBuilder = new SQLiteConnectionStringBuilder()
                        {
                            DataSource = DatabaseFile,
                        };
                    _dataSource = connectionStringBuilder.ToString();
                }
                return _dataSource;
            }
        }
        /// <summary>
        /// 界面刷新时获取的时间
        /// </summary>
        public static DateTime LastGetVerifyCodeTime = DateTime.Now.AddMinutes(-10);
    }
}
