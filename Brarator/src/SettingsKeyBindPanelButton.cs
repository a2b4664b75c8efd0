/*
 * One row of the key binding list: it shows a binding's label and key, and on click captures the
 * next key pressed to rebind it. While waiting, Update locks key input to this row each frame, and
 * the UI stays blocked with a message. Waiting ends on a captured key, a cancel key, or after 5
 * seconds. StopWaitingForKey then removes the block and releases the lock.
 */
using Brarator.Unity;
using System.Linq;
using System.Collections.Generic;
using NUtility.Shared;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SettingsKeyBindPanelButton : SbBehaviour
{
	public TextMeshProUGUI BindNameText;

	public Image KeyButtonForeground;

	public TextMeshProUGUI KeyNameText;

	private KeyBinding _binding;

	private bool _waitingForKey;

	private float _waitForKeyTimeout;

	/// <summary>
	/// Every KeyCode can be captured except Escape, both Enter keys, Tab, and the left and right
	/// mouse buttons. Escape, Enter and Tab are checked as cancel keys in Update instead.
	/// </summary>
	private static readonly HashSet<KeyCode> _allKeys = new HashSet<KeyCode>(EnumUtil.GetValues<KeyCode>().Where((KeyCode o) => o != KeyCode.Escape && o != KeyCode.KeypadEnter && o != KeyCode.Return && o != KeyCode.Tab && o != KeyCode.Mouse0 && o != KeyCode.Mouse1));

	/// <summary>
	/// This is called on Awake and on disable, so a pooled row disabled by the list comes back
	/// blank until Set fills it again.
	/// </summary>
	private void Reset()
	{
		_waitingForKey = false;
		_waitForKeyTimeout = 0f;
		_binding = null;
		BindNameText.text = string.Empty;
		KeyNameText.text = string.Empty;
	}

	private void Awake()
	{
		Reset();
	}

	private void OnDisable()
	{
		Reset();
	}

	public void Set(KeyBinding value)
	{
		_binding = value;
		Enable();
		BindNameText.text = value.Name;
		if (string.IsNullOrEmpty(value.Context))
		{
			BindNameText.text = value.Name;
		}
		else
		{
			BindNameText.text = value.Context + ": " + value.Name;
		}
		KeyNameText.text = GetKeyName(value.Key);
		// The key button shows on only for editable bindings that have a key, so display-only and
		// unbound entries look off.
		UiManager.SetUiToggleButton(KeyButtonForeground, KeyNameText, !_binding.DisplayOnly && _binding.Key != KeyCode.None);
	}

	public void OnClick_KeyInput()
	{
		// Display-only bindings ignore clicks and never enter the waiting state.
		if (!_binding.DisplayOnly)
		{
			StartWaitingForKey();
		}
	}

	private void Update()
	{
		if (!_waitingForKey)
		{
			return;
		}
		// The lock is renewed every frame while waiting and released in StopWaitingForKey.
		SbKeyInput.LockThisFrame(this, true);
		if (Time.time >= _waitForKeyTimeout || SbKeyInput.GetEscapeKeyDown(this) || SbKeyInput.GetEnterDown(this) || SbKeyInput.GetTabDown(this))
		{
			StopWaitingForKey();
			return;
		}
		// Input.GetKey reports held keys, so a key already held when waiting starts is captured at
		// once. If several keys are held, the first one in the set's enumeration order wins.
		foreach (KeyCode item in _allKeys)
		{
			if (Input.GetKey(item))
			{
				UiManager.ChangeKeybind(_binding, item);
				StopWaitingForKey();
				break;
			}
		}
	}

	private void StartWaitingForKey()
	{
		_waitingForKey = true;
		// The capture window is 5 seconds from the click, after which Update cancels it.
		_waitForKeyTimeout = Time.time + 5f;
		string message = ((!string.IsNullOrEmpty(_binding.Context)) ? ("Set Input Key\n" + _binding.Context + " - " + _binding.Name) : ("Set Input Key\n" + _binding.Name));
		PopupManager.BlockUi(message);
	}

	private void StopWaitingForKey()
	{
		_waitingForKey = false;
		_waitForKeyTimeout = 0f;
		PopupManager.UnblockUi();
		SbKeyInput.ReleaseLock(this);
	}

	private static string GetKeyName(KeyCode key)
	{
		return key switch
		{
			KeyCode.Alpha0 => "0", 
			KeyCode.Alpha1 => "1", 
			KeyCode.Alpha2 => "2", 
			KeyCode.Alpha3 => "3", 
			KeyCode.Alpha4 => "4", 
			KeyCode.Alpha5 => "5", 
			KeyCode.Alpha6 => "6", 
			KeyCode.Alpha7 => "7", 
			KeyCode.Alpha8 => "8", 
			KeyCode.Alpha9 => "9", 
			KeyCode.Return => "Enter", 
			KeyCode.KeypadEnter => "Enter", 
			KeyCode.Mouse0 => "Left Mouse", 
			KeyCode.Mouse1 => "Right Mouse", 
			KeyCode.Mouse2 => "Middle Mouse", 
			_ => key.ToString(), 
		};
	}
}
