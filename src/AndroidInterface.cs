/*
 * Bridges Unity C# code to the Android activity that hosts the player. The first read of Instance
 * stores the current activity in the static jo and creates a persistent GameObject that carries
 * this component. Each public method passes its arguments to a Java method on that activity by
 * exact name through AndroidJavaObject.Call, so all real behaviour lives in the activity's Java
 * code. Methods read jo directly, so Instance must be accessed before any of them is used.
 */
using UnityEngine;

/*
 * ------------------------------------------
 * 자바 API 인터페이스(싱글톤)
 * ------------------------------------------
 */
public class AndroidInterface : MonoBehaviour
{
    /// <summary>
    /// Set only in MakeAndroidInterface and static, so if this component is reached some other way
    /// before Instance has been read, jo is null and every call throws.
    /// </summary>
    private static AndroidJavaObject jo;
    private static AndroidInterface _instance;

    // 싱글톤화
    public static AndroidInterface Instance
    {
        get{
            // Unity's overloaded == also reports a destroyed component as null, so if the bridge
            // object is destroyed a new one is built and jo is fetched again.
            if (_instance==null) _instance = MakeAndroidInterface();
            return _instance;
        }
    }

    // AndroidInterface 생성
    private static AndroidInterface MakeAndroidInterface(){
        AndroidJavaClass unity_player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // currentActivity is the static field UnityPlayer exposes for the running activity; every
        // jo.Call below targets a method of that activity by its exact, case-sensitive name.
        jo = unity_player.GetStatic<AndroidJavaObject>("currentActivity");
        GameObject go = new GameObject("AndroidInterface");
        // Keeps the bridge object alive across scene loads so the cached _instance stays valid.
        DontDestroyOnLoad(go);
        return go.AddComponent<AndroidInterface>();
    }

    // 나라 설정을 받는 함수
    public string GetDispCountry(){
        string country;
        country = jo.Call<string>("getDispCountry");
        return country;
    }

    // 나라 설정을 받는 함수
    public string GetCountry(){
        string country;
        country = jo.Call<string>("getCountry");
        return country;
    }

    // 언어 설정을 받는 함수
    public string GetLanguage(){
        string language;
        language = jo.Call<string>("getLanguage");
        return language;
    }

    // '배경이미지' 촬영시 호출되는 함수
    public void OnTakeBackground()
    {
        jo.Call("takeBackground");
    }
    // '배경이미지' 불러오기시 호출되는 함수
    public void OnSelectBackground()
    {
        jo.Call("selectBackground");
    }
    // '패턴' 촬영시 호출되는 함수
    public void OnTakePattern()
    {
        jo.Call("takePattern");
    }
    // '패턴' 불러오기시 호출되는 함수
    public void OnSelectPattern()
    {
        jo.Call("selectPattern");
    }
    // '친구만들기' 촬영시 호출되는 함수
    public void OnTakeFace()
    {
        jo.Call("takeFace");
    }
    // '친구만들기' 불러오기시 호출되는 함수
    public void OnSelectFace()
    {
        jo.Call("selectFace");
    }

    // '프로필사진' 불러오기시 호출되는 함수
    public void OnSelectProfilePhoto()
    {
        jo.Call("selectProfilePhoto");
    }

    // FILL미션용 투명 패턴(회원)
    public void MakeMaskedPattern(string filename)
    {
        jo.Call("makeMaskedPattern", filename);
    }

    // FILL미션용 투명 패턴(게스트)
    public void MakeMaskedFace(string filename)
    {
        jo.Call("makeMaskedFace", filename);
    }

    // FILL미션용 투명 패턴(게스트)
    public void MakeResizeMaskedFace(string filename)
    {
        jo.Call("makeResizeMaskedFace", filename);
    }

    // 단말기 고유 ID를 받아오는 함수
    public string GetDeviceId()
    {
        // Call<string> converts the Java return value into a C# string; its content comes entirely
        // from the activity's implementation.
        return jo.Call<string>("getDeviceId");
    }

    // 해시된 이메일을 받아오는 함수
    public string GetHashedEmail()
    {
        return jo.Call<string>("getHashedEmail");
    }
    
    // 패치 파일의 압축을 해제(안드로이드에서는 StreamingAssets 정책이 다르기 때문)
    public void ExtractZipFile(string zipfile, string location)
    {
        // Both paths travel as one argument joined by a pipe, e.g. "patch.zip" and "/data/x"
        // become "patch.zip|/data/x".
        string str = zipfile + "|" + location;
        jo.Call("extractZipFile", str);
    }
    
