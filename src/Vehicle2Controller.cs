/*
 * Configures a third vehicle type on top of VehicleController, with one saw and a driver figure.
 * Awake caches the boost and gun points and the saw joint under body. The gun, boost and armor
 * level overrides act only when the level differs from the current one: they activate parts, set
 * masses from VehicleData (garage first, demo vehicle second) and then call the base method. Wheel
 * lookups give per-level image names, scales and anchors. StartEngine and Braking switch the saw
 * motor when armor is fitted, and StartEngine also shows the Driver.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class Vehicle2Controller : VehicleController
{
	private Transform m_boostPoint;
	private Transform m_gunPoint;
    private Animator m_boostAnimator;
    private HingeJoint2D m_sawHingleJoint; 

    protected override void Awake()
    {
        base.Awake();
        
        m_boostPoint = body.Find("BoostPoint");
        m_gunPoint = body.Find("GunPoint");
        m_sawHingleJoint = body.Find("Saw").GetComponent<HingeJoint2D>();
    }
    
    public override void SetGunLevel(int level)
    {
        // Nothing happens for a repeated level; the base method is called only on a change.
        if (this.gunLevel != level)
        {
            if (level > 0)
            {
                Transform gunTransform = body.Find("Gun");
                // The Gun child is shown for any level above 0, and its mass is taken from
                // gunWeight.
                gunTransform.gameObject.SetActive(true);
                Rigidbody2D gunRigidbody = gunTransform.GetComponent< Rigidbody2D>();
                // The demo vehicle is the fallback when the garage has no entry. A null result or
                // a missing Rigidbody2D leaves the mass unchanged.
                VehicleData data = DataManager.GetInstance().garage.GetVehicle(this.vehicleId);
                if (data == null)
                {
                    data = DataManager.GetInstance().garage.GetDemoVehicle(this.vehicleId);
                }
                if (gunRigidbody != null && data != null)
                {
                    gunRigidbody.mass = data.gunWeight;
                }
            }
            
            base.SetGunLevel(level);
        }
    }

    protected override string GetWheelImageName(int level)
    {
        string imageName = string.Empty;
        // Levels 1 to 4 give Wheel_1 to Wheel_4, and any other level gives Wheel_1.
        switch (level)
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

    protected override float GetWheelImageScale(int level)
    {
        float imageScale = 1.0f;
        // Scales shrink with level: 0.95, 0.9, 0.85 and 0.8 for levels 1 to 4. Any other level
        // gives 1.0, which differs from level 1.
        switch (level)
        {
            case 1:
                imageScale = 0.95f;
                break;
            case 2:
                imageScale = 0.9f;
                break;
            case 3:
                imageScale = 0.85f;
                break;
            case 4:
                imageScale = 0.8f;
                break;
            default:
                imageScale = 1.0f;
                break;
        }

        return imageScale;
    }

    protected override float GetWheelJointAnchorY(int level)
    {
        float wheelJointAnchorY = -0.493f;
        // The anchor drops as the level rises: -0.493, -0.52, -0.57 and -0.66 for levels 1 to 4.
        // Other levels give -0.493.
        switch (level)
        {
            case 1:
                wheelJointAnchorY = -0.493f;
                break;
            case 2:
                wheelJointAnchorY = -0.52f;
                break;
            case 3:
                wheelJointAnchorY = -0.57f;
                break;
            case 4:
                wheelJointAnchorY = -0.66f;
                break;
            default:
                wheelJointAnchorY = -0.493f;
                break;
        }

        return wheelJointAnchorY;
    }

    public override void SetBoostLevel(int level)
    {
        if (this.boostLevel != level)
        {
            if (level > 0)
            {
                Transform boostTransform = body.Find("Boost");
                boostTransform.gameObject.SetActive(true);
                Rigidbody2D boostRigidbody = boostTransform.GetComponent<Rigidbody2D>();
                VehicleData data = DataManager.GetInstance().garage.GetVehicle(this.vehicleId);
                if (data == null)
                {
                    data = DataManager.GetInstance().garage.GetDemoVehicle(this.vehicleId);
                }
                if (boostRigidbody != null && data != null)
                {
                    boostRigidbody.mass = data.boostWeight;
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
            Dictionary<int, float> armorWeights ;
            // Keys 1 to 3 of armorWeights are read below, so a level of 3 needs all three keys
            // present or the indexer throws.
            data.GetArmorWeights(level, out armorWeights); 
            // Higher levels include the parts of lower ones. Level 2 shows BackDefence and
            // FrontDefence, and levels 1 to 3 all show the saw; other levels show nothing here.
            switch (level)
            {
                case 3:
                    SetArmorActivedAndWeight("MiddleDefence", armorWeights[3]);
                    SetArmorActivedAndWeight("BackDefence", armorWeights[2]);
                    SetArmorActivedAndWeight("FrontDefence", armorWeights[1]);
                    body.Find("Saw").gameObject.SetActive(true);
                    break;
                case 2:
                    SetArmorActivedAndWeight("BackDefence", armorWeights[2]);
                    SetArmorActivedAndWeight("FrontDefence", armorWeights[1]);
                    body.Find("Saw").gameObject.SetActive(true);
                    break;
                case 1:
                    SetArmorActivedAndWeight("FrontDefence", armorWeights[1]);
                    body.Find("Saw").gameObject.SetActive(true);
                    break;
                default:
                   break;
            }
            
            base.SetArmorLevel(level);
        }
    }

    /// <summary>
    /// Skips the mass when the part or its Rigidbody2D is missing, but a found part is always
    /// activated first.
    /// </summary>
    private void SetArmorActivedAndWeight(string armorName, float weight)
    {
        Transform armorTransform = body.Find(armorName);
        if (armorTransform == null)
        {
            return;
        }
        armorTransform.gameObject.SetActive(true);
        Rigidbody2D armorRigidbody = armorTransform.GetComponent<Rigidbody2D>();
        if (armorRigidbody == null)
        {
            return;
        }
        armorRigidbody.mass = weight;
    }

    public override void StartBoostEffect()
    {
        // The effect is created once, placed under the boost point's parent at the point's
        // position and rotation, and reactivated on later calls. No scale is set, and assigning
        // parent keeps the object's world scale.
        if (m_boostAnimator == null)
        {
            GameObject windObj = AssetLoader.LoadGameObject(AssetFamily.PrefabVehicle, "Vehicle2Wind");
            windObj.transform.parent = m_boostPoint.parent;
            windObj.transform.position = m_boostPoint.position;
            windObj.transform.rotation = m_boostPoint.rotation;
            m_boostAnimator = windObj.GetComponent<Animator>();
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
            // The animator object is only deactivated, so the same instance can be shown again.
            m_boostAnimator.gameObject.SetActive(false);
        }
    }
    
    public override void ShootEffect()
    {
        // Loads the Vehicle1Fire prefab name at scale (1.2, 1.2, 1), and each flash is destroyed
        // after 0.1 seconds.
        GameObject fireObj = AssetLoader.LoadGameObject(AssetFamily.PrefabVehicle, "Vehicle1Fire"); 
        fireObj.transform.parent = m_gunPoint.parent;
        fireObj.transform.position = m_gunPoint.position;
        fireObj.transform.rotation = m_gunPoint.rotation;
        fireObj.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        
        Destroy(fireObj, 0.1f);
    }

    public override void StartEngine()
    {
        if (armorLevel > 0)
        {
            // The motor is enabled and limits released only with armor fitted, the levels at which
            // the saw is shown.
            m_sawHingleJoint.useLimits = false;
            m_sawHingleJoint.useMotor = true;
        }

        // Driver is a child of this transform rather than body, and it is shown on every engine
        // start.
        transform.Find("Driver").gameObject.SetActive(true);
    }

    public override void Braking()
    {
        // The saw is reset only after the base braking has run, and only when armorLevel is above
        // 0.
        base.Braking();

        if (armorLevel > 0)
        {
            m_sawHingleJoint.useLimits = true;
            m_sawHingleJoint.useMotor = false;
        }
    }
}
