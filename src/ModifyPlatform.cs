/*
 * Serializable settings pairing a device and purchase condition with a mesh and visibility.
 */
using System;
using UnityEngine;

[Serializable]
public class ModifyPlatform
{
	public QualitySettingsManager.Device device;
	public NONE_TRUE_FALSE inAppPurchases;
	public Mesh mesh;
	public bool visible = true;
}