    public void DoShare(string path){
    	jo.Call("doShare", path);
    }

    public void OpenNotice(string url){
        jo.Call("openNoticeView", url);
    }

    // 갤러리 보기
    public void OpenGallery(string url){
        jo.Call("openGallery", url);
    }
    // 즐겨찾기 앨범보기
    public void OpenFavorAlbum(string url){
        Debug.Log("---OpenFavorAlbum-url = " + url);
        jo.Call("openFavorAlbum", url);
    }

    // 갤러리 업로드
    public void UploadGallery(string path, string gallery_url, string str_success, string str_fail)
    {
        // The success and failure strings are only passed through; this method returns nothing, so
        // any result of the upload is handled on the Java side.
        jo.Call("uploadGallery", path, gallery_url, str_success, str_fail);
    }
    // 프로필 업로드
    public void UploadProfile(string path, string profile_url, string str_saved, string str_savefail)
    {
        jo.Call("uploadProfile", path, profile_url, str_saved, str_savefail);
    }
    // 프로필 사진만 업로드
    public void UploadProfilePhoto(string path, string profile_url, string str_saved, string str_savefail)
    {
        jo.Call("uploadProfilePhoto", path, profile_url, str_saved, str_savefail);
    }

    // 카카오 실링크 공유호출
    public void OnKakaoRealLink(string msg_title, string msg_ment1, string msg_ment2)
    {
        jo.Call("onKakaoRealLink", msg_title, msg_ment1, msg_ment2);
    }

    // 메일 보내기
    public void ContactUs(string str, string mail_ment1, string mail_ment2){
        jo.Call("contactUs", str, mail_ment1, mail_ment2);
    }

    //인앱 결제
    public void PaymentInApp(string ruby, string ment1, string ment2, string str_ok, string str_cancel){
        // The Java method name here starts with a capital letter, unlike most others, and has to
        // match the activity exactly.
        jo.Call("Payment", ruby, ment1, ment2, str_ok, str_cancel);
    }
    
    //해당 패키지유무 확인
    public bool IsAppExist(string package_name){
        // Returns the Java boolean unchanged; the package name is forwarded as given.
        return jo.Call<bool>("isAppExist",package_name);
    }
    
    //해당 패키지 실행
    public void StartApp(string package_name){
        jo.Call("startApp",package_name);
    }

    //GCM 서비스 시작
    public void StartGCMService(){
        jo.Call("StartGCM");
    }

        // 토스트메시지 출력
    public void ShowToastLikeRewardSuccess(string ment) {
        jo.Call("showToastLikeRewardSuccess", ment);
    }

    // 토스트메시지 출력
    public void ShowToastLikeRewardMax(string ment) {
        jo.Call("showToastLikeRewardMax", ment);
    }

    public void ShowCaulyInterstitialAd()
    {
        jo.Call("showCaulyInterstitialAd");
    }

    public void ShowADBanner()
    {
        // Exact, case-sensitive comparison: only "KO" selects showADBanner, and any other value,
        // including lowercase "ko", selects showADMobBanner.
        if (Globals.LANGUAGE == "KO") {
            jo.Call("showADBanner");
        } else {
            jo.Call("showADMobBanner");
        }
    }

    public void HideADBanner()
    {
        // Repeats the choice made in ShowADBanner, so the banner that was shown is the one hidden
        // as long as Globals.LANGUAGE has not changed in between.
        if (Globals.LANGUAGE == "KO") {
            jo.Call("hideADBanner");
        } else {
            jo.Call("hideADMobBanner");
        }
    }

    public void ShowTapjoyOffWall() {
        jo.Call("showTapjoyOffWall");
    }

    public void ShowTnkAdOffWall(string usercode, string ment) {
        jo.Call("showTnkAdOffWall", usercode, ment);
    }

    public void ShowTnkAdRewardMessage(string reward_coin, string ment) {
        jo.Call("showTnkAdRewardMessage", reward_coin, ment);
    }
    public void ShowToastMessage(string msg){
        jo.Call("showToastMessage", msg);
    }
    
	public void StartPhoneDesignApp(string image_path){
		jo.Call("startPhoneDesignApp", image_path);
	}
	
	public void StartCharmDesignApp(string image_path){
		jo.Call("startCharmDesignApp", image_path);
	}
}
