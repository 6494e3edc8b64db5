using System;
using System.IO;
using System.Xml.Linq;

namespace MELTATIX.shuitongapp.Utils
{
    /// <summary>
    /// 程序目录下 setting.xml 中保存的设置
    /// </summary>
    public static class XmlHelper
    {
        private static string SettingFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setting.xml"); }
        }

        public static string GetBjgsSoftwarePath()
        {
            if (!File.Exists(SettingFile))
            {
                return null;
            }
            // A missing element casts to null; a file without a root element throws.
            return (string)XDocument.Load(SettingFile).Root.Element("BjgsSoftwarePath");
        }

        public static void SetBjgsSoftwarePath(string path)
        {
            // Creates the file with a "setting" root if absent; other elements in an existing file
            // are kept.
            XDocument doc = File.Exists(SettingFile) ? XDocument.Load(SettingFile) : new XDocument(new XElement("setting"));
            doc.Root.SetElementValue("BjgsSoftwarePath", path);
            doc.Save(SettingFile);
        }
    }
}
