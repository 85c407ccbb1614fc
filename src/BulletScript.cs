using UnityEngine;

/// <summary>
/// Flies along Z at Speed (negative flies back) and is gone after LifeTime seconds.
/// </summary>
public class BulletScript : MonoBehaviour {

    public float Speed;
    public float LifeTime;

	// Use this for initialization
	void Start () {
        Destroy(this.gameObject, LifeTime);
	}
	
	// Update is called once per frame
	void Update () {
        transform.Translate(Vector3.forward * Speed * Time.deltaTime);
	}
}
