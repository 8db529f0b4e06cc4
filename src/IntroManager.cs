using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the intro panels in order and leaves the intro for the scene it was opened from.
/// </summary>
public class IntroManager : MonoBehaviour
{
    [SerializeField] private IIntroAnimation[] introAnimationSet;

    private IEnumerator Start()
    {
        DataBase.GetInstance.CurrentSceneSetting(DataBase.SCENE.Intro);
        DataBase.GetInstance.backButtonClickDelegate = GoPrevScene;

        // The panels' own Start reads their designed positions and resets them, so the first panel
        // is started one frame later.
        yield return null;
        introAnimationSet[0].AnimationStart();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            DataBase.GetInstance.BackButtonClickEvent();
        }
    }

    public void SkipBtn()
    {
        SoundManager.GetInstance.ButtonClick();

        // Panels before the playing one have already ended, so the first unfinished one is the one
        // on screen.
        for (int i = 0; i < introAnimationSet.Length; i++)
        {
            if (!introAnimationSet[i].animationEnd)
            {
                introAnimationSet[i].AnimationSkip();
                return;
            }
        }
    }

    public void GoPrevScene()
    {
        SceneManager.LoadScene(DataBase.GetInstance.prevScene.ToString());
    }
}
