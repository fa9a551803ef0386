/*
 * Manages the joint that holds a vehicle accessory to the vehicle. Awake gives the FixedJoint2D
 * its break limits. Each collision with anything tagged neither "Wheel" nor "CarBody" softens the
 * joint and lowers those limits by the joint's current reaction force and torque, so repeated hits
 * wear it down until Unity breaks it. When it breaks, the object's name is posted as
 * "HIT_ACCESSORIES" and the object is hidden three seconds later.
 */
using UnityEngine;
using System;

public class VehicleHitController : MonoBehaviour
{

    /// <summary>
    /// The col direction to vehicle time.
    /// </summary>
    static private float kColliderToVehicleTime = 0.3f;

    /// <summary>
    /// transform out of distance, 50 is used to judge whether the transform is outside.
    /// </summary>
    static private float kOutOfDistance = 50f;

    /// <summary>
    /// The def.
    /// </summary>
    private float m_def;
    private FixedJoint2D m_joint;
    private VehicleController m_vehicleController;
    private float m_mass = 0.5f;

    // Use this for initialization
    void Awake()
    {
        m_vehicleController = GetComponent<VehicleController>();
        Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
        if (rigidbody != null)
        {
            m_mass = rigidbody.mass * 2f;
        }
        // Damage-resistance multiplier: 1 by default, and 5 when the joint's GameObject name
        // contains "Defence".
        int times = 1;
        m_joint = GetComponent<FixedJoint2D>();
        if (m_joint != null && m_joint.name.IndexOf("Defence") > -1)
        {
            times = 5;
        }
        if (m_joint != null)
        {
            m_joint.dampingRatio = 1f;
            m_joint.frequency = 10f;
            // Starting break force and torque, for example 20000 * 5 = 100000 for a "Defence"
            // part; later hits subtract from these.
            m_def = 20000f * times;

            m_joint.breakForce = m_def;
            m_joint.breakTorque = m_def;
        }
    }

    void Start()
    {
    }

    void OnJointBreak2D(Joint2D brokenJoint)
    {
        NotificationCenter.GetNotifictionCenter().Post("HIT_ACCESSORIES", name);
        // Hiding is delayed by 3 seconds, so the detached part stays visible for a while after the
        // notification goes out.
        this.Invoke("DestroyAccessories", 3f);
    }

    void DestroyAccessories()
    {
        this.transform.gameObject.SetActive(false);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (m_joint == null)
        {
            return;
        }

        if (coll.transform.CompareTag("Wheel") || coll.transform.CompareTag("CarBody"))
        {//skip wheel collision
            return;
        }

        float offsetX = m_joint.reactionForce.x;
        float offsetY = m_joint.reactionForce.y;
        // Magnitude of the joint's reaction force at this hit.
        float f = (float)Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
        float f2 = Math.Abs(m_joint.reactionTorque);
        // Each hit lowers damping by force / m_def. From 1 with f = 5000 and m_def = 20000, it
        // drops to 0.75 and the frequency to 15. The clamp keeps damping at 0.5 or more, so the
        // frequency never falls below 10.
        float dampingRatio = m_joint.dampingRatio - (f / m_def);
        if (dampingRatio <= 0.5f)
        {
            dampingRatio = 0.5f;
        }
        
        m_joint.dampingRatio = dampingRatio;
        m_joint.frequency = 20 * (dampingRatio);
      
        // These limits only go down. Once the reaction force or torque goes past them, Unity
        // breaks the joint and OnJointBreak2D runs.
        m_joint.breakForce -= f;
        m_joint.breakTorque -= f2;
    }
}
