/*
 * Declares the enums shared across the client for stores, login and menu results, account status
 * and class, connection and data outcomes, mail, chat, audio channels and quality levels; most are
 * byte-backed. In SbConfigManager, SbAudioVolumeType selects which stored volume is read, and
 * SbQualityLevel serves both as the graphics quality and as each channel's volume level.
 */
namespace Brarator
{
    #region Stores
    public enum SbStoreType
    {
        Apple,
        GooglePlay,
        PayPal,
        Steam
    }

    public enum SbStorePlatform
    {
        iOS,
        Android,
        WinPc,
        Mac,
        Web
    }
    #endregion

    #region Login
    public enum SbLoginResult : byte
    {
        None,
        Success,
        AccountDoesNotExist,
        AccountIsBanned,
        AccountIsInactive,
        InvalidLogin,
        PlayerIsBanned,
        ServerIsFull,
        ClientIsInvalid,
		AccountIncomplete,
        CustomMessage,
        EmailAlreadyExists,
        PasswordResetFailed,
        RegistrationFailed,
		MaxLogins,
		DuplicatePlayer,
		ServerPaused
    }

	public enum SbMenuResult : byte
	{
		None,
		Save,
		Logout,
		Quit,
		SteamLogin
	}

	public enum SbAccountStatus : byte
	{
		Unknown,
		OK,
		Invalid,
		Banned,
		Inactive,
		Incomplete
	}
    #endregion

    #region Classes
    public enum SbAccountClass : byte
    {
        None,
        God,
        Admin,
        Developer,
        Staff,
        PlayTester,
        YouTuber,
        Streamer,
		Premium
    }
	#endregion

	#region Networking
    public enum SbConnectionLoss : byte
	{
		None,
		Generic,
		ClientRequested,
		ServerRequested,
		Timeout,
		SequenceOutOfOrder,
		MessageIdMismatch,
		MessageCrcMismatch,
		MessageNullEvents,
		MessageLargerThanBuffer,
		MessageFailedThreatTest
	}

	public enum SbConnectionStatus : byte
	{
		Disconnected,
		Verifying,
		Downloading,
		Connected
	}
	
	public enum SbConnectionAttempt : byte
    {
        Successful,
        DatabaseFailure,
        TooManyConnections,
        IsBanned,
        ClientIsInvalid,
		ServerIsPaused,
		NotConnected
    }

    public enum SbDataResult : byte
    {
        Successful,
        DatabaseFailure,
        PlayerNotFound,
        PlayerIsBanned
    }
    #endregion

    #region Mail
    public enum SbMailResult : byte
    {
        Success,
        InboxIsFull,
        OutboxIsFull,
		DatabaseFailure
    }

    public enum SbMailType : byte
    {
        Regular,
		WebAuctionExpired,
		WebAuctionGold,
		WebAuctionItem
	}
	#endregion

	#region Chat
	public enum SbChatRoomResult : byte
	{
		Success,
		RoomDoesNotExist,
		RoomIsFull,
		RoomIsNotPublic,
		PlayerIsNotInRoom
	}
	#endregion

	#region Audio
	/// <summary>
	/// Each of the five members has its own case in SbConfigManager.GetVolume, and a value outside
	/// them reaches that method's EnumValueException.
	/// </summary>
	public enum SbAudioVolumeType : byte
    {
        Ambient,
        Chat,
        Gameplay,
        Music,
        UI
    }
    #endregion

    #region Graphics
    /// <summary>
    /// Member order matters: terrain setup compares against MAX with &gt;=, GetQualityIndex maps
    /// OFF to MAX onto quality indices 0 to 3 on mobile and 4 to 7 otherwise, and the volume
    /// mapping turns LOW, MID and MAX into 0.25, 0.5 and 1 while OFF yields -1.
    /// </summary>
    public enum SbQualityLevel : byte
    {
        OFF,
        LOW,
        MID,
        MAX
    }
	#endregion
}
