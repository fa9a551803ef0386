/*
 * Base class for UI views. OnEnable calls the OnViewActivied hook each time the view is shown.
 * DestroySelf slides the child named "Background" down off-screen with iTween before OnViewDestroy
 * destroys the object, and destroys it at once if there is no such child.
 */
using UnityEngine;


/// <summary>
/// The view controller.
/// </summary>
public class ViewController : MonoBehaviour
{
    #region properity

    private const float kMoveTime = 0.3f;

    #endregion


    #region method
  
    protected virtual GameObject GetContextBackground()
    {
        Transform t = this.transform.Find("Background");
        if (t != null)
        {
            return t.gameObject;
        }

        return null;
    }

    protected virtual void OnEnable()
    {
        this.OnViewActivied();
    }

    protected virtual void DestroySelf()
    {
        GameObject contextBackground = this.GetContextBackground();
        if (contextBackground != null)
        {
            // Moves the background to a local y of -screenHeight * 100 over 0.3 s. The oncomplete
            // callback then calls OnViewDestroy on this GameObject.
            iTween.MoveTo(contextBackground, iTween.Hash("easeType", iTween.EaseType.easeInOutExpo, "time", kMoveTime, "y", -AppConfig.screenHeight*100f, "islocal", true, "oncomplete", "OnViewDestroy", "oncompletetarget", this.gameObject));
        }
        else
        {
            OnViewDestroy();
        }
    }


    /// <summary>
    /// is called when the view activte every time, so init your display here
    /// </summary>
    protected virtual void OnViewActivied()
    {
    }


    protected virtual void OnViewDestroy()
    {
        Destroy(gameObject);
    }
    #endregion
}
