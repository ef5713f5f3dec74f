/*
 * Play.Start(null) opens the splash Start0Scene, which moves to FirstScene about five seconds in,
 * or half a second after a tap.
 */
using Xunit;

public class SplashTests {

	[Fact]
	public void FirstSceneComesAfterFiveSecondsOrHalfASecondAfterATap() {
		Play.Start(null);
		Play.Wait(4.8f);
		Assert.Equal("Start0Scene", Play.Scene);
		Play.Wait(0.4f);
		Assert.Equal("FirstScene", Play.Scene);

		Play.Start(null);
		Play.Wait(1);
		Play.Tap();
		Play.Wait(0.4f);
		Assert.Equal("Start0Scene", Play.Scene);
		Play.Wait(0.2f);
		Assert.Equal("FirstScene", Play.Scene);
	}
}
