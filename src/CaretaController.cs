/*
 * Moves a dancer toward a NavMesh destination each frame, picking random spots in one of two
 * areas. rockCareta retags the dancer, lights it and sends it to the DJ area, and unRockCareta
 * reverses all of that and sends it back to the crowd. Once a rocked dancer arrives, it faces the
 * DJ and plays its rocked animation.
 */
using UnityEngine;

public class CaretaController : MonoBehaviour
{
    GameObject player;
    Vector3 destination;
    bool inZone;
    bool rocked;
    NavMeshAgent nav;
    Animator caretaAnim;
    Transform DJposition;

    void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        destination = gameObject.transform.position;
        nav = GetComponent<NavMeshAgent>();
        DJposition = GameObject.FindGameObjectWithTag("DJ").transform;
        caretaAnim = GetComponent<Animator>();
    }

    void Update ()
    {
        // The destination is re-issued every frame, so a change from setDestination or a collision
        // takes effect right away.
        nav.SetDestination(destination);
        if (nav.remainingDistance == 0 && rocked)
        {
            startAgite();
        }
    }

    public void rockCareta ()
    {
        GetComponent<Light>().enabled = true;
        this.tag = "RockedCareta";
        rocked = true;
        setDestination();
    }

    public void unRockCareta ()
    {
        GetComponent<Light>().enabled = false;
        this.tag = "Careta";
        rocked = false;
        caretaAnim.SetBool("isRocked", false);
        setDestination();
    }

    void setDestination()
    {
        destination = new Vector3();
        if (rocked)
        {
            // Integer Random.Range excludes the upper bound, so x is -6 to 6 and z is -8 to -6.
            destination.Set(Random.Range(-6, 7), 0, Random.Range(-8, -5)); //SET COORD in DJ area 
        }
        else
        {
            // Here x is -7 to 6 and z is 0 to 7.
            destination.Set(Random.Range(-7, 7), 0, Random.Range(0, 8));
        }
    }

    void OnTriggerEnter (Collider other)
    {
        inZone = true;
    }

    void OnCollisionEnter (Collision collision)
    {
        if (inZone)
        {
            if (!collision.gameObject.CompareTag("Floor"))
            {
                // Once the dancer has entered any trigger, bumping into anything other than the
                // floor makes it stop where it stands.
                destination = transform.position;
            }
        }
    }

    void startAgite()
    {
        caretaAnim.SetBool("isRocked", true);
        GetComponent<Rigidbody>().MoveRotation(Quaternion.LookRotation(DJposition.position - transform.position));
    }
}
