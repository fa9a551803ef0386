using UnityEngine;

public abstract class VehicleController : MonoBehaviour
{
    /// <summary> The level of engine </summary>
    private int m_engineLevel;
    /// <summary> The level of accessory transmission </summary>
    private int m_transmissionLevel;
    /// <summary> The level of the accessory wheels</summary>
    private int m_wheelsLevel;
    /// <summary> The level of the accessory gun</summary>
    private int m_gunLevel;
    /// <summary> The level of the accessory boost</summary>
    private int m_boostLevel;
    /// <summary> The level of the accessory armor</summary>
    private int m_armorLevel;
    /// <summary> The level of the accessory fuelTank</summary>
    private int m_fuelTankLevel;
    /// <summary> The level of the accessory weight</summary>
    private int m_weightLevel;
    /// <summary> The count of the bullet of gun</summary>
    private int m_bulletCount;
    /// <summary> How many zombies are attached to the vehicle </summary>
    private int m_attachZombies;
    /// <summary> Load amount of fuel </summary>
    private float m_fuel = 1f;
    /// <summary> The total of load fuel of the fuelTank </summary>
    private float m_totalFuel = 1f;
    /// <summary> cost fuel per second</summary>
    private float m_costFuelPerSecond = 1.0f;
    /// <summary> Load amount of boost's electricity </summary>
    private float m_boost = 1f;
    /// <summary> The total fill amount of the battery </summary>
    private float m_totalBoost = 1f;
    /// <summary> the velocity of the wheels</summary>
    private float m_wheelsVelocity;
    private float m_wheelsClimbingVelocity;
    /// <summary> The force of accelerated propulsion</summary>
    private float m_boostForce;
    /// <summary> start driving audio </summary>
    private string m_engineAudioClipName;
    /// <summary> stop driving audio </summary>
    private string m_engineStopAudioClipName;
    /// <summary> boost audio</summary>
    private string m_boostAudioClipName;
    /// <summary> shoot audio</summary>
    private string m_shootAudioClipName;
    /// <summary> wheel's friction</summary>
    private float m_wheelFriction;
    /// <summary> vehicle's body torque</summary>
    private float m_bodyTorque = 1000.0f;
    /// <summary> vehicle's body </summary>
    private Rigidbody2D m_body;
    /// <summary> wheelJoints</summary>
    private WheelJoint2D[] m_wheeljoints;
    [SerializeField]
    private int m_vehicleId;
    /// <summary> the width of the vehicle </summary>
    private float m_vehicleWidth;
    /// <summary> the height of the vehicle</summary>
    private float m_vehicleHigth;

    protected virtual void Awake()
    {
        m_body = transform.Find("Body").GetComponent<Rigidbody2D>();
        m_wheeljoints = m_body.GetComponents<WheelJoint2D>();
        BoxCollider2D boxCollider = m_body.GetComponent<BoxCollider2D>();
        m_vehicleWidth = boxCollider.bounds.size.x;
        m_vehicleHigth = boxCollider.bounds.size.y;
    }

    protected virtual void Start()
    {
    }

    protected abstract string GetWheelImageName(int level);

    protected abstract float GetWheelImageScale(int level);

    protected abstract float GetWheelJointAnchorY(int level);

    /// <summary> The level of engine </summary>
    public int engineLevel
    {
        get
        {
            return m_engineLevel;
        }
    }
    /// <summary> The level of accessory transmission</summary>
    public int transmissionLevel
    {
        get
        {
            return m_transmissionLevel;
        }
    }
    /// <summary> The level of the accessory wheels</summary>
    public int wheelsLevel
    {
        get
        {
            return m_wheelsLevel;
        }
    }
    /// <summary> The level of the accesory gun</summary>
    public int gunLevel
    {
        get
        {
            return m_gunLevel;
        }
    }
    /// <summary> The level of the accessory boost</summary>
    public int boostLevel
    {
        get
        {
            return m_boostLevel;
        }
    }
    /// <summary> The level of the accessory of the armor</summary>
    public int armorLevel
    {
        get
        {
            return m_armorLevel;
        }
    }
    /// <summary> The level of the accessory of the fuelTank</summary>
    public int fuelTankLevel
    {
        get
        {
            return m_fuelTankLevel;
        }
    }
    /// <summary> The level of the accessory of the weight</summary>
    public int weightLevel
    {
        get
        {
            return m_weightLevel;
        }
    }

