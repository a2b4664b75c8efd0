/*
 * Keypad panel for entering a non-negative whole number up to a cap, using on-screen digit buttons
 * or keys read through TestKeyInputs. Set supplies the title, callback and cap and starts the
 * value at 0. Submit or Enter hides the panel and passes the value to the callback. Hiding runs
 * Reset, which clears the title, value and callback.
 */
using System;
using TMPro;
using UnityEngine;

public class NumberEntryPanel : DirePanelBase
{
    public TextMeshProUGUI Number;
    public TextMeshProUGUI TitleText;
    private Action<int> _callback;
    private int _maxValue;
    private const int MAX = 999999999;
    private int _value;

    public void Set(string title, Action<int> callback, int maxValue = MAX)
    {
        // A cap of 1 or less becomes 2, and anything above MAX becomes MAX; for example 0 becomes
        // 2 and 2,000,000,000 becomes 999,999,999.
        if (maxValue <= 1)
        {
            maxValue = 2;
        }
        else if (maxValue > MAX)
        {
            maxValue = MAX;
        }

        TitleText.text = title;
        _callback = callback;
        _value = 0;
        _maxValue = maxValue;
        Number.text = _value.ToString("#,0");
    }

    private void Reset()
    {
        Number.text = "0";
        TitleText.text = string.Empty;
        _value = 0;
        _callback = null;
    }

    protected override void OnPanelAwake()
    {
        Reset();
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
    }

    protected override void OnPanelHide()
    {
        Reset();
    }

    protected override void OnPanelUpdate()
    {
    }

    /// <summary>
    /// Handles at most one key per call, checking Backspace or Delete before the digits, and
    /// returns true only when a key was consumed.
    /// </summary>
    public bool TestKeyInputs()
    {
        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete))
        {
            RemoveDigit();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown(KeyCode.Keypad0))
        {
            AddDigit(0);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
        {
            AddDigit(1);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
        {
            AddDigit(2);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
        {
            AddDigit(3);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
        {
            AddDigit(4);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5))
        {
            AddDigit(5);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6))
        {
            AddDigit(6);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7))
        {
            AddDigit(7);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8))
        {
            AddDigit(8);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown(KeyCode.Keypad9))
        {
            AddDigit(9);
        }
        else
        {
            return false;
        }

        return true;
    }

    internal override void OnEnterPressed()
    {
        OnClick_Submit();
    }


    /*
     * CALLBACKS
     */

    public void OnClick_Submit()
    {
        // Both are copied before Hide because the hide hook runs Reset, which would clear the
        // callback and the value.
        var callback = _callback;
        var value = _value;
        Hide();

        if (callback != null)
        {
            callback.Invoke(value);
        }
    }

    public void OnClick_Del()
    {
        RemoveDigit();
    }

    public void OnClick_0()
    {
        AddDigit(0);
    }

    public void OnClick_1()
    {
        AddDigit(1);
    }

    public void OnClick_2()
    {
        AddDigit(2);
    }

    public void OnClick_3()
    {
        AddDigit(3);
    }

    public void OnClick_4()
    {
        AddDigit(4);
    }

    public void OnClick_5()
    {
        AddDigit(5);
    }

    public void OnClick_6()
    {
        AddDigit(6);
    }

    public void OnClick_7()
    {
        AddDigit(7);
    }

    public void OnClick_8()
    {
        AddDigit(8);
    }

    public void OnClick_9()
    {
        AddDigit(9);
    }


    /*
     * SUPPORT
     */

    private void AddDigit(int digit)
    {
        // A result beyond int.MaxValue makes int.Parse throw; the exception is swallowed and the
        // value stays unchanged before clamping.
        try
        {
            // Appends by text: value 12 with digit 3 parses "123" as 123, and value 0 with digit 5
            // parses "05" as 5.
            _value = int.Parse(_value + digit.ToString());
        }
        catch
        {
            //who cares?
        }

        // Clamps to the cap instead of rejecting the digit: with a cap of 500, value 123 and digit
        // 4 give 1234, which is stored as 500.
        if (_value > _maxValue)
        {
            _value = _maxValue;
        }

        Number.text = _value.ToString("#,0");
    }

    private void RemoveDigit()
    {
        // Single digits drop straight to 0.
        if (_value <= 9)
        {
            _value = 0;
            Number.text = "0";
            return;
        }

        var text = _value.ToString();
        // Other values lose their last decimal digit as text, so 1234 becomes 123.
        text = text.Substring(0, text.Length - 1);

        try
        {
            _value = int.Parse(text);
        }
        catch
        {
            //who cares?
        }

        Number.text = _value.ToString("#,0");
    }
}
