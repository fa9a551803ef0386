/*
 * Pins this object to the player's vehicle with a HingeJoint2D and keeps the vehicle's
 * attachZombies count in step. Awake adds the joint and counts one, ConnectedBody attaches and
 * anchors it, and either Fracturejoint or Update's distance check disables it and counts one off.
 */
using UnityEngine;

public class GraspJonitController : MonoBehaviour {
	/// <summary>
	/// The joint is released once the camera view's x has moved more than this past the x recorded
	/// in ConnectedBody; until then the reference is the origin.
	/// </summary>
	const float kOutOfDistance = 50f;
	
	//anchor
	private HingeJoint2D m_hingejoint;
	private Vector2 m_zombiePot = new Vector2(0,0);

	void Awake () {

		m_hingejoint = gameObject.AddComponent<HingeJoint2D>();

		m_hingejoint.autoConfigureConnectedAnchor = false;

		VehicleController vehicle = DriveController.vehicle;

		vehicle.attachZombies++;
		
	}
	
	// Update is called once per frame
	void Update () {
	
		if(m_hingejoint.enabled)
		{
			if ( CameraRect.GetInstance().cameraViewRect.position.x - m_zombiePot.x > kOutOfDistance)
			{
				m_hingejoint.enabled = false;

				VehicleController vehicle = DriveController.vehicle;
				
				vehicle.attachZombies--;
			}
		}
	
	}

	public void ConnectedBody (Collider2D coll)
	{
		m_hingejoint.connectedBody = coll.gameObject.GetComponent<Rigidbody2D>();
		
		//localposition
		Vector2 localPoint =  coll.transform.InverseTransformPoint(transform.position);
		
		float width = DriveController.vehicle.vehicleWidth;

		float height = DriveController.vehicle.vehicleHigth;
		
		//offset
		if(localPoint.x < -width/2)
		{
			// The anchor x is clamped to 0.05 inside the vehicle's half width, so width 2 and
			// local x -1.4 give -0.95; y is clamped only at the top edge.
			localPoint.x = 0.05f - width/2;
		}
		else if(localPoint.x > width/2)
		{
			localPoint.x = width/2 - 0.05f;
		}
		
		if(localPoint.y > height/2)
		{
			localPoint.y = height/2;
		}
		
		m_hingejoint.anchor = new Vector2(-0.1f,-0.1f);

		m_hingejoint.connectedAnchor = localPoint;
		
		m_zombiePot = CameraRect.GetInstance().cameraViewRect.position;
		
	}
	
	public void Fracturejoint()
	{
		m_hingejoint.enabled = false;

		VehicleController vehicle = DriveController.vehicle;
		
		vehicle.attachZombies--;
	}
}
