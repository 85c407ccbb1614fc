/*
 * Drives a chopper that fires a Missile prefab every second, starting 0.5 s after it appears, and
 * removes itself once no camera renders it. When a Missile-tagged trigger enters, it counts one
 * chopper hit for GameManager, shows fire, falls under gravity and is destroyed two seconds later.
 * Until then it spins nearby rigidbodies every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeliScript : MonoBehaviour {

    bool isHit;
    public GameObject Fire;
    public GameObject MuzzleMissile;
    public GameObject Missile;
	// Use this for initialization
	void Start () {
        isHit = false;
        InvokeRepeating("shootMissile", 0.5f, 1f);
	}
    void OnBecameInvisible()
    {
        Destroy(this.gameObject);
    }
	// Update is called once per frame
	void Update () {

        if(isHit)
        {
            // The 25-unit push lasts only while the wreck exists, which is at most two seconds.
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, 25f);
            foreach (Collider collider in hitColliders)
            {
                Rigidbody rb = collider.GetComponent<Rigidbody>();
                if (rb != null)
                {
                    rb.AddTorque(transform.up * 500);
                    rb.AddTorque(transform.right * 500);
                }
            }
        }
	}

    public void shootMissile()
    {
            Instantiate(Missile, MuzzleMissile.transform.position, Quaternion.identity);
            MissileMuzzleTriggerOn();

    }


    void MissileMuzzleTriggerOn()
    {
        MuzzleMissile.SetActive(true);
        Invoke("MissileMuzzleTriggerOff", 0.1f);
    }
    void MissileMuzzleTriggerOff()
    {
        MuzzleMissile.SetActive(false);
    }

    void OnTriggerEnter(Collider Other)
    {
        // A chopper counts once, though more missiles can touch it before it is gone.
        if(Other.gameObject.tag=="Missile" && !isHit)
        {
            isHit = true;
            GameManager.ChoppersHitted = GameManager.ChoppersHitted + 1;
            Fire.SetActive(true);
            GetComponent<Rigidbody>().useGravity = true;
            Destroy(this.gameObject, 2);
        }
    }
}
