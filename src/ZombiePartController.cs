/*
 * Controls one ragdoll body part. It scales the part's mass by difficulty and vehicle, and spawns
 * a bleeding effect when its joint breaks. 0.3 s after it is enabled, it turns off collisions
 * between itself and every vehicle collider. ResetCollisionToVehicle undoes this and restarts the
 * timer, which ZombieShatterController.Reset relies on when a ragdoll is reused.
 */
using UnityEngine;

public class ZombiePartController : MonoBehaviour {

	private const float kColliderToVehicleTime = 0.3f;
	private const float kOutOfDistance = 50f;
	private HingeJoint2D m_joint;
	private float m_elapsedTime;
	private bool m_enabledColliderToVehicle = true;

	void Awake(){
		m_joint = GetComponent<HingeJoint2D> ();
		Rigidbody2D rigidBody = GetComponent<Rigidbody2D> ();
		if (rigidBody != null) {

			//难度
			int hard = DataManager.GetInstance().user.hardLv;
			if (hard == 2) {
				// With vehicleId 5, hardLv 2 doubles the mass ((11-5)/3) and hardLv 3 multiplies
				// it by 21 ((11-5)/2*7); other levels leave it unchanged.
				rigidBody.mass *= (11 - DataManager.GetInstance ().user.vehicleId) / 3f;

			
			} else if (hard == 3) {//难度不断的增加
				rigidBody.mass *= (11 - DataManager.GetInstance ().user.vehicleId) / 2f*7;
			}
		}
	}
	void Start(){
	}
	/// <summary>
	/// 移除拉伸关节
	/// </summary>
	/// <param name="brokenJoint">Broken joint.</param>
	void OnJointBreak2D(Joint2D brokenJoint){
		//局部爆炸
		Object bleedEffect = AssetLoader.LoadObjectFromCacheOrAssetBundle<Object> (AssetFamily.Particles, "Bleeding");
		GameObject bleed = PoolManager.GetInstance ().Instantiate (bleedEffect);
		if (bleed != null) {
			bleed.name = "Bleeding";
			bleed.transform.SetParent (transform);
			// The anchor is in the part's local space, so it is converted to world space to place
			// the effect where the joint was.
			bleed.transform.position = transform.TransformPoint(((HingeJoint2D)brokenJoint).anchor);
			bleed.transform.rotation = Quaternion.identity;//角度
			PoolManager.GetInstance ().Destroy (bleed, 2f);
		}

		//禁用身体左右相连
		GraspJonitController graspJoint = gameObject.GetComponent<GraspJonitController> ();
		if (graspJoint != null) {
			graspJoint.Fracturejoint ();
		}

	}

	void Update(){
		if (m_enabledColliderToVehicle) {
			// Collisions are ignored only once this timer passes 0.3 s.
			if (m_elapsedTime < kColliderToVehicleTime) {
				m_elapsedTime += Time.deltaTime;
			} else {
				IgnoreCollideToVehicle ();
			}
		}
	}
	/// <summary>
	/// 忽略与车辆的碰撞
	/// </summary>
	public void IgnoreCollideToVehicle()
	{
		// If no vehicle exists yet, the flag stays set and this is tried again each frame.
		if (DriveController.vehicle != null) {
			Physics2D.IgnoreCollision (DriveController.vehicle.GetComponent<Collider2D> (), GetComponent<Collider2D> ());

			// The list includes the root collider as well as every child collider.
			Collider2D[] colliders = DriveController.vehicle.GetComponentsInChildren<Collider2D>();
			for (int i = 0; i < colliders.Length; ++i) {
				Physics2D.IgnoreCollision(colliders[i], GetComponent<Collider2D>());
			}
			m_enabledColliderToVehicle = false;
		}
	}
	/// <summary>
	/// 重置碰撞
	/// </summary>
	public void ResetCollisionToVehicle(){
		if (DriveController.vehicle != null) {
			Physics2D.IgnoreCollision (DriveController.vehicle.GetComponent<Collider2D> (), GetComponent<Collider2D> (), false);

			Collider2D[] colliders = DriveController.vehicle.GetComponentsInChildren<Collider2D>();
			for (int i = 0; i < colliders.Length; ++i) {
				Physics2D.IgnoreCollision(colliders[i], GetComponent<Collider2D>(), false);
			}
			// Restarts the 0.3 s window, so the part can hit the vehicle again before collisions
			// are ignored once more.
			m_elapsedTime = 0.0f;
			m_enabledColliderToVehicle = true;
		}
	}
	/// <summary>
	/// Gets or sets the break force.
	/// </summary>
	/// <value>The break force.</value>
	public float breakForce
	{
		get
		{
			// With no joint, the getter reports 0 and the setter does nothing.
			if (m_joint != null) {
				return m_joint.breakForce;
			}
			return 0;
		}
		set 
		{
			if (m_joint != null) {
				m_joint.breakForce = value;
			}
		}
	}

	public float breakTorque
	{
		get
		{
			if (m_joint != null) {
				return m_joint.breakTorque;
			}
			return 0;
		}
		set 
		{
			if (m_joint != null) {
				m_joint.breakTorque = value;
			}
		}
	}
}
