/*
 * Holds a public accelerating flag; its Start and Update do nothing.
 */
using UnityEngine;

public class Accellerator : MonoBehaviour
{
    public bool accelerating = false;

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}
