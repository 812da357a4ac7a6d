/*
 * Each test starts from a scene rebuilt by Engine.Play(Game.Build), with time back at 0, then
 * types the same commands the console host takes and checks texts, tags, positions and sounds.
 * Expected numbers follow from Build's settings: 100 stamina, 10 lost per jump or push, one
 * excitement per jump and three needed to rock a dancer, with five dancers in all.
 */
using UnityEngine;
using Xunit;

// One test a job through the example; the stand-in is static, so the tests share one class.
public class JobTests
{
    /// <summary>
    /// Captured before any reload; after a restart the old controller is destroyed and the tests
    /// see it compare equal to null.
    /// </summary>
    readonly GameController game;
    readonly PlayerController player;

    public JobTests()
    {
        Engine.Play(Game.Build);
        game = GameController.instance;
        player = Game.player.GetComponent<PlayerController>();
    }

    static void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            Game.Command(line);
        }
    }

    static void Jump(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Type("jump");
        }
    }

    static GameObject[] Rocked()
    {
        return GameObject.FindGameObjectsWithTag("RockedCareta");
    }

    [Fact]
    public void RoundStartCountsDancersHidesChipsAndStartsMusic()
    {
        // No frame has run after Play, so this wait is what lets every script's Start happen; the
        // five dancers make agiteLevelTotal 5.
        Type("wait 0.1");
        Assert.Equal(5, game.agiteLevelTotal);
        Assert.Null(GameObject.FindGameObjectWithTag("Papas"));
        Assert.Equal("100% 100 0% 0", $"{game.healthText.text} {game.healthGauge.value} {game.agiteText.text} {game.agiteGauge.value}");
        Assert.True(game.caretaMusic.isPlaying && game.caretaMusic.loop && game.rockMusic.isPlaying && game.rockMusic.loop);
        Assert.Equal(game.maxMusicVolume, game.caretaMusic.volume);
        Assert.Equal(0, game.rockMusic.volume);
        Assert.Equal("Tiempo: 29", game.timeText.text);
    }

    [Fact]
    public void ClockRunsOutAndTheRoundIsLost()
    {
        Type("wait 2");
        Assert.Equal("Tiempo: 27", game.timeText.text);
        Type("wait 27");
        Assert.Equal("Tiempo: 0", game.timeText.text);
        Assert.True(game.gameOverText.activeSelf);
        Assert.False(Game.player.GetComponent<CharacterController>().enabled || player.enabled);
        Assert.Equal(0.25f, Time.timeScale);
    }

    [Fact]
    public void RestartReloadsAFreshRoundOnlyAfterTheEnd()
    {
        Type("r", "wait 2");
        Assert.Same(game, GameController.instance);
        Type("wait 28", "r", "wait 1.1");
        Assert.True(game == null);
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameController.instance.gameOverText.activeSelf);
    }

    [Fact]
    public void PushShovesACalmDancerOncePerRateAndAPushAtNothingIsFree()
    {
        // Careta3 stands 4 units ahead, inside range 5; the push moves it from z = 4 to z = 2 and
        // costs 10 stamina.
        GameObject careta = Game.caretas[2];
        Type("wait 1", "fire1");
        Assert.Equal("0 2 90", $"{careta.transform.position.x} {careta.transform.position.z} {game.healthLevel}");
        Animator animator = careta.GetComponent<Animator>();
        Assert.False(animator.values["bailando"]);
        Assert.True(animator.values["Empujado"]);
        Assert.True(careta.GetComponent<AudioSource>().isPlaying);
        // The second push a frame later falls inside the 0.5 second rate and the last one faces
        // empty ground, so neither costs stamina.
        Type("fire1", "look 0 20", "wait 1", "fire1");
        Assert.Equal(90, game.healthLevel);
        // The push gave two points, so one jump reaches the difficulty of three.
        Jump(1);
        Assert.Single(Rocked());
    }

    [Fact]
    public void PushAtARockedDancerCostsStaminaButDoesNotShoveIt()
    {
        // Three jumps take 30 stamina and the push 10 more, giving 60, yet the rocked dancer gets
        // no Empujado trigger.
        Type("wait 0.5");
        Jump(3);
        GameObject careta = Assert.Single(Rocked());
        float x = careta.transform.position.x;
        Type($"goto {x} 6", $"look {x} 0", "fire1");
        Assert.Equal(60, game.healthLevel);
        Assert.False(careta.GetComponent<Animator>().values.ContainsKey("Empujado"));
    }

    [Fact]
    public void ShoutShowsASayingForAWhileAndExcitesOncePerRate()
    {
        Type("wait 1", "fire2");
        Assert.True(game.agiteSayingTextObject.activeSelf);
        Assert.NotEmpty(game.agiteSayingText.text);
        Assert.Contains(player.audios, audio => audio.isPlaying);
        // The immediate second shout falls inside the one-second rate and adds nothing, so two
        // counted shouts stay below 3 and the third rocks a dancer.
        Type("fire2", "wait 1", "fire2");
        Assert.Empty(Rocked());
        Type("wait 1", "fire2");
        Assert.Single(Rocked());
        Type("wait 3.1");
        Assert.False(game.agiteSayingTextObject.activeSelf);
    }

    [Fact]
    public void JumpCostsStaminaAndExcites()
    {
        Jump(2);
        Assert.Equal(80, game.healthLevel);
        Assert.Empty(Rocked());
        Jump(1);
        Assert.Single(Rocked());
    }

    [Fact]
    public void EnoughExcitementRocksADancerWhoDancesAtTheDJ()
    {
        Jump(3);
        GameObject careta = Assert.Single(Rocked());
        Assert.True(careta.GetComponent<Light>().enabled);
        // One of five dancers rocked reads 20%; calm music drops from 1 to 0.8 while rock music
        // rises to 0.2.
        Assert.Equal("20% 0.8 0.2", $"{game.agiteText.text} {game.caretaMusic.volume:0.0} {game.rockMusic.volume:0.0}");
        Assert.Contains(game.rockedSound, sound => sound.isPlaying);
        Assert.Null(GameObject.FindGameObjectWithTag("Papas"));
        Type("wait 2.5");
        Assert.InRange(careta.transform.position.x, -6, 6);
        Assert.InRange(careta.transform.position.z, -8, -6);
        Assert.True(careta.GetComponent<Animator>().values["isRocked"]);
        Jump(6);
        Assert.Equal("60%", game.agiteText.text);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Papas"));
    }

    [Fact]
    public void RockedDancersCalmDownOverTime()
    {
        Jump(3);
        GameObject careta = Assert.Single(Rocked());
        // About four seconds later the dancer is calm again, tag Careta and 0%; three more seconds
        // take it back toward its row.
        Type("wait 4.2");
        Assert.Equal("Careta 0%", careta.tag + " " + game.agiteText.text);
        Assert.False(careta.GetComponent<Light>().enabled || careta.GetComponent<Animator>().values["isRocked"]);
        Type("wait 3");
        Assert.InRange(careta.transform.position.x, -7, 6);
        Assert.InRange(careta.transform.position.z, 0, 7);
    }

    [Fact]
    public void RockingEveryDancerWinsAndStopsTheClock()
    {
        // Nine jumps rock three dancers and leave 10 stamina; three seconds at the sushi trigger
        // restore enough for the six jumps that rock the last two.
        Jump(9);
        Type("goto 8 8", "wait 3");
        Jump(6);
        Assert.True(game.winText.activeSelf);
        Vector3 door = game.DJDoor.transform.localEulerAngles;
        Assert.Equal("-90 520 -360", $"{door.x} {door.y} {door.z}");
        int clock = game.timeLevel;
        Type("wait 2");
        Assert.Equal(clock, game.timeLevel);
        Type("r", "wait 1.1");
        Assert.True(game == null);
    }

    [Fact]
    public void StaminaRunsOutAndFoodBringsItBackUpToTheTotal()
    {
        // Ten jumps drain all 100 stamina and give 10 excitement, enough for three rocked dancers
        // with one point left over.
        Jump(10);
        Assert.Equal("0%", game.healthText.text);
        Assert.True(player.tired);
        // Two more jumps would reach the difficulty again if a tired player could jump.
        Jump(2);
        Assert.Equal(3, Rocked().Length);
        // Half a second on the sushi trigger gives 10 stamina and ends tiredness; half a second on
        // the Papas trigger adds 20 more.
        Type("goto 8 8", "wait 0.5");
        Assert.Equal(10, game.healthLevel);
        Assert.False(player.tired);
        Type("goto -8 8", "wait 0.5");
        Assert.Equal(30, game.healthLevel);
        Type("wait 5");
        Assert.Equal("100%", game.healthText.text);
    }

    [Fact]
    public void DancersStopOnABumpOnlyAfterEnteringATrigger()
    {
        Jump(3);
        Transform careta = Assert.Single(Rocked()).transform;
        // Before any trigger, the player standing in the way does not stop the dancer.
        Type($"goto {careta.position.x} {careta.position.z}");
        // Steps until the dancer passes z = -4, inside the DJ-area trigger by then; 300 steps cap
        // the loop.
        for (int i = 0; i < 300 && careta.position.z > -4; i++)
        {
            Type("wait 0.01");
        }
        // The player's CharacterController now overlaps the dancer, whose Rigidbody makes the
        // physics step send OnCollisionEnter; the dancer then stays put for a full second.
        Type($"goto {careta.position.x} {careta.position.z}", "wait 0.05");
        float stopped = careta.position.z;
        Type("wait 1");
        Assert.Equal(stopped, careta.position.z);
        Assert.InRange(stopped, -5, -4);
    }
}
