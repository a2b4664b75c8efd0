/*
 * Exposes the sibling Slider's value as a percentage clamped to 0–100, and fetches the slider
 * lazily on the first read or write.
 */
using NUtility.Shared;
using Brarator.Unity;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class UiBar : SbBehaviour
{
	private Slider _slider;

	public float Percent
	{
		get
		{
			if (_slider == null)
			{
				_slider = GetComponent<Slider>();
			}

			return _slider.value;
		}
		set
		{
			if (value < 0)
			{
				value = 0;
			}
			else if (value > 100)
			{
				value = 100;
			}

			if (_slider == null)
			{
				_slider = GetComponent<Slider>();
			}

			// Skips the write when the values are nearly equal, so tiny float differences do not
			// reassign the slider.
			if (!value.NearEquals(_slider.value))
			{
				_slider.value = value;
			}
		}
	}
}
