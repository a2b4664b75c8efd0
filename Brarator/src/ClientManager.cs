/*
 * Keeps the game's single network client and routes account login, account creation and password
 * reset requests through it. Each public entry point checks its input, wraps it in a pending-auth
 * object and hands it to DoAuth, which blocks the UI, starts a 10-second timeout and either
 * creates a new client or runs the request on the live connection. Connection, auth and disconnect
 * events arrive through MessageManager subscriptions made on awake. The connection-success handler
 * runs the stored request, and the auth handlers clear it. Each update ticks the client and
 * enforces the timeout. Disconnect is the shared teardown path that clears the client and the
 * pending request and picks the popup to show.
 */
using System;
using System.Linq;
using NUtility.Shared;
using NUtility.Shared.Network;
using Brarator.Unity;
using Brarator.Unity.Purchasing;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using UnityEngine;

public class ClientManager : SbManager<ClientManager>, IPitConsumer, ISbAccountNameProvider
{
  /// <summary>
  /// Holds one queued auth request until the connection is ready. Subclasses supply the server call
  /// in Execute, the blocking-popup text in StatusText and the local bookkeeping to run in
  /// OnSuccess once the server accepts.
  /// </summary>
  private abstract class PendingAuth
  {
    public string DeviceId;
    public string DeviceInfo;

    public override string ToString()
    {
      return GetType().Name + " " + StatusText;
    }

    public abstract string StatusText { get; }
    /// <summary>
    /// Called either right away by DoAuth when already connected, or later from OnConnectionSuccess
    /// once a freshly created client connects.
    /// </summary>
    public abstract void Execute(IPitClient client);
    public abstract void OnSuccess();
  }

  private class PendingLogin : PendingAuth
  {
    public string AccountName;
    public string Password;

    public override string StatusText
    {
      get { return "Logging in..."; }
    }

    public override void Execute(IPitClient client)
    {
      client.DoLogin(AccountName, Password, DeviceId, DeviceInfo);
    }

    public override void OnSuccess()
    {
      var config = SbConfigManager.GetLoginConfig();

      // TotalLogins feeds the ShowBuySilvers threshold of three logins. Account creation does not
      // bump it.
      config.TotalLogins++;
      config.LastName = AccountName;
      SbConfigManager.Save();

      // When RememberPassword is off, null is passed, so no password is kept from this login.
      SbConfigManager.SaveLastPassword(config.RememberPassword ? Password : null);
    }
  }

  private class PendingCreate : PendingAuth
  {
    public string AccountName;
    public string Password;
    public string Email;

    public override string StatusText
    {
      get { return "Creating new account..."; }
    }

    public override void Execute(IPitClient client)
    {
      client.DoCreateAccount(AccountName, Password, Email, DeviceId, DeviceInfo);
    }

    public override void OnSuccess()
    {
      var config = SbConfigManager.GetLoginConfig();
      config.LastName = AccountName;
      SbConfigManager.Save();

      SbConfigManager.SaveLastPassword(config.RememberPassword ? Password : null);

      // Fills the message-of-the-day panel with the new credentials, if that panel exists, so the
      // player can see what was just registered.
      var motdPanel = PanelManager.GetPanel<MotdPanel>();
      if (motdPanel != null)
      {
        motdPanel.AccountText = AccountName;
        motdPanel.PasswordText = Password;
      }
    }
  }

  private class PendingReset : PendingAuth
  {
    public string Email;

    public override string StatusText
    {
      get { return "Requesting password reset..."; }
    }

    public override void Execute(IPitClient client)
    {
      client.DoResetPassword(Email, DeviceId, DeviceInfo);
    }

    /// <summary>
    /// A reset request has no local state to update, so success only clears the UI through
    /// OnAuthSuccess.
    /// </summary>
    public override void OnSuccess()
    {
    }
  }

  #region Constants

  private const string AccountNameRules =
      @"Enter a valid Brarator Account name

This will be your login and forums name

Name must be 2 to 12 letters or numbers";

  private const string EmailRules =
      @"Enter your email address

Required for validation and password recovery!

We NEVER sell user information or send spam!";

  private const string PasswordRules =
      @"- Passwords Rules -

At least 7 characters length

Requires a number (0 - 9)";

  #endregion

  /// <summary>
  /// One-shot switch. DoAuth clears it the first time it builds a client, so only the next new
  /// connection goes to the test server.
  /// </summary>
  public static bool NextLoginTestServer;

  /// <summary>
  /// Time.time until which generic disconnect popups are hidden. The value set here is set by
  /// SuppressNextDisconnectMessage.
  /// </summary>
  private static float _suppressDisconnectErrorTime;

