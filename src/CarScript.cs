using UnityEngine;

/// <summary>
/// A traffic car: the first Bullet-tagged trigger to touch it counts one hit, and it leaves its
/// wreck in its place.
/// </summary>
public class CarScript : MonoBehaviour {

    bool isHit;
    public GameObject Destroyed;

    void OnTriggerEnter(Collider Other)
    {
        // Both bullets of a shot can touch the same car, so a car counts once.
        if(Other.gameObject.tag=="Bullet" && !isHit)
        {
            isHit = true;
            GameManager.CarsHitted = GameManager.CarsHitted + 1;
            GameManager.TimeResetInt = GameManager.TimeResetInt + 1;
            Instantiate(Destroyed, transform.position, transform.rotation);
            Destroy(this.gameObject);
        }
    }
}
