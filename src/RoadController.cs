/*
 * Handles one ground segment. On Start it records its world rect, joins the ground layer, and
 * shortly afterwards gets a physics material with full friction and no bounce. It then checks once
 * a second whether the vehicle has passed far enough to destroy the segment's parent. The length
 * property reads the path's last vertex x and caches it.
 */
using UnityEngine;

public class RoadController : MonoBehaviour
{
  private const int kGroundLayer = 10;

  private float m_length = 0f;

  private Rect m_forwardRect = new Rect();
  private Rect m_rect = new Rect();

  void Start()
  {
    m_rect.position = gameObject.transform.position;
    m_rect.size = gameObject.GetComponent<MeshFilter>().sharedMesh.bounds.size;

    gameObject.layer = kGroundLayer;
    // The first check runs after 1 s, then every second until StopDestroyRoad cancels it.
    InvokeRepeating("DestroyRoad", 1, 1);

    // This is delayed by 0.1 s, and no material is set if the object has no Collider2D.
    Invoke("AddPhysicsMaterial", 0.1f);
  }

  void OnDrawGizmos()
  {
    if (m_forwardRect.position.x > 0f)
    {
      Color backup = Gizmos.color;
      Gizmos.color = Color.green;
      Gizmos.DrawWireCube(m_forwardRect.center, m_forwardRect.size);
      Gizmos.color = backup;
    }
  }

  private void AddPhysicsMaterial()
  {
    Collider2D collider = gameObject.transform.GetComponent<Collider2D>();
    if (collider != null)
    {
      PhysicsMaterial2D material = new PhysicsMaterial2D("Ground");
      material.bounciness = 0f;
      material.friction = 1f;
      collider.sharedMaterial = material;
    }
  }

  private void DestroyRoad()
  {
    VehicleController vehicle = DriveController.vehicle;
    if(vehicle != null)
    {
	    if (m_rect.position.x > vehicle.position.x)
	    {
	      return;
	    }

	    // With x at 0 and width 20, the parent is destroyed once the vehicle passes x 35.
	    if (m_rect.position.x + m_rect.size.x + 15f < vehicle.position.x)
	    {
	      Destroy(gameObject.transform.parent.gameObject);
	    }
    }
  }

  public void StopDestroyRoad()
  {
    CancelInvoke("DestroyRoad");
  }

  public float length
  {
    get
    {
      // Zero means the length has not been read yet, so a path ending at x 0 is read again on
      // every access.
      if(m_length == 0f)
      {
        Ferr2D_Path path = gameObject.transform.GetComponent<Ferr2D_Path>();
        m_length = path.pathVerts[path.pathVerts.Count - 1].x;
      }
      return m_length;
    }
  }
}
