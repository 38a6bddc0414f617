/*
 * Drives a car straight ahead across one gMazWid span every pSecs seconds, spinning its wheels and
 * wrapping its position. It hurts the bird whenever the bird is within pCollisionRadius.
 */
using UnityEngine;
using System.Collections;

public class CarScript : MonoBehaviour
{
	public float pSecs = 10f;
	private Vector3 pPos;
	public float pCollisionRadius;
	private Vector3 pMom;
	private float pFrame;
	private Transform[] pWheels;

	void Start () 
	{
		pWheels = new Transform[2];
		pWheels[0] = transform.Find("wheels1");
		pWheels[1] = transform.Find("wheels2");

		
		pPos = transform.position;
		pMom = transform.forward * (GameScript.gMazWid / pSecs);

		if(GameScript.gMultiPlayer)
		{

			// In multiplayer, the car's phase in its pSecs cycle is set from server time so all
			// clients agree. For example, raw 1234 with pSecs 10 moves the car forward 4 seconds'
			// worth.
			long raw = MUSScript.GetServerTime() / 1000;
			float sec = raw % pSecs;
			pPos = pPos + pMom * sec;
		}

		pPos = GameScript.RepeatPos(pPos);
		transform.position = pPos;
	
	}

	void LateUpdate ()
	{
		pFrame = Time.deltaTime;

		float rad = pMom.magnitude * pFrame * 100.0f;

		pWheels[0].Rotate(new Vector3(rad, 0,0), Space.Self);
		pWheels[1].Rotate(new Vector3(rad, 0,0), Space.Self);

		pPos = pPos + pMom * pFrame;
		transform.position = pPos;

	
		pPos = GameScript.RepeatPos(pPos);
		// This check runs every frame, so the bird is hurt again on each frame it stays in range.
		if(goodyScript.IsCloser(transform.position, pCollisionRadius))
		{
			goodyScript.Hurt("got hit by a car");
			Hashtable vals = new Hashtable();
			vals.Add("accident", "car");
			
			if(GameScript.gMultiPlayer)
			{
				MUSScript.SubmitOuch(vals);
			}
		}

	}
}
