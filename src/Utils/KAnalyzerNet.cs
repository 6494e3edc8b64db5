/*
 * Splits text into terms with the IK analyzer for Lucene.Net and scores two term lists by cosine
 * similarity.
 */
using IKAnalyzerNet;
using Lucene.Net.Analysis;
using System;
using System.Collections.Generic;
using System.IO;

namespace MELTATIX.shuitongapp.Utils
{
    public class KAnalyzerNet
    {
        /// <summary>
        /// Weight given to a term on the side of a list that lacks it. It is a public mutable
        /// static, so a change applies to all later calls.
        /// </summary>
        public static double YUZHI = 0.2;

        /**
         * 分词
         */
        public static List<string> analyzerDic(string name)
        {
            // Null or empty input gives null, not an empty list.
            if (name == null || "".Equals(name))
            {
                return null;
            }
            List<string> list = new List<string>();

            IKAnalyzer analyzer = new IKAnalyzer();
            TextReader reader = new StringReader(name);
            TokenStream ts = analyzer.TokenStream("TestField", reader);
            
            Token t = ts.Next();
            while (t != null)
            {
                list.Add(t.TermText());
                t = ts.Next();
            }

            return list;
        }

        /**
         * 查找两个分词集合的余弦相似度
         */
        public static double getSimilarity(List<string> T1, List<string> T2)
        {

            // Either list null or empty scores 0.
            if (T1 == null || T1.Count <= 0 || T2 == null || T2.Count <= 0)
            {
                return 0;
            }

            //T1的向量本身为1 或者为  >阈值YUZHI
            //T2的向量如果存在则本身为1或者为 >阈值YUZHI  不存在的pianli
            Dictionary<string, double[]> map = new Dictionary<string, double[]>();

            // Each distinct term maps to [weight in T1, weight in T2]. A term found in only one
            // list gets YUZHI instead of 0 on the other side, and duplicates and nulls add
            // nothing.
            foreach (string s in T1)
            {
                if (s != null && !map.ContainsKey(s))
                {
                    double[] vec = new double[2];
                    vec[0] = 1;
                    vec[1] = YUZHI;
                    map.Add(s, vec);
                }
            }

            foreach (string s in T2)
            {
                if (s != null)
                {
                    if (map.ContainsKey(s))
                    {
                        double[] vec = map[s];
                        if (vec != null && vec.Length == 2)
                        {
                            vec[1] = 1;
                        }
                    }
                    else
                    {
                        double[] vec = new double[2];
                        vec[0] = YUZHI;
                        vec[1] = 1;
                        map.Add(s, vec);
                    }
                }
            }

            Dictionary<string, double[]>.KeyCollection keySet = map.Keys;
            double ret = 0.0D;
            double normA = 0.0D;
            double normB = 0.0D;
            foreach (string key in keySet)
            {

                double[] v = map[key];
                ret += (v[0] * v[1]);
                normA += (v[0] * v[0]);
                normB += (v[1] * v[1]);
            }

            // Example: T1 = [a, b] and T2 = [b, c] give a = [1, 0.2], b = [1, 1], c = [0.2, 1], so
            // the score is 1.4 / sqrt(2.04 * 2.04) ≈ 0.686. Disjoint [a] and [b] still score 0.4 /
            // 1.04 ≈ 0.385.
            return ret / (Math.Sqrt(normA * normB));
        }
    }
}
