/*
 * Draws solid void blocks whose mesh shape depends on which of the eight surrounding cells hold
 * the same kind of block. A standalone block builds a neighbour bitmask, picks a fixed foreground
 * or background depth for certain masks and asks the palette for a mesh; in the editor it also
 * rebuilds matching neighbours. A merged block collects a screen layer's cells into a shared
 * static list between startMerge and endMerge, sizes a back and a front MergedMesh from the
 * palette's per-mask meshes, then fills and uploads them. Merged blocks also step out of
 * registration around pipe linking and have the layer rebuild the merge afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Block you cannot overlap, cross, penetrate
/// </summary>
public class BtmBlockVoid : BtmBlockBase
{
    /// <summary>
    /// Neighbour bitmasks built from meshMask; 255 means all eight surrounding cells match.
    /// </summary>
    private const int allNeighbors = 255;

    private const int allNeighborsButLeft = 31;
    private const int allNeighborsButRight = 248;
    private const int allNeighborsButBottom = 107;
    private const int allNeighborsButTop = 214;

    /// <summary>
    /// Masks for which _searchForFixedDepth forces a fixed depth; most are written as sums of
    /// meshMask bits.
    /// </summary>
    private const int customMask1 = 8 | 64;
    private const int customMask2 = 1 | 2 | 4 | 8 | 32 | 64;
    private const int customMask3 = 1 | 2 | 4 | 8 | 16 | 32 | 64;
    private const int customMask4 = 32 | 1 | 2 | 8 | 16 | 4;
    private const int customMask5 = 1 | 2 | 4 | 16 | 64 | 128;
    private const int customMask6 = 2 | 4 | 16 | 32 | 64 | 128;
    private const int customMask7 = 1 | 2 | 4 | 8 | 16 | 64 | 128;
    private const int customMask8 = 1 | 2 | 4 | 8 | 16 | 32 | 128;
    private const int customMask9 = 1 | 2 | 8 | 32 | 64 | 128;
    private const int customMask10 = 1 | 8 | 16 | 32 | 64 | 128;
    private const int customMask11 = 4 | 8 | 16 | 32 | 64 | 128;
    private const int customMask12 = 1 | 2 | 8 | 16 | 32 | 64 | 128;
    private const int customMask13 = 270;
    private const int customMask14 = 2 | 4 | 8 | 16 | 32 | 64 | 128;
    private const int customMask15 = 1 | 8 | 32 | 64;
    private const int customMask16 = 1 | 2 | 4 | 8 | 16 | 128;
    private const int customMask17 = 2 | 4 | 16 | 64;
    private const int customMask18 = 2 | 8 | 64;
    private const int customMask19 = 1 | 2 | 4 | 16 | 64;
    private const int customMask20 = 32 | 64 | 128 | 8;
    private const int customMask21 = 2 | 4 | 16;
    private const int customMask22 = 1 | 2 | 4 | 16;
    private const int customMask23 = 8 | 32 | 64;
    private const int customMask24 = 2 | 4 | 8 | 16 | 64 | 128;
    private const int customMask25 = 1 | 2 | 8 | 64;
    private const int customMask26 = 2 | 4 | 16 | 128;
    private const int customMask27 = 8 | 16 | 32 | 64;
    private const int customMask28 = 1 | 8 | 32 | 64 | 128;
    private const int customMask29 = 1 | 2 | 4 | 16 | 32 | 64 | 128;
    private const int customMask30 = 1 | 2 | 4 | 16 | 128;
    private const int customMask31 = 8 | 16 | 64 | 128;
    private const int customMask32 = 1 | 2 | 8 | 16 | 64 | 128;

    /// <summary>
    /// Z values forced on VisualBase for masks that need special sorting.
    /// </summary>
    private const float BackgroundDepth = +20.0f;
    private const float ForegroundDepth = -4.0f;

    public PlaygroundPalette palette;

    public MeshFilter meshFilter;
    public MeshFilter meshFilterFront;
    /// <summary>
    /// Set by _searchForFixedDepth. While true, the base depth recomputation is skipped so the
    /// fixed z stays.
    /// </summary>
    private bool needSpecialSorting;

    /// <summary>
    /// A non-null back merged mesh is what marks the block as merged.
    /// </summary>
    private MergedMesh mergedMeshBack;
    private MergedMesh mergedMeshFront;

    private Mesh meshBack;
    private Mesh meshFront;
    private Mesh meshSingle;

    #region regular regular

    /// <summary>
    /// One bit per neighbour, indexed [x offset + 1, y offset + 1]: left column 1, 8, 32 from
    /// bottom to top, middle column 2 below and 64 above, right column 4, 16, 128; the block's own
    /// cell adds 0.
    /// </summary>
    private static readonly int[,] meshMask =
        new int[,] { { 1, 8, 32 }, { 2, 0, 64 }, { 4, 16, 128 } };

    public override void Start()
    {
        base.Start();

        // A merged block gets its mesh from endMerge, so only a standalone one builds it here.
        if (!isMerged)
        {
            _updateMesh();
            _editModePropagate();

            if (needSpecialSorting)
            {
                if (m_stickBehavior != null)
                {
                    m_stickBehavior.UpdateStickCropAndCustomOffset();
                }
            }
        }

        // Turns off Unity's per-frame callbacks for this component once setup is done.
        enabled = false;
    }

    public bool SpecialSorting { get { return needSpecialSorting; } }

    protected override void _recomputeDepthPositionning()
    {
        if (!needSpecialSorting)
        {
            base._recomputeDepthPositionning();
        }
    }

    /// <summary>
    /// Adds the bit of each in-grid neighbour holding an actor with this block's ID. For example,
    /// matching blocks only to the left and right give 8 + 16 = 24, which no case in
    /// _searchForFixedDepth lists, so no special sorting applies.
    /// </summary>
    private int getNeighborsMask()
    {
        int baseX = GlobalCoID; // left to right
        int baseY = GlobalLiID; // bottom to up

        int toReturn = 0;

        for (int offset_x = -1; offset_x <= 1; offset_x++)
        {
            int i = baseX + offset_x;

            for (int offset_y = -1; offset_y <= 1; offset_y++)
            {
                int j = baseY + offset_y;

                if (i < 0 || j < 0)
                {
                    continue;
                }

                ActorBase actorAt = m_level.GetActorAt(m_layer, j, i);

                if (actorAt == null || actorAt.ID != ID)
                {
                    continue;
                }

                toReturn += meshMask[offset_x + 1, offset_y + 1];
            }
        }
        return toReturn;
    }



    /// <summary>
    /// Unlike the parameterless overload, a cell counts unless it holds an actor with a different
    /// ID, so empty cells and negative coordinates add their bits. At x = 0 the left bits 1, 8 and
    /// 32 are always set.
    /// </summary>
    private int getNeighborsMask(int _baseX, int _baseY)
    {
        int toReturn = 0;

        for (int offset_x = -1; offset_x <= 1; offset_x++)
        {
            int i = _baseX + offset_x;

            for (int offset_y = -1; offset_y <= 1; offset_y++)
            {
                int j = _baseY + offset_y;

                if (i >= 0 && j >= 0)
                {
                    ActorBase actorAt = m_level.GetActorAt(m_layer, j, i);

                    if (actorAt != null && actorAt.ID != ID)
                    {
                        continue;
                    }
                }

                toReturn += meshMask[offset_x + 1, offset_y + 1];
            }
        }
        return toReturn;
    }

    protected void _updateMesh()
    {
        if (isMerged)
        {
            return;
        }

        int thisX = GlobalCoID;
        int thisY = GlobalLiID;

        // Standalone path: mask, then fixed depth, then a palette mesh placed at this cell's world
        // coordinates.
        int neighborsMask = getNeighborsMask();
        _searchForFixedDepth(neighborsMask);

        meshSingle = palette.computeOffsettedMesh(thisX, thisY, neighborsMask, this);
        meshFilter.sharedMesh = meshSingle;

        if (!isMerged)
        {
            // A single cell draws only through meshFilter, so the front filter is hidden.
            meshFilterFront.gameObject.SetActive(false);
        }
    }

    private void _searchForFixedDepth(int neighbors)
    {
        float fixedDepth = 0;
        switch (neighbors)
        {
            case customMask10:
            case customMask13:
            case customMask23:
            case customMask7:
            case allNeighborsButRight:
            case customMask1:
            case customMask32:
            case customMask14:
            case customMask9:
            case customMask28:
            case customMask24:
            case customMask27:
            case customMask2:
            case customMask15:
            case customMask18:
            case customMask25:
            case customMask31:
            case customMask12:
            case customMask11:
            case customMask20:
            case customMask3:
            case allNeighborsButBottom:

                needSpecialSorting = true;
                fixedDepth = ForegroundDepth;
                break;

            case allNeighbors:
                needSpecialSorting = false;
                break;

            case allNeighborsButTop:
            case customMask5:
            case customMask29:
            case customMask19:
            case customMask21:
            case allNeighborsButLeft:
            case customMask8:
            case customMask22:
            case customMask6:
            case customMask17:
            case customMask26:
            case customMask30:
            case customMask4:
            case customMask16:

                needSpecialSorting = true;
                fixedDepth = BackgroundDepth;
                break;

            default:
                needSpecialSorting = false;
                break;
        }

        // Masks without special sorting leave the current z to the base depth positioning.
        if (needSpecialSorting)
        {
            Vector3 pos = VisualBase.position;
            pos.z = fixedDepth;
            VisualBase.position = pos; 
        }

    }


    /// <summary>
    /// In edit mode, every neighbour with the same ID or the same material rebuilds its mesh, since
    /// this block's arrival or removal changes their masks.
    /// </summary>
    protected void _editModePropagate()
    {
        if (m_level != null && m_level.IsInEditMode())
        {
            for (int di = -1; di <= 1; di++)
            {
                for (int dj = -1; dj <= 1; dj++)
                {
                    if (di != 0 || dj != 0)
                    {
                        ActorBase ab = m_level.GetActorAt(m_layer, GlobalLiID + di, GlobalCoID + dj);

                        if (ab != null)
                        {
                            if (ab.ID == ID || ab.Material == Material)
                            {
                                ((BtmBlockVoid)ab)._updateMesh();
                            }
                        }
                    }
                }
            }
        }
    }

    protected void _editModeRecomputeDepth()
    {
        if (m_level != null && m_level.IsInEditMode())
        {
            for (int di = -1; di <= 1; di++)
            {
                for (int dj = -1; dj <= 1; dj++)
                {
                    if (di != 0 || dj != 0)
                    {
                        ActorBase ab = m_level.GetActorAt(m_layer, GlobalLiID + di, GlobalCoID + dj);

                        if (ab != null)
                        {
                            if (ab.ID == ID || ab.Material == Material)
                            {
                                ((BtmBlockVoid)ab)._recomputeDepthPositionning();
                            }
                        }
                    }
                }
            }
        }
    }

    public override bool DestroyCanonProjectile()
    {
        return Material == eMaterial.VoidGlitch;
    }

    protected override void OnDestroy()
    {
        // Neighbours are refreshed before this block's meshes and pipe handlers are released.
        _editModePropagate();
        _editModeRecomputeDepth();

        destroyMesh();
        unregisterPipeEvents();

        base.OnDestroy();
    }

    public override bool CanBeSaved()
    {
        // Border void cells are excluded from saving.
        return !BtmGridUtil.IsBorderVoidAt(m_level, GlobalLiID, GlobalCoID, false);
    }
    
    public override bool CanBeGrouped()
    {
        return !isMerged;
    }
    #endregion
    
    public override bool useArchive
    {
        get { return false; }
    }


    #region merge

    struct MergedCell
    {
        public int worldX;
        public int worldY;
        public int neighbors;
        public Vector3 offset;
    }

    /// <summary>
    /// Shared by all instances and emptied at the end of endMerge, so one merge must run from
    /// startMerge to endMerge before another begins.
    /// </summary>
    private static readonly List<MergedCell> mergedCells = new List<MergedCell>();

    private bool isMerged
    {
        get
        {
            return mergedMeshBack != null;
        }
    }

    /// <summary>
    /// Creating the merged meshes makes isMerged true; the first cell recorded is local (0, 0) of
    /// the layer's screen.
    /// </summary>
    public void startMerge(BtmLayer _layer)
    {
        registerPipeEvents();

        mergedMeshBack = new MergedMesh();
        mergedMeshFront = new MergedMesh();

        preMergeCell(_layer, 0, 0);

        name = "Void merged " + _layer.screen.ID;
    }

    /// <summary>
    /// First pass: records the cell with its world coordinates, mask and local offset. It only adds
    /// the palette mesh's vertex and triangle counts to the chosen merged mesh, so endMerge can
    /// size its arrays.
    /// </summary>
    private void preMergeCell(BtmLayer _layer, int _localX, int _localY)
    {
        MergedCell cell = new MergedCell();
        BtmGridUtil.LocalCellIDtoGlobalCellID(_layer.screen, _localY, _localX, out cell.worldY, out cell.worldX);
        // Uses the overload that treats empty and off-grid cells as matching.
        cell.neighbors = getNeighborsMask(cell.worldX, cell.worldY);
        cell.offset = new Vector3(_localX, _localY);
        mergedCells.Add(cell);

        BlockMesh mesh = palette.meshes[cell.neighbors];
        MergedMesh mergedMesh = getMergedMesh(cell.neighbors);
        mergedMesh.vertexCount += mesh.vertices.Length;
        mergedMesh.triangleCount += mesh.triangles.Length;
    }

    /// <summary>
    /// Only masks 107 and 248 go to the front mesh; every other mask goes to the back mesh.
    /// </summary>
    private MergedMesh getMergedMesh(int _neighbors)
    {
        switch (_neighbors)
        {
            case allNeighborsButBottom:
            case allNeighborsButRight:
                return mergedMeshFront;
            default:
                return mergedMeshBack;
        }
    }

    private void doMergeCell(MergedCell _cell)
    {
        MergedMesh mergedMesh = getMergedMesh(_cell.neighbors);
        palette.computeOffsettedMesh(_cell.worldX, _cell.worldY, _cell.neighbors, mergedMesh, _cell.offset);
    }

    public void mergeCellAndRegister(BtmLayer _layer, int _localX, int _localY)
    {
        preMergeCell(_layer, _localX, _localY);
        registerCell(_layer, _localX, _localY);
    }

    public void endMerge()
    {
        // Counts were gathered during the first pass, so hasContent already tells whether any
        // front cell exists. Without one, the front filter stays hidden and nothing is built for
        // it.
        bool generateFront = mergedMeshFront.hasContent;

        meshFilterFront.gameObject.SetActive(generateFront);

        mergedMeshBack.init();

        if (generateFront)
        {
            mergedMeshFront.init();
        }

        // Second pass: each recorded cell is handed to the palette with its merged mesh and
        // offset.
        for (int i = 0, n = mergedCells.Count; i < n; i++)
        {
            doMergeCell(mergedCells[i]);
        }

        mergedCells.Clear();

        apply(mergedMeshBack, ref meshBack, meshFilter);

        if (generateFront)
        {
            apply(mergedMeshFront, ref meshFront, meshFilterFront);
        }
    }

    private void apply(MergedMesh _mergedMesh, ref Mesh _mesh, MeshFilter _meshFilter)
    {
        // The Unity mesh is created once, hidden from the scene and from saving, and reused by
        // later merges.
        if (!_mesh)
        {
            _mesh = MeshUtility.create(this);
            _mesh.hideFlags = HideFlags.HideAndDontSave;
            _meshFilter.sharedMesh = _mesh;
        }

        _mergedMesh.apply(_mesh);
        // Clearing resets counts and indices so the next merge starts from zero, while the
        // MergedMesh objects remain and keep isMerged true.
        _mergedMesh.clear();
    }

    private void destroyMesh()
    {
        MeshUtility.destroy(ref meshBack);
        MeshUtility.destroy(ref meshFront);
        MeshUtility.destroy(ref meshSingle);
    }

    public void registerCell(BtmLayer _layer, int _x, int _y)
    {
        _layer.RegisterVoidActor(this, _x, _y);
    }

    #endregion

    #region pipe events

    private void registerPipeEvents()
    {
        unregisterPipeEvents(); // evite les doublons
        BtmMain.onPreLinkPipe += onPreLinkPipe;
        BtmMain.onPostLinkPipe += onPostLinkPipe;
    }

    private void unregisterPipeEvents()
    {
        BtmMain.onPreLinkPipe -= onPreLinkPipe;
        BtmMain.onPostLinkPipe -= onPostLinkPipe;
    }

    /// <summary>
    /// Around pipe linking, a merged block leaves the level and the layer's void registry, then in
    /// onPostLinkPipe re-registers and has the layer rebuild the merge.
    /// </summary>
    private void onPreLinkPipe()
    {
        if (!isMerged)
        {
            return;
        }

        BtmLayer layer = getLayer();
        Unregister();
        layer.UnregisterVoidActor(this);
    }

    private void onPostLinkPipe()
    {
        if (!isMerged)
        {
            return;
        }

        Register();
        BtmLayer layer = getLayer();
        layer.computeVoidMerged(this);
    }

    #endregion
}
