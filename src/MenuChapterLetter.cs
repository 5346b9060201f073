/*
 * Opens the letter by starting its open group as a returned coroutine; closing plays that group
 * with the flag set and, once that finishes, restarts idle.
 */
using System.Collections;

public class MenuChapterLetter : MenuChapter {
    public AnimationGroupWithDelay open;

    public override UnityEngine.Coroutine openLetter() {
        return StartCoroutine(open.playCoroutine(false));
    }

    public override void closeLetter() {
        StartCoroutine(closeLetterCoroutine());
    }

    private IEnumerator closeLetterCoroutine() {
        yield return open.playAndWait(true);
        idle.play(false, false);
    }
}
