/*
 * Removes its GameObject once the ParticleSystem on that object, looked up in Awake, reports that
 * it has stopped; Update checks this every frame.
 */
using UnityEngine;

[System.Serializable]
public class AutoDestroy : MonoBehaviour
{
    public ParticleSystem tmpPtclObj;

    public virtual void Awake()
    {
        tmpPtclObj = (ParticleSystem)gameObject.GetComponent(typeof(ParticleSystem));
    }

    public virtual void Update()
    {
        if (tmpPtclObj.isStopped)
        {
            Destroy(gameObject);
        }
    }

    public virtual void Main()
    {
    }
}
