/*
 * A chapter robot type adding nothing to base chapter behaviour.
 */
using UnityEngine;

public class MenuChapterRobotSolved : MenuChapter {

}
