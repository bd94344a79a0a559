/*
 * Shows progress by placing copies of a light prefab under numbered locator children. Start
 * indexes the locators and asks StagesManager to refresh, and the static UpdateProgressLights
 * places the lights.
 */
using UnityEngine;

public class ProgressLights : MonoBehaviour {
	private const string LIGHT_LOCATOR_PREFIX = "locator";

	public int LightCounts = 9;

	public Transform LightResource;

	private static Transform   sLightResource;
	private static Transform[] sLightLocators;

	// Use this for initialization
	void Start () {
		sLightResource = LightResource;

		sLightLocators = new Transform[LightCounts];
		Transform[] transforms = GetComponentsInChildren<Transform>();
		
		foreach (Transform transform in transforms) {
			if(transform.name.StartsWith(LIGHT_LOCATOR_PREFIX)) {
				// The suffix after "locator" is a 1-based slot number: "locator3" goes to index 2.
				int index = int.Parse(transform.name.Replace(LIGHT_LOCATOR_PREFIX, string.Empty));
				
				sLightLocators[index - 1] = transform;
			}
		}
		StagesManager.UpdateProgressLights();
	}
	
	public static void UpdateProgressLights(int iLightCount) {
		if(sLightLocators == null || sLightResource == null) {
			Debug.LogError("Progress Lights Not Exist!!");
			return;
		}

		// The count is clamped to the number of locators, so 12 with nine locators lights all
		// nine. Zero removes the first child of every locator. A nonzero count only adds lights
		// and skips locators that already hold one.
		int lightCount = Mathf.Clamp(iLightCount, 0, sLightLocators.Length);

		if(lightCount == 0) {
			for(int cnt = 0; cnt < sLightLocators.Length; cnt++) { 
				if(sLightLocators[cnt].GetChildCount() != 0) { 
					Destroy(sLightLocators[cnt].GetChild(0).gameObject);
				}
			}
		}

		for(int cnt = 0; cnt < lightCount; cnt++) {
			if(sLightLocators[cnt].GetChildCount() != 0) { 
				continue;
			}
			Transform lightObject = (Transform)Instantiate(sLightResource);
			lightObject.parent = sLightLocators[cnt];
			lightObject.localPosition = Vector3.zero;
			lightObject.localRotation = Quaternion.identity;
			lightObject.localScale    = Vector3.one;
		}
	}
}
