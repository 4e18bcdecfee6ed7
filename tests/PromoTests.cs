using Xunit;

public class PromoTests
{
    [Fact]
    public void ALockedPlayerStartsOnThePromoAndItsSecondItemLeadsToTheMenu()
    {
        var play = new Play();
        Assert.Contains("== level: UI - Promo", play.Do("wait 1"));
        var screen = play.Do("swipe 1800", "tap 480 320", "wait 1");
        Assert.Contains("== level: UI\n", screen.Replace("\r", ""));
    }
}
