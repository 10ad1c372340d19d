using System.Text;
using System.Collections;
using UnityEngine;

/*
 * ------------------------------------------
 * 게임 서버 통신
 * POST {Globals.SERVER_URL}/{cmd}?user_code=.. (body: jsonData)
 * 응답 글을 target.callback 에 보낸다: 연결 실패 "-1", 서버 오류 "0"
 * ------------------------------------------
 */
public class NetworkManager
{
	//-- isLoading: 모든 호출이 false (로딩 표시 없음)
	public static void Request(string cmd, string jsonData, bool isLoading, GameObject target, string callback)
	{
		// The coroutine runs on AppManager, so the request completes even if the caller is
		// disabled or destroyed meanwhile.
		AppManager.Instance.StartCoroutine(RequestProcess(cmd, jsonData, target, callback));
	}

	static IEnumerator RequestProcess(string cmd, string jsonData, GameObject target, string callback)
	{
		string url = Globals.SERVER_URL + "/" + cmd + "?user_code=" + AppManager.Instance.userInfo.userCode;
		WWW www = new WWW(url, Encoding.UTF8.GetBytes(jsonData));
		yield return www;

		string result;
		if (www.error == null)				result = www.text;
		else if (IsHttpError(www.error))	result = "0";
		else								result = "-1";
		www.Dispose();

		// A destroyed target compares equal to null and is skipped; a target without the handler
		// is ignored.
		if (target != null) target.SendMessage(callback, result, SendMessageOptions.DontRequireReceiver);
	}

	//-- "500 Internal Server Error" 처럼 상태 번호로 시작하면 서버가 답한 오류
	static bool IsHttpError(string error)
	{
		// Example: "404 Not Found" yields "0", while "Couldn't resolve host" yields "-1"; any
		// three leading digits count as a status.
		int status;
		return error.Length >= 3 && int.TryParse(error.Substring(0, 3), out status);
	}
}
