// Stand-in for UISprite (NGUI): an atlas image widget; the game only tints and shows or hides it (UIWidget).
public class UISprite : UIWidget
{
}
