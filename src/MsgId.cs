/*
 * ------------------------------------------
 * 팝업 메시지 아이디 (Strings.ShowPopupMsg)
 * ------------------------------------------
 */
public enum MsgId
{
	/// <summary>
	/// Each member is a key in the Strings.messages table; a member without an entry there makes
	/// ShowPopupMsg throw on lookup.
	/// </summary>
	Msg_NetworkDisconnected,
	Msg_NetworkError2,
	Msg_NetworkUnKnownError,
	Msg_ExistUpdateVersion,
	Msg_ExtractingFailed,
	Msg_AppQuit,
	Msg_AppRecommand,
	Msg_AttendReward,
	Msg_RubyGift,
	/// <summary>
	/// ShopMenuDetail shows this as a Select popup and opens ChargeRuby when the button tagged "0"
	/// is pressed.
	/// </summary>
	Msg_RubyLacked,
	Msg_NotAvailablePackage,
	Msg_PackageUpdate,
	Msg_BuyLifePackage,
	Msg_BuyedLifePackage,
	Msg_ItemToPackageBuyYudo,
	Msg_ReturnToAvatarSelect,
	Msg_SaveDesign,
	Msg_PatternNotSelected,
	Msg_MyPatternUsed,
	Msg_MyPatternUsedSelect,
	Msg_AlbumDeleteImage,
	Msg_AlbumNoneSelect,
	Msg_FavorDeleteImage,
	Msg_FavorDeleteFailed,
	Msg_FavorNoneSelect,
}
