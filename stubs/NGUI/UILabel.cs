// Stand-in for UILabel (NGUI): a text widget; it keeps its text and shows it (drawnText) from its next redraw.
public class UILabel : UIWidget
{
	[UnityEngine.SerializeField] protected string mText = string.Empty;

	public string text
	{
		get { return mText; }
		set
		{
			string newText = value ?? string.Empty;
			if (mText != newText)
			{
				mText = newText;
				MarkAsChanged();
			}
		}
	}

	// The text shown since the last redraw.
	public string drawnText { get; private set; }

	protected override void redraw()
	{
		base.redraw();
		drawnText = mText;
	}
}
