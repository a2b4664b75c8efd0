/*
 * On start, sets the attached Animation to ping-pong wrapping and plays its "blade2" clip.
 */
using System;
using UnityEngine;

[Serializable]
public class DT_05 : MonoBehaviour
{
	public DT_05 ()
	{
	}

	public void Start ()
	{
		gameObject.GetComponent<Animation>().wrapMode = WrapMode.PingPong;
		gameObject.GetComponent<Animation>().Play("blade2");
	}

	public void Main ()
	{
	}
}
