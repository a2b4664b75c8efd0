/*
 * Drives the login screen: account and password fields, a remember-password toggle, a
 * create-account prompt, a fading background picture, and a message of the day downloaded from
 * config.MotdUrl. OnPanelShow fills the fields from the saved login config. OnPanelUpdate
 * sanitises the account name and animates the fade each frame. A coroutine started in OnPanelStart
 * keeps reloading the message until the panel is destroyed. The background picture is only loaded
 * once the create-account prompt has been closed, either now or in an earlier session.
 */
using System.Collections;
using NUtility.Shared;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MotdPanel : DirePanelBase
{
	public GameObject DevelopmentServerWarning;
	public GameObject CreateAccountPromptDialog;
	public SbTextInput SbAccountInput;
	public SbTextInput SbPasswordInput;
	public ScrollRect MotdScroll;
	public Image RememberPasswordForeground;
	public TextMeshProUGUI RememberPasswordText;
	public TextMeshProUGUI MotdText;
	public TextMeshProUGUI VersionText;
	public Image BackgroundImage;
	public Image Fade;
	public string[] BackgroundImagePaths;
	public string FirstLoadBackgroundImagePath;

    /// <summary>
    /// Cleared in OnPanelDestroy so that the polling loop in LoadMotdFile ends.
    /// </summary>
    private bool _isRunning = true;
	private static readonly Color32 COLOR_TRANSPARENT = new Color32(0x00, 0x00, 0x00, 0x00);
	/// <summary>
	/// Black with alpha 0xDC, the darkest the fade overlay reaches.
	/// </summary>
	private static readonly Color32 COLOR_FADE_TO_MAX = new Color32(0x00, 0x00, 0x00, 0xDC);

	public string AccountText
	{
		get { return SbAccountInput.Text; }
		set { SbAccountInput.Text = value; }
	}

	public string PasswordText
	{
		get { return SbPasswordInput.Text; }
		set { SbPasswordInput.Text = value; }
	}


	/// <summary>
	/// Loads a background sprite once. If a sprite is already set, this only resets the overlay. A
	/// missing resource leaves the background unset. Any exception is logged and the picture is
	/// hidden.
	/// </summary>
	private void BeginBackgroundFade()
	{
		try
		{
			Fade.color = COLOR_TRANSPARENT;

			if (BackgroundImage.sprite != null)
			{
				return;
			}

			var path = GetBackgroundImagePath();
			var sprite = Resources.Load<Sprite>(path);

			if (sprite == null)
			{
				return;
			}

			BackgroundImage.sprite = sprite;
			BackgroundImage.color = Color.white;
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
			BackgroundImage.color = COLOR_TRANSPARENT;
		}
	}

	private string GetBackgroundImagePath()
	{
		var totalLogins = SbConfigManager.GetTotalLogins();

		// Zero logins means a first run, which always gets the dedicated picture; later runs pick
		// a random path from BackgroundImagePaths.
		if (totalLogins <= 0)
		{
			return FirstLoadBackgroundImagePath;
		}

		return RNG.Random(BackgroundImagePaths);
	}

	internal override void OnEscapePressed()
	{
		this.DirePanelBase_Settings(false);
	}

	internal override void OnTabPressed(SbTextInput activeInput)
	{
		// Tab switches focus between the two fields; from anywhere else it goes to the account
		// field.
		if (activeInput == SbAccountInput)
		{
			SbPasswordInput.ActivateInput();
		}
		else
		{
			SbAccountInput.ActivateInput();
		}
	}

	protected override void OnPanelAwake()
    {
		SbBehaviour.Disable(CreateAccountPromptDialog);
		SbBehaviour.Disable(DevelopmentServerWarning);
		Fade.color = COLOR_TRANSPARENT;
		BackgroundImage.color = COLOR_TRANSPARENT;
	}

	protected override void OnPanelStart()
	{
        VersionText.text = SbConfigManager.ClientVersionIdentity;

        SetMotd("Loading the Message of the Day...\n\nCheck your network connection if this fails!");

        StartCoroutine(LoadMotdFile());
    }

	protected override void OnPanelDestroy()
	{
		_isRunning = false;
    }

	protected override void OnPanelShow()
	{
		var config = SbConfigManager.GetLoginConfig();

		if (config != null)
		{
			if (config.ClosedCreateAccountPrompt)
			{
				BeginBackgroundFade();
				SbBehaviour.Disable(CreateAccountPromptDialog);
			}
			else
			{
				SbBehaviour.Enable(CreateAccountPromptDialog, false);
			}

			UiManager.SetUiToggleButton(RememberPasswordForeground, RememberPasswordText, config.RememberPassword, false);
			AccountText = config.LastName;

			// The stored password is restored only when remembering is on and a last account name
			// exists; otherwise the field is cleared.
			if (config.RememberPassword && string.IsNullOrEmpty(config.LastName) == false)
			{
				PasswordText = SbConfigManager.GetLastPassword();
			}
			else
			{
				PasswordText = string.Empty;
			}
		}
		else
		{
			SbBehaviour.Enable(CreateAccountPromptDialog, false);
			AccountText = string.Empty;
			PasswordText = string.Empty;
		}
	}

	protected override void OnPanelHide()
	{
	}

	protected override void OnPanelUpdate()
    {
	    var config = SbConfigManager.GetLoginConfig();
        // With no saved config the toggle shows as checked.
        UiManager.SetUiToggleButton(RememberPasswordForeground, RememberPasswordText, config == null || config.RememberPassword, false);

        var oldName = SbAccountInput.Text;
        var newName = RegexHelper.StripToAlphaNumericSpecial(oldName, false);

        // The text is assigned back only when stripping changed it, so unchanged input isn't
        // rewritten every frame.
        if (string.Equals(oldName, newName) == false)
        {
            SbAccountInput.Text = newName;
        }

        SbBehaviour.SetEnabled(DevelopmentServerWarning, ClientManager.NextLoginTestServer);

        if (BackgroundImage.sprite != null)
        {
			// Each frame the overlay moves deltaTime/2 of the remaining way toward
			// COLOR_FADE_TO_MAX. At 60 frames per second that is about 0.8 percent per frame, so
			// the darkening eases in over several seconds.
			Fade.color = Color.Lerp(Fade.color, COLOR_FADE_TO_MAX, Time.deltaTime / 2);
			BackgroundImage.color = Color.white;
		}
		else
		{
			Fade.color = COLOR_TRANSPARENT;
			BackgroundImage.color = COLOR_TRANSPARENT;
		}
	}


    /*
     * COROUTINES
     */

    private IEnumerator LoadMotdFile()
    {
        // The time before which no new request is made; 0 lets the first check after the initial
        // half-second wait query at once.
        float nextQueryTime = 0;

        while (_isRunning)
        {
            // Polls twice a second. Each check below skips the current pass rather than ending the
            // loop.
            yield return new WaitForSeconds(0.5f);

            if (gameObject.activeSelf == false)
            {
                continue;
            }

            if (Time.time < nextQueryTime)
            {
                continue;
            }

            var clientManager = SbManager<ClientManager>.Instance;

            if (clientManager == null || clientManager.IsAppPaused)
            {
                continue;
            }

            var config = SbManager<SbConfigManager>.Instance;

            if (config == null)
            {
                continue;
            }

            var url = config.MotdUrl.ToLower();

            using (var www = new WWW(url))
            {
                yield return www;

                // After a failure the request is retried in 5 seconds; after a success the text is
                // refreshed every 60.
                if (string.IsNullOrEmpty(www.error) == false)
                {
                    Debug.LogError("Failed to load MOTD: " + www.error);
                    SetMotd("Error loading the Message of the Day!\n\nCheck your network connection and re-load the game!");
                    nextQueryTime = Time.time + 5;
                }
                else
                {
                    SetMotd(www.text);
                    nextQueryTime = Time.time + 60;
                }

                yield return new WaitForSeconds(0.1f);
            }
        }
    }


    /*
     * CALLBACKS
     */

    public void OnClick_CloseCreateAccountPrompt()
	{
		BeginBackgroundFade();
		SbBehaviour.Disable(CreateAccountPromptDialog);

		var config = SbConfigManager.GetLoginConfig();

		if (config != null)
		{
			config.ClosedCreateAccountPrompt = true;
		}

		SbConfigManager.Save();
	}

	public void OnClick_RememberPassword()
	{
		var isChecked = SbConfigManager.ToggleRememberPassword();
		UiManager.SetUiToggleButton(RememberPasswordForeground, RememberPasswordText, isChecked, false);
	}

	public void OnClick_Login()
	{
		SbManager<ClientManager>.Instance.Login(AccountText, PasswordText);
	}

	public void OnClick_NewAccount()
	{
		PanelManager.ShowPanel<NewAccountPanel>();
		OnClick_CloseCreateAccountPrompt();
	}

	public void OnClick_ForgotPassword()
	{
		PanelManager.ShowPanel<ResetPasswordPanel>();
	}

	public void OnClick_PreDownload()
	{
		PopupManager.Show("Not Implemented", "Asset pre-download feature coming soon!");
	}

    private void SetMotd(string text)
    {
        // Unchanged text returns early, so a periodic reload doesn't jump the scroll view back to
        // the top.
        if (string.Equals(MotdText.text, text))
        {
            return;
        }

        MotdScroll.verticalNormalizedPosition = 1;
        MotdText.text = text;
    }
}
