/*
 * Destroys the GameObject of every active DestroyAfterAttackConnect Delay seconds after Execute
 * runs. Each instance reacts only once, so repeated Execute calls never restart or stack its
 * timer.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class DestroyAfterAttackConnect : MonoBehaviour
{
	private bool _triggered;
	public float Delay = 3f;

	private void OnAttackConnect()
	{
		if (_triggered)
			return;

		_triggered = true;

		if (gameObject != null)
		{
			Destroy(gameObject, Delay);
		}
	}

	public static void Execute()
	{
		DestroyAfterAttackConnect[] all = FindObjectsOfType<DestroyAfterAttackConnect>();
		if (all != null && all.Length > 0)
		{
			foreach (var instance in all)
			{
				if (instance != null)
				{
					instance.OnAttackConnect();
				}
			}
		}
	}
}
