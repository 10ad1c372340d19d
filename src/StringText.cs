/*
 * Returns fixed UI text by StringId from a static table that pairs Korean and English text for
 * each id. Get chooses the column from Globals.LANGUAGE on every call, so a language change takes
 * effect on the next lookup without rebuilding the table. Screens such as ShopMenuDetail and
 * GalleryUpload call Get for labels and status messages.
 */
using System.Collections.Generic;

/*
 * ------------------------------------------
 * 화면 문구 (한국어, 영어 / 다른 언어는 영어)
 * ------------------------------------------
 */
public class StringText
{
	//-- { 한국어, English }
	static Dictionary<StringId, string[]> texts = new Dictionary<StringId, string[]>
	{
		{ StringId.Str_AppName,				new string[] { "나는 디자이너", "I'm a Designer" } },
		{ StringId.Str_PushMsg,				new string[] { "나만의 옷을 디자인해 봐요! 같이 해요!", "Design your own clothes! Play with me!" } },
		{ StringId.Str_Searching,			new string[] { "서버에 연결하는 중...", "Connecting to the server..." } },
		{ StringId.Str_Loading,				new string[] { "불러오는 중...", "Loading..." } },
		{ StringId.Str_Downloading,			new string[] { "내려받는 중...", "Downloading..." } },
		{ StringId.Str_DownloadingFail,		new string[] { "내려받기 실패", "Download failed" } },
		{ StringId.Str_Extracting,			new string[] { "압축 푸는 중...", "Extracting..." } },
		{ StringId.Str_ExtractingFail,		new string[] { "압축 풀기 실패", "Extracting failed" } },
		{ StringId.Str_SellReady,			new string[] { "준비 중", "Coming soon" } },
		{ StringId.Str_Update,				new string[] { "업데이트", "Update" } },
		{ StringId.Str_CanUse,				new string[] { "사용하기", "Use" } },
		{ StringId.Str_LifePackage,			new string[] { "평생 소장", "Buy for life" } },
		{ StringId.Str_ReDownload,			new string[] { "다시 받기", "Download again" } },
		{ StringId.Str_FreeDownload,		new string[] { "무료 받기", "Free download" } },
		{ StringId.Str_Free,				new string[] { "무료", "Free" } },
		{ StringId.Str_BuyEnd,				new string[] { "구매 완료", "Purchased" } },
		{ StringId.Str_TNKReward,			new string[] { "루비를 받았어요!", "You got ruby!" } },
		{ StringId.Str_NoDesignItem,		new string[] { "아이템이 없어요.", "There are no items." } },
		{ StringId.Str_NoGalleryItem,		new string[] { "저장한 그림이 없어요.", "There are no saved pictures." } },
		{ StringId.Str_NoMyPattern,			new string[] { "내가 만든 패턴이 없어요.", "You have not made any patterns." } },
		{ StringId.Str_NoFavorItem,			new string[] { "즐겨찾기한 친구가 없어요.", "You have no favourite friends." } },
		{ StringId.Str_FavorTitle,			new string[] { "즐겨찾기", "Favourites" } },
		{ StringId.Str_FavorAlbum,			new string[] { "즐겨찾기 앨범", "Favourite album" } },
		{ StringId.Str_MyAlbum,				new string[] { "내 앨범", "My album" } },
		{ StringId.Str_MyBook,				new string[] { "내 패키지", "My packages" } },
		{ StringId.Str_ProfileName,			new string[] { "이름", "Name" } },
		{ StringId.Str_ProfileIntro,		new string[] { "소개", "About me" } },
		{ StringId.Str_ProfileIntroDefault,	new string[] { "안녕하세요!", "Hello!" } },
		{ StringId.Str_ProfileInputName,	new string[] { "이름을 입력해 주세요.", "Enter your name." } },
		{ StringId.Str_ProfileInputIntro,	new string[] { "소개를 입력해 주세요.", "Enter a few words about you." } },
		{ StringId.Str_SaveSuccess,			new string[] { "저장했어요.", "Saved." } },
		{ StringId.Str_SaveFail,			new string[] { "저장하지 못했어요.", "Could not save." } },
		{ StringId.Str_ChargeRuby,			new string[] { "루비 충전", "Charge ruby" } },
		{ StringId.Str_ChargeRubyMent,		new string[] { "루비를 충전할까요?", "Charge ruby now?" } },
		{ StringId.Str_Ok,					new string[] { "확인", "OK" } },
		{ StringId.Str_Cancel,				new string[] { "취소", "Cancel" } },
		{ StringId.Str_FreeRuby,			new string[] { "무료 루비 받기", "Get free ruby" } },
	};

	/// <summary>
	/// Throws KeyNotFoundException for an id with no entry in texts, so every StringId used by
	/// callers needs a row.
	/// </summary>
	public static string Get(StringId id)
	{
		// Index 0 is Korean and 1 is English; e.g. LANGUAGE "JP" or "EN" both give index 1, so
		// Str_Ok reads "OK". Each row must keep two elements in that order.
		return texts[id][Globals.LANGUAGE == "KO" ? 0 : 1];
	}
}
