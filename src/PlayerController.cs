using UnityEngine;

/// <summary>
/// The player's car: drives forward along Z while the game runs, and is busted by a chopper's
/// missile.
/// </summary>
public class PlayerController : MonoBehaviour {

    public static PlayerController Instance;

    public float Speed;

    void Awake ()
    {
        Instance = this;
    }

	// Update is called once per frame
	void Update () 
    {
        if (GameManager.isGameStart)
        {
            transform.Translate(Vector3.forward * Speed * Time.deltaTime);
        }
	}

    public void GameEnd()
    {
        Speed = 0;
    }

    void OnTriggerEnter(Collider Other)
    {
        if (Other.gameObject.tag == "EnemyMissile")
        {
            GameManager.Instance.MissileShot();
        }
    }
}
