/*
 * Manages a level built from child roads named r0, r1 and so on, and activates them ahead of the
 * camera. Awake collects consecutive children until a name is missing. Initialize activates r0.
 * Update then activates the next road whenever the camera's right edge comes within 0.2 of the
 * accumulated road length, and stops at the last road. Each activated road adds its length and its
 * zombies to shared totals. The position properties are read from marker children and cached, with
 * zero meaning not yet computed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoadsController : MonoBehaviour
{
  private float m_totalLength = 0f;
  /// <summary>
  /// This is the running sum of the lengths of activated roads, compared in Update against the
  /// camera's right edge.
  /// </summary>
  private float m_length = 0f;
  private float m_suspend = 0f;
  private float m_freedom = 0f;

  private Vector2 m_startPosition = Vector2.zero;
  private List<ZombieController> m_zombies = new List<ZombieController>();
  private Dictionary<int, Transform> m_roads = new Dictionary<int, Transform>();

  private int m_count = 0;
  private int m_index = 0;

  private bool m_stop = false;

  void Awake()
  {
    InitializeRoads();
    m_count = m_roads.Count;
  }

  private void InitializeRoads()
  {
    // The loop stops at the first missing index, so a gap leaves all later roads out.
    for (int index = 0; index < int.MaxValue; ++index)
    {
      Transform tran = transform.Find(String.Format("r{0}", index));
      if (tran != null)
      {
        m_roads.Add(index, tran);
      }
      else
      {
        break;
      }
    }
  }

  void Update()
  {
    if (m_stop) return;

    Vector3 pos = Camera.main.transform.position;
    // Example: with camera x 10, screen width 8 and length 18, 18 >= 17.8 holds, so the next road
    // is added. m_index is incremented even if that road then fails to load.
    if (pos.x + AppConfig.screenWidth >= m_length - 0.2f && m_index != m_count - 1)
    {
      AddRoad(++m_index);
    }
  }

  public void ListeningRoad(){
    m_stop = false;
  }
  public void StopListeningRoad()
  {
    m_stop = true;
    // Every child road's self-destroy timer is stopped, so no segment is removed while halted.
    // ListeningRoad resumes the extension in Update but does not restart these timers.
    for(int index = 0; index < transform.childCount; ++index)
    {
      RoadController controller = transform.GetChild(index).GetComponentInChildren<RoadController>();
      if(controller != null)
      {
        controller.StopDestroyRoad();
      }
    }
  }
  public void Initialize()
  {
    AddRoad(m_index);
  }

  private void AddRoad(int index)
  {
    Transform tran = GetRoad(index);
    if (tran != null)
    {
      ZombieManagerController manager = tran.GetComponentInChildren<ZombieManagerController>();
      if (manager != null)
      {
        ZombieController[] zombies = manager.zombies;
        if (zombies != null)
        {
          m_zombies.AddRange(manager.zombies);
        }
      }
    }
  }

  private Transform GetRoad(int index)
  {
    Transform tran = null;
    if (!m_roads.TryGetValue(index, out tran))
    {
      return null;
    }

    // The road is activated before the RoadController lookup, so a road without one stays active
    // but adds no length.
    tran.gameObject.SetActive(true);

    // ++ get length
    RoadController road = tran.GetComponentInChildren<RoadController>();
    if (road == null)
    {
      Debug.LogErrorFormat("RoadsConntroller.GetRoad() - 获取[r{0}]路段的RoadController失败", index);
      return null;
    }

    // Integer division makes this true for index 2 and above, so the sound plays for every road
    // after r1.
    if ((index / 2) != 0)
    {
      SoundManager.GetInstance().PlaySoundEffect(transform, "sound_lite_4", false,SoundManager.AudioOutputGroup.Driving);
    }
    m_length += road.length;
    // -- get length

    return tran;
  }

  #region property
  public ZombieController[] zombies
  {
    get
    {
      // A new array is returned on each access.
      return m_zombies.ToArray();
    }
  }

  public Vector2 vehiclePosition
  {
    get
    {
      if (m_startPosition == Vector2.zero)
      {
        Transform tran = null;
        if (!m_roads.TryGetValue(0, out tran))
        {
          Debug.LogError("RoadsController.vehiclePosition - 不存在[r0]路段");
          return Vector2.zero;
        }

        Transform startChild = tran.Find("StartPos");
        if (startChild == null)
        {
          Debug.LogError("RoadsController.vehiclePosition - 获取[StartPos]节点失败");
        }
        m_startPosition = startChild.position;
      }
      return m_startPosition;
    }
  }

  public Vector3 cameraOriginPosition
  {
    get
    {
      Vector2 pos = vehiclePosition;
      // The camera starts 2 units right of and 0.5 above the vehicle start, and keeps its current
      // depth.
      return new Vector3(pos.x + 2f, pos.y + 0.5f, Camera.main.transform.position.z);
    }
  }

  public float totalLength
  {
    get
    {
      if (m_totalLength == 0f)
      {
        Transform tran = m_roads[m_roads.Count - 1];
        if (tran == null)
        {
          Debug.LogErrorFormat("RoadsController.totalLength - 获取[r{0}]路段失败", m_roads.Count - 1);
        }

        Transform endChild = tran.Find("EndPos");
        if (endChild == null)
        {
          Debug.LogError("RoadsController.totalLength - 获取[EndPos]节点失败");
        }
        m_totalLength = endChild.position.x;
      }
      return m_totalLength;
    }
  }

  public float suspend
  {
    get
    {
      if (m_suspend == 0f)
      {
        // Both suspend and freedom are read from the fourth-last road, so they need at least four
        // roads.
        Transform endRoad = m_roads[m_roads.Count - 4];
        Transform suspendChild = endRoad.Find("SuspendPos");
        m_suspend = suspendChild.position.x;
      }
      return m_suspend;
    }
  }

  public float freedom
  {
    get
    {
      if (m_freedom == 0f)
      {
        Transform endRoad = m_roads[m_roads.Count - 4];
        Transform freedomChild = endRoad.Find("ContinuePos");
        m_freedom = freedomChild.position.x;
      }
      return m_freedom;
    }
  }
  #endregion
}
