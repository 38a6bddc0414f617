/*
 * Empty behaviour whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class TreatScript : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }
}