    public int bulletCount
    {
        get
        {
            return m_bulletCount;
        }
        set
        {
            m_bulletCount = value;
        }
    }

    public int attachZombies
    {
        get
        {
            return m_attachZombies;
        }
        set
        {
            m_attachZombies = Mathf.Max(0, value);
        }
    }

    public float fuel
    {
        get
        {
            return m_fuel;
        }
        set
        {
            m_fuel = value;
        }
    }

    public float totalFuel
    {
        get
        {
            return m_totalFuel;
        }
        set
        {
            m_totalFuel = value;
        }
    }

    public float costFuelPerSecond
    {
        get
        {
            return m_costFuelPerSecond;
        }
        set
        {
            m_costFuelPerSecond = value;
        }
    }

    public float boost
    {
        get
        {
            return m_boost;
        }
        set
        {
            m_boost = value;
        }
    }

    public float totalBoost
    {
        get
        {
            return m_totalBoost;
        }
        set
        {
            m_totalBoost = value;
        }
    }

    public virtual bool enableBoost
    {
        get
        {
            return m_boostLevel != 0;
        }
    }

    public virtual bool enableShoot
    {
        get
        {
            return m_gunLevel != 0;
        }
    }

    public float wheelsVelocity
    {
        get
        {
            return m_wheelsVelocity;
        }
        set
        {
            m_wheelsVelocity = value;
        }
    }

    public float wheelsClimbingVelocity
    {
        get
        {
            return m_wheelsClimbingVelocity;
        }
        set
        {
            m_wheelsClimbingVelocity = value;
        }
    }

    public float boostForce
    {
        get
        {
            return m_boostForce;
        }
        set
        {
            m_boostForce = value;
        }
    }

    public float bodyTorque
    {
        get {
            return m_bodyTorque;
        }
    }
    public string engineAudioClipName
    {
        get { return m_engineAudioClipName;}
        set { m_engineAudioClipName = value;}
    }

    public string engineStopAudioClipName
    {
        get { return m_engineStopAudioClipName;}
        set { m_engineStopAudioClipName = value;}
    }

    public string boostAudioClipName
    {
        get { return m_boostAudioClipName;}
        set { m_boostAudioClipName = value;}
    }

    public string shootAudioClipName
    {
        get { return m_shootAudioClipName;}
        set { m_shootAudioClipName = value;}
    }

    public float wheelFriction {
        get { return m_wheelFriction; }
        set { m_wheelFriction = value;}
    }

    public virtual void SetEngineLevel(int level)
    {
        m_engineLevel = level;
    }

    public virtual void SetTransmissionLevel(int level)
    {
        m_transmissionLevel = level;
    }

    public virtual void SetWheelsLevel(int level)
    {
        if (m_wheelsLevel == level)
            return;
        VehicleData data = DataManager.GetInstance().garage.GetVehicle(vehicleId);
        if (data == null)
        {
            data = DataManager.GetInstance().garage.GetDemoVehicle(vehicleId);
        }
        float y = 0;
        float deltaY = 0;
        float wheelJointAnchorY0 = GetWheelJointAnchorY(1);// the level 1
        string imageName = GetWheelImageName(level);
        float scale = GetWheelImageScale(level);
        float wheelJointAnchorY1 =GetWheelJointAnchorY(level);
        deltaY = wheelJointAnchorY0 - wheelJointAnchorY1;
        PhysicsMaterial2D wheelMaterial = new PhysicsMaterial2D("Wheel");
        wheelMaterial.friction = data.wheelsFriction;
        wheelMaterial.bounciness = 0.2f;
        wheelFriction = data.wheelsFriction;
        Sprite oldSprite = null, newSprite = null;
    
        for (int i = 0; i < m_wheeljoints.Length; i++) {
            Rigidbody2D wheel = m_wheeljoints [i].connectedBody;
            // destroy the old collider
            Object.DestroyImmediate(wheel.GetComponent<CircleCollider2D>());

            SpriteRenderer spriteRenderer = wheel.GetComponent<SpriteRenderer>();
            if (oldSprite == null)
            {
                oldSprite = spriteRenderer.sprite;
            }

            spriteRenderer.sprite = AssetLoader.LoadSpriteFromSpriteSheet(AssetFamily.ImageVehicle, "Wheel", imageName);
            if (newSprite == null)
            {
                newSprite= spriteRenderer.sprite;
            }

            spriteRenderer.transform.localScale = new Vector3(scale, scale, 1f);
            wheel.mass = data.wheelsWeight;
            
             // add the new collider with proper size of the new wheel
            CircleCollider2D collider = wheel.gameObject.AddComponent<CircleCollider2D>();
            collider.sharedMaterial = wheelMaterial;
            // set anchor
            Vector2 vec = m_wheeljoints[i].anchor;
            vec.y = wheelJointAnchorY1;
            m_wheeljoints[i].anchor = vec;
        }

        y = (newSprite.bounds.size.y - oldSprite.bounds.size.y) / 2;
        AdjustVehicle(y, deltaY);

        m_wheelsLevel = level;
    }

