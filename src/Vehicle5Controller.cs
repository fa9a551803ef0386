/*
 * Configures a vehicle with a gun, a booster, up to three armour plates and two saws on hinge
 * joints. Each upgrade setter runs only on a level change. It activates the matching child of
 * body, sets the Rigidbody2D mass from garage data or the demo fallback, then calls the base
 * class. The wheel tables give per-level sprite, scale and anchor. Awake caches the effect anchors
 * and both saw joints. StartEngine drives the saws with their motors when armour is fitted, and
 * Braking locks them again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Vehicle5Controller : VehicleController 
{
	Transform m_boostPoint;
	Transform m_gunPoint;
	Animator m_boostAnimator;

	HingeJoint2D m_sawHingleJoint;
	HingeJoint2D m_sawHingleJoint1;

	protected override void Awake()
	{
		base.Awake();

		m_boostPoint = body.Find("BoostPoint");
		m_gunPoint = body.Find("GunPoint");
		// Saw and Saw1 must exist under body with a HingeJoint2D, as the engine methods use these
		// joints directly.
		m_sawHingleJoint = body.Find("Saw").GetComponent<HingeJoint2D>();
		m_sawHingleJoint1 = body.Find("Saw1").GetComponent<HingeJoint2D>();
	}

	public override void SetGunLevel(int level)
	{
		// A repeat of the current level does nothing. A level of 0 or below skips activation but
		// still reaches the base setter.
		if (this.gunLevel != level)
		{
			if (level > 0)
			{
				Transform trans = body.Find("Gun");
				trans.gameObject.SetActive(true);
				Rigidbody2D rigidbody = trans.GetComponent<Rigidbody2D>();

				// Garage data is used first, then the demo entry; if both are null the gun keeps
				// its mass.
				VehicleData data = DataManager.GetInstance().garage.GetVehicle(this.vehicleId);

				if (data == null)
				{
					data = DataManager.GetInstance().garage.GetDemoVehicle(this.vehicleId);
				}

				if (rigidbody != null && data != null)
				{
					rigidbody.mass = data.gunWeight;
				}
			}

			base.SetGunLevel(level);
		}
	}

	protected override string GetWheelImageName(int level)
	{
		string imageName = string.Empty;
		
		switch(level)
		{
		case 1:
			imageName = "Wheel_1";
			break;
		case 2:
			imageName = "Wheel_2";
			break;
		case 3:
			imageName = "Wheel_3";
			break;
		case 4:
			imageName = "Wheel_4";
			break;
		default:
			imageName = "Wheel_1";
			break;
		}
		
		return imageName;
	}
	
	/// <summary>
	/// Shrinks by level: 1.0, 0.9, 0.85 and 0.8 for levels 1 to 4, and 0.95 for anything else.
	/// </summary>
	protected override float GetWheelImageScale(int level)
	{
		float wheelScale = 1.0f;
		
		switch(level)
		{
		case 1:
			wheelScale = 1.0f;
			break;
		case 2:
			wheelScale = 0.9f;
			break;
		case 3:
			wheelScale = 0.85f;
			break;
		case 4:
			wheelScale = 0.80f;
			break;
		default:
			wheelScale = 0.95f;
			break;
		}
		
		return wheelScale;
	}
	
	/// <summary>
	/// Every level uses -0.6 except level 4, which drops to -0.7.
	/// </summary>
	protected override float GetWheelJointAnchorY(int level)
	{
		float anchorY = -0.6f;
		
		switch(level)
		{
		case 1:
			anchorY = -0.6f;
			break;
		case 2:
			anchorY = -0.6f;
			break;
		case 3:
			anchorY = -0.6f;
			break;
		case 4:
			anchorY = -0.7f;
			break;
		default:
			anchorY = -0.6f;
			break;
		}
		
		return anchorY;
	}

	public override void SetBoostLevel(int level)
	{
		if (this.boostLevel != level)
		{
			if (level > 0)
			{
				Transform trans = body.Find("Boost");
				trans.gameObject.SetActive(true);
				Rigidbody2D rigidbody = trans.GetComponent<Rigidbody2D>();

				VehicleData data = DataManager.GetInstance().garage.GetVehicle(this.vehicleId);

				if (data == null)
				{
					data = DataManager.GetInstance().garage.GetDemoVehicle(this.vehicleId);
				}

				if (rigidbody != null && data != null)
				{
					rigidbody.mass = data.boostWeight;
				}
			}

			base.SetBoostLevel(level);
		}
	}

	public override void SetArmorLevel(int level)
	{
		if (this.armorLevel != level)
		{
			VehicleData data = DataManager.GetInstance().garage.GetVehicle(this.vehicleId);
			
			if (data == null)
			{
				data = DataManager.GetInstance().garage.GetDemoVehicle(this.vehicleId);
			}

			Dictionary<int, float> armorWeights = null;
			// data must be non-null and the weights must contain keys 1 up to the level, otherwise
			// this throws before the base call.
			data.GetArmorWeights(level, out armorWeights);
			
			// Level 3 shows three plates, level 2 shows two and level 1 shows one, with weights
			// keyed 3, 2, 1. Any of these levels also shows both saws.
			switch(level)
			{
			case 3:
				SetArmorActivedAndWeight("MiddleDefence", armorWeights[3]);
				SetArmorActivedAndWeight("BackDefence", armorWeights[2]);
				SetArmorActivedAndWeight("FrontDefence", armorWeights[1]);

				body.Find("Saw").gameObject.SetActive(true);
				body.Find("Saw1").gameObject.SetActive(true);
				break;
			case 2:
				SetArmorActivedAndWeight("BackDefence", armorWeights[2]);
				SetArmorActivedAndWeight("FrontDefence", armorWeights[1]);

				body.Find("Saw").gameObject.SetActive(true);
				body.Find("Saw1").gameObject.SetActive(true);
				break;
			case 1:
				SetArmorActivedAndWeight("FrontDefence", armorWeights[1]);

				body.Find("Saw").gameObject.SetActive(true);
				body.Find("Saw1").gameObject.SetActive(true);
				break;
			default:
				break;
			}
			
			base.SetArmorLevel(level);
		}
	}
	
	/// <summary>
	/// A missing child is skipped; a child with no Rigidbody2D is shown and keeps its mass.
	/// </summary>
	private void SetArmorActivedAndWeight(string armorName, float weight)
	{
		Transform trans = body.Find(armorName);
		
		if(trans == null)
		{
			return;
		}
		
		trans.gameObject.SetActive(true);
		Rigidbody2D rigidbody = trans.GetComponent<Rigidbody2D>();
		
		if (rigidbody == null)
		{
			return;
		}
		
		rigidbody.mass = weight;
	}
	
	/// <summary>
	/// On the first call the wind is spawned at half the boost point's local scale, so (2, 2, 1)
	/// gives (1, 1, 0.5). After that the cached instance is only reactivated.
	/// </summary>
	public override void StartBoostEffect()
	{
		if (m_boostAnimator == null)
		{
			GameObject wind = AssetLoader.LoadGameObject(AssetFamily.PrefabVehicle, "Vehicle4Wind");
			wind.transform.parent = m_boostPoint.transform;
			wind.transform.position = m_boostPoint.position;
			wind.transform.rotation = m_boostPoint.rotation;
			wind.transform.localScale = m_boostPoint.localScale*0.5f;
			
			m_boostAnimator = wind.GetComponent<Animator>();
			
		}
		else
		{
			m_boostAnimator.gameObject.SetActive(true);
		}
	}
	
	public override void StopBoostEffect()
	{
		if (m_boostAnimator != null)
		{
			m_boostAnimator.gameObject.SetActive(false);
		}
	}
	
	public override void ShootEffect()
	{
		// Spawns a new flash per shot, parented to the muzzle's parent and destroyed after 0.1 s.
		GameObject fire = AssetLoader.LoadGameObject(AssetFamily.PrefabVehicle, "Vehicle1Fire");
		fire.transform.parent = m_gunPoint.parent;
		fire.transform.position = m_gunPoint.position;
		fire.transform.rotation = m_gunPoint.rotation;
		fire.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
		
		GameObject.Destroy(fire, 0.1f);
	}

	public override void StartEngine()
	{
		
		{
			// Only with armour fitted are the saws visible, so only then are their limits dropped
			// and motors run.
			if(armorLevel > 0)
			{
				m_sawHingleJoint.useLimits = false;
				m_sawHingleJoint.useMotor = true;

				m_sawHingleJoint1.useLimits = false;
				m_sawHingleJoint1.useMotor = true;
			}
		}

		this.transform.Find("Driver").gameObject.SetActive(true);
	}

	public override void Braking()
	{
		base.Braking();

		// Restores the limits and turns the motors off after base braking, stopping the saws.
		if(armorLevel > 0)
		{
			m_sawHingleJoint.useLimits = true;
			m_sawHingleJoint.useMotor = false;

			m_sawHingleJoint1.useLimits = true;
			m_sawHingleJoint1.useMotor = false;
		}
	}

}
