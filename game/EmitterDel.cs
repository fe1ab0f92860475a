/*
 * Destroys its own game object once its particle system reports no live particles, checking every
 * frame.
 */
using UnityEngine;

public class EmitterDel : MonoBehaviour
{
    ParticleSystem particleSys;

    void Start()
    {
        particleSys = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if(!particleSys.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
