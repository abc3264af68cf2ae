// Stand-in for the SleekRender post-effects package: the settings asset that the scripts write,
// holding its values since nothing renders here.
using UnityEngine;

namespace SleekRender
{
	public class SleekRenderSettings : ScriptableObject
	{
		public Color32 colorize;
		public float vignetteBeginRadius;
		public bool vignetteEnabled;
		public Color vignetteColor;
	}
}
