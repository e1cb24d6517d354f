using UnityEngine;

/// <summary>
/// Counts deathtimer down in game time; at zero it deactivates and/or destroys its object.
/// </summary>
public class destroyMe : MonoBehaviour
{
    public float deathtimer;
    public bool SetActive;
    public bool wheels;

    void Update()
    {
        deathtimer -= Time.deltaTime;

        if (deathtimer <= 0)
        {
            if (SetActive)
            {
                gameObject.SetActive(false);
            }
            if (wheels)
            {
                Destroy(gameObject);
            }
        }
    }
}
