/*
 * Blits each rendered camera image through one of two materials, picked every frame by the probe's
 * height.
 */
using UnityEngine;

public class DangerZoneShader : MonoBehaviour
{
    public Material lowDangerMaterial;
    public Material highDangerMaterial;

    public GameObject probeObject;
    public float dangerIncreaseThreshold;

    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
        Material material;
        // Strictly below the threshold picks the low material; equal or above picks the high one.
        if (probeObject.transform.position.y < dangerIncreaseThreshold)
        {
            material = lowDangerMaterial;
        }
        else
        {
            material = highDangerMaterial;
        }
        Graphics.Blit(sourceTexture, destTexture,material );
    }
}
