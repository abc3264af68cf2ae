// Stand-in for the Nice Vibrations haptics library (a device): a haptic is printed.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
	public enum HapticTypes { Success }

	public static class MMVibrationManager
	{
		public static void Haptic(HapticTypes type) => Debug.Log("HAPTIC >> " + type);
	}
}
