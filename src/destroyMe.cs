using UnityEngine;

public class destroyMe : MonoBehaviour
{
    public float deathtimer = 10.0f;

    private float timer ;
    private Transform[] transforms;

    // Start is called before the first frame update
    void Start()
    {
        transforms = GetComponentsInChildren<Transform>();
        // Invoke finds the method by name, so renaming Destroy breaks the timer.
        Invoke("Destroy", deathtimer);
    }

    void Destroy()
    {
        Destroy(gameObject);
    }
}
