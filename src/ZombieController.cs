/*
 * Drives one zombie from spawn to death. It has no driven motion until startAction is set; after
 * that, each physics step sets its horizontal speed from m_moveSpeed and the sign of its x scale.
 * A pursuing zombie leaps toward the main camera once it is more than 5 units right of its spawn
 * point. Solid collisions, vehicle triggers and the public ShootZombie, BombZombie and
 * PursuitZombieDeath calls all end the same way: CreateRagdoll spawns a ragdoll in the same pose,
 * the hit and scream sounds play, m_dying is set and the object is destroyed.
 */
using UnityEngine;

/// <summary>
/// 僵尸
/// </summary>
public class ZombieController : MonoBehaviour {
	[SerializeField]
	private float m_moveSpeed;
	[SerializeField]
	private Object m_ragdollObject;
	/// <summary>
	/// 僵尸的状态
	/// </summary>
	[SerializeField]
	private GameDefine.ZombieState m_zombieState = GameDefine.ZombieState.Walk;
	/// <summary>
	/// 播放的音频信息
	/// </summary>
	[SerializeField]
	private AudioClip m_screamClip;
	[SerializeField]
	private AudioClip m_hitClip;
	/// <summary>
	/// 追踪僵尸
	/// </summary>
	[SerializeField]
	private bool m_pursuitZombie;
	/// <summary>
	/// 僵尸的动画
	/// </summary>
	private Animator m_anim;
	/// <summary>
	/// 僵尸的刚体
	/// </summary>
	private Rigidbody2D m_rigidBody;
	/// <summary>
	/// 出生位置
	/// </summary>
	private Vector2 m_zombieBrithPot = new Vector2(0,0);
	/// <summary>
	/// 骨折
	/// </summary>
	private float m_breakForce = 5;
	/// <summary>
	/// A collision kills the zombie when the relative speed exceeds m_breakForce (5, or 1 once
	/// jumping), or when the other body spins faster than this many degrees per second.
	/// </summary>
	private float m_breakAngularVelocity = 5;
	/// <summary>
	/// 死亡
	/// </summary>
	private bool m_dying;
	/// <summary>
	/// 开始执行
	/// </summary>
	private bool m_startAction;

	/// <summary>
	/// The previous position and heading angle during a jump; each step rotates the zombie by the
	/// change in angle.
	/// </summary>
	private Vector2 m_startPot = new Vector2(0,0);
	private float m_lastAngle;
	// Use this for initialization
	void Awake(){
		m_rigidBody = transform.GetComponent<Rigidbody2D> ();
		m_anim = transform.GetComponent<Animator> ();
		if (m_zombieState == GameDefine.ZombieState.Stand) {
			gameObject.layer = LayerMask.NameToLayer ("ZombieStand");//撞击层
		}
		transform.tag = "Zombie";
		// The box trigger feeds OnTriggerEnter2D for vehicle contact, while the solid polygon
		// feeds OnCollisionEnter2D.
		transform.GetComponent<BoxCollider2D> ().isTrigger=true;
		transform.GetComponent<PolygonCollider2D> ().isTrigger=false;

		m_zombieBrithPot = transform.position;

		// The speed is stored as negative, so a positive x scale walks left and a scale of -1
		// walks right; for example, a speed of 2 with scale.x 1 gives a velocity.x of -2.
		if (m_moveSpeed > 0) {
			m_moveSpeed = -m_moveSpeed;
		}
		
	}

	void Start () {
		// Fires the animator trigger for the serialized state once at spawn.
		ZombieState (m_zombieState);
	}