  private IPitClient _client;
  /// <summary>
  /// The request in flight. While non-null, IsConnecting is true and new Login, NewAccount and
  /// PasswordReset calls are refused.
  /// </summary>
  private PendingAuth _auth;
  /// <summary>
  /// float.MaxValue means no timeout is running. DoAuth sets it to now plus 10 seconds, and
  /// Disconnect resets it.
  /// </summary>
  private float _authTimeout = float.MaxValue;
  /// <summary>
  /// Set only on destroy, so that the final Disconnect skips UI mode changes and popups.
  /// </summary>
  private bool _shuttingDown;

  public static bool IsConnected
  {
    get { return Instance._client != null && Instance._client.IsConnected; }
  }

  public static bool IsConnecting
  {
    get { return Instance._auth != null; }
  }

  public static IPitClient Client
  {
    get { return Instance._client; }
  }

  public static PitPlayer MyPlayer
  {
    get { return Instance._client == null ? null : Instance._client.MyPlayer; }
  }

  public static PitGuild MyGuild
  {
    get { return MyPlayer == null ? null : MyPlayer.Guild; }
  }

  public static PitBattle Battle
  {
    get { return Instance._client == null ? null : Instance._client.MyBattle; }
  }

  public static PitSquad SelectedSquad
  {
    get { return Instance._client == null ? null : Instance._client.SelectedSquad; }
  }

  public static PitDungeon SelectedDungeon
  {
    get { return Instance._client == null ? null : Instance._client.SelectedDungeon; }
  }

  public static DungeonNode SelectedNode
  {
    get { return Instance._client == null ? null : Instance._client.SelectedNode; }
  }

  public bool IsAppPaused { get; private set; }
  public float InactiveDisconnectTime { get; private set; }
  public float InactiveExitTime { get; private set; }

  public string AccountName
  {
    get { return MyPlayer == null ? string.Empty : MyPlayer.Name; }
  }

  /// <summary>
  /// Once any engagement condition holds, the result is persisted in config, so later calls return
  /// true from the first check without looking at the player again.
  /// </summary>
  public static bool ShowBuySilvers
  {
    get
    {
      var config = SbConfigManager.GetConfig();
      if (config == null)
        return false;

      if (config.ShowPurchaseOptions)
        return true;

      var player = MyPlayer;
      if (player == null)
        return false;

      // For example, a player on their first login with 150 money passes the money test (150 >=
      // 100) and unlocks purchase options permanently.
      if (config.Login.TotalLogins >= 3 ||
          player.Guild != null ||
          player.Money.Value >= 100 ||
          player.ModStatus.RewardTier != DireRewardTier.NULL ||
          player.Fighters.Values.Any(o => o.Level >= 3 || o.AscendCount >= 1))
      {
        config.ShowPurchaseOptions = true;
        SbConfigManager.Save();
        return true;
      }

      return false;
    }
  }

  protected override void OnManagerAwake()
  {
    MessageManager.Subscribe<DisconnectEventArgs>(this, OnDisconnect);
    MessageManager.Subscribe<ConnectionSuccessEventArgs>(this, OnConnectionSuccess);
    MessageManager.Subscribe<AuthFailedEventArgs>(this, OnAuthFailed);
    MessageManager.Subscribe<AuthSuccessEventArgs>(this, OnAuthSuccess);
    MessageManager.Subscribe<LoginSuccessEventArgs>(this, OnLoginSuccess);
  }

  protected override void OnManagerStart()
  {
  }

  protected override void OnManagerDestroy()
  {
    _shuttingDown = true;
    Disconnect(SbNetDisconnectReason.Shutdown);
  }

  protected override void OnManagerUpdate()
  {
    // Reassigned every frame because the purchase manager may not exist yet when this manager
    // starts.
    if (SbIapManager.Instance != null)
      SbIapManager.Instance.AccountNameProvider = this;

    // Two-stage countdown. For example, on mobile the client is disconnected after 120 seconds
    // paused. The 300-second exit timer only starts ticking once no client remains, then the app
    // quits.
    if (IsAppPaused)
    {
      if (InactiveDisconnectTime > 0f)
      {
        InactiveDisconnectTime -= Time.deltaTime;
      }
      else if (_client != null)
      {
        Debug.Log("ClientManager.OnManagerUpdate - Disconnecting inactive client");
        Disconnect(SbNetDisconnectReason.Inactive);
      }
      else if (InactiveExitTime > 0f)
      {
        InactiveExitTime -= Time.deltaTime;
      }
      else
      {
        Debug.Log("ClientManager.OnManagerUpdate - Application.Quit inactive client");
        Application.Quit();
      }
    }

    // Returning here also holds back the auth timeout and client ticking while the UI is loading
    // or changing mode.
    if (UiManager.IsLoadPending || UiManager.IsModeChangePending)
      return;

    // Fires only while a request is pending. Routing through Disconnect clears the request and
    // shows the "Connection Failed" popup.
    if (_auth != null && Time.time >= _authTimeout)
    {
      Disconnect(SbNetDisconnectReason.ConnectionFailed);
    }

    if (_client != null)
      _client.OnUpdate();
  }

