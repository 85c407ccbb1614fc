/*
 * Streams copies of room prefabs along the z axis ahead of the object this script sits on, and
 * destroys the ones left far behind. Awake picks the starting room and the prefab pool from the
 * saved GameMode. Start sizes the look-ahead distance from the orthographic camera. Each physics
 * step calls GenerateRoomIfRequired, which may add one room through AddRoom.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundController : MonoBehaviour
{
    public GameObject[] availableRooms;
	public GameObject[] Mode1Rooms;
	public GameObject[] Mode2Rooms;
	public GameObject[] Mode3Rooms;
	public GameObject[] RoomsStart;
    public List<GameObject> currentRooms;

    float screenWidthInPoints;
	public GameObject MyCurrentRoom;
	int roomsAdded;
	void Awake()
	{
		// For a GameMode other than 1 to 3, no start room is changed and availableRooms keeps its
		// Inspector value.
		if(PlayerPrefs.GetInt("GameMode")==1)
		{
			RoomsStart[0].SetActive(true);
			RoomsStart[1].SetActive(false);
			RoomsStart[2].SetActive(false);
            availableRooms = Mode1Rooms;
		}
		else if(PlayerPrefs.GetInt("GameMode")==2)
		{
			RoomsStart[1].SetActive(true);
			RoomsStart[0].SetActive(false);
			RoomsStart[2].SetActive(false);
			availableRooms = Mode2Rooms;
		}
		else if(PlayerPrefs.GetInt("GameMode")==3)
		{
			RoomsStart[2].SetActive(true);
			RoomsStart[1].SetActive(false);
			RoomsStart[0].SetActive(false);
			availableRooms = Mode3Rooms;
		}
	}

    void Start()
    {
        // This is the width of the orthographic view, used as the distance kept ahead of and
        // behind the object. For example, a size of 5 and an aspect of 1.6 give 16 units.
        float height = 2f * Camera.main.orthographicSize;
        screenWidthInPoints = height * Camera.main.aspect;
    }

    // A key press lasts one frame, so it is read in Update, not in the physics steps.
    void Update()
    {
		if(Input.GetKeyDown(KeyCode.C))
		{
			availableRooms = null;
			availableRooms = Mode3Rooms;
		}
    }

    void FixedUpdate()
    {
            GenerateRoomIfRequired();
    }

    void AddRoom(float farthestRoomEndZ)
    {
        int randomRoomIndex = Random.Range(0, availableRooms.Length);

		
        GameObject room = Instantiate(availableRooms[randomRoomIndex]);
       
        // Every room is taken to be 2556 units long. A room placed after one that ends at 2556 is
        // centered at 3834.
        float roomLength = 2556f;

		
			float roomCenter = farthestRoomEndZ + roomLength * 0.5f;
        
        

        room.transform.position = new Vector3(0, 0, roomCenter);

        currentRooms.Add(room);
		roomsAdded++;
    }

    void GenerateRoomIfRequired()
    {
        List<GameObject> roomsToRemove = new List<GameObject>();

        bool addRooms = true;

        float playerZ = transform.position.z;

        float removeRoomZ = playerZ - screenWidthInPoints;

        float addRoomZ = playerZ + screenWidthInPoints;

        // This starts at 0, so with an empty list the first room spans z 0 to 2556.
        float farthestRoomEndZ = 0;

        foreach (var room in currentRooms)
        {
            float roomLength = 2556f;
            float roomStartZ = room.transform.position.z - (roomLength * 0.5f);
            float roomEndZ = roomStartZ + roomLength;

            // Any room that starts past the look-ahead point means enough is built. At most one
            // room is added per step.
            if (roomStartZ > addRoomZ)
                addRooms = false;

            if (roomEndZ < removeRoomZ)
                roomsToRemove.Add(room);

            farthestRoomEndZ = Mathf.Max(farthestRoomEndZ, roomEndZ);
        }
        // Removal waits until the loop ends because changing a List while enumerating it throws.
        foreach (var room in roomsToRemove)
        {
            currentRooms.Remove(room);
            Destroy(room);
        }

        if (addRooms)
            AddRoom(farthestRoomEndZ);
    }
}
