// Stand-ins for Unity's standard water assets WaterBase and PlanarReflection. They are renderers, so
// they only record the tile and the camera that they were last rendered for.
using UnityEngine;

public class WaterBase : MonoBehaviour {
	public Material sharedMaterial;
	public Transform renderedTile;
	public Camera renderedCamera;

	public void WaterTileBeingRendered (Transform tr, Camera currentCam) {
		renderedTile = tr;
		renderedCamera = currentCam;
	}
}

public class PlanarReflection : MonoBehaviour {
	public Transform renderedTile;
	public Camera renderedCamera;

	public void WaterTileBeingRendered (Transform tr, Camera currentCam) {
		renderedTile = tr;
		renderedCamera = currentCam;
	}
}
