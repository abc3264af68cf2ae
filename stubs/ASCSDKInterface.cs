// Stand-in for the ad SDK (an ad service, not rebuilt): no interstitial is ever loaded, a rewarded
// video is always ready, and a video shown stays on screen until the start's `video` command ends it
// (EndVideo), which reports to OnVideoCallBack. SDKExit quits the application.
using System;
using UnityEngine;

public enum CallBackStatus { VidoeShowFinish, VideoClosed }

public class ASCSDKInterface
{
	public static ASCSDKInterface Instance { get; } = new ASCSDKInterface();

	public Action<CallBackStatus> OnVideoCallBack { get; set; }
	public bool IsShowingVideo { get; private set; }

	public bool IsSupportExit() => false;
	public void SDKExit() => Application.Quit();
	public bool GetIntersFlag() => false;
	public void ShowInters() => Debug.Log("AD SDK >> Interstitial");
	public bool GetVideoFlag() => true;
	public void Init() => Debug.Log("AD SDK >> Init");
	public void OppoElectFlag(string str1, string str2) => Debug.Log("AD SDK >> OppoElectFlag " + str1 + " " + str2);

	public void ShowVideo()
	{
		Debug.Log("AD SDK >> Showing rewarded video");
		IsShowingVideo = true;
	}

	/// <summary>The player finished or closed the video on screen.</summary>
	public void EndVideo(bool finished)
	{
		if (!IsShowingVideo) return;
		IsShowingVideo = false;
		OnVideoCallBack?.Invoke(finished ? CallBackStatus.VidoeShowFinish : CallBackStatus.VideoClosed);
	}
}
