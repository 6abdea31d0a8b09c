/*
 * Checks about once a second whether the particle system and its children are still alive, then
 * either deactivates or destroys the object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    IEnumerator CheckIfAlive ()
    {
        yield return new WaitForSeconds(0.5f);

        if (GetComponent<ParticleSystem>().IsAlive(true))
        {
            yield return new WaitForSeconds(0.5f);
            // Waits 0.5 s here and 0.5 s at the start of the new coroutine, so checks are about 1
            // s apart.
            StartCoroutine("CheckIfAlive");
        }
        else
        {
            if (OnlyDeactivate)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                GameObject.Destroy(this.gameObject);
            }
        }
    }
   
    /// <summary>
    /// Starts the check on every activation, so a deactivated object that is re-enabled is checked
    /// again.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

}
