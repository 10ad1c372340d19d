/*
 * Holds the game-wide settings as statics: the server base URL, local storage folders, package
 * folder names, language and market flags, store links, tracking event numbers, and the scene and
 * toggle enums. The folder paths and the two server-based links are properties that rebuild their
 * string on every read, so they follow Application.persistentDataPath and the current SERVER_URL.
 * StringText and Strings read LANGUAGE on each lookup and give Korean only for "KO". Screens such
 * as MySetting, SharedMenu and ShopMenuDetail read these values directly.
 */
using UnityEngine;

/*
 * ------------------------------------------
 * 게임 전체에서 쓰는 설정값, 경로, 폴더 이름
 * ------------------------------------------
 */
public class Globals
{
	//-- game server (set at start)
	public static string SERVER_URL = "http://127.0.0.1:8080";

	//-- paths
	public static string basePath		{ get { return Application.persistentDataPath + "/"; } }
	/// <summary>
	/// Each folder path is basePath plus a name and a trailing slash, so callers append file names
	/// directly; ShopMenuDetail saves downloads to zipPath + filename and extracts them into
	/// basePath.
	/// </summary>
	public static string itemPath		{ get { return basePath + "items/"; } }
	public static string zipPath		{ get { return basePath + "zip/"; } }
	public static string thumbPath		{ get { return basePath + "thumb/"; } }
	public static string galleryPath	{ get { return basePath + "gallery/"; } }
	public static string patternPath	{ get { return basePath + "patterns/"; } }

	//-- package folder names
	public static string strDress			= "dress";
	/// <summary>
	/// Sub-folder names repeat across packages ("stencil", "etc"), so a folder is only identified
	/// together with its parent package folder.
	/// </summary>
	public static string strDressStencil	= "stencil";
	public static string strDressDress		= "dress";
	public static string strDressEtc		= "etc";
	public static string strHair			= "hair";
	public static string strHairStencil		= "stencil";
	public static string strHairHairstyle	= "hairstyle";
	public static string strHairHairdeco	= "hairdeco";
	public static string strAccessory		= "accessory";
	public static string strAccStencil		= "stencil";
	public static string strAccJewerly		= "jewelry";
	public static string strAccBagshoes		= "bagshoes";
	public static string strAccEtc			= "etc";
	public static string strBackground		= "background";
	public static string strBgBg			= "bg";
	public static string strBgLine			= "line";
	public static string strDeco			= "deco";
	public static string strDecoSticker		= "sticker";
	public static string strDecoFrame		= "frame";
	public static string strDecoBubble		= "bubble";
	public static string strPattern			= "pattern";
	public static string strMyPattern		= "mypattern";
	public static string strPrologue		= "prologue";
	public static string strSound			= "sound";
	public static string strTip				= "tip";

	//-- flags
	public static string LANGUAGE			= "KO";		// KO, EN, JP, ZN (IntroMenu)
	public static bool isStartLoading		= false;
	public static bool isAdBanner			= false;
	public static bool DEFAULT_MODE			= false;
	public static bool USE_PARTY_TRACK		= false;
	public static string MARKET				= "GO";		// GO: Google Play, else T store

	//-- urls
	public static string MARKET_ANDROID_URL	= "market://details?id=com.example.designer";
	public static string MARKET_TSTORE_URL	= "tstore://PRODUCT_VIEW/0000000000/0";
	/// <summary>
	/// Rebuilt from SERVER_URL on each read, so it follows a server address that is changed at
	/// start.
	/// </summary>
	public static string PROFILE_URL		{ get { return SERVER_URL + "/profile"; } }
	public static string KAKAO_LINKIMG_URL	{ get { return SERVER_URL + "/img/kakao_link.png"; } }
	public static string PHONE_DESIGN_NAME	= "com.example.phonedesign";
	public static string PHONE_DESIGN_URL	= "market://details?id=com.example.phonedesign";

	//-- Partytrack events
	public static int PT_TRK_EVENT_BUYPACKAGE	= 1;
	public static int PT_TRK_EVENT_MAKEPATTERN	= 2;
	public static int PT_TRK_EVENT_LINKEDSNS	= 3;

	/// <summary>
	/// SharedMenu sets AppManager.Instance.prevSceneMode to Shared before loading the Designer
	/// scene.
	/// </summary>
	public enum SceneMode
	{
		None,
		Intro,
		Designer,
		Coloring,
		Facing,
		Shared,
		TextFont,
		Tutorial,
		MyAlbum,
		GalleryBoard,
	}

	/// <summary>
	/// Only On exists; MySetting compares the sound setting with (int)On and stores 0 for off.
	/// </summary>
	public enum Toggle
	{
		On = 1,
	}
}