  private void OnApplicationPause(bool isPaused)
  {
    Debug.Log("ClientManager.OnApplicationPause " + isPaused);

    IsAppPaused = isPaused;

    if (IsAppPaused)
    {
      // Mobile uses 2 and 5 minutes, other platforms 20 and 60 minutes. Unpausing resets both to
      // float.MaxValue so the countdown stops.
      InactiveDisconnectTime = SbConfigManager.IS_MOBILE ? 2 * 60f : 20 * 60f;
      InactiveExitTime = SbConfigManager.IS_MOBILE ? 5 * 60f : 60 * 60f;
    }
    else
    {
      InactiveDisconnectTime = float.MaxValue;
      InactiveExitTime = float.MaxValue;
    }
  }

  private void DoAuth(PendingAuth auth)
  {
    Debug.Log("ClientManager.DoAuth: " + auth);

    // The UI stays blocked until OnAuthSuccess or OnAuthFailed unblocks it.
    PopupManager.BlockUi(auth.StatusText, string.Empty);

    _auth = auth;
    _authTimeout = Time.time + 10f;

    if (!IsConnected)
    {
      Debug.Log("ClientManager.DoAuth: Not Connected -- Creating new client");

      var config = SbManager<SbConfigManager>.Instance;
      if (config == null)
        throw new Exception("SbConfigManager is null");

      var serverAddr = config.LiveServerIp;
      var serverPort = config.LiveServerPort;
      // Server choice is layered: live by default, editor address inside the Unity editor, and the
      // test server overriding both when the one-shot flag is set.
      if (SbConfigManager.IS_UNITY_EDITOR)
      {
        serverAddr = config.EditorOnlyServerIp;
        serverPort = config.EditorOnlyPort;
      }

      if (NextLoginTestServer)
      {
        NextLoginTestServer = false;
        serverAddr = config.TestServerIp;
        serverPort = config.TestServerPort;
      }

      // No request is sent here. The stored _auth runs once the new client reports a successful
      // connection.
      _client = new PitClient(SbLogManager.GetLogger(), this, serverAddr, serverPort);
    }
    else
    {
      Debug.Log("ClientManager.DoAuth: Already Connected -- Executing auth request");
      auth.Execute(_client);
    }
  }

  public void Login(string accountName, string password)
  {
    if (IsConnecting)
    {
      Debug.Log("ClientManager.Login FAILED - IsConnecting");
      return;
    }

    Debug.Log("ClientManager.Login");

    // Either form is accepted, so a valid email passes even if it is not a valid account name.
    if (!RegexHelper.IsEmail(accountName) &&
        !RegexHelper.IsValidBraratorAccount(accountName))
    {
      PopupManager.Show("Invalid Account Name",
          "Enter your Brarator Account Name or Email\n\nUse 'New Account' if you don't have one");
      return;
    }

    if (!RegexHelper.IsValidBraratorPassword(password))
    {
      PopupManager.Show("Invalid Password",
          "Enter a valid Brarator Account and Password\n\nUse 'New Account' if you don't have one");
      return;
    }

    DoAuth(new PendingLogin
    {
      AccountName = accountName,
      Password = password,
      DeviceId = SbConfigManager.DeviceId,
      DeviceInfo = SbConfigManager.DeviceInfo,
    });
  }

  public void NewAccount(string accountName, string password1, string password2, string email)
  {
    if (IsConnecting)
    {
      Debug.Log("ClientManager.NewAccount FAILED - IsConnecting");
      return;
    }

    Debug.Log("ClientManager.NewAccount");

    if (!RegexHelper.IsValidBraratorAccount(accountName))
    {
      PopupManager.Show("Invalid Account Name", AccountNameRules);
      return;
    }

    if (string.IsNullOrEmpty(email) || !email.Contains("@") || email.Length < 5)
    {
      PopupManager.Show("Invalid Email", EmailRules);
      return;
    }

    if (!RegexHelper.IsValidBraratorPassword(password1))
    {
      PopupManager.Show("Invalid Password", PasswordRules);
      return;
    }

    if (!string.Equals(password1, password2))
    {
      PopupManager.Show("Password Match Fail", "The entered passwords do not match!");
      return;
    }

    DoAuth(new PendingCreate
    {
      AccountName = accountName,
      Password = password1,
      Email = email,
      DeviceId = SbConfigManager.DeviceId,
      DeviceInfo = SbConfigManager.DeviceInfo,
    });
  }

