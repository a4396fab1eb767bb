using Xunit;

public class StartTests
{
    [Fact]
    public void SplashLeadsToConnectAndStartOpensTheMap()
    {
        using var s = new Session();
        Assert.Equal("Connect", s.Scene);
        Assert.Contains("scene Map", s.Do("click Canvas/Play"));
    }
}
