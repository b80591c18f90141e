/*
 * Swaps house models by health band, keeping the model for the current band active and the
 * previous one hidden.
 */
using UnityEngine;


public class DamageStages : MonoBehaviour
{
    public float[] healthStages;
    public GameObject[] houses;
    int currentStage;


    private void OnDisable()
    {
        // Disabling always leaves the last model shown, and it becomes the current stage.
        houses[currentStage].SetActive(false);
        houses[houses.Length - 1].SetActive(true);
        currentStage = houses.Length - 1;
    }

    public void UpdateStage(float health)
    {
        if (health < 0)
        {
            health = 0;
        }
        int stage = 0;
        // Thresholds are read in descending order: band i is below entry i and at or above entry
        // i+1. With {100,50,0}, health 30 gives stage 1, while 100 matches no band and falls back
        // to stage 0.
        for (int i = 0; i < healthStages.Length - 1; i++)
        {
            if (health < healthStages[i] && health >= healthStages[i + 1])
            {
                stage = i;
                break;
            }
        }
        if (stage != currentStage)
        {
            Debug.Log(currentStage+"deactivated");
            houses[currentStage].SetActive(false);
            currentStage = stage;
            houses[currentStage].SetActive(true);
        }
    }
}
