/// <summary>
/// Registers the previous, current and next chapter buttons with the base button behaviour on wake.
/// </summary>
public class MenuChapterListButtons : BaseScreenButtonBehavior {
    public ScreenButton buttonPrevChapter;
    public ScreenButton buttonCurrentChapter;
    public ScreenButton buttonNextChapter;

    protected void Awake() {
        initButton(buttonPrevChapter);
        initButton(buttonCurrentChapter);
        initButton(buttonNextChapter);
    }
}
