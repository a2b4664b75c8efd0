/*
 * On start, switches this object's Animation to ping-pong so clips run forward then back, then
 * plays "trunk_col3" and "trunk3".
 */
using System;
using UnityEngine;

[Serializable]
public class DT_07 : MonoBehaviour
{
	public DT_07 ()
	{
	}

	public void Start ()
	{
		gameObject.GetComponent<Animation>().wrapMode = WrapMode.PingPong;
		gameObject.GetComponent<Animation>().Play("trunk_col3");
		gameObject.GetComponent<Animation>().Play("trunk3");
	}

	public void Main ()
	{
	}
}
