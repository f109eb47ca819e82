/*
 * Sets a static flag after the base click, so TutorialIntroduction shows the tutorial once even
 * when it is already complete.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialMenuButton : ChapterMapButton
{
    public static bool comingFromMenu = false;
    public override void Clicked()
    {
        base.Clicked();
        comingFromMenu = true;
    }
}
