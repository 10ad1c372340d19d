/*
 * ------------------------------------------
 * 화면 문구 아이디 (StringText)
 * ------------------------------------------
 */
public enum StringId
{
	Str_AppName,
	Str_PushMsg,
	Str_Searching,
	Str_Loading,
	Str_Downloading,
	Str_DownloadingFail,
	Str_Extracting,
	Str_ExtractingFail,
	Str_SellReady,
	Str_Update,
	Str_CanUse,
	Str_LifePackage,
	Str_ReDownload,
	Str_FreeDownload,
	Str_Free,
	Str_BuyEnd,
	Str_TNKReward,
	Str_NoDesignItem,
	Str_NoGalleryItem,
	Str_NoMyPattern,
	Str_NoFavorItem,
	Str_FavorTitle,
	Str_FavorAlbum,
	Str_MyAlbum,
	Str_MyBook,
	Str_ProfileName,
	Str_ProfileIntro,
	Str_ProfileIntroDefault,
	Str_ProfileInputName,
	Str_ProfileInputIntro,
	Str_SaveSuccess,
	Str_SaveFail,
}
