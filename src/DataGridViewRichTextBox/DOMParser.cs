using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MELTATIX.shuitongapp.DataGridViewRichTextBox
{
    /// <summary>
    /// 解析 RichTextBoxTool.dealRichText 生成的 &lt;font color=".." name=".." size=".."&gt;文字&lt;/font&gt;, 标记外的文字各成一段
    /// </summary>
    public class DOMParser
    {
        public DOMNode parse_text(string text)
        {
            DOMNode root = new DOMNode();
            // The three alternatives are a font element, a run without '<', or a lone '<', so
            // every character lands in some node. The lazy match ends at the first </font>, so
            // font tags do not nest.
            foreach (Match m in Regex.Matches(text, "<font([^>]*)>(.*?)</font>|[^<]+|<", RegexOptions.Singleline))
            {
                DOMNode node = new DOMNode { InnerText = m.Groups[1].Success ? m.Groups[2].Value : m.Value };
                foreach (Match a in Regex.Matches(m.Groups[1].Value, "(\\w+)=\"([^\"]*)\""))
                {
                    // If an attribute repeats, the last value wins.
                    node.Attributes[a.Groups[1].Value] = a.Groups[2].Value;
                }
                root.Nodes.Add(node);
            }
            return root;
        }
    }

    public class DOMNode
    {
        public List<DOMNode> Nodes { get; } = new List<DOMNode>();
        public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();
        public string InnerText { get; set; }
    }
}
