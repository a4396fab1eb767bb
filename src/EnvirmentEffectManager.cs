/*
 * Benchmarks the frame rate for testingDuration seconds after start with the effects switched off,
 * then turns the listed animators and objects on only if the mean FPS exceeded minAverageFps.
 */
using System.Collections;
using UnityEngine;

public class EnvirmentEffectManager : MonoBehaviour {
    int averageSamples = 0;
    float average = 0;
    public float testingDuration = 5;
    public float minAverageFps = 50;
    public Animator[] anims = new Animator[1];
    public GameObject[] gos = new GameObject[1];

    private void Start()
    {
        ActivateEnvEffects(false);
        StartCoroutine(UpdateFPSCounter());
    }

    IEnumerator UpdateFPSCounter()
    {
        float t, delta = 0;
        while(testingDuration>0)
        {
            float previousUpdateTime = Time.unscaledTime;
            int previousUpdateFrames = Time.frameCount;
            //wait at least 0.1s
            t = Time.unscaledTime;
            yield return new WaitUntil(() => Time.unscaledTime >= t + 0.1f);
            //calculate fps
            float timeElapsed = Time.unscaledTime - previousUpdateTime;
            int framesChanged = Time.frameCount - previousUpdateFrames;
            int fps = (int)(framesChanged / (timeElapsed / 1f));
            averageSamples++;
            // Running mean: samples 60 then 40 give 60, then 60 + (40 − 60) / 2 = 50.
            average += (fps-average)/averageSamples;
            delta = Time.unscaledTime - t; 
            // Scaled by timeScale, so time spent paused does not count, and the next wait holds
            // the benchmark until timeScale is back to 1.
            testingDuration -= delta*Time.timeScale; 
            yield return new WaitUntil(() => Time.timeScale==1);
        }
        ActivateEnvEffects(true);
    }

    private void ActivateEnvEffects(bool active)
    {
        // Turning off always applies; turning on applies only when the benchmark passed.
        if(average > minAverageFps || !active)
        {
            for(int j=0;j< anims.Length; j++)
            {
                if (anims[j] != null)
                    anims[j].enabled = active;
            }
            for (int j = 0; j < gos.Length; j++)
            {
                if (gos[j] != null)
                    gos[j].SetActive(active);
            }
        }
    }
}
