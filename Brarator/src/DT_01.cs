/*
 * Sets this object's Animation to ping-pong wrapping on start, then plays its "arm" and "trunk"
 * clips.
 */
using System;
using UnityEngine;

[Serializable]
public class DT_01 : MonoBehaviour
{
	public DT_01 ()
	{
	}

	public void Start ()
	{
		gameObject.GetComponent<Animation>().wrapMode = WrapMode.PingPong;
		gameObject.GetComponent<Animation>().Play("arm");
		gameObject.GetComponent<Animation>().Play("trunk");
	}

	public void Main ()
	{
	}
}
