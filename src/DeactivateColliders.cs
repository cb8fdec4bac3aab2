/*
 * Deactivates and logs objects that hit this one: any object when targetNames is empty, otherwise
 * those whose name contains a listed fragment.
 */
using UnityEngine;

public class DeactivateColliders : MonoBehaviour
{
    public string[] targetNames;

    void OnCollisionEnter(Collision collision)
    {
        if (targetNames.Length == 0)
        {
            collision.gameObject.SetActive(false);
            Debug.Log("DeactivateColliders: " + collision.gameObject.name);
        }
        foreach (string targetName in targetNames)
        {
            // A name containing several fragments is deactivated and logged once per match.
            if (collision.gameObject.name.Contains(targetName))
            {
                collision.gameObject.SetActive(false);
                Debug.Log("DeactivateColliders: " + collision.gameObject.name);
            }
        }
    }
}
