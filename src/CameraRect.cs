/*
 * Keeps two world-space rectangles following the main camera. One is the size of the screen and
 * centred on the camera; the forward one has the screen's width and double its height and starts
 * at the camera's x. Awake sizes both once, and Update only moves them each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraRect : MonoBehaviour {

    private static CameraRect s_instance = null;
    private Rect m_cameraRect;
    private Rect m_cameraForwardRect;

    public static CameraRect GetInstance()
    {
        if (s_instance == null)
        {
            GameObject cameraRect = new GameObject("[CameraRect]");
            s_instance = cameraRect.AddComponent<CameraRect>();
        }
        return s_instance;
    }

    void Awake()
    {
        // Example: a camera at (0,0) with a 960 by 640 screen gives a view rect starting at
        // (-480,-320), and a forward rect starting at (0,-640) sized 960 by 1280.
        m_cameraRect.size = new Vector2(AppConfig.screenWidth, AppConfig.screenHeight);
        Vector2 pos = Camera.main.transform.position;
        pos.x -= AppConfig.screenWidth / 2;
        pos.y -= AppConfig.screenHeight / 2;
        m_cameraRect.position = pos;

        m_cameraForwardRect.size = new Vector2 (AppConfig.screenWidth, AppConfig.screenHeight * 2);
        pos = Camera.main.transform.position;
        pos.y -= AppConfig.screenHeight;
        m_cameraForwardRect.position = pos;
    }
   
    // Update is called once per frame
    void Update()
    {
        Vector2 pos = Camera.main.transform.position;
        pos.x -= AppConfig.screenWidth / 2;
        pos.y -= AppConfig.screenHeight / 2;
        m_cameraRect.position = pos;

        pos = Camera.main.transform.position;
        pos.y -= AppConfig.screenHeight;
        m_cameraForwardRect.position = pos;
    }

    public Rect cameraViewRect
    {
        get
        {
            return m_cameraRect;
        }
    }

    public Rect forwardCameraViewRect
    {
        get
        {
            return m_cameraForwardRect;
        }
    }
}