  public void PasswordReset(string email)
  {
    if (IsConnecting)
    {
      Debug.Log("ClientManager.PasswordReset FAILED - IsConnecting");
      return;
    }

    Debug.Log("ClientManager.PasswordReset");

    if (string.IsNullOrEmpty(email) || !email.Contains("@") || email.Length < 5)
    {
      PopupManager.Show("Invalid Email",
          "Enter an email linked to an existing account\n\nUse 'New Account' if you don't have one");
      return;
    }

    DoAuth(new PendingReset
    {
      Email = email,
      DeviceId = SbConfigManager.DeviceId,
      DeviceInfo = SbConfigManager.DeviceInfo,
    });
  }

  /// <summary>
  /// Exceptions thrown by subscribers are logged rather than passed back into the client that
  /// raised the event.
  /// </summary>
  public void FireEvent(GameEventArgs e)
  {
    try
    {
      MessageManager.Publish(e);
    }
    catch (Exception ex)
    {
      Debug.LogException(ex);
    }
  }

  public void Disconnect(SbNetDisconnectReason reason)
  {
    Debug.Log("ClientManager.CloseConnection(" + reason + ")");

    // The field is cleared before the client's own Disconnect runs. If that call leads back here
    // through a disconnect event, the second pass finds no client and does not tear down twice.
    var client = _client;
    _client = null;
    if (client != null)
      client.Disconnect(reason);

    _auth = null;
    _authTimeout = float.MaxValue;

    // During shutdown, only the connection state is cleared.
    if (_shuttingDown)
      return;

    UiManager.SetUpdateGameMode();

    // Shutdown, logout, new connection and auth failure get no popup here; auth failure already
    // showed the server's message in OnAuthFailed.
    switch (reason)
    {
      case SbNetDisconnectReason.Shutdown:
      case SbNetDisconnectReason.Logout:
      case SbNetDisconnectReason.NewConnection:
      case SbNetDisconnectReason.AuthFailed:
        break;

      case SbNetDisconnectReason.ConnectionFailed:
        PopupManager.Show("Connection Failed", "Could not find the server!\n\nCheck your network connection!");
        break;

      case SbNetDisconnectReason.VersionMismatch:
        PopupManager.Show("Client Version Mismatch", "Your client is out of date!\nYou must update first before playing!\n\n(Visit www.downloads.example for download links)");
        break;

      default:

        // Only generic loss reasons can be muted. For example, calling
        // SuppressNextDisconnectMessage at time 100 hides these popups until time 108.
        if (Time.time >= _suppressDisconnectErrorTime)
        {
          var reasonText = "Connection to the server lost!\n\n(Reason: " + reason + ")";
          PopupManager.Show("Disconnected", reasonText);
        }
        break;
    }
  }

  private void OnDisconnect(DisconnectEventArgs e)
  {
    Disconnect(e.Reason);
  }

  private void OnConnectionSuccess(ConnectionSuccessEventArgs e)
  {
    Debug.Log("ClientManager.OnConnectionSuccess");
    // Runs the request queued by DoAuth on the client that has just connected.
    _auth.Execute(_client);
  }

  private void OnAuthFailed(AuthFailedEventArgs e)
  {
    Debug.Log("ClientManager.OnAuthFailed");

    // Cleared first so the pending request's OnSuccess can never run. Disconnect then drops the
    // client with a reason that shows no second popup.
    _auth = null;

    PopupManager.UnblockUi();
    PopupManager.Show("Brarator Account", e.Message);
    Disconnect(SbNetDisconnectReason.AuthFailed);
  }

  private void OnAuthSuccess(AuthSuccessEventArgs e)
  {
    Debug.Log("ClientManager.OnAuthSuccess");

    // Checked because a success message can arrive after the request has already been cleared by a
    // timeout or disconnect.
    if (_auth != null)
    {
      _auth.OnSuccess();
      _auth = null;
    }

    PopupManager.UnblockUi();

    if (!string.IsNullOrEmpty(e.Message))
      PopupManager.Show("Success", e.Message);

    // Closes whichever account form started the request, but only if it is currently shown.
    var newAccountPanel = PanelManager.GetPanel<NewAccountPanel>();
    if (newAccountPanel != null && newAccountPanel.isActiveAndEnabled)
      newAccountPanel.Hide();

    var resetPasswordPanel = PanelManager.GetPanel<ResetPasswordPanel>();
    if (resetPasswordPanel != null && resetPasswordPanel.isActiveAndEnabled)
      resetPasswordPanel.Hide();
  }

  private void OnLoginSuccess(LoginSuccessEventArgs e)
  {
    Debug.Log("ClientManager.OnLoginSuccess");
    UiManager.SetUpdateGameMode();
  }

  /// <summary>
  /// Call this before an expected drop so the generic "Disconnected" popup stays hidden for 8
  /// seconds.
  /// </summary>
  public static void SuppressNextDisconnectMessage()
  {
    _suppressDisconnectErrorTime = Time.time + 8f;
  }
}
