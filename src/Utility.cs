using System.IO;
using System.Globalization;
using UnityEngine;

/*
 * ------------------------------------------
 * 공용 도움 함수
 * ------------------------------------------
 */
public class Utility
{
	//-- parent 아래에서 name 객체를 깊이 우선으로 찾는다 (없으면 transform.Find)
	public static GameObject FindGameObject(GameObject parent, string name)
	{
		// Searches all descendants depth-first, so with duplicate names the first one found wins.
		// transform.Find is the fallback for path-style names. If both fail, found is null and
		// .gameObject throws NullReferenceException.
		Transform found = FindChild(parent.transform, name);
		if (found == null) found = parent.transform.Find(name);
		return found.gameObject;
	}

	static Transform FindChild(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name) return child;

			Transform found = FindChild(child, name);
			if (found != null) return found;
		}
		return null;
	}

	//-- 480 폭 기준으로 화면 비율에 맞춘 NGUI manualHeight
	public static int GetAppFixedManualHeight()
	{
		// Height for a 480-wide layout at the screen's aspect, never below 800. For example,
		// 800x1280 gives 768 and is raised to 800; 720x1600 gives 1066.
		int height = (int)(480f * Screen.height / Screen.width);
		if (height < 800) height = 800;
		return height;
	}

	public static UIAtlas GetAtlas(string path)
	{
		GameObject go = Resources.Load(path, typeof(GameObject)) as GameObject;
		// A missing resource gives null, not an exception.
		if (go == null) return null;
		return go.GetComponent<UIAtlas>();
	}

	public static GameObject GetPrefab(string name)
	{
		return Resources.Load("Prefabs/" + name, typeof(GameObject)) as GameObject;
	}

	public static Texture GetTexture(string name)
	{
		return Resources.Load("Textures/" + name, typeof(Texture2D)) as Texture;
	}

	//-- PNG 파일 -> Texture2D
	public static Texture2D LoadTextureFile(string path)
	{
		// The 2x2 size is a placeholder; LoadImage resizes the texture to the image. ReadAllBytes
		// throws if the file is missing.
		Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
		tex.LoadImage(File.ReadAllBytes(path));
		return tex;
	}

	//-- 단말 언어 -> kor, eng, jpn, chn_gan
	public static string GetLanguage()
	{
		// Only the two-letter codes ko, ja and zh are mapped; everything else becomes "eng".
		string language = AndroidInterface.Instance.GetLanguage();
		if (language == "ko") return "kor";
		if (language == "ja") return "jpn";
		if (language == "zh") return "chn_gan";
		return "eng";
	}

	//-- 12345 -> "12,345"
	public static string GetMoneyFormatString(int money)
	{
		// InvariantCulture keeps the comma separator on every device locale.
		return money.ToString("#,##0", CultureInfo.InvariantCulture);
	}
}
