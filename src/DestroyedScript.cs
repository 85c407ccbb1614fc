using UnityEngine;

/// <summary>
/// Removes itself two seconds after Start; until then, every frame it spins and pushes every
/// rigidbody within 20 units.
/// </summary>
public class DestroyedScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Invoke("Dest", 2);
    }
	
	// Update is called once per frame
	void Update () {

        // explosion triggering nearby objects for the effect
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 20);
        foreach (Collider collider in hitColliders)
        {
            Rigidbody rb = collider.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.AddTorque(transform.up * 500);
                rb.AddTorque(transform.right * 500);
                rb.AddForce(Vector3.right * 200);
            }
        }
	}
    void Dest()
    {
        Destroy(gameObject);
    }
}
