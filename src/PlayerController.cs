/*
 * Reads input each frame and turns it into game events. Pushing the dancer at the screen centre,
 * shouting and jumping each add agite points through GameController.instance, and pushes and jumps
 * also cost stamina through decreaseHealth. Standing in a food trigger restores stamina over time.
 * The tired flag, which GameController sets and clears, blocks all three actions.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float empujeRate; // How much delay between each Empuje.
    public float verbalRate; // How much delay between each Verbal.
    public float range; // Range of the Empuje.
    public float empujeDistance;
    public float agitePerGrito;
    public float agitePerEmpuje;
    public float agitePerJump;
    public float jumpStaminaRate;
    public float empujeStaminaRate;
    public float healthRate;
    public AudioSource[] audios;

    public bool tired;

    private float timer;        // Timer between Empujes
    private float timerGrito;       // Timer before the Verbal
    private Ray empujeRay;
    private RaycastHit empujeHit;
    private int empujableMask;
    private GameObject caretaEmpujado;
    private Vector3 empujeMovement;
    private Camera mainCamera;

    private float onFoodTimer;

    void Awake ()
    {
        empujableMask = LayerMask.GetMask("Empujable");
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        tired = false;
    }

    void Start()
    {
    }

    void Update ()
    {
        // Both timers count up and are reset only when their action fires, so they work as
        // cooldowns.
        timer += Time.deltaTime;
        timerGrito += Time.deltaTime;

        // A Time.timeScale of 0 means paused. Holding the button repeats the push every empujeRate
        // seconds.
        if (Input.GetButton("Fire1") && timer >= empujeRate && Time.timeScale != 0 && !tired)
        {
            Empujar();
        }

        if (Input.GetButton("Fire2") && timerGrito >= verbalRate && Time.timeScale != 0 && !tired)
        {
            Gritar();
        }

        // Fires once per press, with no cooldown.
        if (Input.GetButtonDown("Jump") && !tired)
        {
            GameController.instance.decreaseHealth(jumpStaminaRate);
            GameController.instance.increaseAgite(agitePerJump);
        }
    }

    void Empujar()
    {
        Animator animCareta;

        // The timer is reset before the raycast, so a miss still uses up the cooldown.
        timer = 0f;
        empujeRay = mainCamera.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2));
        
        // Only Empujable-layer colliders within range count. Any hit costs stamina, but only a
        // dancer still tagged Careta is moved, so rocked dancers stay put.
        if (Physics.Raycast(empujeRay, out empujeHit, range, empujableMask))
        {
            caretaEmpujado = empujeHit.collider.gameObject;
            GameController.instance.decreaseHealth(empujeStaminaRate);

            if (caretaEmpujado.tag == "Careta")
            {
                animCareta = caretaEmpujado.GetComponent<Animator>();

                // The dancer is pushed empujeDistance units along the camera ray, then turned to
                // face the player.
                empujeMovement = empujeRay.direction * empujeDistance;

                caretaEmpujado.GetComponent<Rigidbody>().MovePosition(caretaEmpujado.transform.position + empujeMovement);
                caretaEmpujado.transform.rotation = Quaternion.LookRotation(transform.position - caretaEmpujado.transform.position);
                animCareta.SetBool("bailando", false);
                caretaEmpujado.GetComponent<AudioSource>().Play();
                animCareta.SetTrigger("Empujado");
                
                GameController.instance.increaseAgite(agitePerEmpuje);
            }
        }
    }

    void Gritar()
    {
        timerGrito = 0;
        int index = Random.Range(0, audios.Length);
        audios[index].Play();
        GameController.instance.increaseAgite(agitePerGrito);
    }

    void OnTriggerStay (Collider other)
    {
        if (other.gameObject.name == "SushiCollider")
        {
            onFoodTimer += Time.deltaTime;
            // onFoodTimer is shared by both foods. For example, with healthRate 2 the sushi
            // restores health every 2 seconds and the second collider every 1 second.
            if (onFoodTimer >= healthRate)
            {
                GameController.instance.increaseHealth();
                onFoodTimer = 0f;
            }
        }

        if (other.gameObject.name == "PapasCollider")
        {
            onFoodTimer += Time.deltaTime;
            if (onFoodTimer >= healthRate / 2)
            {
                GameController.instance.increaseHealth();
                onFoodTimer = 0f;
            }
        }

    }

}
