/*
 * Coordinates keyboard handling between UI components: hotkeys are blocked while an SbTextInput is
 * selected and for three seconds after focus changes, and one sender at a time can claim Escape,
 * Enter and Tab for a short frame window.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarator.Unity
{
	public static class SbKeyInput
	{
		private static object _lockObject;

		private static int _lockFrame;

		private static bool _lockEscapeKey;

		private static float _nextHotkeyAllowedTime = 0f;

		public static bool HotkeysAllowed
		{
			get
			{
				return (SbKeyInput.ActiveInput == null)
				     ? Time.time >= _nextHotkeyAllowedTime
				     : false; // Disable hotkeys while input field is selected
			}
		}

		public static SbTextInput ActiveInput
		{
			get
			{
				if (EventSystem.current == null)
				{
					throw new Exception("EventSystem is null");
				}

				var eventSystem = EventSystem.current.currentSelectedGameObject;

				return (eventSystem == null)
				     ? null
				     : eventSystem.GetComponent<SbTextInput>();
			}
		}

		internal static void SetActiveInput(SbTextInput input)
		{
			var current = ActiveInput;

			if (current == input) return;

			_nextHotkeyAllowedTime = Time.time + 3f;

			if (input == null)
			{
				EventSystem.current.SetSelectedGameObject(null, null);
			}
			else
			{
				EventSystem.current.SetSelectedGameObject(input.gameObject, null);
			}

			if (current != null)
			{
				current.DeactivateInput();
			}
		}

		public static bool HasLock(object sender)
		{
			return _lockFrame > Time.frameCount && _lockObject == sender;
		}

		public static bool CanTestKeys(object sender)
		{
			// Expired locks are cleared here, so a stale owner stops blocking others once its
			// window passes.
			if (_lockFrame <= Time.frameCount)
			{
				_lockObject = null;
				_lockEscapeKey = false;
			}

			return _lockObject == null || _lockObject == sender;
		}

		public static bool GetEscapeKeyDown(object sender)
		{
			// Any sender may read Escape unless the lock holder reserved it.
			return (_lockEscapeKey == false || CanTestKeys(sender)) &&
				Input.GetKeyDown(KeyCode.Escape);
		}

		public static bool GetEnterDown(object sender)
		{
			return CanTestKeys(sender) &&
				(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter));
		}

		public static bool GetTabDown(object sender)
		{
			return CanTestKeys(sender) &&
				Input.GetKeyDown(KeyCode.Tab);
		}

		/// <summary>
		/// A lock covers the current and next frame, expiring when frameCount reaches now+2.
		/// Locking again in the same frame throws, so a holder can renew at most once per frame, or
		/// end early with ReleaseLock.
		/// </summary>
		public static void LockThisFrame(object sender, bool lockEscapeKey)
		{
			var requestedLockFrame = Time.frameCount + 2;

			if (_lockFrame >= requestedLockFrame)
			{
				throw new Exception(sender + " tried to lock input when it was already locked");
			}

			_lockObject = sender;
			_lockFrame = requestedLockFrame;
			_lockEscapeKey = lockEscapeKey;
		}

		public static void ReleaseLock(object sender)
		{
			if (_lockObject != sender) return;
			
			_lockObject = null;
			_lockFrame = int.MinValue;
			_lockEscapeKey = false;
		}
	}
}
