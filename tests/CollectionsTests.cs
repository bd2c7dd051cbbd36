using TaldaLin;
using Xunit;

public class CollectionsTests
{
    [Fact]
    public void CollNetSetsAndGetsCaseInsensitively()
    {
        var c = new ZalsalinCollNet();
        c["Alpha"] = "1";
        Assert.Equal("1", c.Var(" ALPHA "));
    }
}
