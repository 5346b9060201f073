/*
 * Chapter display that inherits every MenuChapter behaviour unchanged.
 */
using UnityEngine;

public class MenuChapterCinematic : MenuChapter
{
}
