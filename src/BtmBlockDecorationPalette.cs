/*
 * Holds one GameObject per eDecorationSlot, with behaviour from PaletteTemplate.
 */
using UnityEngine;

public class BtmBlockDecorationPalette : PaletteTemplate<GameObject, eDecorationSlot>
{

}
