/*
 * Plays 120 frames and records the ball's z; one frame later the score label shows that z with two
 * invariant decimals.
 */
using System.Globalization;
using Xunit;

public class SceneTests : GameTest
{
    [Fact]
    public void PlayMovesTheBallAndTheScoreLabelShowsItsDistance()
    {
        Do("click PlayClicked", "frames 120");
        float distance = host.ball.transform.position.z;
        Do("frames 1");

        Assert.True(distance > 0);
        Assert.Equal(distance.ToString("F2", CultureInfo.InvariantCulture), main.txtScore.text);
    }
}
