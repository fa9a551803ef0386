/*
 * Drives one vehicle type's parts on top of VehicleController. The level setters switch on the
 * gun, boost and armor children of body and give each one its mass from the vehicle's data. The
 * wheel lookups turn an upgrade level into an image name, a scale and an anchor height. Each
 * setter does its own work only when the level changes, and then passes the level to the base
 * class. Boost and shot effects are prefab instances placed at the BoostPoint and GunPoint
 * children cached in Awake, and StartEngine and Braking unlock and relock the Saw hinge only while
 * armorLevel is above zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Vehicle7Controller : VehicleController
{
    //喷气点
    private Transform m_boostPoint;
    //枪点
    private Transform m_gunPoint;
    //喷气动画组件
    private Animator m_boostAnimator;
    /// <summary>
    /// Animator on the Boost child. The first StartBoostEffect call caches it, and it is then
    /// enabled and disabled together with the wind effect.
    /// </summary>
    private Animator m_funAnimator;
    /// <summary>
    /// Hinge joint on the Saw child. StartEngine drops its limits and turns its motor on, and
    /// Braking restores the limits and turns the motor off.
    /// </summary>
    private HingeJoint2D m_sawHingleJoint;

    protected override void Awake()
    {
        base.Awake();

        // base.Awake runs first. Both points are looked up once here and reused by every effect
        // call.
        m_boostPoint = body.Find("BoostPoint");
        m_gunPoint = body.Find("GunPoint");
        // The hinge is fetched now even though the saw stays inactive until an armor level from 1
        // to 3 is set.
        m_sawHingleJoint = body.Find("Saw").GetComponent<HingeJoint2D>();
    }

    public override void SetGunLevel(int level)
    {
        // Setting the level that is already held does nothing, not even the base call.
        if (gunLevel != level)
        {
            // A level of zero or below skips the setup and only reaches the base call.
            if (level > 0)
            {
                //初始化枪参数
                var gun = body.Find("Gun");
                gun.gameObject.SetActive(true);

                var rigidbody2d = gun.GetComponent<Rigidbody2D>();
                VehicleData data = DataManager.GetInstance().garage.GetVehicle(vehicleId);
                // When the garage has no entry for vehicleId, the demo entry is used. If both are
                // null, or Gun has no Rigidbody2D, the mass is left unchanged.
                if (data == null)
                {
                    data = DataManager.GetInstance().garage.GetDemoVehicle(vehicleId);
                }
                if (rigidbody2d != null && data != null)
                {
                    rigidbody2d.mass = data.gunWeight;
                }
            }
            // The base call comes only after the gun has been activated and weighted.
            base.SetGunLevel(level);
        }
    }

    protected override string GetWheelImageName(int level)
    {
        string imgName = string.Empty;
        // Levels 1 to 4 map to Wheel_1 to Wheel_4. Any other level, such as 0, falls back to
        // Wheel_1.
        switch (level)
        {
            case 1:
                imgName = "Wheel_1";
                break;
            case 2:
                imgName = "Wheel_2";
                break;
            case 3:
                imgName = "Wheel_3";
                break;
            case 4:
                imgName = "Wheel_4";
                break;
            default:
                imgName = "Wheel_1";
                break;
        }
        return imgName;
    }

    protected override float GetWheelImageScale(int level)
    {
        float scale = 1;
        // Level 1 gives 1.1, levels 2 and 3 give 0.9, and level 4 gives 0.85. Any other level gets
        // 1.1, the same as level 1.
        switch (level)
        {
            case 1:
                scale = 1.1f;
                break;
            case 2:
                scale = 0.9f;
                break;
            case 3:
                scale = 0.9f;
                break;
            case 4:
                scale = 0.85f;
                break;
            default:
                scale = 1.1f;
                break;
        }
        return scale;
    }

    protected override float GetWheelJointAnchorY(int level)
    {
        // Every branch, including the default, yields -1.03, so the anchor height does not depend
        // on level.
        var jointAnchorY = -1.03f;
        switch (level)
        {
            case 1:
                jointAnchorY = -1.03f;
                break;
            case 2:
                jointAnchorY = -1.03f;
                break;
            case 3:
                jointAnchorY = -1.03f;
                break;
            case 4:
                jointAnchorY = -1.03f;
                break;
            default:
                jointAnchorY = -1.03f;
                break;
        }
        return jointAnchorY;
    }

    public override void SetBoostLevel(int level)
    {
        if (boostLevel != level)
        {
            // As with the gun, a level of zero or below skips activation. The boost mass comes
            // from data.boostWeight with the same demo-entry fallback.
            if (level > 0)
            {
                //初始化喷气重量
                var boost = body.Find("Boost");
                boost.gameObject.SetActive(true);

                var boostRigidbody2D = boost.GetComponent<Rigidbody2D>();
                VehicleData data = DataManager.GetInstance().garage.GetVehicle(vehicleId);
                if (data == null)
                {
                    data = DataManager.GetInstance().garage.GetDemoVehicle(vehicleId);
                }
                if (boostRigidbody2D != null && data != null)
                {
                    boostRigidbody2D.mass = data.boostWeight;
                }
            }
            base.SetBoostLevel(level);
        }
    }

    public override void SetArmorLevel(int level)
    {
        if (armorLevel != level)
        {
            // The per-piece weights for this level come from the garage entry, or from the demo
            // entry when there is none.
            VehicleData vehicleData = DataManager.GetInstance().garage.GetVehicle(vehicleId);
            if (vehicleData == null)
            {
                vehicleData = DataManager.GetInstance().garage.GetDemoVehicle(vehicleId);
            }

            Dictionary<int, float> armorWeights;
            vehicleData.GetArmorWeights(level, out armorWeights);

            // The pieces stack. Level 1 activates FrontDefence with armorWeights[1], level 2 adds
            // BackDefence with armorWeights[2], and level 3 adds MiddleDefence with
            // armorWeights[3]. Level 2, for example, reads only keys 2 and 1. Levels 1 to 3 also
            // show the saw, while any other level touches no part but still reaches the base call.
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
    /// Activates a named child of body and sets its Rigidbody2D mass. A missing child is skipped
    /// silently, and a child without a Rigidbody2D is still activated.
    /// </summary>
    private void SetArmorActivedAndWeight(string armorName, float weight)
    {
        var transform = body.Find(armorName);
        if (transform == null)
        {
            return;
        }

        transform.gameObject.SetActive(true);

        var rigidbody2d = transform.GetComponent<Rigidbody2D>();
        if (rigidbody2d == null)
        {
            return;
        }
        rigidbody2d.mass = weight;
    }

    public override void StartBoostEffect()
    {
        // The first call builds the wind from the Vehicle5Wind prefab as a sibling of BoostPoint.
        // It copies that point's world position and rotation and doubles its local scale. Later
        // calls only reactivate that instance and enable the Boost animator.
        if (m_boostAnimator == null)
        {
            GameObject go = AssetLoader.LoadGameObject(AssetFamily.PrefabVehicle, "Vehicle5Wind");
            go.transform.parent = m_boostPoint.parent;
            go.transform.position = m_boostPoint.position;
            go.transform.rotation = m_boostPoint.rotation;
            go.transform.localScale = m_boostPoint.localScale * 2;

            m_boostAnimator = go.GetComponent<Animator>();

            m_funAnimator = body.Find("Boost").gameObject.GetComponent<Animator>();
        }
        else
        {
            m_boostAnimator.gameObject.SetActive(true);

            var waitBoom = m_funAnimator.gameObject.GetComponent<Animation>();
            m_funAnimator.enabled = true;
        }
    }

    public override void StopBoostEffect()
    {
        // Before the first StartBoostEffect there is nothing to hide, so the call does nothing.
        if (m_boostAnimator != null)
        {
            m_boostAnimator.gameObject.SetActive(false);
            m_funAnimator.enabled = false;
        }
    }
    public override void ShootEffect()
    {
        // Each shot loads a new Vehicle5Fire instance beside GunPoint at a fixed 1.5 scale and
        // destroys it 0.1 seconds later.
        GameObject go = AssetLoader.LoadGameObject(AssetFamily.PrefabVehicle, "Vehicle5Fire");
        go.transform.parent = m_gunPoint.parent;
        go.transform.position = m_gunPoint.position;
        go.transform.rotation = m_gunPoint.rotation;
        go.transform.localScale = new Vector3(1.5f, 1.5f, 1);

        GameObject.Destroy(go, 0.1f);
    }

    public override void StartEngine()
    {
        // With no armor the saw is never shown, so its joint is left alone.
        if (armorLevel > 0)
        {
            // Dropping the angle limits and enabling the motor lets the hinge turn the saw
            // continuously.
            m_sawHingleJoint.useLimits = false;
            m_sawHingleJoint.useMotor = true;
        }

        //激活司机头。
        transform.Find("Driver").gameObject.SetActive(true);
    }

    public override void Braking()
    {
        // The base braking runs first. The saw is then locked again by restoring its limits and
        // stopping its motor.
        base.Braking();

        if (armorLevel > 0)
        {
            m_sawHingleJoint.useLimits = true;
            m_sawHingleJoint.useMotor = false;
        }
    }
}
