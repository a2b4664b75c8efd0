/*
 * Tracks a timed span as UTC start and end instants. Each read derives activity, total and
 * remaining seconds and progress from the current clock. The internal Set overloads place the span
 * either relative to now or from a given start. Spans under 0.1 s fall back to Reset.
 */
using System;

namespace ThePit.Logic
{
	public class PitTimeComponent
	{
		DateTime _startTimeUtc;
		DateTime _endTimeUtc;

		#region Logic

		/// <summary>
		/// Unset fields equal DateTime.MinValue, so a new or reset component reports inactive.
		/// </summary>
		public bool IsActive { get { return DateTime.UtcNow < _endTimeUtc; } }

		public DateTime StartTimeUtc { get { return _startTimeUtc; } }
		public DateTime EndTimeUtc { get { return _endTimeUtc; } }
		public float TotalSeconds { get { return (float)(_endTimeUtc - _startTimeUtc).TotalSeconds; } }
		public float RemainingSeconds {
			get
			{
				DateTime now = DateTime.UtcNow;
				if (now >= _endTimeUtc)
					return 0f;
				return (float)(_endTimeUtc - now).TotalSeconds;
			}
		}
		/// <summary>
		/// Returns the fraction complete, rising from 0 toward 1, and returns 1
		/// once finished or empty. With 60s total and 15s left it returns 0.75.
		/// </summary>
		public float PercentComplete
		{
			get
			{
				float total = TotalSeconds;
				// Treats a zero or near-zero span as complete, which also keeps the division below
				// from using a zero total.
				if (total <= 1e-06f)
					return 1f;
				float remaining = RemainingSeconds;
				if (remaining <= 1e-06f)
					return 1f;
				return 1f - remaining / total;
			}
		}

		internal void Reset()
		{
			_startTimeUtc = DateTime.MinValue;
			_endTimeUtc = DateTime.MinValue;
		}

		internal void Set(double totalSeconds)
		{
			// Total equals remaining here, so the span starts now.
			Set(totalSeconds, totalSeconds);
		}
		internal void Set(double totalSeconds, double remainingSeconds)
		{
			// Both values must be at least 0.1 s, or the span is cleared. With 60 total and 15
			// remaining, the end falls 15 s from now and the start 45 s ago, so PercentComplete
			// reads 0.75.
			if (totalSeconds >= 0.1 && remainingSeconds >= 0.1)
			{
				_endTimeUtc = DateTime.UtcNow.AddSeconds(remainingSeconds);
				_startTimeUtc = _endTimeUtc.AddSeconds(-totalSeconds);
			}
			else
				Reset();
		}

		internal void Set(DateTime startTimeUtc, double totalSeconds)
		{
			if (totalSeconds >= 0.1)
			{
				_startTimeUtc = startTimeUtc;
				_endTimeUtc = startTimeUtc.AddSeconds(totalSeconds);
			}
			else
				Reset();
		}
		/// <summary>
		/// Takes both instants as given, without the 0.1 s minimum the other overloads apply.
		/// </summary>
		internal void Set(DateTime startTimeUtc, DateTime endTimeUtc)
		{
			_startTimeUtc = startTimeUtc;
			_endTimeUtc = endTimeUtc;
		}

		#endregion
	}
}