    public virtual void SetGunLevel(int level)
    {
        m_gunLevel = level;
    }

    public virtual void SetBoostLevel(int level)
    {
        m_boostLevel = level;
    }

    public virtual void SetArmorLevel(int level)
    {
        m_armorLevel = level;
    }

    public virtual void SetFuelTankLevel(int level)
    {
        m_fuelTankLevel = level;
    }

    public virtual void SetWeightLevel(int level)
    {
        m_weightLevel = level;
    }

    public virtual void ResetVehicleMass()
    {
        VehicleData data = DataManager.GetInstance().garage.GetVehicle(vehicleId);
        if (data != null)
        {
            Rigidbody2D rigidbody = body.GetComponent<Rigidbody2D>();
            if (rigidbody != null)
            {
                rigidbody.mass = data.mass;
            }
        }
    }

    public virtual void StartBoostEffect()
    {}

    public virtual void StopBoostEffect()
    {}

    public virtual void ShootEffect()
    {}

    public virtual void StartEngine()
    {}

    public virtual Rigidbody2D[] GetWheels()
    {
        return null;
    }

    public virtual Vector3 position
    {
        get {
            return body.position;
        }
    }

    public Transform body
    {
        get {
            return m_body.transform;
        }
    }

    public Rigidbody2D vehicleRigidBody
    {
        get{
            return m_body;
        }
    }

    public float vehicleWidth
    {
        get {
            return m_vehicleWidth;
        }
    }

    public float vehicleHigth
    {
        get{
            return m_vehicleHigth;
        }
    }

    public virtual void Braking()
    {
        Rigidbody2D rigidbody = body.GetComponent<Rigidbody2D>();
        rigidbody.velocity = Vector2.Lerp(rigidbody.velocity, Vector2.zero, 0.4f);
        rigidbody.angularVelocity = Mathf.Lerp(rigidbody.angularVelocity, 0f, 0.4f);
    }

    public WheelJoint2D[] wheelJoints {
        get { return m_wheeljoints; }
    }

    private void AdjustVehicle(float wheelRadiusDelta,float wheelJointAnchorYDelta)
    {
        Rigidbody2D[] rigidbodys = transform.GetComponentsInChildren<Rigidbody2D>();
         
        for (int i = 0; i < rigidbodys.Length; i++) {
            Rigidbody2D rigidbody = rigidbodys[i];
            if (rigidbody.gameObject.activeSelf)
            {
                rigidbody.isKinematic = true;
            }
        }

        for (int i = 0; i < m_wheeljoints.Length; i++) {
            Transform t = m_wheeljoints[i].connectedBody.transform;
            Vector3 p = t.localPosition;
            p.y += wheelRadiusDelta;
            t.localPosition = p;
        }
  
        Vector3 v = body.localPosition;
        v.y += wheelRadiusDelta + wheelJointAnchorYDelta;
        body.transform.localPosition = v;
      
        for (int i = 0; i < rigidbodys.Length; i++)
        {
            Rigidbody2D rigidbody = rigidbodys[i];
            if (rigidbody.gameObject.activeSelf)
            {
                rigidbody.isKinematic = false;
            }
        }

    }

    public virtual void CalculateBodyTorque()
    {
        Rigidbody2D[] rigidbodys = body.parent.GetComponentsInChildren<Rigidbody2D>();
        float mass = 0f;
        for (int i = 0; i < rigidbodys.Length; i++)
        {
            mass += rigidbodys[i].mass;
        }

        m_bodyTorque = mass * 16.0f;
        if (mass > 200)
        {
            // Heavy... Heavy is more Power!
            m_bodyTorque = mass *24f;
        }
    }

    public int vehicleId {
        get { return m_vehicleId; }
    }

    public virtual void accessoriesBreak(string name)
    {
    }
}
