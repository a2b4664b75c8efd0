/*
 * When any collider enters this object's trigger, plays the "spikes" clip on an object tagged
 * "spikes".
 */
using System;
using UnityEngine;

[Serializable]
public class DT_06 : MonoBehaviour
{
	public DT_06 ()
	{
	}

	public void OnTriggerEnter (Collider obj)
	{
		GameObject go = GameObject.FindWithTag("spikes");
		go.GetComponent<Animation>().Play("spikes");
	}

	public void Main ()
	{
	}
}
