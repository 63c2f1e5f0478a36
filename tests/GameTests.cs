/*
 * Plays the game end to end through Host.Run as a player would: clicking menu methods, pressing
 * keys, holding axes and running seconds of 50 frames each. It then checks the printed screen and
 * the scripts' fields. Paddles are moved by setting their positions directly, to decide where the
 * served ball goes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scripts keep static state: the tests of one class run one at a time, each from a freshly
// loaded menu.
public class GameTests
{
    /// <summary>
    /// Reset inside Start also empties PlayerPrefs and the axes and sets the time scale back to 1,
    /// so a best score or pause from an earlier test does not carry over.
    /// </summary>
    public GameTests() => Host.Start();

    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Find skips inactive objects, so these throw a NullReferenceException when the object is
    /// absent or hidden.
    /// </summary>
    static Player Paddle(string name) => GameObject.Find(name).GetComponent<Player>();
    static GameManager Manager => GameObject.Find("GameManager").GetComponent<GameManager>();

    [Fact]
    public void SoundSettingTogglesAndHoldsAfterAGame()
    {
        Assert.Contains("SoundText: Sound: Off", Host.Run("click Volume"));
        Assert.Equal(0, AudioManager.instance.audioSource.volume);
        Host.Run("click Play_2P");
        // sounds follow the setting
        Assert.Contains("sound pong2 at volume 0", Host.Run("run 1.5"));
        Host.Run("key Escape");
        // Space after Escape leaves the paused game for the menu, where the setting still reads
        // Off.
        Assert.Contains("SoundText: Sound: Off", Host.Run("key Space"));
        Assert.Contains("SoundText: Sound: On", Host.Run("click Volume"));
        Assert.Equal(1, AudioManager.instance.audioSource.volume);
    }

    [Fact]
    public void HowToPlayShowsItsScreenAndArrowTags()
    {
        var screen = Host.Run("click HowToPlay");
        Assert.Contains("panel HowToPlayUI", screen);
        // The arrow tags are children of the paddles with only a Transform, so they are listed as
        // panels.
        Assert.Contains("panel PlayerArrows", screen);
        Assert.Contains("panel Player2Arrows", screen);
        Assert.DoesNotContain("panel MainMenuUI", screen);
        screen = Host.Run("click HowToPlayBack");
        Assert.DoesNotContain("Arrows", screen);
        Assert.Contains("panel MainMenuUI", screen);
    }

    [Fact]
    public void CpuDifficultyScreenOpensAndCloses()
    {
        Assert.DoesNotContain("panel MainMenuUI", Host.Run("click CPUdif"));
        Assert.DoesNotContain("panel CPUUI", Host.Run("click CPUdifBack"));
    }

    [Fact]
    public void TwoPlayersMoveTheirPaddlesAndGetABallAfterASecond()
    {
        Host.Run("click Play_2P");
        Assert.Equal("2P", Scene);
        Assert.NotNull(GameObject.Find("AudioManager"));
        Host.Run("axis VerticalP1 1");
        Host.Run("axis VerticalP2 -1");
        Assert.DoesNotContain("Ball(Clone)", Host.Run("run 0.9"));
        // 45 frames show no ball and five more bring it, so the first serve comes within frames 46
        // to 50 of the game.
        Assert.Contains("Ball(Clone)", Host.Run("run 0.1"));
        float speed1 = Paddle("Player").speed, speed2 = Paddle("Player2").speed;
        Engine.Frame();
        Assert.Equal(speed1, GameObject.Find("Player").GetComponent<Rigidbody2D>().velocity.y);
        Assert.Equal(-speed2, GameObject.Find("Player2").GetComponent<Rigidbody2D>().velocity.y);
    }

    [Fact]
    public void OnePlayerShowsTheDifficultyAndCapsTheCpu()
    {
        var screen = Host.Run("click Play1P_Hard");
        Assert.Equal("1P", Scene);
        Assert.DoesNotContain("Player2", screen);
        Assert.Contains("DifficultyText: <b><cspace=-4><color=#A45B5B>Difficulty:</color></cspace></b> Hard", screen);
        Host.Run("run 1");
        var cpu = GameObject.Find("CPU");
        cpu.transform.position = new Vector3(8, 4);
        Engine.Frame();
        // Placed at y 4, the Hard CPU is expected to move down at the player's speed divided by
        // 1.1, to three decimals.
        Assert.Equal(-Paddle("Player").speed / 1.1f, cpu.GetComponent<Rigidbody2D>().velocity.y, 3);
    }

    [Fact]
    public void WallLoadsWithoutPlayerTwo()
    {
        Host.Run("click Play_Wall");
        Assert.Equal("Wall", Scene);
        Assert.Null(GameObject.Find("Player2"));
    }

    [Fact]
    public void EscapePausesAndSpaceReturnsToMenuOnlyWhilePaused()
    {
        Host.Run("click Play_2P");
        Host.Run("key Space");
        Assert.Equal("2P", Scene);
        Assert.Contains("panel PauseUI", Host.Run("key Escape"));
        // A time scale of 0 makes Engine skip FixedUpdate and movement, and deltaTime becomes 0.
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain("panel PauseUI", Host.Run("key Escape"));
        Assert.Equal(1, Time.timeScale);
        Host.Run("key Escape");
        Assert.True(Paddle("Player").speed > 15);
        Host.Run("key Space");
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(15, Paddle("Player").speed);
    }

    [Fact]
    public void SpeedsGrowUpToTheirCaps()
    {
        Host.Run("click Play_2P");
        float speed = Paddle("Player").speed, ballSpeed = Manager.ballSpeed;
        Host.Run("run 10");
        // run 10 is 500 frames, in which paddle speed rises by 1 and ball speed by 0.5, compared
        // to two decimals.
        Assert.Equal(speed + 1, Paddle("Player").speed, 2);
        Assert.Equal(ballSpeed + 0.5, Manager.ballSpeed, 2);
        Paddle("Player").speed = 24.99f;
        Manager.ballSpeed = 29.99f;
        // Set just under the caps, one more second must leave them at exactly 25 and 30.
        Host.Run("run 1");
        Assert.Equal(25, Paddle("Player").speed);
        Assert.Equal(30, Manager.ballSpeed);
    }

    static void MovePaddle(string name, float y) => GameObject.Find(name).transform.position = new Vector3(name == "Player" ? -8 : 8, y);
    static Vector2 BallVelocity => GameObject.Find("Ball(Clone)").GetComponent<Rigidbody2D>().velocity;

    [Fact]
    public void RallyBouncesOffPaddlesAtAnAngleAndOffBorders()
    {
        Host.Run("click Play_2P");
        MovePaddle("Player2", -1);
        MovePaddle("Player", 3.5f);
        Assert.Contains("sound pong2", Host.Run("run 1.5"));
        // With Player2 at y -1 and the ball travelling along y = 0, Ball gives hit = (0 - (-1)) /
        // 2.5 = 0.4 and side -1, so the new direction (-1, 0.4) has y/x = -0.4.
        Assert.Equal(-0.4f, BallVelocity.y / BallVelocity.x, 3);
        var screen = Host.Run("run 1");
        // Heading up and left, the ball meets the top border before it reaches Player at y 3.5,
        // which sends it back right.
        Assert.True(screen.IndexOf("sound pong3") < screen.IndexOf("sound pong1"));
        Assert.True(BallVelocity.x > 0);
    }

    [Fact]
    public void GoalScoresAndTheNextBallGoesTowardsTheScorersSide()
    {
        Host.Run("click Play_2P");
        MovePaddle("Player", 4);
        var screen = Host.Run("run 2.5");
        // Player at y 4 is off the ball's line, so the ball reaches Goal1 and Ball adds the point
        // to Score2.
        Assert.Contains("Score2: 1", screen);
        Assert.Contains("sound score2", screen);
        Assert.DoesNotContain("Ball(Clone)", screen);
        Host.Run("run 1");
        Assert.True(BallVelocity.x < 0);
    }

    [Fact]
    public void FirstToTenWinsAndSpaceReturnsToMenu()
    {
        Host.Run("click Play_2P");
        MovePaddle("Player2", 4);
        // run 17 is 850 frames. With Player2 out of the way, the balls pass into Goal2 until
        // player 1 has ten.
        var screen = Host.Run("run 17");
        Assert.Contains("Score1: 10", screen);
        Assert.Contains("panel Win1", screen);
        Assert.Contains("panel GameOverUI", screen);
        Assert.DoesNotContain("panel PauseUI", Host.Run("key Escape"));
        Host.Run("key Space");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void WallHitsScoreAndAMissShowsTheBestScore()
    {
        Host.Run("click Play_Wall");
        var screen = Host.Run("run 1.5");
        Assert.Contains("Score1: 1", screen);
        Assert.Contains("Ball(Clone)", screen);
        MovePaddle("Player", 4);
        screen = Host.Run("run 2.5");
        // Player at y 4 misses the return, so the ball enters Goal1 and ends the Wall game. With
        // the prefs emptied by the constructor, the score of 1 is a new best.
        Assert.Contains("panel WallNewScore", screen);
        Assert.Contains("WallScore: 1", screen);
        Assert.Contains("sound explode", screen);
        Assert.Contains("sound gameOver", screen);
        // a score equal to the kept best shows the old-best panel
        Host.Run("key Space");
        // The stored best survives the trip through the menu, since PlayerPrefs are cleared only
        // by Engine.Reset.
        Host.Run("click Play_Wall");
        screen = Host.Run("run 3");
        Assert.Contains("panel WallOldScore", screen);
        Assert.Contains("WallScore: 1", screen);
    }

    [Fact]
    public void CpuFollowsTheBallAndReturnsIt()
    {
        Host.Run("click Play1P_Hard");
        MovePaddle("Player", -1);
        // Player at y -1 meets the ball below its centre line, giving hit 0.4 and sending it up
        // and right. The CPU then returns it from above y 2.
        Assert.Contains("sound pong1", Host.Run("run 2.3"));
        Assert.Contains("sound pong2", Host.Run("run 0.8"));
        Assert.True(GameObject.Find("CPU").transform.position.y > 2);
        Assert.True(BallVelocity.x < 0);
    }
}
