// The host's prefab list (stands in for the Unity prefab files): Utility.GetPrefab(name) = Resources.Load("Prefabs/" + name)
// builds these. Screens and items carry their game script on the root; children found by name are made by the lookup.
using System;
using UnityEngine;

public static class Prefabs
{
	public static void Register()
	{
		Script<ShopMenuMain>("ShopMenuMain");
		Script<MyProfile>("MyProfile");
		Script<MySetting>("MySetting");
		Script<ChargeRuby>("ChargeRuby");
		Script<ShopMenuDetail>("ShopMenuDetail");
		Script<GalleryUpload>("GalleryUpload");
		Script<WorkRoomItem>("WorkRoomItem");
		Engine.RegisterPrefab("WorkRoomTextItem", () =>
		{
			GameObject go = new GameObject("WorkRoomTextItem");
			Scenes.At(go, "Texture").AddComponent<UILabel>().lineWidth = 440;   // wrap width of the text (WorkRoom divides by it)
			go.AddComponent<WorkRoomItem>();
			return go;
		});
		Script<TabMenuScrollItem>("TabMenuScrollItem");
		Script<StencilScrollItem>("StencilScrollItem");
		Engine.RegisterPrefab("Popup", Popup);
		Engine.RegisterPrefab("title", () => new AudioClip { name = "title" });   // Resources/sound/BGM/title, the Intro's music
		Engine.RegisterPrefab("Loading", WithCamera("Loading"));
		Engine.RegisterPrefab("Progressing", WithCamera("Progressing"));
		foreach (string name in new[] { "PackageScrollItem", "ShopMainScrollItem", "MyBookScrollItem", "MyAlbumScrollItem" })
		{
			string n = name;
			Engine.RegisterPrefab(n, () => new GameObject(n));
		}
		Engine.RegisterPrefab("FavorScrollItem", () =>
		{
			GameObject go = new GameObject("FavorScrollItem");
			Scenes.At(go, "ChbDelete").AddComponent<UICheckbox>();   // the delete check box: clicks toggle it before the game first reads it
			return go;
		});
		Engine.RegisterPrefab("GalleryDetailPicture", () =>
		{
			GameObject go = new GameObject("GalleryDetailPicture");
			go.AddComponent<tk2dSpriteFromTexture>();
			go.AddComponent<TweenPosition>().enabled = false;   // played by Detailed / TutoSwiper
			return go;
		});
	}

	static void Script<T>(string name) where T : MonoBehaviour
	{
		Engine.RegisterPrefab(name, () =>
		{
			GameObject go = new GameObject(name);
			go.AddComponent<T>();
			return go;
		});
	}

	static Func<GameObject> WithCamera(string name)
	{
		return () =>
		{
			GameObject go = new GameObject(name);
			Scenes.At(go, "Camera").AddComponent<Camera>();
			return go;
		};
	}

	// Popup: Camera, PanelPopup (PopupManager) with LblMsg and the buttons BtnOk (tag "0") and BtnNo (tag "1").
	static GameObject Popup()
	{
		GameObject root = WithCamera("Popup")();
		GameObject panel = Scenes.At(root, "PanelPopup");
		panel.AddComponent<PopupManager>();
		Button(panel, "BtnOk", "0", -80f);
		Button(panel, "BtnNo", "1", 80f);
		return root;
	}

	static void Button(GameObject panel, string name, string tag, float x)
	{
		GameObject btn = Scenes.At(panel, name, tag);
		btn.transform.localPosition = new Vector3(x, -60f, 0f);
		btn.AddComponent<BoxCollider>().size = new Vector3(140f, 60f, 1f);
	}
}
