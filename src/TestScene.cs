/*
 * Gives the assigned vehicle a DriveController and makes the main camera follow the driven vehicle
 * each frame. The camera sits 5 units right and 3 up, at its own depth.
 */
using UnityEngine;

public class TestScene : MonoBehaviour
{
	public GameObject m_vehicleGameObject;

	DriveController m_driveController;

	void Awake()
	{
		
	}

	void Start()
	{
		m_driveController = m_vehicleGameObject.AddComponent<DriveController>();
	}

	void Update()
	{
        Vector3 pos = DriveController.vehicle.position;
        pos.x += 5.0f;
        pos.y += 3.0f;
        pos.z = Camera.main.transform.position.z;
        Camera.main.transform.position = pos;
    }
}
