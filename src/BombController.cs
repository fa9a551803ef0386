/*
 * A box that explodes. It stays kinematic until it comes within a screen width of the camera
 * view's left edge. On a collision that passes Explode, it shatters and flings its pieces outward
 * with smoke trails, then enlarges its circle collider to the blast radius. It also spawns a
 * pooled explosion effect, plays its sound and removes itself 0.1 s later. Trigger contacts split
 * nearby boxes and sticks into pushed shards, and zombies get BombZombie.
 */
using UnityEngine;

public class BombController : BoxController {

	[SerializeField]
	private float m_bombRadius = 4f;

	[SerializeField]
	private float m_bombForce = 50f;

	[SerializeField]
	private AudioClip m_bombingClip;

	public float bombRadius
	{
		get 
		{
			return m_bombRadius;
		}
		set 
		{
			m_bombRadius = value;
		}
	}

	public float bombForce
	{
		get
		{
			return m_bombForce;
		}
		set 
		{
			m_bombForce = value;
		}
	}

	public AudioClip bombingClip
	{
		get
		{
			return m_bombingClip;
		}
		set
		{
			m_bombingClip = value;
		}
	}
	
	private bool m_exploded = false;

	// Use this for initialization
	void Start () {
		transform.GetComponent<Rigidbody2D>().isKinematic = true;
		// Checked every 0.1 s from 0.1 s in. Nothing here sets isKinematic back, so once physics
		// is enabled it stays on.
		InvokeRepeating ("ListenBomb", 0.1f, 0.1f);
	}

	private void ListenBomb() {
		Rect rect = CameraRect.GetInstance ().cameraViewRect;
		if (transform.position.x < rect.position.x + AppConfig.screenWidth) {
			transform.GetComponent<Rigidbody2D>().isKinematic = false;
		}
	}

	protected override void OnCollisionEnter2D(Collision2D coll) {
		// m_exploded stops a second explosion during the 0.1 s before the object is destroyed.
		if (m_shatterObject != null && !m_exploded &&  Explode(coll)) {
			GameObject go = SplitGameObject();
			if (go != null) {
				go.transform.localScale = transform.localScale;
				for (int i = 0; i < go.transform.childCount; i++) {
					Transform child = go.transform.GetChild(i);
					
					Vector3 v = (child.position - transform.position).normalized;
					// The horizontal push scales with m_bombForce, but the vertical push is a
					// fixed 400 per unit of direction. With the default force of 50, pieces are
					// thrown up eight times harder than sideways.
					child.GetComponent<Rigidbody2D>().AddForce(new Vector2(v.x * m_bombForce, v.y * 400));

					// A trail is attached only when the piece has no child named TrailSmoke, so
					// reusing pooled shards does not stack trails.
					if (child.Find("TrailSmoke") == null ) {
						Object prefab = AssetLoader.LoadObjectFromCacheOrAssetBundle<Object>(AssetFamily.Particles, "TrailSmoke");

                        GameObject particle = PoolManager.GetInstance().Instantiate(prefab);
						if (particle != null)
						{
							particle.transform.SetParent(child);
							particle.transform.localPosition = new Vector3(0, 0, 0);
							particle.transform.localRotation = Quaternion.identity;
							particle.transform.localScale = new Vector3(1, 1, 1);
                            PoolManager.GetInstance().Destroy(particle, 3);
						}
					}
				}
			}
			// The larger collider widens the blast's reach for the 0.1 s that remain before
			// destruction.
			GetComponent<CircleCollider2D>().radius = m_bombRadius;

			m_exploded = true;
			Destroy(gameObject, 0.1f);

            Object p = AssetLoader.LoadObjectFromCacheOrAssetBundle<Object>(AssetFamily.Particles, "baozha");
            GameObject goParticle = PoolManager.GetInstance().Instantiate(p);
			if (goParticle != null)
			{
				goParticle.transform.position = transform.position;
				goParticle.transform.localRotation = Quaternion.identity;
				goParticle.transform.localScale = new Vector3(1, 1, 1);
                PoolManager.GetInstance().Destroy(goParticle, 3);
            }

			SoundManager.GetInstance().PlaySoundEffect (transform, m_bombingClip);
            
			//防止撞击周围出现碎块
			this.gameObject.layer = LayerMask.NameToLayer ("Default");
		}
	}

	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.CompareTag ("Box") || coll.CompareTag("Stick")) {
			// The hit object is replaced by its shards, each pushed away from the bomb with equal
			// x and y force and spun by 30 × v.x. After that the original is destroyed.
			GameObject go = coll.transform.GetComponent<BoxController>().SplitGameObject();
			for(int i = 0; i < go.transform.childCount; i++) {
				Transform child = go.transform.GetChild(i);
				Vector3 v =(child.position - transform.position).normalized;
				child.GetComponent<Rigidbody2D>().AddForce(new Vector2(v.x * m_bombForce, v.y * m_bombForce));
				child.GetComponent<Rigidbody2D>().AddTorque(v.x * 30f);
			}
			coll.transform.GetComponent<BoxController>().PlayCrashSoundEffect();
			Destroy (coll.gameObject);
		} else if (coll.CompareTag ("Zombie")) {
			coll.transform.GetComponent<ZombieController>().BombZombie(transform);
		}
	}
}
