// Stand-in for UITexture (NGUI): a texture widget; the game only tints and shows or hides it (UIWidget).
public class UITexture : UIWidget
{
}
