/*
 * Runs one round. It counts the Careta-tagged dancers at start and turns the points that player
 * actions send through increaseAgite into rocked dancers. It calms one random rocked dancer every
 * unrockAfterTime seconds. The round ends when agiteLevel reaches that count or when the
 * once-per-second clock runs out. Stamina goes through increaseHealth and decreaseHealth, which
 * set and clear the player's tired flag. The agite gauge also crossfades two looping tracks, and
 * other scripts reach the controller through the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public Text healthText;
    public Text agiteText;
    public Text agiteSayingText;
    public Text timeText;

    public Slider healthGauge;
    public Slider agiteGauge;

    public GameObject agiteSayingTextObject;

    public GameObject DJDoor;

    public float increaseHealthBy = 10f;
    public float healthLevel = 100f;
    public float healthLevelTotal = 100f;
    public float agiteLevel;
    public float agiteLevelTotal;
    public float agiteDifficulty;
    public float resetDelay = 1f;
    public float delayScoreChange = 1f;
    public float hideMessageAfterTime = 3f;
    public float unrockAfterTime = 4f;
    public float unRockTimer;
    public float maxMusicVolume;
    public float musicOffset;

    public GameObject gameOverText;
    public GameObject winText;

    private float nextScoreChange;
    private float clockSpeed = 1f;
    private GameObject player;
    private float caretasTotal;
    private float agiteCount = 0;
    private GameObject papas;
    private bool restart;
    private bool inGame = false;

    public AudioSource caretaMusic;
    public AudioSource rockMusic;
    public AudioSource[] rockedSound;

    string[] agiteSentences = new string[3] {
        "Ooooooooohhhhhh Yeaaaah!!",
        "Pone una de papooooo!!!!",
        "Salten caretas, salteeen!!!"
        };



    public int timeLevel = 30;

    private float lastUnrockedTime;
    public GameObject[] rockedCaretas;

    /// <summary>
    /// Set by the first controller to wake; any later duplicate destroys its own GameObject.
    /// </summary>
    public static GameController instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        player = GameObject.FindGameObjectWithTag("Player");
        // Counted before any dancer is rocked, so this is the number needed to win; agiteLevel
        // rises by one for each rocked dancer.
        caretasTotal = GameObject.FindGameObjectsWithTag("Careta").Length;
        papas = GameObject.FindGameObjectWithTag("Papas");
        papas.SetActive(false);
        agiteLevel = 0;
        agiteCount = 0;
        agiteLevelTotal = caretasTotal;
        // Calls clock every clockSpeed seconds, one second by default, for the rest of the scene.
        InvokeRepeating("clock", 0f, clockSpeed);
        inGame = true;
    }

    void Start ()
    {
        updateHealthPoints();
        caretaMusic = caretaMusic.GetComponent<AudioSource>();
        rockMusic = rockMusic.GetComponent<AudioSource>();
        // Both tracks play from the start and loop, and only their volumes change later: the crowd
        // track starts at full volume and the rock track starts silent.
        caretaMusic.volume = maxMusicVolume;
        rockMusic.volume = 0;
        caretaMusic.loop = true;
        rockMusic.loop = true;
        caretaMusic.Play();
        rockMusic.Play();
	}
    
    void Update ()
    {
        // restart is set by checkGameEnd after a win or a time-out.
        if ((restart) && (Input.GetKeyDown(KeyCode.R)))
        {
            Invoke("Reset", resetDelay);
        }

        if (inGame)
        {
            // This only pushes nextScoreChange forward by delayScoreChange; nothing else in this
            // class reads it.
            if (Time.time > nextScoreChange)
            {
                nextScoreChange = Time.time + delayScoreChange;
            }

            // lastUnrockedTime starts at 0, so the first pass calms a dancer at once, then one
            // every unrockAfterTime seconds.
            if (Time.time > lastUnrockedTime)
            {
                lastUnrockedTime = Time.time + unrockAfterTime;
                unrockMass();
            }

            if (Input.GetButtonDown("Fire2"))
            {
                int index = Random.Range(0, agiteSentences.Length);
                agiteSayingText.text = agiteSentences[index];
                StartCoroutine(textShowHide(agiteSayingTextObject));
            }
        }



    }

    void Reset ()
    {
        // Undoes the 0.25 slow motion set on a time-out before the scene reloads.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    IEnumerator textShowHide(GameObject obj)
    {
        obj.SetActive(true);
        yield return new WaitForSeconds(hideMessageAfterTime);
        obj.SetActive(false);
    }

    void unrockMass ()
    {
        rockedCaretas = GameObject.FindGameObjectsWithTag("RockedCareta");
        int arrayLength = rockedCaretas.Length;

        if (arrayLength > 0)
        {
            // caretasToUnrock is 1, so each pass calms at most one randomly chosen rocked dancer.
            int caretasToUnrock = 1;
            for (int i = 0; i < caretasToUnrock; i++)
            {
                int index = Random.Range(0, arrayLength);
                if (rockedCaretas[index].tag == "RockedCareta")
                {
                    // Each calmed dancer takes back the one point that rockCaretas added.
                    decreaseAgite(1);
                    rockedCaretas[index].GetComponent<CaretaController>().unRockCareta();
                }
            }
        }
    }

    public void increaseAgite (float agiteScore)
    {
        agiteCount += agiteScore;
        if (agiteLevel > agiteLevelTotal)
            agiteLevel = agiteLevelTotal;
        // agiteCount gathers points from shouts, pushes and jumps. For example, with
        // agiteDifficulty 10 and 4 points per action, the third action makes 12, rocks one dancer
        // and resets the count to 0, dropping the extra 2.
        if (agiteCount >= agiteDifficulty)
        {
            rockCaretas();
            agiteCount = 0;
        }


        updateAgitePoints();
        checkGameEnd();
    }

    void decreaseAgite (int agiteScore)
    {
        agiteLevel -= agiteScore;
        if (agiteLevel < 0)
        {
            agiteLevel = 0;
        }
        updateAgitePoints();
    }

    void updateAgitePoints ()
    {
        // For example, 3 of 12 dancers rocked gives 0.25, which is shown as 25%.
        float agiteDisplay = agiteLevel / agiteLevelTotal;
        agiteText.text = (agiteDisplay * 100).ToString("0") + "%";
        agiteGauge.value = agiteDisplay * 100;
        changeBGMvolume();
    }

    public void increaseHealth()
    {
        // At zero the player is tired and cannot act, and any refill clears that.
        if (healthLevel == 0)
        {
            player.GetComponent<PlayerController>().tired = false;
        }
        healthLevel += increaseHealthBy;
        if (healthLevel > healthLevelTotal)
            healthLevel = healthLevelTotal;
        updateHealthPoints();
    }

    public void decreaseHealth(float decreaseRate)
    {
        // Outside a round health does not drop, but the display and end checks still run.
        if (inGame)
        {
            healthLevel -= decreaseRate;
            if (healthLevel < 0)
                healthLevel = 0;
        }

        updateHealthPoints();
        checkGameEnd();
    }

    void updateHealthPoints()
    {
        // The level is shown as a fraction of healthLevelTotal, for example 50 of 200 gives 25%.
        float healthDisplay = (healthLevel * 100) / healthLevelTotal;
        
        healthText.text = Mathf.Round(healthDisplay) + "%";
        healthGauge.value = healthDisplay;
    }

    void checkGameEnd()
    {
        // A win rotates the door open and stops the round; the time-out branch below instead
        // disables player control and slows time.
        if (agiteLevel >= agiteLevelTotal)
        {
            restart = true;
            inGame = false;
            DJDoor.transform.localEulerAngles = new Vector3(-90, 520, -360);
            winText.SetActive(true);
        }
        if (timeLevel <= 0)
        {
            restart = true;
            gameOverText.SetActive(true);
            player.GetComponent<CharacterController>().enabled = false;
            player.GetComponent<PlayerController>().enabled = false;
            Time.timeScale = 0.25f;
        }

        // PlayerController checks tired before each push, shout and jump.
        if (healthLevel <= 0)
        {
            player.GetComponent<PlayerController>().tired = true;
        }
    }

    public void rockCaretas ()
    {
        if (inGame)
        {
            GameObject[] caretas = GameObject.FindGameObjectsWithTag("Careta");
            // Rocking retags the dancer as RockedCareta, so it drops out of this search next time.
            GameObject careta = caretas[Random.Range(0, caretas.Length)];
            careta.GetComponent<CaretaController>().rockCareta();
            agiteLevel++;
            // Integer Random.Range excludes 4, so one of entries 0 to 3 plays.
            rockedSound[Random.Range(0, 4)].Play();

            // For example, with 10 dancers this becomes true from the sixth rocked one.
            if (agiteLevel / caretasTotal > 0.5)
            {
                papas.SetActive(true);
            }

            updateAgitePoints();

        }
    }

    void changeBGMvolume ()
    {
        // With maxMusicVolume 1 and the gauge at 25, the crowd track gets 0.75 and the rock track
        // gets 0.25.
        float caretaVol = maxMusicVolume - agiteGauge.value * maxMusicVolume / 100;
        // At a full gauge caretaVol is 0, so it becomes max here and rockVol becomes 0. The check
        // further down then swaps that, silencing the crowd track and playing rock at full volume.
        if (caretaVol == 0)
        {
            caretaVol = maxMusicVolume;
        }
        float rockVol = maxMusicVolume - caretaVol;
        // Equal volumes happen at a gauge of 50. musicOffset then tilts the mix toward rock, for
        // example 0.4 and 0.6 with an offset of 0.1.
        if (caretaVol == rockVol)
        {
            caretaVol = maxMusicVolume / 2 - musicOffset;
            rockVol = maxMusicVolume / 2 + musicOffset;
        }

        if (caretaVol == maxMusicVolume && agiteGauge.value == 100)
        {
            caretaVol = 0;
            rockVol = maxMusicVolume;

        }

        
        caretaMusic.volume = caretaVol;
        
        rockMusic.volume = rockVol;
        
    }

    void clock ()
    {
        // After a win inGame is false, so the countdown stops, but the text still refreshes.
        if (inGame)
        {
            timeLevel -= 1;
        }
        // Clamps the time at zero and triggers the time-out in checkGameEnd on every tick from
        // then on.
        if (timeLevel <= 0)
        {
            timeLevel = 0;
            checkGameEnd();
        }
        timeText.text = "Tiempo: " + timeLevel;
    }
}
