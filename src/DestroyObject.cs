/*
 * Removes this component's whole GameObject when another script or an event callback calls
 * Destroy.
 */
using UnityEngine;

public class DestroyObject: MonoBehaviour
{
    public void Destroy()
    {
		Object.Destroy(gameObject);
    }
}