	private void FixedUpdate(){
		if (!m_startAction) {
			return;
		}
		if (m_startAction) {
			if (m_zombieState != GameDefine.ZombieState.Stand && m_zombieState != GameDefine.ZombieState.Jump) {
				// Only x is overwritten; keeping the current y velocity lets gravity still act.
				m_rigidBody.velocity = new Vector2 (transform.localScale.x * m_moveSpeed, m_rigidBody.velocity.y);
			}
		}
		if (m_startAction && m_pursuitZombie && m_zombieState != GameDefine.ZombieState.Jump) {
			// Example: spawn x 10 and current x 15.1 starts the leap; the Jump check on the line
			// above keeps it from firing again.
			if (transform.position.x-m_zombieBrithPot.x>5) {

				ZombieState (GameDefine.ZombieState.Jump);
				m_startPot=transform.position;
				transform.GetComponent<Rigidbody2D> ().AddForce (JumpForce ());
			}
		}


		if (m_zombieState == GameDefine.ZombieState.Jump && !m_dying) {
			Vector2 zombiePot = transform.position;
			// Vector2.Angle is unsigned (0 to 180) between straight up and this step's movement,
			// so rotating by the previous angle minus the current one tilts the body along the
			// arc; going from 45 to 60 rotates it by -15 degrees.
			float angle = Vector2.Angle(new Vector2(0.0f,1.0f),new Vector2(zombiePot.x-m_startPot.x,zombiePot.y-m_startPot.y));
			transform.Rotate (new Vector3(0,0,m_lastAngle-angle));
			m_startPot=zombiePot;
			m_lastAngle = angle;
		}

	}

	private Vector2 JumpForce(){
		Vector2 zombiePot = transform.position;
		Vector2 carPot = Camera.main.transform.position;
		// The horizontal push grows with the distance to the camera: a camera 12 units ahead gives
		// 12 / 2.4 * 100 = 500, while the vertical push is always 300.
		float force1 = (carPot.x-zombiePot.x)/2.4f*100f;
		float force2 = 300;
		return new Vector2(force1,force2);
	}

	/// <summary>
	/// Raises the collision enter2 d event.
	/// 碰撞检查
	/// </summary>
	/// <param name="coll">Coll.</param>
	void OnCollisionEnter2D(Collision2D coll){
		// Wheel and car body contacts are handled by the trigger path, so they are skipped here.
		if (m_dying || coll.transform.CompareTag ("Wheel") || coll.transform.CompareTag ("CarBody")) {
			return;
		}

		// A running zombie can only die through the spin test, not the speed test.
		if ( (coll.relativeVelocity.magnitude>m_breakForce && m_zombieState != GameDefine.ZombieState.Run) 
			|| (coll.rigidbody != null  && Mathf.Abs(coll.rigidbody.angularVelocity)>m_breakAngularVelocity)) {
			Dead(coll.transform.tag);
		}
		// The saw sound plays on every saw contact, whether or not the zombie died.
		if (coll.gameObject.CompareTag ("Saw")) {//撞到锯齿
			AudioSource audio = SoundManager.GetInstance().PlaySoundEffect(coll.transform, "ElectricSaw", SoundManager.AudioOutputGroup.SoundEffect);
			audio.pitch = 1.3f;
		}
	}

