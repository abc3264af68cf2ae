// Stand-in for the HyperCasual kit's settings singleton and vibration manager (a device): a
// vibration is printed while vibrations are enabled.
using UnityEngine;

namespace HyperCasual
{
	public class SettingsObject<T> : ScriptableObject where T : SettingsObject<T>
	{
		static T instance;

		public static T Instance => instance ?? (instance = CreateInstance<T>());
	}
}

namespace HyperCasual.Vibration
{
	public class VibrationManager : SettingsObject<VibrationManager>
	{
		public enum VibrationType { ImpactLight, ImpactMedium, ImpactHeavy, NotificationSuccess, NotificationFailure, SelectionChange }

		bool vibrationEnabled = true;

		public void SetEnable(bool enable) => vibrationEnabled = enable;

		public void Vibrate(VibrationType type)
		{
			if (vibrationEnabled) Debug.Log("VIBRATION >> " + type);
		}
	}
}
