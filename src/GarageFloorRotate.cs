using UnityEngine;

public class GarageFloorRotate : MonoBehaviour {

    public float RotSpeed;

	// Use this for initialization
	void Start () {
        // This overwrites the inspector value: 15 degrees per second, one full turn every 24 s.
        RotSpeed = 15.0f;
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(Vector3.up * RotSpeed * Time.deltaTime);
	}
}
