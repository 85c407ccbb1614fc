using UnityEngine;

/// <summary>
/// Once the game starts, spawns traffic cars and choppers SpawnDistance ahead of the player, at
/// each prefab's own X and Y.
/// </summary>
public class TrafficGenerator : MonoBehaviour {

    public static TrafficGenerator Instance;

    public bool IsGameStarted;

    public GameObject[] Cars;
    public GameObject Chopper;

    public float CarRate;
    public float ChopperRate;
    public float SpawnDistance;

    bool isSpawning;

    void Awake ()
    {
        Instance = this;
    }

	// Update is called once per frame
	void Update () 
    {
        if (IsGameStarted && !isSpawning)
        {
            isSpawning = true;
            InvokeRepeating("SpawnCar", CarRate, CarRate);
            InvokeRepeating("SpawnChopper", ChopperRate, ChopperRate);
        }
	}

    void SpawnCar()
    {
        Spawn(Cars[Random.Range(0, Cars.Length)]);
    }

    void SpawnChopper()
    {
        Spawn(Chopper);
    }

    void Spawn(GameObject Prefab)
    {
        Vector3 Pos = Prefab.transform.position;
        Pos.z = PlayerController.Instance.transform.position.z + SpawnDistance;
        Instantiate(Prefab, Pos, Prefab.transform.rotation);
    }
}
