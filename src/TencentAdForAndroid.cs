/*
 * Forwards ad display requests to same-named methods on the Android activity. The instance lives
 * on a GameObject created on first request. That object is not marked to survive scene loads, so a
 * scene load destroys it and the next GetInstance call creates a new one.
 */
using UnityEngine;

public class TencentAdForAndroid : MonoBehaviour {

	static TencentAdForAndroid s_instance = null;
    
	
	public static TencentAdForAndroid GetInstance(){
	if(s_instance == null)
        {
            s_instance= new GameObject("TencentAdForAndroid").AddComponent<TencentAdForAndroid>();
        }
	    return s_instance;
	}


	//右下角倒计时5秒的外部广告
	public void showFloatingAdView(){
	// Each call fetches the activity through UnityPlayer and disposes of the JNI references
	// afterwards.
	using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
	{
		jo.Call("showFloatingAdView");
	}
	}

	//隐藏右下角倒计时5秒的外部广告
	public void hideFloatingAdView(){
	using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
	{
		jo.Call("hideFloatingAdView");
	}
	}


	//启动广告
	public void showStartAdView(){
	using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
	{
		jo.Call("showStartAdView");
	}
	}

	//暂停广告
	public void showPauseAdView(){
	using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
	{
		jo.Call("showPauseAdView");
	}
	}

}
