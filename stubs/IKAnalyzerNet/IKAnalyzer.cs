// 替身: IKAnalyzerNet 的 IKAnalyzer 及 Lucene.Net 2.x 的 Analyzer / TokenStream / Token (KAnalyzerNet 所用成员); 分词交给 jieba.NET。
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JiebaNet.Segmenter;
using Lucene.Net.Analysis;

namespace Lucene.Net.Analysis
{
    public abstract class Analyzer
    {
        public abstract TokenStream TokenStream(string fieldName, TextReader reader);
    }

    public class TokenStream
    {
        private readonly IEnumerator<string> words;

        public TokenStream(IEnumerable<string> words)
        {
            this.words = words.GetEnumerator();
        }

        public Token Next()
        {
            return words.MoveNext() ? new Token(words.Current) : null;
        }
    }

    /// <summary>
    /// Holds only the term text, without the start and end offsets a Lucene Token carries.
    /// </summary>
    public class Token
    {
        private readonly string text;

        public Token(string text)
        {
            this.text = text;
        }

        public string TermText()
        {
            return text;
        }
    }
}

namespace IKAnalyzerNet
{
    public class IKAnalyzer : Analyzer
    {
        public override TokenStream TokenStream(string fieldName, TextReader reader)
        {
            return new TokenStream(new JiebaSegmenter().Cut(reader.ReadToEnd()).Where(w => w.Trim().Length > 0));
        }
    }
}
