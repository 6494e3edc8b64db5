/*
 * Uses one shared SaveFileDialog to let the user pick an .xlsx destination, then copies a file
 * from the application directory there, and can also delete files. Results are reported in message
 * boxes. Each dialog method sets the filter, suggested name and title before showing the dialog,
 * because the instance is shared between them. Cancelling the dialog copies nothing and shows no
 * message.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MELTATIX.shuitongapp.Utils
{
    class DownloadTool
    {
        // 用于文件选择的弹出窗，统一定义
        static SaveFileDialog saveFileDialog1 = new SaveFileDialog();

        public static void downloadTempletFile(string fileName, string SaveAsFileName)
        {
            saveFileDialog1.Filter = "Excel文件(*.xlsx)|*.xlsx";
            string filePath = saveFileDialog1.InitialDirectory;
            // When InitialDirectory is set, the suggested name gets a leading backslash; otherwise
            // the bare SaveAsFileName is suggested.
            saveFileDialog1.FileName = (string.IsNullOrEmpty(filePath) ? "" : "\\") + SaveAsFileName;
            saveFileDialog1.Title = "另存为";
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                String destPath = saveFileDialog1.FileName;
                try
                {
                    // Templates are read from the excelfile folder under the application
                    // directory. The whole file is read into memory and written over any existing
                    // file at the destination.
                    string pathToSource = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"excelfile\" + fileName);
                    System.IO.File.WriteAllBytes(destPath, System.IO.File.ReadAllBytes(pathToSource));

                    System.Windows.Forms.MessageBox.Show("模板下载成功！");
                    return;
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("模板下载失败: " + ex.Message, "下载模板", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
            }

            return;
        }

        public static string getSaveAsFileName(string saveAsFilename)
        {
            saveFileDialog1.Filter = "Excel文件(*.xlsx)|*.xlsx";
            string filePath = saveFileDialog1.InitialDirectory;
            saveFileDialog1.FileName = (string.IsNullOrEmpty(filePath) ? "" : "\\") + saveAsFilename;
            saveFileDialog1.Title = "另存为";
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Returns the chosen full path, or null when the dialog is cancelled; this method
                // writes nothing.
                return saveFileDialog1.FileName;
            }

            return null;
        }

        public static void downloadFile(string fileName, string saveAsFilename)
        {
            saveFileDialog1.Filter = "Excel文件(*.xlsx)|*.xlsx";
            string filePath = saveFileDialog1.InitialDirectory;
            saveFileDialog1.FileName = (string.IsNullOrEmpty(filePath) ? "" : "\\") + saveAsFilename;
            saveFileDialog1.Title = "另存为";
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                String destPath = saveFileDialog1.FileName;
                try
                {
                    // Unlike downloadTempletFile, fileName is resolved directly against the
                    // application directory, and a rooted fileName is used as it is.
                    string pathToSource = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
                    System.IO.File.WriteAllBytes(destPath, System.IO.File.ReadAllBytes(pathToSource));

                    MessageBox.Show(saveAsFilename + "  文件下载成功！");
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show("文件下载失败: " + e.Message, "提示", System.Windows.Forms.MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="filename">完整路径或相对程序目录的路径</param>
        public static bool deleteFile(string filename, bool showerrdlg)
        {
            string tmppath = filename;
            try
            {
                // A path that does not exist as given is tried again relative to the application
                // directory. The method returns true only when a file was deleted. A missing file
                // or any exception returns false and, when showerrdlg is set, shows the reason.
                if(!System.IO.File.Exists(tmppath))
                {
                    tmppath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filename);
                }
                if(System.IO.File.Exists(tmppath))
                {
                    System.IO.File.Delete(tmppath);
                    return true;
                }
                else
                {
                    if(showerrdlg)
                    {
                        System.Windows.Forms.MessageBox.Show("删除文件失败, 文件: " + filename + "不存在！");
                    }
                    return false;
                }
            }
            catch (Exception err)
            {
                if(showerrdlg)
                {
                    System.Windows.Forms.MessageBox.Show("删除文件失败: " + err.Message);
                }
                return false;
            }
        }
    }
}
