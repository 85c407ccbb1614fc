using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns track segments ahead along world Z and destroys those left behind the player.
/// </summary>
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
	int i;
	void Awake()
	{
		// A GameMode other than 1–3 keeps availableRooms as set in the inspector.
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
        // The visible width from the orthographic camera is used as a look-ahead and look-behind
        // distance along Z.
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

    void AddRoom(float farhtestRoomEndX)
    {
        // 1
        int randomRoomIndex = Random.Range(0, availableRooms.Length);

		
        // 2
        GameObject room = (GameObject)Instantiate(availableRooms[randomRoomIndex]);
       
        // Segment length. It must match the value in GenerateRoomIfRequired and the prefab's real
        // length.
        float roomWidth = 2556f;

		
			// 3
			float roomCenter = farhtestRoomEndX + roomWidth * 0.5f;
        
        

        // 4
        room.transform.position = new Vector3(0, 0, roomCenter);

        // 5
        currentRooms.Add(room);
		i++;
    }

    /// <summary>
    /// At most one segment is added per physics step. With no rooms, the farthest end is 0, so the
    /// first segment is centred at 1278.
    /// </summary>
    void GenerateRoomIfRequired()
    {
        // 1
        List<GameObject> roomsToRemove = new List<GameObject>();

        // 2
        bool addRooms = true;

        // 3
        float playerX = transform.position.z;

        // 4
        float removeRoomX = playerX - screenWidthInPoints;

        // 5
        float addRoomX = playerX + screenWidthInPoints;

        // 6
        float farHestRoomEndX = 0;

        foreach (var room in currentRooms)
        {
            // 1
            float roomWidth = 2556f;
            // Segments are positioned by their centre, so the start is half a length back.
            float roomStartX = room.transform.position.z - (roomWidth * 0.5f);
            float roomEndX = roomStartX + roomWidth;

            // 2
            if (roomStartX > addRoomX)
                addRooms = false;

            // 3
            if (roomEndX < removeRoomX)
                roomsToRemove.Add(room);

            // 4
            farHestRoomEndX = Mathf.Max(farHestRoomEndX, roomEndX);
        }
        // Removal happens in a second loop because changing currentRooms inside its own foreach
        // throws.
        foreach (var room in roomsToRemove)
        {
            currentRooms.Remove(room);
            Destroy(room);
        }

        if (addRooms)
            AddRoom(farHestRoomEndX);
    }
}
