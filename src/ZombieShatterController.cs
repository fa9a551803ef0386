/*
 * Takes a snapshot of a ragdoll's children the first time an object with a given name wakes. The
 * snapshot sits in a static table keyed by object name and then child name, so later objects with
 * the same name share it. Reset uses the snapshot to restore each child's pose, clear its motion,
 * reactivate it, re-enable vehicle collisions and rebuild any hinge joint that broke off.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 僵尸残留的控制
/// </summary>
public class ZombieShatterController : MonoBehaviour {
	/// <summary>
	/// 僵尸碎尸的相信息
	/// </summary>
	private static Dictionary<string, Dictionary<string, ZombieShatterInfo>> s_shatters = new Dictionary<string, Dictionary<string, ZombieShatterInfo>>();
	/// <summary>
	/// A snapshot of one child; the joint fields keep their default values when that child had no
	/// HingeJoint2D.
	/// </summary>
	class ZombieShatterInfo
	{
		//位置
		public Vector3 localPosition {
			get;
			set;
		}
		
		public Vector3 localEulerAngles {
			get;
			set;
		}
		
		public Vector2 joinAnchor {
		    get;
		    set;
		}
		
		public Vector2 joinConnectedAnchor {
		    get;
		    set;
		}
		
		public float joinLowerAngle {
		    get;
		    set;
		}

		public float joinUpperAngle {
		    get;
		    set;
		}
		
		public string rigidName {
			get;
			set;
		}
		
		public float breakForce {
		    get;
		    set;
		}

		public float breakTorque {
		    get;
		    set;
		}
	}
	
	void Awake()
	{
		// 初始化碎块信息
		Dictionary<string, ZombieShatterInfo> shatters = null;
		// The first object seen with a name sets the snapshot, taken in Awake before physics has
		// moved the parts.
		if (!s_shatters.TryGetValue(gameObject.name, out shatters)) {
			shatters = new Dictionary<string, ZombieShatterInfo>();
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				ZombieShatterInfo newZombieShatter = new ZombieShatterInfo();
				//记录最初的位置和角度，用于重置状态
				newZombieShatter.localPosition = child.localPosition;
				newZombieShatter.localEulerAngles = child.localEulerAngles;
				HingeJoint2D joint = child.GetComponent<HingeJoint2D>();
				if (joint != null)
				{
				    //记录状态
				    newZombieShatter.joinAnchor = joint.anchor;
				    newZombieShatter.joinConnectedAnchor = joint.connectedAnchor;
				    newZombieShatter.joinLowerAngle = joint.limits.min;
				    newZombieShatter.joinUpperAngle = joint.limits.max;
				    // Only the name is kept; Reset finds it again with transform.Find, so the
				    // connected body must be a direct child with a unique name.
				    newZombieShatter.rigidName = joint.connectedBody.name;
				    // The break thresholds are fixed at 700 and 100 rather than read from the
				    // joint.
				    newZombieShatter.breakForce = 700.0f;
				    newZombieShatter.breakTorque = 100.0f;
				}
				// Dictionary.Add throws if two children share a name.
				shatters.Add(child.name, newZombieShatter);
			}
			s_shatters.Add(gameObject.name, shatters);
		}
	}
	/// <summary>
	/// 碎块重置
	/// </summary>
	public void Reset(){
		// 碎片信息
		Dictionary<string, ZombieShatterInfo> shatters = null;
		// Reset needs Awake to have run earlier on an object with this name.
		if (!s_shatters.TryGetValue(gameObject.name, out shatters)) {
			Debug.LogErrorFormat("ZombieShatterController.Reset() - 找不到[{0}]的碎片信息", gameObject.name);
			return;
		}
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			ZombieShatterInfo shatterInfo = null;
			if (!shatters.TryGetValue(child.name, out shatterInfo))
			{
				Debug.LogErrorFormat("ZombieShatterController.Reset() - 找不到[{0}]碎片信息", child.name);
				// The loop stops here, so the children after this one are left as they are.
				break;
			}
			//重置碎片状态
			Rigidbody2D rb = child.GetComponent<Rigidbody2D>();
			// Every child must have a Rigidbody2D.
			rb.velocity = Vector2.zero;
			rb.angularVelocity = 0;
			child.localPosition = shatterInfo.localPosition;
			child.localRotation = Quaternion.Euler(shatterInfo.localEulerAngles);
			child.gameObject.SetActive(true);
			ZombiePartController part = child.GetComponent<ZombiePartController>();
			if(part!=null){
				part.ResetCollisionToVehicle();
			}
			// The joint of "body" is never rebuilt.
			if(child.name.Equals("body"))
			{
				continue;
			}
			HingeJoint2D joint = child.GetComponent<HingeJoint2D>();

			//重置关节状态
			if (joint == null)//判断骨头是否分离
			{
				joint = child.gameObject.AddComponent<HingeJoint2D>();
				// Turned off first so the stored connected anchor is kept instead of being
				// recomputed.
				joint.autoConfigureConnectedAnchor = false;
				joint.anchor = shatterInfo.joinAnchor;
				joint.connectedAnchor = shatterInfo.joinConnectedAnchor;
				JointAngleLimits2D limits;
				limits = new JointAngleLimits2D();
				limits.max = shatterInfo.joinUpperAngle;
				limits.min = shatterInfo.joinLowerAngle;
				joint.breakForce = shatterInfo.breakForce;
				joint.breakTorque = shatterInfo.breakTorque;
				joint.limits = limits;
				joint.connectedBody = transform.Find(shatterInfo.rigidName).transform.GetComponent<Rigidbody2D>();
			}
		}
	}
	
}
