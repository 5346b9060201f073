/*
 * Label whose displayed color is its own color multiplied by the parent's combined color whenever
 * parentColor is set. Update compares that product with last frame's value and calls MarkAsChanged
 * only when it differs. That way the label refreshes when the parent color moves, even if its own
 * color did not.
 */
using UnityEngine;

public class UILabelSlave : UILabel {
    // this field is assigned during runtime by BaseSlave
    [System.NonSerialized]
    public BaseSlaveColor parentColor = null;

    private Color prevCombinedColor;

    public override Color color {
        get { return parentColor ? (parentColor.combinedColor * base.color) : base.color; }
    }

    public override void Update() {
        base.Update();

        if (parentColor) {
            var newCombinedColor = this.color;
            if (this.prevCombinedColor != newCombinedColor) {
                this.prevCombinedColor = newCombinedColor;
                MarkAsChanged();
            }
        }
    }
}
