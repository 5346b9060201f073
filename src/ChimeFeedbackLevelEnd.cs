/*
 * Overlays a chime-material copy of each listed mesh every LateUpdate, slightly offset in z. Awake
 * builds one material instance per mesh filter, indexed in parallel with meshFilters, and
 * OnDestroy frees them. The tweak values are pushed to the shader every frame, so inspector
 * changes show at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChimeFeedbackLevelEnd : BaseMonoBehaviour
{
    public MeshFilter[] meshFilters;

    public float TweakChimeOffset;

    public float TweakChimeAngle = 45f;

    public float TweakChimeSize = 0.78f;

    public Material ChimeMaterial;

    private Material[] chimeMaterialInstances;

    private bool useAdditionalAlphaTexture;

    private static readonly Vector3 zOffset = new Vector3(0f, 0f, -0.01f);

    private void Awake()
    {
        // This is decided from the first mesh only and applied to all, so meshFilters needs at
        // least one entry. When it is true, each instance takes the alpha texture instead of the
        // main texture.
        useAdditionalAlphaTexture = meshFilters[0].renderer.sharedMaterial.mainAlphaTexture() != null;

        chimeMaterialInstances = System.Array.ConvertAll(meshFilters,
            (MeshFilter mf) =>
            {
                return new Material(ChimeMaterial) {
                    mainTexture = useAdditionalAlphaTexture?mf.renderer.sharedMaterial.mainAlphaTexture():mf.renderer.sharedMaterial.mainTexture
                };
            }
        );
    }

    protected void OnDestroy()
    {
        for (int i = 0; i < chimeMaterialInstances.Length; ++i)
        {
            MaterialUtility.destroy(ref chimeMaterialInstances[i]);
        }
    }

    private void LateUpdate()
    {
        for (int i = 0; i < meshFilters.Length; ++i)
        {
            MeshFilter child = meshFilters[i];
            Material materialInstance = chimeMaterialInstances[i];
        
            materialInstance.SetFloat("_ChimeOffset", TweakChimeOffset);
            materialInstance.SetFloat("_ChimeAngle",TweakChimeAngle);
            materialInstance.SetFloat("_ChimeFactor", TweakChimeSize);
            // Tells the shader which texture it received: 1 for the alpha texture, 0 for the main
            // texture.
            materialInstance.SetFloat("_LerpAlphaRedChannel", useAdditionalAlphaTexture?1f:0f);

            Transform childTransform = child.transform;

            Graphics.DrawMesh(
                child.sharedMesh,
                Matrix4x4.TRS(childTransform.position + zOffset, childTransform.rotation, childTransform.lossyScale),
                materialInstance,
                child.gameObject.layer);
        }
    }
}
