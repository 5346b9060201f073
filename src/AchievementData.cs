/*
 * Serializable description of one achievement: platform ids, display text, hidden flag, locked and
 * unlocked icons, and an optional unlock constraint. The private hasConstraint and
 * hasInventoryConstraint flags drive VisibleOnAttribute, so the level field shows only when a
 * constraint is set, and item type and count only for Inventory constraints.
 */
using UnityEngine;

[System.Serializable]
public class AchievementData {
    public enum Constraint { None, Inventory, Special };

    public string id;
    public string androidId;
    public string name;
    public string description;
    public bool hidden;
    public Texture2D iconLocked;
    public Texture2D iconUnlocked;

    /// <summary>
    /// None by default, so a new entry shows no constraint fields until a type is picked.
    /// </summary>
    public Constraint constraint = Constraint.None;
    [VisibleOnAttribute("hasConstraint")]           public BakedLevel levelConstraint;
    [VisibleOnAttribute("hasInventoryConstraint")]  public BtmBlockPalette.PaletteSlot itemType;
    [VisibleOnAttribute("hasInventoryConstraint")]  public int itemCount;

    //------------------------------------------------------------------------//
    // Property drawer                                                        //
    //------------------------------------------------------------------------//

    private bool hasConstraint { get { return constraint != Constraint.None; } }
    private bool hasInventoryConstraint { get { return constraint == Constraint.Inventory; } }
}
