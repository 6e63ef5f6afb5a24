/*
 * Tells the reflection and water components which camera is about to draw this tile. Those
 * components are looked up on the parent or, if there is no parent, on the tile itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterTile : MonoBehaviour
{
	public PlanarReflection reflection;
	public WaterBase waterBase;
	
	public void Start()
	{
		AcquireComponents();
	}

	private void AcquireComponents()
	{
		// References already set in the inspector are kept, and the lookup runs only for the ones
		// left empty.
		if (!reflection) {
			if (transform.parent) {
				reflection = transform.parent.GetComponent<PlanarReflection>();
			} else {
				reflection = transform.GetComponent<PlanarReflection>();
			}
		}
		
		if (!waterBase) {
			if (transform.parent) {
				waterBase = transform.parent.GetComponent<WaterBase>();
			} else {
				waterBase = transform.GetComponent<WaterBase>();
			}
		}	
	}

	public void OnWillRenderObject()
	{
		// Unity calls this for each camera that renders the tile, so each camera produces its own
		// notification.
		if (reflection) {
			reflection.WaterTileBeingRendered (transform, Camera.current);
		}
		
		if (waterBase) {
			waterBase.WaterTileBeingRendered (transform, Camera.current);
		}
	}
}
