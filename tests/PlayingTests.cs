using UnityEngine;
using Xunit;

public class PlayingTests
{
    [Fact]
    public void ABulletDestroysAnEnemyOfItsColourAndPassesThroughTheOther()
    {
        Play.Hosted("TutorialScene");
        Play.Place("TutorialEnemyOrange", 3, 0.1f);
        Play.Place("TutorialEnemyBlue", 5, 0.1f);

        Play.Run("hold <Mouse>/position 1000 360", "run 0.1", "key <Mouse>/leftButton", "run 1");

        Assert.Null(Play.Find("TutorialEnemyBlue"));
        Assert.NotNull(Play.Find("TutorialEnemyOrange"));
        Assert.Null(Play.Find("BlueBullet(Clone)"));
    }
}
