/*
 * Native ad networks; AdMob native ads use the code 27.
 */
using UnityEngine;

public enum NativeAds{

	ADMOBNATIVEAD = 27,
}
