/*
 * Pooled footprint effect that stays visible for a given time, shortens its particle lifetime as
 * it runs out, and then deactivates itself.
 */
using System.Collections;
using UnityEngine;

public class Footprint : MonoBehaviour
{
    public float timeToLife;

    [SerializeField]
    EllipsoidParticleEmitter emitter;

    float defaultEnergy;

    public void Show(float time)
    {
        // Set before activation because OnEnable starts the countdown, which reads this value.
        timeToLife = time;
        gameObject.SetActive(true);

    }

    void Awake()
    {
        defaultEnergy = emitter.maxEnergy;
    }

    void OnEnable()
    {
        StartCoroutine("ShowCoroutine");
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator ShowCoroutine()
    {
        while(timeToLife > 0)
        {
            timeToLife -= Time.deltaTime;
            // Caps particle energy at the time left so no particle outlives the footprint, e.g.
            // with 5 s max energy and 3 s left, both limits become 3.
            if(timeToLife < emitter.maxEnergy)
                emitter.minEnergy = emitter.maxEnergy = timeToLife;
            yield return null;
        }

        timeToLife = 0;
        // Restores the emitter so the pooled object starts fresh when reused.
        emitter.minEnergy = emitter.maxEnergy = defaultEnergy;
        emitter.ClearParticles();
        gameObject.SetActive(false);
    }
}
