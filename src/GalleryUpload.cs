/* ---------------------------------------------
 * 앨범의 그림 한 장을 갤러리 게시판에 올린다 (업로드는 폰이 처리).
 * --------------------------------------------- */
using UnityEngine;

public class GalleryUpload : MonoBehaviour
{
    public GameObject       parentView;                     // 업로드를 연 화면 (MyAlbum)
    public string           uploadFilePath;                 // 올릴 그림 파일

    void OnDestroy()
    {
        parentView = null;
    }

    /// <summary>
    /// The Android side uploads and reports with the two messages. This object destroys itself at
    /// once, without waiting for the result.
    /// </summary>
    public void InitUpload()
    {
        AndroidInterface.Instance.UploadGallery(uploadFilePath, Globals.SERVER_URL + "/gallery", StringText.Get(StringId.Str_SaveSuccess), StringText.Get(StringId.Str_SaveFail));
        Destroy(gameObject);
    }
}
