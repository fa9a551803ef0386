/*
 * Sets up a terrain test scene: selects a vehicle and spawns it with a DriveController at the
 * first road section's start point. Builds a canvas and event system if none exists, then adds the
 * mobile control dialog. Each frame it keeps this object a fixed offset from the vehicle. Awake
 * sets the garage selection before Start reads it back for the boost check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TestTerrainController : MonoBehaviour
{
    VehicleController m_vehicle;

    [SerializeField]
    int m_vehicleId = 1;

	void Awake()
	{
		DataManager.GetInstance().garage.selectedVehicleId = m_vehicleId;
	}

	// Use this for initialization
	void Start ()
    {
        //所有路段需要从名称为r0开始编号，例如r0的名称需要为 "r0"
        GameObject startGameObject = GameObject.Find("r0/StartPos");
        // Without "r0/StartPos" the component disables itself, which also stops Update from
        // running.
        if (startGameObject == null)
        {
            Debug.LogError("错误：路段索引需要从0开始，且该索引路段需要设置StartPos用于设置车的初始位置");
            enabled = false;
            return;
        }

        // With the default id of 1 the prefab name is "Vehicle1"; the prefab must carry a
        // VehicleController for Update to follow it.
        Transform vehicleTransform = AssetLoader.LoadGameObject(AssetFamily.PrefabVehicle, string.Format("Vehicle{0}", m_vehicleId)).transform;
        vehicleTransform.SetParent(transform.parent);
        vehicleTransform.localScale = new Vector3(.4f, .4f, 1f);
        vehicleTransform.position = startGameObject.transform.position;
        vehicleTransform.gameObject.AddComponent<DriveController>();
        m_vehicle = vehicleTransform.GetComponent<VehicleController>();

        // Starts 2 units right of and half a unit above the start point, keeping the main camera's
        // depth; Update uses the same offset.
        transform.position = new Vector3(startGameObject.transform.position.x + 2, startGameObject.transform.position.y + .5f, Camera.main.transform.position.z);

        //create canvas
        Canvas canvasComponent = FindObjectOfType<Canvas>();
        if (canvasComponent == null)
        {
            GameObject canvasGameObject = new GameObject("Canvas");
            canvasComponent = canvasGameObject.AddComponent<Canvas>();
            canvasComponent.renderMode = RenderMode.ScreenSpaceOverlay;
            CanvasScaler canvasScalerComponent = canvasGameObject.AddComponent<CanvasScaler>();
            canvasScalerComponent.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            canvasScalerComponent.referenceResolution = new Vector2(960f, 640f);
            // Matching fully on height scales the UI by screen height against the 640 reference.
            canvasScalerComponent.matchWidthOrHeight = 1;
            canvasGameObject.AddComponent<GraphicRaycaster>();

            GameObject eventSystemGameObject = new GameObject("EventSystem");
            eventSystemGameObject.AddComponent<EventSystem>();
            eventSystemGameObject.AddComponent<StandaloneInputModule>();
            eventSystemGameObject.AddComponent<TouchInputModule>();
        }

        //create mobile ui
        GameObject mobileDialogPrefab = AssetLoader.LoadGameObject(AssetFamily.PrefabVehicle, "MobileDialog");
        RectTransform mobileDialogRectTransform = mobileDialogPrefab.GetComponent<RectTransform>();
        mobileDialogRectTransform.SetParent(canvasComponent.transform);
        mobileDialogRectTransform.localScale = Vector3.one;
        mobileDialogRectTransform.anchoredPosition3D = Vector3.zero;
        mobileDialogRectTransform.offsetMax = Vector2.zero;
        // Zero offsets stretch the dialog to fill the canvas.
        mobileDialogRectTransform.offsetMin = Vector2.zero;

        //set active vehicle boost button
        VehicleData vehicleData = DataManager.GetInstance().garage.selectedVehicle;
        // The boost button is shown only when the selected vehicle has boost enabled and the
        // dialog has a child named Boost.
        if(vehicleData != null && vehicleData.enableBoost)
        {
            Transform boostTtransform = mobileDialogRectTransform.FindChild("Boost");
            if(boostTtransform != null)
            {
                boostTtransform.gameObject.SetActive(true);
            }
        }
    }
	
	void Update()
    {
        transform.position = new Vector3(m_vehicle.position.x + 2, m_vehicle.position.y + .5f, Camera.main.transform.position.z);
    }
}
