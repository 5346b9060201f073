/*
 * Crops an animated sprite inward by a fractional margin on each side. It moves vertices near an
 * edge inward by that fraction of the mesh size, and moves the UVs by the same fraction of their
 * extent, so the texture is cropped rather than squashed. Play rebuilds right after the base call.
 * Build falls back to the base sprite whenever no margin is positive.
 */
using System;
using UnityEngine;

public class tk2dAnimatedSubSpriteSimple : tk2dAnimatedSprite {
    /// <summary>
    /// Margins as fractions of the sprite's width or height, so 0.25 trims a quarter off that side;
    /// zero or negative means no trim.
    /// </summary>
    public float tLeft, tRight, tUp, tDown;

    public override void Play(int id) {
        // Build runs after base.Play so the margins are applied to whichever spriteId playback
        // leaves.
        base.Play(id);
        Build();
    }

    public override void Build() {
        if (tLeft <= 0 && tRight <= 0 && tUp <= 0 && tDown <= 0) {
            base.Build();
            return;
        }

        // The vertex and color arrays are resized to this definition's position count before being
        // filled.
        tk2dSpriteDefinition sprite = collection.spriteDefinitions[spriteId];

        int numVertices = sprite.positions.Length;
        Array.Resize(ref meshVertices, numVertices);
        Array.Resize(ref meshColors, numVertices);

        SetPositions(meshVertices);
        SetColors(meshColors);

        // Bounding box of the untouched vertices, used below to normalise each vertex into the
        // 0..1 range.
        Vector3 meshMin = meshVertices[0];
        Vector3 meshMax = meshMin;
        for (int i = 1; i < meshVertices.Length; i++) {
            Vector3 p = meshVertices[i];
            if (p.x > meshMax.x) meshMax.x = p.x;
            else if (p.x < meshMin.x) meshMin.x = p.x;
            if (p.y > meshMax.y) meshMax.y = p.y;
            else if (p.y < meshMin.y) meshMin.y = p.y;
        }

        Vector2[] uvs = new Vector2[sprite.uvs.Length];
        Array.Copy(sprite.uvs, uvs, sprite.uvs.Length);
        Vector2 uvMin = uvs[0];
        Vector2 uvMax = uvs[0];
        for (int i = 1; i < uvs.Length; i++) {
            Vector2 p = uvs[i];
            if (p.x > uvMax.x) uvMax.x = p.x;
            else if (p.x < uvMin.x) uvMin.x = p.x;
            if (p.y > uvMax.y) uvMax.y = p.y;
            else if (p.y < uvMin.y) uvMin.y = p.y;
        }


        float normX, normY;
        Vector3 meshSize = meshMax - meshMin;
        for (int i = 0; i < meshVertices.Length; i++) {
            Vector3 p = meshVertices[i];
            // Example: width 2 and tLeft 0.25 gives a vertex at normX 0 a shift of +0.5, while a
            // vertex at normX 0.5 stays put.
            normX = (p.x - meshMin.x) / meshSize.x;
            normY = (p.y - meshMin.y) / meshSize.y;
            if (normX < tLeft) p.x += meshSize.x * (tLeft);
            else if (normX > 1 - tRight) p.x -= meshSize.x * (tRight);
            if (normY < tDown) p.y += meshSize.y * (tDown);
            else if (normY > 1 - tUp) p.y -= meshSize.y * (tUp);
            meshVertices[i] = p;
        }
        
        Vector2 uvSize = uvMax - uvMin;
        for (int i = 0; i < uvs.Length; i++) {
            Vector2 p = uvs[i];
            // The same fractions are applied in UV space, keeping texels aligned with the trimmed
            // geometry.
            normX = (p.x - uvMin.x) / uvSize.x;
            normY = (p.y - uvMin.y) / uvSize.y;
            // For flipped definitions the left and right margins act on UV y, and the up and down
            // margins act on UV x.
            if (sprite.flipped) {
                if (normY < tLeft) p.y += uvSize.y * (tLeft);
                else if (normY > 1 - tRight) p.y -= uvSize.y * (tRight);
                if (normX > 1 - tUp) p.x -= uvSize.x * (tUp);
                else if (normX < tDown) p.x += uvSize.x * (tDown);
            }
            else {
                if (normX < tLeft) p.x += uvSize.x * (tLeft);
                else if (normX > 1 - tRight) p.x -= uvSize.x * (tRight);
                if (normY > 1 - tUp) p.y -= uvSize.y * (tUp);
                else if (normY < tDown) p.y += uvSize.y * (tDown);

            }
                
            uvs[i] = p;
        }
        
        // The mesh is created once and flagged HideAndDontSave, so it is reused on later builds
        // and not saved with the scene.
        if (!mesh) {
            mesh = MeshUtility.create(this);
            mesh.hideFlags = HideFlags.HideAndDontSave;
        }
        GetComponent<MeshFilter>().sharedMesh = mesh;

        mesh.vertices = meshVertices;
        mesh.colors32 = meshColors;
        mesh.uv = uvs;
        // Indices come straight from the definition, since only vertex positions and UVs were
        // moved.
        mesh.triangles = sprite.indices;
        
        UpdateMaterial();

    }
}	