	void OnTriggerEnter2D(Collider2D coll){
		if (m_dying) {
			return;
		}
		if ( coll.transform.CompareTag("Wheel") ||  coll.transform.CompareTag("CarBody")|| coll.transform.CompareTag("Saw")) {
			// Contact with a CarBody circle collider is ignored; the check compares type names.
			if (coll.transform.CompareTag ("CarBody") && coll.GetType ().Name==typeof(CircleCollider2D).Name) {
				return ;
			}
			if (coll.transform.CompareTag ("Wheel")&& m_pursuitZombie) {
				return ;
			}
			//碰撞爆破
			int randomII=6-DataManager.GetInstance().user.hardLv;
			if (coll.transform.CompareTag ("Saw")) {
				randomII+=2;
			}
			System.Random random = new System.Random ();
			if (random.Next (8) <= randomII) {
				GameObject deathObj = CreateRagdoll ();
				if (m_pursuitZombie) {
					Transform  rtarm=deathObj.transform.FindChild("lower arm 2");
					// The new component is attached to the ragdoll's arm and connected to the
					// collider that was hit.
					GraspJonitController graspJoint = rtarm.gameObject.AddComponent<GraspJonitController> ();
					graspJoint.ConnectedBody(coll);
				}
				SoundManager.GetInstance ().PlaySoundEffect (transform, m_hitClip);
				SoundManager.GetInstance ().PlaySoundEffect (transform, m_screamClip);
				if (coll.transform.CompareTag ("Saw")) {
					// Saw kills use the "juzi8" particle and other kills use "Bleeding"; either
					// way it is parented to the ragdoll's body and returned to the pool after 2
					// seconds.
					Transform spineBody = deathObj.transform.Find ("body");
					if (spineBody != null) {
						Object objBleGame = AssetLoader.LoadObjectFromCacheOrAssetBundle<Object> (AssetFamily.Particles, "juzi8");
						GameObject objBle = PoolManager.GetInstance ().Instantiate (objBleGame);
						if (objBle != null) {
							objBle.name = "juzi8";
							objBle.transform.SetParent (spineBody.transform);
							objBle.transform.rotation = Quaternion.Euler (new Vector3 (-90f, 270, 0));
							objBle.transform.position = spineBody.transform.position;
							PoolManager.GetInstance ().Destroy (objBle, 2);
						}
					}
				} else {
					Transform spineBody = deathObj.transform.Find ("body");
					if (spineBody != null) {
						Object objBleGame = AssetLoader.LoadObjectFromCacheOrAssetBundle<Object> (AssetFamily.Particles, "Bleeding");
						GameObject objBle = PoolManager.GetInstance ().Instantiate (objBleGame);
						if (objBle != null) {
							objBle.name = "juzi8";
							objBle.transform.SetParent (spineBody.transform);
							objBle.transform.rotation = Quaternion.Euler (new Vector3 (-90f, 270, 0));
							objBle.transform.position = spineBody.transform.position;
							PoolManager.GetInstance ().Destroy (objBle, 2);
						}
					}
				}
				// Destroy takes effect at the end of the frame, so the flag blocks any further
				// callbacks in the same frame from spawning a second ragdoll.
				m_dying = true;
				Destroy (gameObject);
				// Only this trigger path posts HIT_ZOMBIES.
				NotificationCenter.GetNotifictionCenter().Post("HIT_ZOMBIES");
			}
		}
	}

	private enum DeadType{
		Default,
		Shoot,
		Pursuit,
		Bomb,
	};
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="ZombieController"/> start action.
	/// 开始运动
	/// </summary>
	/// <value><c>true</c> if start action; otherwise, <c>false</c>.</value>
	public bool startAction{
		get{ return m_startAction;}
		set{ m_startAction=value;}
	}
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="ZombieController"/> pursuit zombie.
	/// </summary>
	/// <value><c>true</c> if pursuit zombie; otherwise, <c>false</c>.</value>
	public bool pursuitZombie{
		get{ return m_pursuitZombie;}
		set{ m_pursuitZombie=value;}
	}

