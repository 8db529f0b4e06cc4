using UnityEngine;

/// <summary>
/// The first-play tutorial: one step object active at a time, each driven by its Step1Scr.
/// </summary>
public class FirstTutorialPopup : MonoBehaviour
{
    public Transform prevBtn;
    public Transform nextBtn;
    public FirstTutorialTile[] tileSet;
    public GameObject[] stepSet;
    private int curStep;

    public void RemoveTileSet()
    {
        for (int i = 0; i < tileSet.Length; i++)
        {
            tileSet[i].RemoveTileQuick();
        }
    }

    public void NextStage()
    {
        if (curStep >= stepSet.Length - 1)
        {
            Destroy(gameObject);
            return;
        }
        StepChange(curStep + 1);
    }

    public void PrevStage()
    {
        if (curStep > 0)
        {
            StepChange(curStep - 1);
        }
    }

    private void StepChange(int step)
    {
        // The new step's OnEnable clears the tiles and plays its intro, so it is activated last.
        stepSet[curStep].SetActive(false);
        curStep = step;
        stepSet[curStep].SetActive(true);
    }
}
