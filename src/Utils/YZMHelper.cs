using System;
using System.Drawing;

namespace MELTATIX.shuitongapp.Utils
{
    /// <summary>
    /// 图片验证码: 随机字符及其干扰图片
    /// </summary>
    public class YZMHelper
    {
        /// <summary>
        /// 32 symbols without I, O, 0 or 1; four of them give 32^4 = 1,048,576 codes.
        /// </summary>
        private const string Chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        /// <summary>
        /// Shared System.Random is not thread-safe, so create images from one thread at a time.
        /// </summary>
        private static Random random = new Random();

        public string Text { get; private set; }
        public Image Image { get; private set; }

        public void CreateImage()
        {
            char[] code = new char[4];
            for (int i = 0; i < code.Length; i++)
            {
                code[i] = Chars[random.Next(Chars.Length)];
            }
            Text = new string(code);
            Bitmap bitmap = new Bitmap(80, 30);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font("Arial", 14, FontStyle.Bold))
            {
                g.Clear(Color.White);
                for (int i = 0; i < 6; i++)
                {
                    g.DrawLine(Pens.Silver, random.Next(80), random.Next(30), random.Next(80), random.Next(30));
                }
                for (int i = 0; i < code.Length; i++)
                {
                    // Characters start at x = 4, 22, 40 and 58 within the 80-pixel width, shifted
                    // down 0 to 5 pixels.
                    g.DrawString(code[i].ToString(), font, Brushes.DarkBlue, 4 + i * 18, random.Next(6));
                }
            }
            // The bitmap is not disposed here; the caller owns it.
            Image = bitmap;
        }
    }
}