	/// <summary>
	/// Pursuit the zombie death.
	/// </summary>
	public void PursuitZombieDeath(){
		// Unlike the other death paths, this one neither checks m_dying nor plays any sound.
		CreateRagdoll (DeadType.Pursuit);
		m_dying = true;
		Destroy (gameObject);
	}
	/// <summary>
	/// 子弹射击
	/// Shoots the zombie.
	/// </summary>
	public void ShootZombie(){
		// Pursuing zombies cannot be shot.
		if (!m_dying && !m_pursuitZombie) {
			GameObject ragdoll = CreateRagdoll (DeadType.Shoot);
			Transform spineBody = ragdoll.transform.FindChild ("spine");
			if (spineBody != null) {
				// The spine's rigidbody is preferred, with body as the fallback; the fling pulls
				// it toward a point 2 units right and 0.5 up.
				ZombieFly (spineBody.GetComponent<Rigidbody2D> (), new Vector2 (2, 0.5f), 7);
			} else {
				ZombieFly (ragdoll.transform.FindChild ("body").GetComponent<Rigidbody2D> (), new Vector2 (2, 0.5f), 7);
			}
			SoundManager.GetInstance ().PlaySoundEffect (transform, m_hitClip);
			SoundManager.GetInstance ().PlaySoundEffect (transform, m_screamClip);
			m_dying = true;
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Gives a short shove: a kinematic anchor is placed at offset from the part's centre of mass,
	/// and a 0.2-distance spring pulls the part toward it. After 0.05 s the object is destroyed,
	/// which removes the joint. A higher frequency gives a stiffer pull.
	/// </summary>
	private void ZombieFly(Rigidbody2D rb,Vector2 offset,float frequency){
		GameObject go = new GameObject("Slingshot");
		Rigidbody2D rigidbody2DD = go.AddComponent<Rigidbody2D>();
		rigidbody2DD.isKinematic = true;
		rigidbody2DD.transform.position = rb.worldCenterOfMass + offset;
		SpringJoint2D springJoint2D = go.AddComponent<SpringJoint2D>();
		springJoint2D.distance = 0.2f;
		springJoint2D.dampingRatio = 0.5f;
		springJoint2D.frequency = frequency;
		springJoint2D.autoConfigureDistance = false;
		springJoint2D.connectedBody = rb;
		springJoint2D.connectedAnchor = rb.centerOfMass;
		Destroy(go, 0.05f);
	}
	/// <summary>
	/// Bombs the zombie.
	/// </summary>
	public void BombZombie(Transform src){
		if (!m_dying) {
			GameObject ragdoll = CreateRagdoll (DeadType.Bomb);
			Transform spineBody = ragdoll.transform.FindChild ("spine");
			if (spineBody != null) {
				// The fling points away from the blast at a length of 11; a zombie at (5,0) with
				// the bomb at (2,0) is pulled toward an offset of (11,0).
				ZombieFly (spineBody.GetComponent<Rigidbody2D> (), (transform.position - src.position).normalized * 11, 5);
			} else {
				ZombieFly (ragdoll.transform.FindChild ("body").GetComponent<Rigidbody2D> (), (transform.position - src.position).normalized * 11, 5);
			}
			SoundManager.GetInstance ().PlaySoundEffect (transform, m_hitClip);
			SoundManager.GetInstance ().PlaySoundEffect (transform, m_screamClip);
			m_dying = true;
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Used by collision deaths: the same result as a shot, without the fling.
	/// </summary>
	private void Dead(string tag){
		CreateRagdoll ();
		SoundManager.GetInstance ().PlaySoundEffect (transform, m_hitClip);
		SoundManager.GetInstance ().PlaySoundEffect (transform, m_screamClip);
		m_dying = true;
		Destroy (gameObject);
	}

	/// <summary>
	/// 僵尸的状态
	/// </summary>
	/// <param name="state">State.</param>
	private void ZombieState(GameDefine.ZombieState state){
		m_zombieState = state;
		switch (state) {
		case GameDefine.ZombieState.Run:
			m_anim.SetTrigger ("runing");
			break;
		case GameDefine.ZombieState.Stand:
			m_anim.SetTrigger ("stand");
			break;
		case GameDefine.ZombieState.Walk:
			m_anim.SetTrigger ("walking");
			break;
		case GameDefine.ZombieState.Jump:
			m_anim.SetTrigger ("jump");
			// Once it is jumping, any impact with a relative speed above 1 kills the zombie.
			m_breakForce = 1;
			break;
		default:
			break;
		}
	}

	private GameObject CreateRagdoll(DeadType type = DeadType.Default){
		// Taking the absolute x scale makes the ragdoll always face positive x, whichever way the
		// zombie walked.
		Vector3 forwards = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
		GameObject ragdoll = Instantiate(m_ragdollObject) as GameObject;
		ragdoll.transform.position = transform.position;
		ragdoll.transform.rotation = transform.rotation;
		ragdoll.transform.localScale = forwards;
		ragdoll.AddComponent<DestroyController> ();
		return ragdoll;
	}
}
