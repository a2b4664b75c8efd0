/*
 * Runs the graphics settings screen. Refresh repaints every row from the shared QualityConfig when
 * the panel is shown and again every frame, so the handlers only change and save the config.
 * Rendering-related changes call SbConfigManager.Save and then ApplyQualitySettings, while
 * interface size and zoom speed are only saved. The resolution and orientation buttons open a
 * SelectTextListPanel. Each option in that list carries its value in State, which the static
 * callbacks cast back when an option is chosen.
 */
using Brarator;
using Brarator.Unity;
using System;
using System.Linq;
using ThePit.Logic.Client;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SettingsGraphicsPanel : DirePanelBase
{
	public Image VeryLowQualityForeground;

	public Image LowQualityForeground;

	public Image MidQualityForeground;

	public Image HighQualityForeground;

	public TextMeshProUGUI VeryLowQualityText;

	public TextMeshProUGUI LowQualityText;

	public TextMeshProUGUI MidQualityText;

	public TextMeshProUGUI HighQualityText;

	public TextMeshProUGUI ResolutionText;

	public Image BatterySaverForeground;

	public TextMeshProUGUI BatterySaverText;

	public Image FullScreenModeForeground;

	public TextMeshProUGUI FullScreenModeText;

	public Image ShadowToggleForeground;

	public TextMeshProUGUI ShadowToggleText;

	public Image EffectsToggleForeground;

	public TextMeshProUGUI EffectsToggleText;

	public TextMeshProUGUI UiScaleText;

	public TextMeshProUGUI ZoomSpeedText;

	internal override void OnEscapePressed()
	{
		OnClick_GoBackToSettings();
	}

	protected override void OnPanelAwake()
	{
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelShow()
	{
		Refresh();
	}

	protected override void OnPanelHide()
	{
	}

	protected override void OnPanelUpdate()
	{
		Refresh();
	}

	private void Refresh()
	{
		QualityConfig quality = SbConfigManager.GetQuality();
		// With no quality config nothing is repainted, and the rows stay as they were last drawn.
		if (quality != null)
		{
			// The four quality rows act as a radio group: at most one is on, the one equal to
			// quality.Value.
			UiManager.SetUiToggleButton(VeryLowQualityForeground, VeryLowQualityText, quality.Value == SbQualityLevel.OFF);
			UiManager.SetUiToggleButton(LowQualityForeground, LowQualityText, quality.Value == SbQualityLevel.LOW);
			UiManager.SetUiToggleButton(MidQualityForeground, MidQualityText, quality.Value == SbQualityLevel.MID);
			UiManager.SetUiToggleButton(HighQualityForeground, HighQualityText, quality.Value == SbQualityLevel.MAX);
			// The full screen state is read from Screen directly rather than from the config.
			UiManager.SetUiToggleButton(FullScreenModeForeground, FullScreenModeText, Screen.fullScreen);
			UiManager.SetUiToggleButton(BatterySaverForeground, BatterySaverText, quality.BatterySaverMode);
			UiManager.SetUiToggleButton(ShadowToggleForeground, ShadowToggleText, quality.Shadows);
			UiManager.SetUiToggleButton(EffectsToggleForeground, EffectsToggleText, quality.CameraEffects);
			// Mobile shows the orientation name here, and desktop shows the current pixel size,
			// for example "1920 x 1080".
			if (SbConfigManager.IS_MOBILE)
			{
				ResolutionText.text = "- Orientation -\n" + GetName(Screen.orientation);
			}
			else
			{
				ResolutionText.text = $"- Resolution -\n{Screen.width} x {Screen.height}";
			}
			// The value is shown to one decimal place, so a stored 1.2999 displays as 1.3.
			UiScaleText.text = quality.CanvasScale.ToString("0.0") + "\nInterface Size";
			ZoomSpeedText.text = quality.PinchZoomSpeed.ToString("0.0") + "\nPinch Zoom Speed";
		}
	}

	public void OnClick_GoBackToSettings()
	{
		Hide();
		PanelManager.ShowPanel<SettingsPanel>();
	}

	public void SetQualityVeryLow()
	{
		SetQuality(SbQualityLevel.OFF);
	}

	public void SetQualityLow()
	{
		SetQuality(SbQualityLevel.LOW);
	}

	public void SetQualityMid()
	{
		SetQuality(SbQualityLevel.MID);
	}

	public void SetQualityMax()
	{
		SetQuality(SbQualityLevel.MAX);
	}

	public void SetQuality(SbQualityLevel value)
	{
		QualityConfig quality = SbConfigManager.GetQuality();
		// Choosing the level already set does nothing, so no save or reapply happens.
		if (quality != null && quality.Value != value)
		{
			quality.Value = value;
			// On mobile, picking LOW or any level ordered before it in the enum also turns off
			// shadows and camera effects. Higher levels leave those two flags as they were.
			if (SbConfigManager.IS_MOBILE && value <= SbQualityLevel.LOW)
			{
				quality.Shadows = false;
				quality.CameraEffects = false;
			}
			SbConfigManager.Save();
			SbConfigManager.ApplyQualitySettings();
		}
	}

	public void OnClick_ToggleBatterySaver()
	{
		// Quality is reached through the config object here, so a missing config skips the toggle
		// entirely.
		QualityConfig quality = SbConfigManager.GetConfig()?.Quality;
		if (quality != null)
		{
			quality.BatterySaverMode = !quality.BatterySaverMode;
			SbConfigManager.Save();
			// The notice appears only when the mode is turned on.
			if (quality.BatterySaverMode)
			{
				PopupManager.Show("Battery Saver Mode", "Environment maps will now load as an empty scene!");
			}
		}
	}

	public void OnClick_ToggleWindowMode()
	{
		// On desktop the window mode is changed only through Screen. On mobile the new state is
		// also stored as MobileFullScreen and saved.
		Screen.fullScreen = !Screen.fullScreen;
		if (SbConfigManager.IS_MOBILE)
		{
			ClientConfig config = SbConfigManager.GetConfig();
			config.MobileFullScreen = Screen.fullScreen;
			SbConfigManager.Save();
		}
	}

	public void OnClick_ToggleShadows()
	{
		QualityConfig quality = SbConfigManager.GetQuality();
		quality.Shadows = !quality.Shadows;
		SbConfigManager.Save();
		SbConfigManager.ApplyQualitySettings();
	}

	public void OnClick_ToggleCameraEffects()
	{
		QualityConfig quality = SbConfigManager.GetQuality();
		quality.CameraEffects = !quality.CameraEffects;
		SbConfigManager.Save();
		SbConfigManager.ApplyQualitySettings();
		// This is checked after saving and applying, so the warning shows only when effects were
		// just turned on while on mobile.
		if (quality.CameraEffects && SbConfigManager.IS_MOBILE)
		{
			PopupManager.Show("Performance Warning", "Camera Effects are not optimized for mobile!\nYou might experience battery drain and visual bugs.\n(Some devices will not have any issues)");
		}
	}

	public void OnClick_Orientation()
	{
		// Each of the orientation and resolution handlers hands off to the other on the wrong
		// platform. As a result, mobile always gets the orientation list and desktop the
		// resolution list.
		if (SbConfigManager.IS_MOBILE)
		{
			ScreenOrientation orientation = Screen.orientation;
			// Each option stores its orientation in State and is marked current when it equals the
			// screen's present orientation.
			SelectTextOption[] options = new SelectTextOption[5]
			{
				CreateOrientationOption(ScreenOrientation.AutoRotation, orientation),
				CreateOrientationOption(ScreenOrientation.Portrait, orientation),
				CreateOrientationOption(ScreenOrientation.PortraitUpsideDown, orientation),
				CreateOrientationOption(ScreenOrientation.LandscapeLeft, orientation),
				CreateOrientationOption(ScreenOrientation.LandscapeRight, orientation)
			};
			PanelManager.ShowPanel<SelectTextListPanel>().Set("Screen Orientation", options, OnSelectOrientation, null);
		}
		else
		{
			OnClick_Resolution();
		}
	}

	public void OnClick_Resolution()
	{
		if (!SbConfigManager.IS_MOBILE)
		{
			// The resolutions are listed in the reverse of the order Screen.resolutions returns
			// them.
			Resolution[] resolutions = Screen.resolutions.Reverse().ToArray();
			SelectTextOption[] options = new SelectTextOption[resolutions.Length];
			int height = Screen.height;
			int width = Screen.width;
			for (int i = 0; i < resolutions.Length; i++)
			{
				Resolution resolution = resolutions[i];
				// The match uses width and height only, so entries that differ just in refresh
				// rate are all marked current.
				bool isCurrent = resolution.width == width && resolution.height == height;
				options[i] = new SelectTextOption(resolution.width + " x " + resolution.height, null, resolution, isCurrent);
			}
			SelectTextListPanel selectTextListPanel = PanelManager.ShowPanel<SelectTextListPanel>();
			selectTextListPanel.Set("Screen Resolution", options, OnSetScreenResolution, null);
		}
		else
		{
			OnClick_Orientation();
		}
	}

	public void OnClick_UiScaleUp()
	{
		ChangeUiScale(0.1f);
	}

	public void OnClick_UiScaleDown()
	{
		ChangeUiScale(-0.1f);
	}

	public void OnClick_ZoomSpeedUp()
	{
		ChangeZoomSpeed(0.1f);
	}

	public void OnClick_ZoomSpeedDown()
	{
		ChangeZoomSpeed(-0.1f);
	}

	private static void ChangeUiScale(float delta)
	{
		QualityConfig quality = SbConfigManager.GetQuality();
		// The scale is clamped to 0.8 through 3. For example, 0.85 minus 0.1 gives 0.75, stored as
		// 0.8, and 2.95 plus 0.1 gives 3.05, stored as 3.
		float scale = quality.CanvasScale + delta;
		if (scale <= 0.8f)
		{
			scale = 0.8f;
		}
		if (scale >= 3f)
		{
			scale = 3f;
		}
		quality.CanvasScale = scale;
		SbConfigManager.Save();
	}

	private static void ChangeZoomSpeed(float delta)
	{
		QualityConfig quality = SbConfigManager.GetQuality();
		// The speed is clamped to 0.1 through 3 the same way. For example, 0.15 minus 0.1 gives
		// 0.05, stored as 0.1.
		float speed = quality.PinchZoomSpeed + delta;
		if (speed <= 0.1f)
		{
			speed = 0.1f;
		}
		if (speed >= 3f)
		{
			speed = 3f;
		}
		quality.PinchZoomSpeed = speed;
		SbConfigManager.Save();
	}

	private static void OnSelectOrientation(ISelectTextOption option)
	{
		QualityConfig quality = SbConfigManager.GetQuality();
		// State holds the ScreenOrientation that CreateOrientationOption put there. It is stored
		// in the config, saved, then applied.
		quality.Orientation = (ScreenOrientation)option.State;
		SbConfigManager.Save();
		SbConfigManager.ApplyQualitySettings();
	}

	private static SelectTextOption CreateOrientationOption(ScreenOrientation orientation, ScreenOrientation current)
	{
		return new SelectTextOption(GetName(orientation), null, orientation, current == orientation);
	}

	private static void OnSetScreenResolution(ISelectTextOption option)
	{
		Resolution resolution = (Resolution)option.State;
		// The current full screen flag is kept while the size changes, and the new size is not
		// written to the config here.
		Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
	}

	private static string GetName(ScreenOrientation orientation)
	{
		// On desktop this label is returned whatever the orientation value. The switch names only
		// the five orientations offered in the orientation list.
		if (!SbConfigManager.IS_MOBILE)
		{
			return "Desktop PC";
		}
		switch (orientation)
		{
			case ScreenOrientation.AutoRotation:
				return "Auto Rotate";
			case ScreenOrientation.LandscapeRight:
				return "Landscape Reversed";
			case ScreenOrientation.LandscapeLeft:
				return "Landscape";
			case ScreenOrientation.PortraitUpsideDown:
				return "Portrait Reversed";
			case ScreenOrientation.Portrait:
				return "Portrait";
			default:
				return "Unknown";
		}
	}
}
