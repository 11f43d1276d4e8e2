/*
 * Scales this background object once on Awake so it fills the main camera's view at the object's
 * local depth, keeping the texture's aspect ratio. It then passes AnimationSpeed to the material
 * and enables the renderer. If the material or its _MainTex is missing, it logs an error and
 * returns early, leaving the renderer as it was.
 */
using UnityEngine;

public class BGConfiguration : MonoBehaviour
{
    public enum FittingMode {
        Width,
        Height
    }

    public FittingMode Mode = FittingMode.Height;

    public Renderer BGRenderer;
    public Material BGMaterial;
    public int TexWidth;
    public int TexHeight;
    public float AnimationSpeed = 0.1f;
    
    public void Awake()
    {
        if (BGMaterial == null)
        {
            Debug.LogError("Error: No material attached to BGConfiguration");
            return;
        }

        Texture patternTex;
        if ((patternTex = BGMaterial.GetTexture("_MainTex")) == null)
        {
            Debug.LogError("Error: No _MainTex in BGMaterial");
            return;
        }

        var cachedTr = transform;
        var localPosZ = transform.localPosition.z;
        
        // to fill out the screen we must set the transform local scale to the camera spec
        var screenHeight = 2.0f * localPosZ * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);

        // The casts keep the division in floats: for example, 1024/512 gives 2, so Height mode
        // with screenHeight 11.55 (z=10, fov=60°) scales to 23.1 × 11.55.
        var patternAspect = (float) TexWidth / (float) TexHeight;
        
        if (Mode == FittingMode.Height)
        {
            cachedTr.localScale = new Vector3(patternAspect * screenHeight, screenHeight, 1);
        }
        else
        {
            // Width mode matches the camera's horizontal extent and takes the height from the
            // texture aspect, so the image can reach past the top and bottom edges.
            var screenWidth = screenHeight * Camera.main.aspect;
            cachedTr.localScale = new Vector3(screenWidth, screenWidth / patternAspect, 1);
        }

        BGMaterial.SetFloat("_AnimationSpeed", AnimationSpeed);
        BGRenderer.enabled = true;
    }
}
