/*
 * Each physics step pushes the rigidbody down by forcePower in mode fm, recording vertical
 * velocity before (v1) and after (v2).
 */
using UnityEngine;

public class Forcer : MonoBehaviour
{
	public float forcePower = 1.0f;
	Vector3 tempForce = Vector3.zero;
	public ForceMode fm;
	
	public float v1;
	public float v2;
	
	void FixedUpdate()
	{
		v1 = rigidbody.velocity.y;
		tempForce.y = -forcePower;
		rigidbody.AddForce(tempForce, fm);
		v2 = rigidbody.velocity.y;
	}
}
