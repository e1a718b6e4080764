/*
 * The quality level and device class the game runs with, readable from any Awake. They are
 * settings held in static fields (HIGH quality on a phone, with in-app purchases, as a store build
 * runs); PreProcess applies the level to the engine, as does Awake on the level's manager.
 */
using UnityEngine;

public class QualitySettingsManager : MonoBehaviour {

	public enum Quality {
		LOW,
		HIGH
	}

	public enum Device {
		NONE,
		UNIVERSAL,
		Phone
	}

	public static Quality quality = Quality.HIGH;
	public static Device device = Device.Phone;
	public static bool supportInAppPurchases = true;

	public static Quality GetQuality(){
		return quality;
	}

	public static void PreProcess(){
		QualitySettings.antiAliasing = quality == Quality.HIGH ? 2 : 0;
	}

	public void Awake(){
		PreProcess();
	}

}
