using System.Collections.Generic;
using MELTATIX.shuitongapp.Utils;
using Xunit;

// 中文名称分词与相似度
public class KAnalyzerTests
{
    [Fact]
    public void RelatedNamesScoreHigher()
    {
        List<string> words = KAnalyzerNet.analyzerDic("北京市海淀区科技有限公司");
        Assert.True(words.Count > 2);
        Assert.Equal("北京市海淀区科技有限公司", string.Concat(words));
        Assert.True(KAnalyzerNet.getSimilarity(words, KAnalyzerNet.analyzerDic("北京海淀科技有限责任公司")) > KAnalyzerNet.getSimilarity(words, KAnalyzerNet.analyzerDic("上海浦东新区餐饮管理服务部")));
        Assert.Equal(0, KAnalyzerNet.getSimilarity(words, new List<string>()));
    }
}
