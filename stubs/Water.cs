// Stand-ins for the water renderers of Unity's Standard Assets: they render nothing and keep the tile and camera
// they were last given.
using UnityEngine;

public class PlanarReflection : MonoBehaviour
{
    public Transform tile;
    public Camera renderCamera;
    public void WaterTileBeingRendered(Transform tile, Camera camera) { this.tile = tile; renderCamera = camera; }
}

public class WaterBase : MonoBehaviour
{
    public Transform tile;
    public Camera renderCamera;
    public void WaterTileBeingRendered(Transform tile, Camera camera) { this.tile = tile; renderCamera = camera; }
}
