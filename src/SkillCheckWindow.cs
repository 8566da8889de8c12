/*
 * Timed skill-check minigame: on enable, a target arc is placed at a random point on the dial and
 * an indicator sweeps one full turn in two seconds. A mouse click, or the end of the sweep, calls
 * Check. Check reports the indicator's position as Good, Normal or Fail to SkillChecker's manager
 * and hides the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkillCheckWindow : Window
{
    public IActivatable SkillChecker { get; set; }
    [SerializeField]
    private Transform Area;
    [SerializeField]
    private Image NormalArea;
    [SerializeField]
    private Image GoodArea;
    [SerializeField]
    private Image Indicator;

    public static float GoodThreshold = 0.05f;
    public static float NormalThreshold = 0.15f;
    private float offset;
    private float percent;

    private const float TotalRotate = -360f;
    private const float TotalTime = 2f;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        // With NormalThreshold at 0.15, offset falls between 0.25 and 0.84, so the whole normal
        // zone stays between a quarter turn and 0.99 of the dial. Rotating Area by offset lines
        // its start up with the indicator's angle at percent equal to offset.
        offset = Random.Range(0f, 0.74f - NormalThreshold) + 0.25f;
        Area.rotation = Quaternion.Euler(0f, 0f, offset * TotalRotate);
        NormalArea.fillAmount = NormalThreshold;
        GoodArea.fillAmount = GoodThreshold;

        StartCoroutine("CheckCoroutine");
    }

    private void OnDisable()
    {

    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Check();
        }
    }

    public void Check()
    {
        percent -= Time.deltaTime / TotalTime;
        Indicator.transform.localRotation = Quaternion.Euler(0f, 0f, percent * TotalRotate);
        SkillChecker.Manager.SkillCheck(SkillChecker as ActivatableObject, ConvertValidate(percent));
        // Stopping the coroutine keeps the sweep from calling Check a second time.
        StopAllCoroutines();
        Hide();
    }

    public IEnumerator CheckCoroutine()
    {
        percent = 0;
        Indicator.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        for (float time = 0f; time < TotalTime; time += Time.deltaTime)
        {
            yield return new WaitForEndOfFrame();
            percent = time / TotalTime;
            Indicator.transform.localRotation = Quaternion.Euler(0f, 0f, percent * TotalRotate);
        }
        Check();
        yield break;
    }

    private Validate ConvertValidate(float percent)
    {
        Validate Result = Validate.Fail;
        // Both zones start at offset; for example, offset 0.4 gives Good for 0.40 to 0.45, Normal
        // up to 0.55 and Fail elsewhere.
        if(percent <= NormalThreshold + offset && percent >= offset)
        {
            if (percent <= GoodThreshold + offset)
            {
                Result = Validate.Good;
            }
            else
            {
                Result = Validate.Normal;
            }
        }
        else
        {
            Result = Validate.Fail;
        }
        return Result;
    }
}
