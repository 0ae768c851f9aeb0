/*
 * Trigger at a venue end point that reacts only to colliders on its own layer; such colliders must
 * carry PeopleCollision. On layers 18 and 19 it sends the patient back with GoBackWard. On any
 * other layer it passes the patient on, moves it to the Default layer and raises IsEnter, which a
 * restarted coroutine clears.
 */
using System.Collections;
using UnityEngine;

public class VenueEnd : MonoBehaviour
{
    private bool isEnter;
    public bool IsEnter { get { return isEnter; } }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == gameObject.layer)
        {
            if (gameObject.layer == 18 || gameObject.layer == 19)
            {
                other.GetComponent<PeopleCollision>().GoBackWard();
            }
            else
            {
                other.GetComponent<PeopleCollision>().GetIntoNext();
                // Leaving this trigger's layer stops the same patient from being passed on again
                // here, unless the trigger itself is on Default.
                other.gameObject.layer = LayerMask.NameToLayer("Default");
                // IsEnter stays true for 0.5 s after the last patient passes.
                isEnter = true;
                StopAllCoroutines();
                StartCoroutine(ClearEnterLater());
            }
        }
    }

    private IEnumerator ClearEnterLater()
    {
        yield return new WaitForSeconds(0.5f);
        isEnter = false;
    }
}
