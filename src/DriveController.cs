/*
 * Turns cross-platform axis input into wheel motor, boost impulse and body torque on a 2D vehicle
 * whose stats come from saved garage data. Awake loads those stats into the sibling
 * VehicleController and parks every wheel motor at low torque. Start then starts the engine,
 * announces fuel and boost, and plays the looping engine clip. Update reads the Direction,
 * Accelerate and Boost axes, burns fuel and boost, and bends engine pitch, while FixedUpdate
 * applies the cached values through Turn, Accelerate and Boost. onVehicleInfo fires Velocity every
 * frame and Fuel or Boost whenever those change, and the dial properties give the fractions a
 * gauge needs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityStandardAssets.CrossPlatformInput;

public class DriveController : MonoBehaviour
{
    private const float kShootCoolDeltaTime = 0.2f;
    private const float kListenVehicleDeltaTime = 0.2f;
    /// <summary>
    /// Each attached zombie cuts target wheel speed by this fraction, so 2 zombies leave 70% and 7
    /// or more leave none; see Accelerate.
    /// </summary>
    private const float kAttachedZombieReduceSpeedPercentage = 0.15f;

    /// <summary>
    /// Tags what changed when onVehicleInfo fires, so one event can drive velocity, fuel and boost
    /// readouts.
    /// </summary>
    public enum InfoType
    {
        Velocity,
        Fuel,
        Boost
    }

    public class ShootZombieEvent : UnityEvent<Transform>
    {
        public ShootZombieEvent() { }
    }

    public class VehicleInfoEvent : UnityEvent<InfoType>
    {
        public VehicleInfoEvent() { }
    }

    

    private bool m_startEngine;
    /// <summary>
    /// Both flags start true and are recomputed at the end of InitializeVehicleData; Accelerate and
    /// Boost refuse to act while their flag is set.
    /// </summary>
    private bool m_boostEmpty = true;
    private bool m_fuelEmpty = true;
    private bool m_brake;
    private float m_lastShootTime;
    private VehicleController m_vehicleController;
    private Rigidbody2D m_rigidBody;
    private WheelJoint2D[] m_wheels;
    private ShootZombieEvent m_onShootZombie;
    private VehicleInfoEvent m_onVehicleInfo;
    private AudioSource m_engineAudioSource;
    private AudioSource m_boostAudioSource;

    /// <summary>
    /// Engine pitch runs from this base up to base plus m_audioPitchRange at full throttle, so 0.8
    /// to 1.8 with these values.
    /// </summary>
    private float m_audioOriginPitch = 0.8f;
    private float m_audioPitchRange = 1f;

    private float m_turnInputValue;
    private float m_accelerateInputValue;
    private float m_boostInputValue;
    /// <summary>
    /// Accelerate eases the motor torque from m_minMotorTorque toward this ceiling, which
    /// InitializeVehicleData overwrites with the vehicle's wheelsTorque.
    /// </summary>
    private float m_maxMotorTorque = 200f;
    private float m_minMotorTorque = 50f;

    /// <summary>
    /// One shared motor struct; JointMotor2D is a value type, so each change has to be assigned
    /// back to every wheel joint to take effect.
    /// </summary>
    private JointMotor2D m_motor;

    private bool m_demo;
    
    /// <summary>
    /// Holds whichever VehicleController ran Awake most recently, giving other code access through
    /// the static vehicle property.
    /// </summary>
    private static VehicleController s_vehicle = null;

    public ShootZombieEvent onShootZombie { get { return m_onShootZombie; } }
    public VehicleInfoEvent onVehicleInfo { get { return m_onVehicleInfo; } }

    public static VehicleController vehicle { get { return s_vehicle; } }

    /// <summary>
    /// Vehicle data must be loaded here, before Start, because Start reads the engine clip name
    /// that InitializeVehicleData writes.
    /// </summary>
    void Awake()
    {
        m_onShootZombie = new ShootZombieEvent();
        m_onVehicleInfo = new VehicleInfoEvent();
        m_vehicleController = GetComponent<VehicleController>();
        m_rigidBody = m_vehicleController.vehicleRigidBody;
        m_wheels = m_vehicleController.wheelJoints;
        s_vehicle = m_vehicleController;

        InitializeVehicleData();
        InitializeEngine();
    }

    void Start()
    {
        m_vehicleController.StartEngine();
        m_onVehicleInfo.Invoke(InfoType.Fuel);
        m_onVehicleInfo.Invoke(InfoType.Boost);

        // The looping engine source is kept so Update can bend its pitch and later destroy it.
        m_engineAudioSource = SoundManager.GetInstance().PlaySoundEffect(
            transform, m_vehicleController.engineAudioClipName, true, SoundManager.AudioOutputGroup.Driving);

        if (m_engineAudioSource != null)
            m_engineAudioSource.pitch = m_audioOriginPitch;
    }

    void Update()
    {
        // Counts time since the last shot; nothing in this class resets it.
        m_lastShootTime += Time.deltaTime;
        m_onVehicleInfo.Invoke(InfoType.Velocity);

        // Input is only sampled here; FixedUpdate applies these cached values so forces land on
        // the physics step.
        m_turnInputValue = CrossPlatformInputManager.GetAxis("Direction");
        m_accelerateInputValue = CrossPlatformInputManager.GetAxis("Accelerate");
        m_boostInputValue = CrossPlatformInputManager.GetAxis("Boost");
        
        // Example: with the Accelerate axis at -0.5 the pitch is 0.8 + 1 * 0.5 = 1.3, so reverse
        // raises pitch just like forward.
        if (m_engineAudioSource != null && m_engineAudioSource.isPlaying)
            m_engineAudioSource.pitch = m_audioOriginPitch + m_audioPitchRange * Mathf.Abs(m_accelerateInputValue);

        // Unity's overloaded null check treats the destroyed source as null afterwards, so the
        // stop clip plays once rather than every frame.
        if (m_vehicleController.fuel <= 0 || m_brake)
        {
            if (m_engineAudioSource != null)
            {
                GameObject.DestroyImmediate(m_engineAudioSource.gameObject);

                SoundManager.GetInstance().PlaySoundEffect(
                    transform, m_vehicleController.engineStopAudioClipName, SoundManager.AudioOutputGroup.SoundEffect);
            }
        }

        // Calculate the cost of the fuel
        if (m_accelerateInputValue != 0)
        {
            // Any nonzero throttle, forward or reverse, burns fuel. Fuel may dip below zero for
            // one frame, and the next throttled frame clamps it to exactly 0, the value Accelerate
            // checks to set m_fuelEmpty.
            if (m_vehicleController.fuel > 0)
                m_vehicleController.fuel -= Time.deltaTime * m_vehicleController.costFuelPerSecond;
            else if (m_vehicleController.fuel < 0)
                m_vehicleController.fuel = 0f;
        }

        // Calculate the cost of the Boost
        if (m_boostInputValue != 0)
        {
            
            // Boost drains one unit per second of held input, unlike fuel, which is scaled by
            // costFuelPerSecond.
            if (m_vehicleController.boost > 0)
                m_vehicleController.boost -= Time.deltaTime;
            else if (m_vehicleController.boost < 0)
                m_vehicleController.boost = 0f;
        }
    }

    void FixedUpdate()
    {
        Turn(m_turnInputValue);
        Accelerate(m_accelerateInputValue);
        Boost(m_boostInputValue);
    }

    /// <summary>
    /// Wheels start with the motor off and at minimum torque, so the car coasts until Accelerate
    /// runs with positive input.
    /// </summary>
    private void InitializeEngine()
    {
        m_motor = new JointMotor2D { maxMotorTorque = m_minMotorTorque, motorSpeed = 0, };

        for (int i = 0; i < m_wheels.Length; i++)
        {
            m_wheels[i].motor = m_motor;
            m_wheels[i].useMotor = false;
        }
    }

    private void InitializeVehicleData()
    {
        // A vehicle missing from the garage falls back to demo data and marks the session as a
        // demo, which Demo reports.
        VehicleData data = DataManager.GetInstance().garage.GetVehicle(m_vehicleController.vehicleId);

        if (data == null)
        {
            data = DataManager.GetInstance().garage.GetDemoVehicle(m_vehicleController.vehicleId);
            m_demo = true;
        }

        int times = DataManager.GetInstance().user.times;

        // While user.times is below 6, fuel and boost both get 66666 as current and total;
        // otherwise they take the vehicle's own fuel and boostTime.
        if (times < 6)
        {
            m_vehicleController.fuel = 66666f;
            m_vehicleController.totalFuel = 66666f;
            m_vehicleController.boost = 66666f;
            m_vehicleController.totalBoost = 66666f;
        }
        else
        {
            m_vehicleController.fuel = data.fuel;
            m_vehicleController.totalFuel = data.fuel;
            m_vehicleController.boost = data.boostTime;
            m_vehicleController.totalBoost = data.boostTime;
        }

        // When user.pattern is 1, consumption uses the current copyId and is multiplied by hardLv;
        // any other pattern uses the fixed id 1000002 with no hardLv factor.
        if (DataManager.GetInstance().user.pattern == 1)
        {
            m_vehicleController.costFuelPerSecond = data.fuelConsumption
                * DataManager.GetInstance().copy.GetCopyVehicleConsumeFuelRatio(DataManager.GetInstance().copy.copyId, m_vehicleController.vehicleId)
                * DataManager.GetInstance().user.hardLv;
        }
        else
        {
            m_vehicleController.costFuelPerSecond = data.fuelConsumption
                * DataManager.GetInstance().copy.GetCopyVehicleConsumeFuelRatio(1000002, m_vehicleController.vehicleId);
        }

        m_vehicleController.wheelsVelocity = data.wheelsVelocity;
        m_vehicleController.boostForce = data.boostForce;
        m_vehicleController.bulletCount = data.bulletCount;
        m_vehicleController.engineAudioClipName = data.startEngineClip;
        m_vehicleController.engineStopAudioClipName = data.stopEngineClip;
        m_vehicleController.boostAudioClipName = data.boostClip;
        m_vehicleController.shootAudioClipName = data.gunClip;

        // Accessory levels are applied before ResetVehicleMass and CalculateBodyTorque, which run
        // last here.
        m_vehicleController.SetEngineLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Engine));
        m_vehicleController.SetBoostLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Boost));
        m_vehicleController.SetFuelTankLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.FuelTank));
        m_vehicleController.SetGunLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Gun));
        m_vehicleController.SetArmorLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Armor));
        m_vehicleController.SetTransmissionLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Transmission));
        m_vehicleController.SetWheelsLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Wheels));
        m_vehicleController.SetWeightLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Weight));
        m_vehicleController.ResetVehicleMass();
        m_vehicleController.CalculateBodyTorque();
        m_maxMotorTorque = data.wheelsTorque;

        // Since a reload also resets fuel and boost, these flags are recomputed so a refilled
        // vehicle can drive and boost again.
        boostEmpty = m_vehicleController.boost == 0f ? true : false;
        m_fuelEmpty = m_vehicleController.fuel == 0f ? true : false;
    }

    /// <summary>
    /// Reads and writes the Rigidbody2D directly, so assigning it replaces the current physics
    /// velocity.
    /// </summary>
    public Vector2 velocity
    {
        get { return m_rigidBody.velocity; }
        set { m_rigidBody.velocity = value; }
    }

    /// <summary>
    /// Fraction for the gauge: boost 3 of total 6 gives 0.5; negative boost reads 0, and a total
    /// below 1 is treated as 1 so the division never hits zero.
    /// </summary>
    public float boostOnDial
    {
        get { return Mathf.Max(0f, m_vehicleController.boost) / Mathf.Max(1f, m_vehicleController.totalBoost); }
    }

    public float fuelOnDial
    {
        get { return Mathf.Max(0f, m_vehicleController.fuel) / Mathf.Max(1f, m_vehicleController.totalFuel); }
    }

    public int bulletCount
    {
        get { return m_vehicleController.bulletCount; }
        // Negative counts are stored as 0.
        set { m_vehicleController.bulletCount = Mathf.Max(value, 0); }
    }

    public bool boostEmpty
    {
        get { return m_boostEmpty; }
        set
        {
            m_boostEmpty = value;
        }
    }

    public bool fuelEmpty
    {
        // Computed from the live ratio, unlike the m_fuelEmpty flag that gates Accelerate.
        get { return m_vehicleController.fuel / m_vehicleController.totalFuel <= 0f; }
    }

    public bool startEngine { get { return m_startEngine; } }

    public bool brake { get { return m_brake; } set { m_brake = value; } }

    /////////////////////////////////////////////////////////////////////////////////////

    private void Accelerate(float accelerateInputValue)
    {
        // Drives only on forward input with fuel left and no brake; reverse input takes the else
        // branch and just frees the wheels.
        if (accelerateInputValue > 0 && !m_fuelEmpty && !brake)
        {
            // Called from FixedUpdate, so Time.deltaTime is the fixed step; at 0.02 s each step
            // closes 0.4% of the gap, e.g. 50 moves to 50.6 toward 200.
            m_motor.maxMotorTorque = Mathf.Lerp(m_motor.maxMotorTorque, m_maxMotorTorque, Time.deltaTime / 5f);
            // Example: wheelsVelocity 1000 with one attached zombie gives -1000 * 0.85 = -850.
            m_motor.motorSpeed = -m_vehicleController.wheelsVelocity * Mathf.Max(0f, 1f - m_vehicleController.attachZombies * kAttachedZombieReduceSpeedPercentage);

            for (int i = 0; i < m_wheels.Length; i++)
            {
                m_wheels[i].motor = m_motor;
                m_wheels[i].useMotor = true;
            }

            // Fuel reaches exactly 0 only after Update clamps it, so this flag can trail the tank
            // by a frame or two.
            if (m_vehicleController.fuel == 0)
                m_fuelEmpty = true;

            m_onVehicleInfo.Invoke(InfoType.Fuel);

            m_startEngine = true;
        }
        else
        {
            // Dropping back to minimum torque means each new press ramps up again from
            // m_minMotorTorque.
            m_motor.maxMotorTorque = m_minMotorTorque;
            
            for (int i = 0; i < m_wheels.Length; i++)
            {
                m_wheels[i].useMotor = false;
            }
        }
    }

    private void Boost(float boostInputValue)
    {
        // Boost needs input, enableBoost on the VehicleController, boost left and no brake.
        if (boostInputValue != 0 && m_vehicleController.enableBoost && !boostEmpty && !m_brake)
        {
            // The impulse runs along the body's local right axis; example: input 1 and boostForce
            // 500 push with 5 units each fixed step.
            m_rigidBody.AddForce(m_rigidBody.transform.right * boostInputValue * m_vehicleController.boostForce / 100, ForceMode2D.Impulse);

            // The looping boost clip is started once and reused while boost stays held.
            if (m_boostAudioSource == null)
                m_boostAudioSource = SoundManager.GetInstance().PlaySoundEffect(m_rigidBody.transform, m_vehicleController.boostAudioClipName, true, SoundManager.AudioOutputGroup.SoundEffect);

            if (m_vehicleController.boost == 0)
                boostEmpty = true;

            m_onVehicleInfo.Invoke(InfoType.Boost);

            m_vehicleController.StartBoostEffect();

            m_startEngine = true;
        }
        else
        {
            // Releasing boost or running out stops and destroys the clip; once destroyed the
            // source compares equal to null, so the next boost starts a fresh one.
            if (m_boostAudioSource != null)
            {
                m_boostAudioSource.Stop();
                Destroy(m_boostAudioSource.gameObject);
            }

            m_vehicleController.StopBoostEffect();
        }
    }

    private void Turn(float turnInputValue)
    {
        // Uses the cached field rather than the parameter; both hold the same value when called
        // from FixedUpdate.
        if (m_turnInputValue != 0)
        {
            m_rigidBody.AddTorque(-m_vehicleController.bodyTorque * m_turnInputValue * Time.deltaTime, ForceMode2D.Impulse);
		} else {
			// correcting the car's angle
			float carAngle = m_rigidBody.transform.rotation.eulerAngles.z;
			// eulerAngles.z lies in 0..360, so only tilts between 20 and 90 degrees get the
			// half-strength push back; tilts the other way read near 360.
			if (carAngle >= 20 && carAngle <= 90) {
				m_rigidBody.AddTorque (-m_vehicleController.bodyTorque * 0.5f * Time.deltaTime, ForceMode2D.Impulse);
			}
		}
    }

    /// <summary>
    /// Sets the brake flag, which stops Accelerate and Boost and makes Update stop the engine
    /// sound, then lets VehicleController do its own braking.
    /// </summary>
    public void Braking()
    {
        m_brake = true;
        m_vehicleController.Braking();
    }

    /// <summary>
    /// Reloads all vehicle data, so fuel and boost refill and both gauges are told to redraw;
    /// m_brake is left as it was.
    /// </summary>
    public void ResetData()
    {
        InitializeVehicleData();
        m_onVehicleInfo.Invoke(InfoType.Fuel);
        m_onVehicleInfo.Invoke(InfoType.Boost);

        m_startEngine = false;
    }

    /// <summary>
    /// Unlike ResetData this refills boost only and has no demo fallback: with no garage entry it
    /// logs and leaves boost unchanged.
    /// </summary>
    public void ResetBoostData()
    {
        VehicleData data = DataManager.GetInstance().garage.GetVehicle(m_vehicleController.vehicleId);

        if (data == null)
        {
            Debug.LogWarning("不存在该车的数据");
            return;
        }

        boostEmpty = false;
        m_vehicleController.boost = data.boostTime;
        m_onVehicleInfo.Invoke(InfoType.Boost);
    }

    public bool Demo()
    {
        return m_demo;
    }
}
