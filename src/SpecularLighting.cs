/*
 * Each frame, in the editor too, copies the assigned light's forward direction into the water's
 * shared material as _WorldLightDir.
 */
using UnityEngine;

[RequireComponent (typeof (WaterBase))]
[ExecuteInEditMode]
public class SpecularLighting : MonoBehaviour
{
	public Transform specularLight;
	private WaterBase waterBase;

	public void Start ()
	{
		waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
	}
	
	public void Update ()
	{
		if (!waterBase) {
			waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
		}
		
		// Does nothing while no light is assigned or there is no shared material; because the
		// material is shared, every renderer using it sees the new direction.
		if (specularLight && waterBase.sharedMaterial) {
			waterBase.sharedMaterial.SetVector("_WorldLightDir", specularLight.transform.forward);
		}
	}
}
