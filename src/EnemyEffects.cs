/*
 * Keeps a fixed pool of hidden copies of one effect and reuses them. PlayEffect shows the first
 * inactive copy at the given position and schedules it to hide again through a coroutine run on
 * the GameManager instance captured at construction.
 */
using UnityEngine;

public class EnemyEffects
{
    GameObject[] effectsPool;
    MonoBehaviour invoker;

    public EnemyEffects(int poolSize, GameObject effectOriginal)
    {
        effectsPool = new GameObject[poolSize];
        invoker = GameManager.Instance;
        for (int i = 0; i < poolSize; i++)
        {
            effectsPool[i] = GameObject.Instantiate(effectOriginal);
            effectsPool[i].SetActive(false);
        }
    }

    public void PlayEffect(Vector3 position, float timeBeforeDie)
    {
        foreach (var effect in effectsPool)
        {
            if (!effect.activeInHierarchy)
            {
                effect.transform.position = position;
                effect.SetActive(true);
                invoker.StartCoroutine(effect.SetActive(false, timeBeforeDie));
                return;
            }
        }
        return;
    }
}
