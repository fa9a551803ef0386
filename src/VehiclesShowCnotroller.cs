/*
 * Shows the selected garage vehicle in the UI. Each display is a "VehicleShow" root holding a
 * "Vehicle{id}" prefab, with the current accessory levels applied, or a lock overlay if the garage
 * has no data for that id. m_vehicles holds the centred display. ToggleTo adds a second one
 * off-screen, and Update slides it to the centre, then destroys the old one. UpdateVehicle and
 * BuyVehicle act on the id set by the last Initialize or ToggleTo.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The vehicles show cnotroller.
/// </summary>
public class VehiclesShowCnotroller : MonoBehaviour
{
    private int m_vehicleId;
    private bool m_enableMove;
    private VehicleController m_vehicleController;
    private List<Transform> m_vehicles;

    private void Awake()
    {//create vehicle's instance
        m_vehicles = new List<Transform>();
    }

    private void Update()
    {
        // Runs only during a slide, when exactly two displays exist: index 0 leaving, index 1
        // arriving.
        if (m_enableMove && m_vehicles.Count == 2)
        {
            Vector3 pos = m_vehicles[1].localPosition;
            // Each frame covers 20% of the remaining distance. With screenWidth 20, x goes 20 → 16
            // → 12.8 → … and snaps once |x| ≤ 2.
            float x = Mathf.Lerp(pos.x, 0f, 0.2f);
            m_vehicles[1].localPosition = new Vector3(x, pos.y, pos.z);

            if (Mathf.Abs(x) <= 2f)
            {
                m_vehicles[1].localPosition = Vector3.zero;
                m_enableMove = false;

                // The outgoing display is destroyed, so index 0 is the centred one again.
                Object.Destroy(m_vehicles[0].gameObject);
                m_vehicles.RemoveAt(0);
            }
            else
            {
                Vector3 pos2 = m_vehicles[0].localPosition;
                // The old display moves by the same step as the new one, so the two keep their
                // spacing while they slide.
                m_vehicles[0].localPosition = new Vector3(pos2.x + (x - pos.x), pos2.y, pos2.z);
            }
        }

    }

    /// <summary>
    /// a value indicating whether the vehicle is moving
    /// </summary>
    public bool enableMove
    {
        get
        {
            return m_enableMove;
        }
    }

    /// <summary>
    /// Initialize the specified vehicleId.
    /// </summary>
    /// <param name="vehicleId">Vehicle identifier.</param>
    public void Initialize(int vehicleId)
    {
        m_vehicleId = vehicleId;
        Transform t = CreateVehicleShow(new Vector3(0, 0, 0));
        m_vehicles.Add(t);
    }

    public void UpdateVehicle(GameDefine.AccesoriesType type)
    {
        // Re-reads the level from garage data. Engine, FuelTank and Transmission are not handled
        // here, so changes to them show only when a display is created again.
        VehicleData data = DataManager.GetInstance().garage.GetVehicle(m_vehicleId);
        int level = data.GetAccessoriesLevel(type);
        if (type == GameDefine.AccesoriesType.Boost)
        {
            m_vehicleController.SetBoostLevel(level);
        }
        else if (type == GameDefine.AccesoriesType.Armor)
        {
            m_vehicleController.SetArmorLevel(level);
        }
        else if (type == GameDefine.AccesoriesType.Gun)
        {
            m_vehicleController.SetGunLevel(level);
        }
        else if (type == GameDefine.AccesoriesType.Wheels)
        {
            m_vehicleController.SetWheelsLevel(level);
        } 
        else if (type == GameDefine.AccesoriesType.Weight)
        {
            m_vehicleController.SetWeightLevel(level);
            // Runs after the weight level changes, so the body's Rigidbody2D mass is set again
            // from garage data.
            m_vehicleController.ResetVehicleMass();
        }
    }

    public void BuyVehicle(int vehicleId)
    {
        // Ignored unless the purchase is for the vehicle shown now.
        if (m_vehicleId != vehicleId)
            return;

        // The display is rebuilt at the centre from the current garage data, which replaces the
        // lock overlay if the vehicle now has data.
        Object.Destroy(m_vehicles[0].gameObject);
        m_vehicles.RemoveAt(0);

        Transform t = CreateVehicleShow(new Vector3(0, 0, 0));
        m_vehicles.Add(t);
    }

    public void ToggleTo(GameDefine.Direction direction, int vehicleId)
    {
        // A new toggle is refused while a slide is running, so m_vehicles never holds more than
        // two entries.
        if (m_enableMove)
            return;

        m_vehicleId = vehicleId;
        // The new display starts one screen width to the left or right and slides in from there.
        Transform t = CreateVehicleShow(new Vector3(GetXPos(direction), 0, 0));
        m_vehicles.Add(t);

        m_enableMove = true;
    }

    private float GetXPos(GameDefine.Direction direction)
    {
        if (direction == GameDefine.Direction.Left)
        {
            return -AppConfig.screenWidth;
        }

        return AppConfig.screenWidth;
    }

    private Transform CreateVehicleShow(Vector3 pos)
    {
        GameObject show = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "VehicleShow");
        show.transform.SetParent(this.transform);
        show.transform.localPosition = pos;
      
        // The prefab name comes from the id, for example id 3 loads "Vehicle3".
        GameObject vehicle = AssetLoader.LoadGameObject(AssetFamily.PrefabVehicle, string.Format("Vehicle{0}", m_vehicleId));
        vehicle.transform.SetParent(show.transform);
        vehicle.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        vehicle.transform.localPosition = new Vector3(0, -2.4f, 0);
        VehicleData data = DataManager.GetInstance().garage.GetVehicle(m_vehicleId);
        if (data != null)
        {
            // m_vehicleController changes only in this branch, so UpdateVehicle acts on the last
            // created vehicle that had garage data.
            m_vehicleController = vehicle.GetComponent<VehicleController>();
            m_vehicleController.SetEngineLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Engine));
            m_vehicleController.SetBoostLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Boost));
            m_vehicleController.SetFuelTankLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.FuelTank));
            m_vehicleController.SetGunLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Gun));
            m_vehicleController.SetArmorLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Armor));
            m_vehicleController.SetTransmissionLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Transmission));
            // Wheels go before weight, and ResetVehicleMass runs last, so the body mass from
            // garage data is set after the wheel setup.
            m_vehicleController.SetWheelsLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Wheels));
            m_vehicleController.SetWeightLevel(data.GetAccessoriesLevel(GameDefine.AccesoriesType.Weight));
            m_vehicleController.ResetVehicleMass();
        }
        else
        {
            GameObject lockObj = AssetLoader.LoadGameObject(AssetFamily.PrefabUI, "Lock");
            lockObj.transform.SetParent(vehicle.transform);
            lockObj.transform.localScale = Vector3.one;
            lockObj.transform.localPosition = new Vector3(0, 1.2f, 0);
        }
        

        return show.transform;
    }
}
