/*
 * Finds spreadsheet cell references in formula-like text, colours and underlines them in a
 * RichTextBox, and turns the same text into a string of HTML-style font elements.
 * getdicPosToSheetCell first highlights sheet-qualified references built by getPattern, then bare
 * references that pass the neighbour check of getPattern2, and records each as a "start_end" key.
 * dealRichText runs that on a throwaway RichTextBox and uses the keys to cut the text into plain
 * and highlighted segments. Both methods draw from one static colour cursor, so every call shifts
 * the colours later calls get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace MELTATIX.shuitongapp.Utils
{
    class RichTextBoxTool
    {
        #region 正在使用的方法


        /// <summary>
        /// 解析对应sheet名称，提取出
        /// </summary>
        /// <param name="listSheetName"></param>
        /// <returns></returns>
        public static String getPattern(List<String> listSheetName)
        {
            // The opening "(" is kept first so the length test below can tell whether any name has
            // been added yet.
            String pattern = "(";
            foreach (string sheetName in listSheetName)
            {
                // The "|" separator is added only after the first name, because the pattern is
                // exactly "(" until then. Names are matched as literal text.
                pattern += (pattern.Length > 1 ? "|" : "") + Regex.Escape(sheetName) + "!|'" + Regex.Escape(sheetName) + "'!";
            }

            // After the sheet prefix comes any single character and one or two digits, each side
            // optionally marked with "$". For names ["S1"] the pattern matches "S1!B3" and
            // "'S1'!$B$3".
            pattern += ")((\\$)?.(\\$)?[0-9]{1,2})";
            return pattern;
        }
        /// <summary>
        /// 表格坐标的前后不可存在有字母，否则及不是单元格坐标
        /// </summary>
        /// <returns></returns>
        public static String getPattern2()
        {
            // Group 1 is the character before the reference and must not be "!", so qualified
            // references are not picked up twice; the last class is the character that must follow
            // the digits, so "A1B" does not count.
            return  "([^!])((\\$)?[a-zA-Z]{1}(\\$)?[0-9]{1,2}[）\\+\\-\\*\\/\\)\\,\\:\\=\\>\\<\\s])";
        }
        /// <summary>
        /// Palette used in turn whenever both colours passed in are equal.
        /// </summary>
        private static Color[] colors = new Color[]{
                Color.DarkMagenta
                ,Color.DarkGreen
                ,Color.DarkOrange
                ,Color.DarkSeaGreen
                ,Color.DarkRed
                ,Color.DarkOrchid
                ,Color.DarkSlateBlue
                ,Color.DarkViolet
                ,Color.DarkSalmon
                ,Color.DeepSkyBlue
            };
        /// <summary>
        /// Shared by every call in the process and never reset except by wrap-around.
        /// </summary>
        private static int iColorPoint = 0;

        private static Color getColor() 
        {
            // Wraps to the first colour after the last, so the eleventh call returns the first
            // colour again.
            if (iColorPoint >= colors.Length) 
            {
                iColorPoint =0 ;
            }
            return colors[iColorPoint++];
        }


        /// <summary>
        /// 返回sheet坐标
        /// </summary>
        /// <param name="richTextBox1"></param>,
        /// <param name="listSheetName"></param>,
        /// <param name="msg"> msg.trim</param>,
        /// <param name="fontsize1"></param>,
        /// <param name="color1"></param>,
        /// <param name="fontsize2"></param>,
        /// <param name="color2"></param>,
        /// <returns>返回坐标对应的位置和实际坐标，下标从0开始 Dictionary<String, string>,象 1_5,$A1，那么1表示为第几个字符开始,5表示坐标结束的位置,$A1为坐标</returns>
        public static Dictionary<String, string> getdicPosToSheetCell(RichTextBox richTextBox1,
            List<String> listSheetName, String msg, int fontsize1, Color color1, int fontsize2, Color color2)
        {
                    // Clearing and resetting colour and font before setting the text makes earlier
                    // highlighting disappear, so each call starts from a plainly formatted box.
                    richTextBox1.Clear();
                    richTextBox1.SelectionLength = 0;
                    richTextBox1.ForeColor = color1;
                    richTextBox1.SelectionColor = color1;
                        Font font = new Font("宋体", fontsize1, FontStyle.Regular);
                        richTextBox1.Font = font;
                        richTextBox1.Text = msg;
            
            // Keys are "start_end" with end exclusive, e.g. "S1!B3" at index 2 gives key "2_7" and
            // value "S1!B3".
            Dictionary<String,string> dicPosToSheetCell = new Dictionary<String,string>();
            MatchCollection matchCollectionCell = null;
            if (listSheetName.Count > 0) 
            {
                matchCollectionCell = Regex.Matches(msg, getPattern(listSheetName));
                foreach (Match m1 in matchCollectionCell)
                {
                    
                    //可以将匹配的进行替换处理
                    richTextBox1.Select(m1.Groups[0].Index, m1.Groups[0].Length);
                    // Distinct colours mean every reference uses color2; equal colours mean each
                    // reference takes the next palette colour.
                    richTextBox1.SelectionColor = color1 != color2 ? color2 : getColor();
                    font = new Font("宋体", fontsize2, FontStyle.Underline);
                    richTextBox1.SelectionFont = font;
                    dicPosToSheetCell.Add(m1.Groups[0].Index + "_" + (m1.Groups[0].Index + m1.Groups[0].Length), m1.Groups[0].Value);
                }
            }
        
            // Bare references are one letter and one or two digits; the neighbour checks below
            // drop those inside longer words or after "!".
            matchCollectionCell = Regex.Matches(msg, "((\\$)?[a-zA-Z]{1}(\\$)?[0-9]{1,2})");
            int beginPos,subLen;
            String matchStr;Match m2;
            foreach (Match m1 in matchCollectionCell)
            {
                // The window takes one character before the match and one after. For "=A1+" the
                // match "A1" at index 1 gives beginPos 0 and subLen 4, so the window is "=A1+".
                // A match at the start of the text gets a space as the character before it.
                beginPos = (m1.Groups[0].Index>0?m1.Groups[0].Index-1:0);
                subLen = m1.Groups[0].Length+2;
                // Here the window would reach the last character of the text, so getPattern2 is
                // not applied and the match is dropped only when "!" precedes it.
                if (beginPos+subLen>msg.Length-1) //如果是匹配结尾的如$B3
                {
                    if (m1.Index > 0 && msg.Substring(m1.Index - 1, 1).Equals("!"))
                    {
                        continue;
                    }
                }
                else
                {
                    // The prepended space makes the window start with one character before the
                    // reference even when the reference opens the text.
                    matchStr = (m1.Groups[0].Index > 0 ? "" : " ") + msg.Substring(beginPos,subLen);
                    m2 = Regex.Match(matchStr, getPattern2());
                    // The window must match from its first character; a match found later means
                    // the reference itself failed the check.
                    if (!m2.Success || m2.Index > 0) 
                    {
                        continue;
                    }
                }
             
                //可以将匹配的进行替换处理
                richTextBox1.Select(m1.Groups[0].Index, m1.Groups[0].Length);
                richTextBox1.SelectionColor = color1 != color2 ? color2 : getColor();
                font = new Font(FontFamily.GenericMonospace, fontsize2, FontStyle.Underline);
                richTextBox1.SelectionFont = font;
                dicPosToSheetCell.Add(m1.Groups[0].Index + "_" + (m1.Groups[0].Index + m1.Groups[0].Length), m1.Groups[0].Value);
            }
            richTextBox1.SelectionLength = 0;
            return dicPosToSheetCell;
        }

        public static String dealRichText(String msg,
            List<String> listSheetName, int fontsize1, Color color1, int fontsize2, Color color2)
        {
            // Full-width angle brackets keep the text from opening or closing the markup built
            // below.
            msg = msg.Replace(">", "＞").Replace("<", "＜");
            // The box is only needed to run the matcher and is disposed straight after.
            RichTextBox r1 = new RichTextBox();
            r1.Text = msg;
            Dictionary<String, string> dicPosToSheetCell = getdicPosToSheetCell(r1,
            listSheetName, msg, fontsize1, color1, fontsize2, color2);
            r1.Dispose();
            
                // Keys come back in insertion order, sheet-qualified references first, so they are
                // put into ascending order of start index.
                List<String> sortList = new List<string>(dicPosToSheetCell.Keys);


                String[] pos1, pos2;
                int valPos1=0, valPos2;
                String temp;
                //冒泡排序法进行排序
                for (int i = 0; i < sortList.Count - 1; i++) 
                {
                    for (int j = i+1; j < sortList.Count; j++) 
                    {
                        pos1 = sortList[i].Split(new string[]{"_"},StringSplitOptions.None);
                        pos2 = sortList[j].Split(new string[] { "_" }, StringSplitOptions.None);
                        // Only the start index is compared; the end part of the key is not used
                        // for ordering.
                        valPos1 = int.Parse(pos1[0]);
                        valPos2 = int.Parse(pos2[0]);
                        if (valPos1 > valPos2)
                        {
                            temp = sortList[i];
                            sortList[i] = sortList[j];
                            sortList[j] = temp;
                        }
                    }
                }
                String body = "";
                int beginIndex = 0;
                String[] positon;
                int begin, len;
                foreach (String pos in sortList) 
                {
                    positon = pos.Split(new string[] { "_" }, StringSplitOptions.None);
                    begin = int.Parse(positon[0]);
                    // The value's length equals end minus start, so this is where the text after
                    // the reference resumes.
                    len = dicPosToSheetCell[pos].Length;
                    {
                        // This segment is emitted even when empty, e.g. when a reference starts
                        // the text or follows another directly.
                        body += "<font color=\"" + (color1 != color2 ? color1.Name : getColor().Name) + "\" name=\"宋体\" size=\"" + fontsize1 + "\">"
                              + msg.Substring(beginIndex, begin - beginIndex) + "</font>";
                    }
                    
                     body += "<font color=\"" + (color1!=color2?color2.Name:getColor().Name) + "\" name=\"宋体\" size=\"" + fontsize2 + "\">"
                    + dicPosToSheetCell[pos] + "</font>" ;
                     beginIndex =  begin + len;
                }

                // Text after the last reference, or all of it when nothing matched, is added as
                // one final plain segment.
                if (beginIndex < msg.Length) 
                {
                    body += "<font color=\"" + (color1 != color2 ? color1.Name : getColor().Name) + "\" name=\"宋体\" size=\"" + fontsize1 + "\">"
                              + msg.Substring(beginIndex) + "</font>";
                }
            return body;
        }

        
       
        
        #endregion
    }
}
