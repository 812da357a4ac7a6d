// The host's part: builds the scene as the scene file and inspector would, and plays typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Returned in place of the screen whenever a command is unknown, empty or lacks a number it
    /// needs.
    /// </summary>
    const string Commands = "commands: fire1, fire2, jump, r, wait S, goto X Z, look X Z";

    // The camera stands at the player's eye.
    static readonly Vector3 eye = new Vector3(0, 0.3f, 0);

    /// <summary>
    /// Build reassigns these on every rebuild, so after a reload they refer to the new objects.
    /// </summary>
    public static GameObject player;
    static GameObject mainCamera;
    public static List<GameObject> caretas;

    public static void Main()
    {
        // Invariant culture makes float.Parse read "0.5" as a half and the :0.00 formats print a
        // point, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The scene is built and woken before the first command, so player, mainCamera and caretas
        // are set when Command runs.
        Engine.Play(Build);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Command(line));
        }
    }

    // Runs one typed command and returns what the screen shows after it.
    public static string Command(string line)
    {
        // Dropping empty entries tolerates extra spaces; a blank line yields no words, so words[0]
        // throws and the help text comes back.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "fire1":
                case "fire2":
                case "jump":
                case "r":
                    // Raises the first letter to get the button name: "fire1" gives "Fire1" and
                    // "r" gives "R", matching KeyCode.R; the press lasts one frame.
                    Engine.Press(char.ToUpper(words[0][0]) + words[0].Substring(1));
                    break;
                case "wait":
                    // The seconds are game time, so at a time scale of 0.25 "wait 1" runs four
                    // times as many frames as at full speed.
                    Engine.Wait(float.Parse(words[1]));
                    break;
                case "goto":
                    // Moves the player to ground height without running a frame, so triggers there
                    // react only on the next wait or press; the camera follows to the new eye.
                    player.transform.position = new Vector3(float.Parse(words[1]), 0, float.Parse(words[2]));
                    mainCamera.transform.position = player.transform.position + eye;
                    break;
                case "look":
                    // Turns player and camera toward the point as seen from the player: from (0,
                    // 0, 8), "look 0 0" faces (0, 0, -8), toward the dancers.
                    player.transform.rotation = mainCamera.transform.rotation = Quaternion.LookRotation(new Vector3(float.Parse(words[1]), 0, float.Parse(words[2])) - player.transform.position);
                    break;
                default:
                    return Commands + "\n";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            // Only a missing word or an unreadable number lands here; any other exception escapes
            // to the caller.
            return Commands + "\n";
        }
        return Show();
    }

    static string Show()
    {
        GameController game = GameController.instance;
        // One status line: game time, time scale, then the clock, stamina and excitement texts.
        string screen = $"t {Time.time:0.00}s x{Time.timeScale} | {game.timeText.text} | Salud {game.healthText.text} | Agite {game.agiteText.text}\n";
        // Of the saying, win and game-over objects, only those currently active are printed, one
        // text per line.
        foreach (GameObject shown in new[] { game.agiteSayingTextObject, game.winText, game.gameOverText }.Where(shown => shown.activeSelf))
        {
            screen += shown.GetComponent<Text>().text + "\n";
        }
        foreach (GameObject careta in caretas)
        {
            // TryGetValue leaves dancing false until a script has set isRocked.
            careta.GetComponent<Animator>().values.TryGetValue("isRocked", out bool dancing);
            // Any tag other than "Careta" counts as rocked, such as the RockedCareta tag the tests
            // look for.
            screen += $"{careta.name} ({careta.transform.position.x:0.0}, {careta.transform.position.z:0.0}) {(careta.CompareTag("Careta") ? "calm" : "rocked")}"
                + $" light {(careta.GetComponent<Light>().enabled ? "on" : "off")} dance {(dancing ? "on" : "off")}\n";
        }
        return screen + $"music calm {game.caretaMusic.volume:0.00} rock {game.rockMusic.volume:0.00}\n";
    }

    // Builds the scene; the stand-in builds it again on each SceneManager.LoadScene.
    public static void Build()
    {
        player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(0, 0, 8);
        player.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, -1));
        player.AddComponent<CharacterController>();
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.empujeRate = 0.5f;
        controller.verbalRate = 1;
        controller.range = 5;
        controller.empujeDistance = 2;
        controller.agitePerGrito = 1;
        controller.agitePerEmpuje = 2;
        controller.agitePerJump = 1;
        controller.jumpStaminaRate = 10;
        controller.empujeStaminaRate = 10;
        controller.healthRate = 0.5f;
        controller.audios = Enumerable.Range(0, 3).Select(i => player.AddComponent<AudioSource>()).ToArray();

        mainCamera = new GameObject("Camera") { tag = "MainCamera" };
        mainCamera.AddComponent<Camera>();
        mainCamera.transform.position = player.transform.position + eye;
        mainCamera.transform.rotation = player.transform.rotation;

        new GameObject("DJ") { tag = "DJ" }.transform.position = new Vector3(0, 0, -10);

        caretas = new List<GameObject>();
        for (int i = 0; i < 5; i++)
        {
            // Every dancer goes on the Empujable layer so masks built from that name include it.
            GameObject careta = new GameObject("Careta" + (i + 1)) { tag = "Careta", layer = LayerMask.NameToLayer("Empujable") };
            // Dancers stand at x = -6, -3, 0, 3, 6 on the line z = 4; Careta3 (index 2) is
            // straight ahead of the player, 4 units away.
            careta.transform.position = new Vector3(3 * i - 6, 0, 4);
            careta.AddComponent<CaretaController>();
            careta.AddComponent<NavMeshAgent>().speed = 8;
            careta.AddComponent<Animator>();
            careta.AddComponent<Light>().enabled = false;
            careta.AddComponent<Rigidbody>();
            careta.AddComponent<Collider>();
            careta.AddComponent<AudioSource>();
            caretas.Add(careta);
        }

        // Only the food trigger at (-8, 8) is tagged Papas; the sushi and DJ-area triggers get no
        // tag here.
        Trigger("PapasCollider", new Vector3(-8, 0, 8), 1).tag = "Papas";
        Trigger("SushiCollider", new Vector3(8, 0, 8), 1);
        Trigger("DJArea", new Vector3(0, 0, -7), 7);

        GameController game = Make<GameController>("GameController");
        game.healthText = Make<Text>("HealthText");
        game.agiteText = Make<Text>("AgiteText");
        game.agiteText.text = "0%";
        game.timeText = Make<Text>("TimeText");
        game.agiteSayingTextObject = Hidden("AgiteSayingText", "");
        game.agiteSayingText = game.agiteSayingTextObject.GetComponent<Text>();
        game.healthGauge = Make<Slider>("HealthGauge");
        game.agiteGauge = Make<Slider>("AgiteGauge");
        game.DJDoor = new GameObject("DJDoor");
        game.winText = Hidden("WinText", "GANASTE!");
        game.gameOverText = Hidden("GameOverText", "GAME OVER");
        game.caretaMusic = Make<AudioSource>("CaretaMusic");
        game.rockMusic = Make<AudioSource>("RockMusic");
        game.rockedSound = Enumerable.Range(1, 4).Select(i => Make<AudioSource>("RockedSound" + i)).ToArray();
        game.agiteDifficulty = 3;
        game.maxMusicVolume = 1;
        game.musicOffset = 0.1f;
    }

    /// <summary>
    /// Each call creates a new object holding just the one component, so every text, gauge and
    /// sound stands alone.
    /// </summary>
    static T Make<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static Collider Trigger(string name, Vector3 position, float radius)
    {
        Collider trigger = Make<Collider>(name);
        trigger.transform.position = position;
        trigger.isTrigger = true;
        trigger.radius = radius;
        return trigger;
    }

    static GameObject Hidden(string name, string text)
    {
        Text shown = Make<Text>(name);
        shown.text = text;
        // Deactivated at once, so Show leaves it out until a script activates it.
        shown.gameObject.SetActive(false);
        return shown.gameObject;
    }
}
