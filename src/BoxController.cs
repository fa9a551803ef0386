/*
 * A breakable box or stick. A collision that passes the rotation and speed test swaps it for a
 * pooled shatter prefab whose pieces inherit its motion, then plays a crash sound and posts
 * CRASH_BOX. Start puts its sprites on the Box sorting layer and sets mass from hard level
 * squared. Start also schedules a check that, every 0.5 s after 3 s, removes the object once it is
 * behind the camera view. BombController reuses Explode and SplitGameObject.
 */
using UnityEngine;

public class BoxController : MonoBehaviour {
	[SerializeField]
	protected Object m_shatterObject;

	[SerializeField]
	private AudioClip m_crashClip;

	[SerializeField]
	private float m_requireForce = 2f;

	[SerializeField]
	private float m_requireAngle = 5f;

	/// <summary>
	/// Impact speed that Explode requires, fixed when the object is constructed. With vehicleId 1
	/// and hardLv 2 it is (11−1)/5 × 2 × 2 = 8; the subtraction is integer, the division is float.
	/// </summary>
	private float m_requireForce1 = (11 - DataManager.GetInstance().user.vehicleId) / 5f 
			* DataManager.GetInstance().user.hardLv * DataManager.GetInstance().user.hardLv;

	// Use this for initialization
	void Start () {
		//碰撞的盒子都要比碎片高
		SpriteRenderer[] spriteRenders = transform.GetComponentsInChildren<SpriteRenderer> ();
		for (int i = 0; i < spriteRenders.Length; i++) 
		{
			spriteRenders[i].sortingLayerName = "Box";
		}

		if (gameObject.CompareTag ("Box")) 
		{
			// A Box breaks at any nonzero rotation difference; other tags keep the serialized
			// angle.
			m_requireAngle = 0f;
		}
		// Mass grows with hard level squared, e.g. hardLv 2 gives 32.
		GetComponent<Rigidbody2D> ().mass = 8f  * DataManager.GetInstance ().user.hardLv *  DataManager.GetInstance ().user.hardLv;

		InvokeRepeating ("DestroyGameObject", 3, 0.5f);
	}

	protected virtual void OnCollisionEnter2D(Collision2D coll) {
		if (m_shatterObject != null && Explode(coll)) {
			SplitGameObject();
			Destroy(gameObject);
			PlayCrashSoundEffect();
			NotificationCenter.GetNotifictionCenter().Post("CRASH_BOX");
		}
	}
	
	protected bool Explode(Collision2D coll) {
		Transform parent = coll.transform;
		if (parent.CompareTag ("Wheel")) 
		{
			// A wheel is judged by its parent's rotation rather than its own spin.
			parent = parent.parent;
		}
		if (Quaternion.Angle (parent.rotation, transform.rotation) > m_requireAngle) {
			if (coll.relativeVelocity.magnitude >= m_requireForce1) 
			{
				return true;
			}
		}
		return false;
	}

	public GameObject SplitGameObject() {
		GameObject goShatter = PoolManager.GetInstance().Instantiate(m_shatterObject) as GameObject;
		goShatter.transform.position = transform.position;
		goShatter.transform.rotation = transform.rotation;
		goShatter.transform.localScale = transform.localScale;

		BoxShatterController sc = goShatter.GetComponent<BoxShatterController> ();
		if (sc == null) {
			sc = goShatter.AddComponent<BoxShatterController> ();
		} else {
			sc.Reset();
		}

		if (goShatter.GetComponent<DestroyBoxController>() == null) {
			goShatter.AddComponent<DestroyBoxController>();
		}

		Rigidbody2D rigidbody = GetComponent<Rigidbody2D> ();
		for (int i = 0; i < goShatter.transform.childCount; i++) {
			Transform child = goShatter.transform.GetChild(i);
			Rigidbody2D rb = child.GetComponent<Rigidbody2D>();
			// Each piece takes the original body's velocity at the piece's own centre of mass, so
			// the box's spin carries over as tangential motion.
			rb.velocity = rigidbody.GetPointVelocity(rb.worldCenterOfMass);
			rb.angularVelocity = rigidbody.angularVelocity;
			
			//对每一个碎片添加推力，推力方向为本身位置到原来盒子的中心的方向
			Vector3 v =(child.position - transform.position).normalized;
			rb.AddForce(new Vector2(v.x * 100, v.y * 100));
		}
		return goShatter;
		
	}

	public void PlayCrashSoundEffect() {
		SoundManager.GetInstance().PlaySoundEffect(transform, m_crashClip);
	}

	private void DestroyGameObject () {
		Rect rect = CameraRect.GetInstance ().cameraViewRect;
		// An object is removed only when it is outside the view and left of its left edge. Objects
		// above, below or ahead stay.
		if (!rect.Contains (transform.position)) {
			if (rect.position.x > transform.position.x) {
				Destroy(gameObject);
			}
		}
	}
}
