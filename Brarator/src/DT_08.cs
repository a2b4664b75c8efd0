/*
 * On start, sets the attached Animation to ping-pong wrapping and plays its "blade_col3" clip.
 */
using System;
using UnityEngine;

[Serializable]
public class DT_08 : MonoBehaviour
{
	public DT_08 ()
	{
	}

	public void Start ()
	{
		gameObject.GetComponent<Animation>().wrapMode = WrapMode.PingPong;
		gameObject.GetComponent<Animation>().Play("blade_col3");
	}

	public void Main ()
	{
	}
}
