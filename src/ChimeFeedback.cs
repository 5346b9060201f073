/*
 * Draws a second copy of a mesh each LateUpdate with a private copy of ChimeMaterial, shifted 0.01
 * along -z so it layers over the original. The mesh filter comes from ActorToChime's visual when
 * that is set. Start builds the material copy carrying the mesh's main texture, and OnDestroy
 * frees it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChimeFeedback : BaseMonoBehaviour
{
    public ActorBase ActorToChime;

    public Material ChimeMaterial;

    public MeshFilter meshFilter;

    private Renderer meshRenderer;

    private Material materialInstance;

    private static readonly Vector3 zOffset = new Vector3(0f, 0f, -0.01f);

    private void Start()
    {
        if (ActorToChime)
        {
            meshFilter = ActorToChime.VisualBase.gameObject.GetComponent<MeshFilter>();
        }
        meshRenderer = meshFilter.renderer;

        materialInstance = new Material(ChimeMaterial);
        materialInstance.mainTexture = meshRenderer.sharedMaterial.mainTexture;
    }

    protected void OnDestroy()
    {
        MaterialUtility.destroy(ref materialInstance);
    }

    private void LateUpdate()
    {
        // Nothing is drawn while the source renderer is disabled or its object is inactive.
        if (!meshRenderer.enabled || !meshFilter.gameObject.activeInHierarchy)
        {
            return;
        }

        Transform childTransform = meshFilter.transform;

        Graphics.DrawMesh(
            meshFilter.sharedMesh,
            Matrix4x4.TRS(childTransform.position+zOffset, childTransform.rotation,childTransform.lossyScale),
            materialInstance,
            meshFilter.gameObject.layer);
    }
}
