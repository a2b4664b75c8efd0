/*
 * On start, switches this object's Animation to ping-pong so clips run forward then back, then
 * plays "blade_col1" and "blade1".
 */
using System;
using UnityEngine;

[Serializable]
public class DT_04 : MonoBehaviour
{
	public DT_04 ()
	{
	}

	public void Start ()
	{
		gameObject.GetComponent<Animation>().wrapMode = WrapMode.PingPong;
		gameObject.GetComponent<Animation>().Play("blade_col1");
		gameObject.GetComponent<Animation>().Play("blade1");
	}

	public void Main ()
	{
	}
}
