/*
 * Manages the zombies under its parent. Awake may grow and clone each zombie according to
 * difficulty, then deactivates them all. From Start it polls every 0.05 s and wakes zombies as
 * they reach the camera view.
 */
using UnityEngine;

public class ZombieManagerController : MonoBehaviour {
	/// <summary>
	/// 僵尸信息
	/// </summary>
	private ZombieController[] m_zombies;

	private BoxController[] m_boxs;

	void Awake(){

		m_zombies = transform.parent.GetComponentsInChildren<ZombieController> ();
		//硬度
		System.Random random = new System.Random();
		for (int i = 0; i < m_zombies.Length; i++) {
			// The inner loop runs for j from 1 to hardLv - 1, and Next(4) <= 3 - j passes 3 in 4
			// times at j=1 and 2 in 4 at j=2. Each pass scales the zombie by 1.1 + 0.03j first, so
			// the clone inherits that growth; the clone is placed 0.8j right and 0.2j up. hardLv 1
			// makes no clones.
			for(int j=1;j<DataManager.GetInstance().user.hardLv;j++){
				if(random.Next(4)<=3-j){
					m_zombies [i].transform.localScale = m_zombies [i].transform.localScale * (1 * (j * 0.03f + 1.1f));
					GameObject clone = (GameObject)Instantiate(m_zombies[i].gameObject, m_zombies[i].gameObject.transform.position + new Vector3(0.8f  * j, 0.2f * j, 0),m_zombies[i].gameObject.transform.rotation);
					clone.transform.parent = transform.parent.transform;
				}
			}

		}
		// Queried again so the clones are included before everything is deactivated.
		m_zombies = transform.parent.GetComponentsInChildren<ZombieController> ();
		for (int i = 0; i < m_zombies.Length; i++) {
			m_zombies [i].gameObject.SetActive (false);
		}

	}
	// Use this for initialization
	void Start () {
		InvokeRepeating ("ListenZombie", 0.1f, 0.05f);

	}
	/// <summary>
	/// 僵尸集合
	/// </summary>
	/// <value>The zombies.</value>
	public ZombieController[] zombies{
		get{return m_zombies;}
	}
	/// <summary>
	/// 监听僵尸是否在可视范围
	/// </summary>
	private void ListenZombie(){
		Rect cameraRect = CameraRect.GetInstance ().forwardCameraViewRect;
		for (int i = 0; i < m_zombies.Length; i++) {
			ZombieController  zombieController=m_zombies [i] ;
			// Destroyed zombies compare equal to null here and are skipped.
			if (zombieController == null) {
				continue;
			}
			// Ordinary zombies wake when inside the forward view rect. Pursuing zombies wake once
			// the view's left edge has passed them, and are then moved three levels up the
			// hierarchy.
			if (cameraRect.Contains (zombieController.transform.position) && !zombieController.pursuitZombie) {
				zombieController.gameObject.SetActive (true);
				zombieController.startAction=true;
			} else if (zombieController.pursuitZombie) {
				if (CameraRect.GetInstance().cameraViewRect.position.x > zombieController.transform.position.x) {
					zombieController.gameObject.transform.parent = transform.parent.parent.parent;
					zombieController.gameObject.SetActive (true);
					zombieController.startAction=true;
	
				}
			}
		}
	}
}
