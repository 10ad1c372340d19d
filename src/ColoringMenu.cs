/*
 * Drives the coloring screen's NGUI controls. Awake finds each widget by name and wires buttons
 * and sliders to this component's handlers by method name. Start picks an initial color and may
 * show a first-run help overlay. Update handles the back key and taps on the palette image. Every
 * color choice goes through ColouringPicture.SelectedColor and is mirrored on the brush-size
 * preview sprite, which the brush and fill buttons read back. The next button captures the screen
 * into AppManager and loads the Designer scene.
 */
using UnityEngine;
using System.Collections;

public class ColoringMenu : MonoBehaviour {
		/// <summary>
		/// Count of sample color buttons named "0" to "29"; the one named "29" opens the palette
		/// page instead of choosing a color.
		/// </summary>
		private static int COLOR_SAMPLE_NUM = 30;
		private Camera nguiCamera;
		private ColouringPicture coloringPicture;

		private GameObject anchorTop;
		private GameObject topPanelTitle;
		private GameObject btnNext;
		private GameObject btnPrev;
		private GameObject sprTitle;
	
		private GameObject anchorBottom;
		private GameObject botPanelMenu;

		private GameObject palletteMenu;
		private GameObject chbBackground;
		
		private GameObject panelHelpAlpha;
		private GameObject panelHelp0Top_Btn;
		private GameObject sprHelp0;
		
		private GameObject colorRoot;
		private GameObject colorSelectRoot;
		private GameObject colorPaletteRoot;
		private GameObject definedColorRoot;

		private GameObject sliderAlpha;
		private GameObject palettePan;
		private GameObject palettePoint;
		private PaletteMotion palleteMotion;
		/// <summary>
		/// Index into coloringPicture.colors of the last chosen sample. Pressing sample "29" leaves
		/// it unchanged, so the previous sample color is reapplied.
		/// </summary>
		private int selectedDefinedColorIndex;

		private GameObject panelBrush;
		private GameObject btnBrush;
		private GameObject brushIconBox;
		private GameObject btnFill;
		private GameObject btnEraser;
		private GameObject eraserIconBox;

		private GameObject panelBrushSize;
		private GameObject sliderBrush;
		private GameObject brushSize;
		
		private GameObject panelEraserSize;
		private GameObject sliderEraser;
		private GameObject eraserSize;
		
		/// <summary>
		/// Slider positions (0 to 1) restored whenever a size panel opens; 0.5 gives a size of 25
		/// through 10 + 30 * value.
		/// </summary>
		private float savedSliderBrushSize = 0.5f;
		private float savedSliderEraserSize = 0.5f;
		
		/// <summary>
		/// Drops the scene references, then unloads unreferenced assets and forces a garbage
		/// collection as the scene is torn down.
		/// </summary>
		private void OnDestroy()
		{
				nguiCamera = null;
				coloringPicture = null;
				
				anchorTop = null;
				topPanelTitle = null;
				btnNext = null;
				btnPrev = null;
				sprTitle = null;
				
				anchorBottom = null;
				botPanelMenu = null;
				
				palletteMenu = null;
				chbBackground = null;
				
				panelHelpAlpha = null;
				panelHelp0Top_Btn = null;
				sprHelp0 = null;
				
				colorRoot = null;
				colorSelectRoot = null;
				colorPaletteRoot = null;
				definedColorRoot = null;

				sliderAlpha = null;
				palettePan = null;
				palettePoint = null;
				palleteMotion = null;

				panelBrush = null;
				btnBrush = null;
				brushIconBox = null;
				btnFill = null;
				btnEraser = null;
				eraserIconBox = null;

				panelBrushSize = null;
				sliderBrush = null;
				brushSize = null;
				
				panelEraserSize = null;
				sliderEraser = null;
				eraserSize = null;
				
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
		}
		
		/// <summary>
		/// Swaps the atlas of the language-dependent sprites according to Utility.GetLanguage; any
		/// code other than "eng", "chn_gan" or "jpn" falls back to the unsuffixed atlas.
		/// MakePixelPerfect resizes each sprite to its new image. It needs the references found in
		/// Awake.
		/// </summary>
		private void SetLanguages()
		{
				string lang = Utility.GetLanguage();
				Debug.Log("---color-Language = " + lang);
				
				UIAtlas atlas = null;
				if (lang == "eng") {
						atlas = Utility.GetAtlas("AtlasNGUI/AtlasColoring_Eng");
				} else if (lang == "chn_gan") {
						atlas = Utility.GetAtlas("AtlasNGUI/AtlasColoring_Chn_bun");
				} else if  (lang == "jpn") {
						atlas = Utility.GetAtlas("AtlasNGUI/AtlasColoring_Jpn");
				} else {
						atlas = Utility.GetAtlas("AtlasNGUI/AtlasColoring");
				}
				Utility.FindGameObject(chbBackground, "Background").GetComponent<UISprite>().atlas = atlas;
				Utility.FindGameObject(chbBackground, "Background").GetComponent<UISprite>().MakePixelPerfect();
				Utility.FindGameObject(chbBackground, "Checkmark").GetComponent<UISprite>().atlas = atlas;
				Utility.FindGameObject(chbBackground, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();
				
				Utility.FindGameObject(btnNext, "Background").GetComponent<UISprite>().atlas = atlas;
				Utility.FindGameObject(btnNext, "Background").GetComponent<UISprite>().MakePixelPerfect();
				Utility.FindGameObject(btnPrev, "Background").GetComponent<UISprite>().atlas = atlas;
				Utility.FindGameObject(btnPrev, "Background").GetComponent<UISprite>().MakePixelPerfect();			
				
				sprTitle.GetComponent<UISprite>().atlas = atlas;
				sprTitle.GetComponent<UISprite>().MakePixelPerfect();
			
				
				// ヘルプ用
				UIAtlas helpAtlas = null;
				if (lang == "eng") {
						helpAtlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp_Eng");
				} else if (lang == "chn_gan") {
						helpAtlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp_Chn_bun");
				} else if  (lang == "jpn") {
						helpAtlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp_Jpn");
				} else {
						helpAtlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp");
				}			
			
				sprHelp0.GetComponent<UISprite>().atlas = helpAtlas;
				sprHelp0.GetComponent<UISprite>().MakePixelPerfect();	
				
		}
		
		
		/// <summary>
		/// Every lookup is by child name, and NGUI calls handlers through the functionName string,
		/// so renaming a scene object or a handler method silently breaks the link.
		/// </summary>
		void Awake()
		{
				UIRoot ui_root = this.gameObject.GetComponent<UIRoot>();
				ui_root.manualHeight = Utility.GetAppFixedManualHeight();
				
				nguiCamera = GameObject.Find("Camera").camera;
				coloringPicture = GameObject.Find("ColouringPicture").GetComponent<ColouringPicture>();

				panelHelpAlpha = Utility.FindGameObject(this.gameObject, "PanelHelpAlpha");
				panelHelp0Top_Btn = Utility.FindGameObject(this.gameObject, "PanelHelp0Top_Btn");
			    sprHelp0 = Utility.FindGameObject(panelHelp0Top_Btn, "SprHelp0");		

				anchorTop = Utility.FindGameObject(this.gameObject, "AnchorTop");
				topPanelTitle = Utility.FindGameObject(anchorTop, "PanelTitle");
				btnNext = Utility.FindGameObject(topPanelTitle, "BtnNext");
				btnPrev = Utility.FindGameObject(topPanelTitle, "BtnPrev");
				sprTitle = Utility.FindGameObject(topPanelTitle, "SprTitle");

				anchorBottom = Utility.FindGameObject(this.gameObject, "AnchorBottom");
				botPanelMenu = Utility.FindGameObject(anchorBottom, "PanelMenu");

				palletteMenu = Utility.FindGameObject(botPanelMenu, "PalletteMenu");
				chbBackground = Utility.FindGameObject(palletteMenu, "ChbBackground");
				
				colorRoot  = Utility.FindGameObject(palletteMenu, "Color");
				colorSelectRoot = Utility.FindGameObject(colorRoot, "ColorSelectRoot");
				colorPaletteRoot = Utility.FindGameObject(colorRoot, "ColorPaletteRoot");
				definedColorRoot = Utility.FindGameObject(colorPaletteRoot, "DefinedColorRoot");
				
				sliderAlpha = Utility.FindGameObject(colorPaletteRoot, "SliderAlpha");
				palettePan = Utility.FindGameObject(colorPaletteRoot, "SprPalette");
				palleteMotion = palettePan.GetComponent<PaletteMotion>();
				palettePoint = Utility.FindGameObject(colorPaletteRoot, "SprPoint");

				panelBrush = Utility.FindGameObject(this.gameObject, "PanelBrush");
				btnBrush = Utility.FindGameObject(panelBrush, "BtnBrush");
				brushIconBox = Utility.FindGameObject(btnBrush, "Iconbox");
				btnFill = Utility.FindGameObject(panelBrush, "BtnFill");
				btnEraser = Utility.FindGameObject(panelBrush, "BtnEraser");
				eraserIconBox = Utility.FindGameObject(btnEraser, "Iconbox");
				
				panelBrushSize = Utility.FindGameObject(this.gameObject, "PanelBrushSize");
				sliderBrush = Utility.FindGameObject(panelBrushSize, "SliderBrush");
				brushSize = Utility.FindGameObject(panelBrushSize, "SprSize");
				
				panelEraserSize = Utility.FindGameObject(this.gameObject, "PanelEraserSize");
				// Both size panels use the same child names, so each lookup is scoped to its own
				// panel.
				sliderEraser = Utility.FindGameObject(panelEraserSize, "SliderBrush");
				eraserSize = Utility.FindGameObject(panelEraserSize, "SprSize");
				
				UIButtonMessage btnMessage = null;
				
				// ヘルプボタン系統
				btnMessage = Utility.FindGameObject(panelHelpAlpha, "Texture").GetComponent<UIButtonMessage>();
				btnMessage.target = this.gameObject;
				btnMessage.functionName = "HelpClicked";
				
				btnMessage = btnPrev.GetComponent<UIButtonMessage>();
				btnMessage.target = this.gameObject;
				btnMessage.functionName = "TopPrevButtonClicked";
				
				btnMessage = btnNext.GetComponent<UIButtonMessage>();
				btnMessage.target = this.gameObject;
				btnMessage.functionName = "TopNextButtonClicked";
				
				btnMessage = chbBackground.GetComponent<UIButtonMessage>();
				btnMessage.target = gameObject;
				btnMessage.functionName = "BotPaletteButtonClicked";
				
				sliderAlpha.GetComponent<UISlider>().eventReceiver = this.gameObject;
				sliderAlpha.GetComponent<UISlider>().functionName = "AlphaValueChanged";
				sliderAlpha.GetComponent<UISlider>().sliderValue = 1f;
				sliderAlpha.SetActive(false);
				
				// Each sample button sends its own GameObject, and SampleColorSelected parses that
				// object's name as the color index.
				for (int i = 0; i < COLOR_SAMPLE_NUM; i++)
				{
						btnMessage = Utility.FindGameObject(colorSelectRoot, System.Convert.ToString(i)).GetComponent<UIButtonMessage>();
						btnMessage.target = gameObject;
						btnMessage.functionName = "SampleColorSelected";
				}
				
				btnMessage = Utility.FindGameObject(colorPaletteRoot, "BtnLeft").GetComponent<UIButtonMessage>();
				btnMessage.target = gameObject;
				btnMessage.functionName = "PaletteColorLeftButtonClicked";
				
				// The custom slot names "0" to "7" become indexes into
				// AppManager.Instance.customColors in DefinedColorSelected.
				for (int i = 0; i < 8; i++)
				{
						btnMessage = Utility.FindGameObject(definedColorRoot, System.Convert.ToString(i)).GetComponent<UIButtonMessage>();
						btnMessage.target = gameObject;
						btnMessage.functionName = "DefinedColorSelected";
				}
				
				
				// 描画モード用イベント登録
				btnMessage = btnBrush.GetComponent<UIButtonMessage>();
				btnMessage.target = gameObject;
				btnMessage.functionName = "BrushDrawBtnClicked";
				
				btnMessage = btnFill.GetComponent<UIButtonMessage>();
				btnMessage.target = gameObject;
				btnMessage.functionName = "BrushFillBtnClicked";
				
				btnMessage = btnEraser.GetComponent<UIButtonMessage>();
				btnMessage.target = gameObject;
				btnMessage.functionName = "EraserDrawBtnClicked";
				
				btnMessage = Utility.FindGameObject(panelBrush, "BtnClear").GetComponent<UIButtonMessage>();
				btnMessage.target = gameObject;
				btnMessage.functionName = "ResetDrawBtnClicked";
				
				// しるしの大きさ
			    UISlider slider = Utility.FindGameObject(panelBrushSize, "SliderBrush").GetComponent<UISlider>();
				slider.eventReceiver = this.gameObject;
				slider.functionName = "BrushSliderChanaged";
				
				btnMessage = Utility.FindGameObject(panelBrushSize, "BtnClose").GetComponent<UIButtonMessage>();
				btnMessage.target = this.gameObject;
				btnMessage.functionName = "BrushCloseClicked";
				
				// けしゴムの大きさ
				slider = Utility.FindGameObject(panelEraserSize, "SliderBrush").GetComponent<UISlider>();
				slider.eventReceiver = this.gameObject;
				slider.functionName = "EraserSliderChanaged";
				
				btnMessage = Utility.FindGameObject(panelEraserSize, "BtnClose").GetComponent<UIButtonMessage>();
				btnMessage.target = this.gameObject;
				btnMessage.functionName = "EraserCloseClicked";
				
				// 各種サイズ小窓は隠す。
				HideDrawBrushSize();
				HideEraserBrushSize();

				
				panelHelpAlpha.SetActive(false);
				panelHelp0Top_Btn.SetActive(false);

				SetLanguages();
				
		}



		/// <summary>
		/// Runs after every Awake, so ColouringPicture has already fetched its CPKPicture and the
		/// SelectedColor setter can forward the color.
		/// </summary>
		void Start () 
		{
				selectedDefinedColorIndex = 5;				
				coloringPicture.SelectedColor = coloringPicture.colors[selectedDefinedColorIndex];
				// The preview sprite's color also serves as the stored drawing color that the
				// brush and fill buttons restore.
				brushSize.GetComponent<UISprite>().color = coloringPicture.SelectedColor;
				
				// Custom色更新
				UpdateCustomColors();
				
				
				// The flag is written before the help is shown, so the help appears only while the
				// stored value is 0.
				int coloring_help_0 = PlayerPrefs.GetInt("coloring_help_0", 0);
				if (coloring_help_0 == 0)
				{
					// 初回のゲーム起動
					// チュートリアルを始める
					PlayerPrefs.SetInt("coloring_help_0", 1);
					ShowHelp0();
				}				


		}

		void Update () 
		{
				// The back key is ignored while loading or while progress is shown. Otherwise it
				// closes an open popup, or leaves the scene like the previous button.
				if( Input.GetKeyDown(KeyCode.Escape) ) {
					if (AppManager.Instance.IsLoading())
						return;
					if (AppManager.Instance.IsProgressing())
						return;
					if (AppManager.Instance.IsPopup())
					{
							AppManager.Instance.RemovePopup();
							return;
					}
					TopPrevButtonClicked();
					return;
				}

				
				if (Input.GetMouseButtonDown(0)) {
						Ray screenRay = nguiCamera.ScreenPointToRay(Input.mousePosition); 
						RaycastHit hit;
						if (Physics.Raycast(screenRay, out hit))
						{
								if (hit.collider.name == "SprPalette")
								{
										// Maps screen pixels onto a 480 by 800 layout; on a 960 by
										// 1600 screen both ratios are 0.5, so a touch at (600,
										// 400) becomes (300, 200).
										float widthRatio = 480f/Screen.width;
										float heightRatio = 800f/Screen.height;
										
										// With the palette at local x 0, the scaled touch (300,
										// 200) gives (300 + 240, 200 - 30) = (540, 170). The
										// result serves as both the marker offset and the texture
										// pixel coordinate.
										Vector2 relativeVec2 = new Vector2(Input.mousePosition.x*widthRatio - (palettePan.transform.localPosition.x-240), Input.mousePosition.y*heightRatio-30);
							
										// グリッドの移動位置
										palettePoint.transform.localPosition = new Vector3(palettePan.transform.localPosition.x + relativeVec2.x,
												palettePan.transform.localPosition.y + relativeVec2.y, 
												palettePoint.transform.localPosition.z);
										
										// 色適用
										Texture2D texPalette = palettePan.GetComponent<UITexture>().mainTexture as Texture2D;
										Color col = texPalette.GetPixel((int)(relativeVec2.x), (int)(relativeVec2.y));
										coloringPicture.SelectedColor = col;
										brushSize.GetComponent<UISprite>().color = col;
						
										// Keeps at most eight custom colors: after a ninth is
										// added, the oldest one at index 0 is removed.
										AppManager.Instance.customColors.Add (col);
										if (AppManager.Instance.customColors.Count > 8)
										{
												AppManager.Instance.customColors.RemoveAt(0);
										}
										
										UpdateCustomColors();
								}
						}
				}
				
				

		}
		
		/// <summary>
		/// Paints slots in list order and shows white past the end; with three stored colors, slots
		/// 0 to 2 show them and slots 3 to 7 are white.
		/// </summary>
		private void UpdateCustomColors()
		{
				for(int i = 0; i < 8; i++)
				{
						GameObject colorSlot = Utility.FindGameObject(colorPaletteRoot, System.Convert.ToString(i));
						if (i < AppManager.Instance.customColors.Count)
						{
								Utility.FindGameObject(colorSlot, "Background").GetComponent<UISprite>().color = AppManager.Instance.customColors[i];
						}
						else
						{
								Utility.FindGameObject(colorSlot, "Background").GetComponent<UISprite>().color = Color.white;
						}
				}				
		}
		
		private void AlphaValueChanged()
		{

		}
		
	/// <summary>
	/// Leaves with prevSceneMode None, unlike the next button, which sets Coloring after storing a
	/// captured texture.
	/// </summary>
	private void TopPrevButtonClicked()
	{
			AppManager.Instance.prevSceneMode = Globals.SceneMode.None;
			Application.LoadLevel("Designer");
			
	}


	
	private void TopNextButtonClicked()
	{
			StartCoroutine(SavingProcess ());
	}
	
	/// <summary>
	/// Disables the Camera child of this menu, then reads the screen into a texture. It rescales
	/// the texture to 480 by 800 with Lanczos filtering and stores it in
	/// AppManager.Instance.savedBackgroundTex before loading the Designer scene.
	/// </summary>
	private System.Collections.IEnumerator SavingProcess()
	{
			Camera cam = Utility.FindGameObject(this.gameObject , "Camera").camera;
			cam.enabled = false;
			
			yield return new WaitForEndOfFrame();
			
		Texture2D fullScreen = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
			yield return new WaitForEndOfFrame();
			
		// ReadPixels copies from the current render target, so it has to run after rendering,
		// which the end-of-frame wait ensures.
		fullScreen.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0, false);
			// ここから写真加工
			AppManager.Instance.ShowProgressing();
			yield return new WaitForEndOfFrame();
			fullScreen.Apply();
			
			
			yield return null;
			
			// Each yield of null lets a frame pass between the heavy steps.
			Color32[] scaledColors = ScaleUnityTexture.ScaleLanczos(fullScreen.GetPixels32(), fullScreen.width, 480, 800);
			
			yield return null;
			
			Texture2D scaledTexture = new Texture2D(480, 800, TextureFormat.RGBA32, false);
			scaledTexture.SetPixels32(scaledColors);
			scaledTexture.Apply();
			
			yield return null;
			
		AppManager.Instance.savedBackgroundTex = scaledTexture;
			AppManager.Instance.HideProgressing();
			
			AppManager.Instance.prevSceneMode = Globals.SceneMode.Coloring;
			Application.LoadLevel("Designer");
	}
	
	
	/// <summary>
	/// Checked raises the palette menu and shows the brush panel; unchecked lowers it, hides the
	/// brush panel and closes any open size panel.
	/// </summary>
	void BotPaletteButtonClicked (GameObject sender)
	{
			UICheckbox chb = sender.GetComponent<UICheckbox>();
			if (chb.isChecked)
			{
					ShowPaletteMenu();
					panelBrush.SetActive(true);
			}
			else
			{
					HidePaletteMenu();
					panelBrush.SetActive(false);
					if (panelBrushSize.activeSelf) HideDrawBrushSize();
					if (panelEraserSize.activeSelf) HideEraserBrushSize();
			}
	}
	
	/// <summary>
	/// Tweening from the current position means a toggle during the animation continues from
	/// wherever the menu is; Reset restarts the tween with the new endpoints.
	/// </summary>
	private void ShowPaletteMenu()
	{
			TweenPosition tw = palletteMenu.GetComponent<TweenPosition>();
			tw.from = palletteMenu.transform.localPosition;
			tw.to = new Vector3(0, 174f, 0);
			tw.enabled = true;
			tw.Reset();
	}
	
	
	private void HidePaletteMenu()
	{
			TweenPosition tw = palletteMenu.GetComponent<TweenPosition>();
			tw.from = palletteMenu.transform.localPosition;
			tw.to = new Vector3(0, 0, 0);
			tw.enabled = true;
			tw.Reset();	
	}
	
	
	/// <summary>
	/// Button "29" slides to the palette page and reapplies the previous sample. Any other name is
	/// parsed as the index, so colors needs at least 29 entries.
	/// </summary>
	void SampleColorSelected (GameObject sender)
	{
			if (sender.name == "29") {
					ShowColorPalette();
			} else {
					selectedDefinedColorIndex = int.Parse(sender.name);
			}
			coloringPicture.SelectedColor = coloringPicture.colors[selectedDefinedColorIndex];
			brushSize.GetComponent<UISprite>().color = coloringPicture.SelectedColor;
	}
	
	void PaletteColorLeftButtonClicked ()
	{
			ShowColorSelect();
	}
	
	/// <summary>
	/// An index at or past the stored count selects white, which matches the white that
	/// UpdateCustomColors shows in empty slots.
	/// </summary>
	void DefinedColorSelected(GameObject sender)
	{
			int colorIndex = int.Parse(sender.name);
			if(AppManager.Instance.customColors.Count > colorIndex)
			{
					coloringPicture.SelectedColor = AppManager.Instance.customColors[colorIndex];
					brushSize.GetComponent<UISprite>().color = coloringPicture.SelectedColor;
			}
			else
			{
					coloringPicture.SelectedColor = Color.white;
					brushSize.GetComponent<UISprite>().color = coloringPicture.SelectedColor;
			}

	}
	
	/// <summary>
	/// Slides the color root 480 units left to reveal the palette page and keeps Y and Z;
	/// ShowColorSelect slides it back to x 0.
	/// </summary>
	private void ShowColorPalette()
	{
			TweenPosition tw = colorRoot.GetComponent<TweenPosition>();
			tw.from = colorRoot.transform.localPosition;
			tw.to = new Vector3(-480f, colorRoot.transform.localPosition.y, colorRoot.transform.localPosition.z);
			tw.enabled = true;
			tw.Reset();		
	}
	
	private void ShowColorSelect()
	{
			TweenPosition tw = colorRoot.GetComponent<TweenPosition>();
			tw.from = colorRoot.transform.localPosition;
			tw.to = new Vector3(0f, colorRoot.transform.localPosition.y, colorRoot.transform.localPosition.z);
			tw.enabled = true;
			tw.Reset();	
	}
	
	
	
	/// <summary>
	/// Reads the real color back from the preview, undoing the white set by the eraser. Pressing
	/// the button again while the size panel is open closes that panel.
	/// </summary>
	private void BrushDrawBtnClicked()
	{
			coloringPicture.picture.type = CPKPicture.CPKColouringType.DRAW;
			coloringPicture.SelectedColor = brushSize.GetComponent<UISprite>().color;

			if (panelEraserSize.activeSelf) HideEraserBrushSize();
			
			if (panelBrushSize.activeSelf) HideDrawBrushSize();
			else ShowDrawBrushSize();
	}
	
	/// <summary>
	/// Fill shows both button backgrounds, closes any size panel and takes its color from the
	/// preview sprite.
	/// </summary>
	private void BrushFillBtnClicked()
	{			
			Utility.FindGameObject(btnBrush, "Background").SetActive(true);
			Utility.FindGameObject(btnEraser, "Background").SetActive(true);
		
			coloringPicture.picture.type = CPKPicture.CPKColouringType.FILL;
			coloringPicture.SelectedColor = brushSize.GetComponent<UISprite>().color;

			if (panelEraserSize.activeSelf) HideEraserBrushSize();
			if (panelBrushSize.activeSelf) HideDrawBrushSize();
	}
	
	
	/// <summary>
	/// Erasing is drawing in white. The preview keeps the real color so the brush and fill buttons
	/// can restore it.
	/// </summary>
	private void EraserDrawBtnClicked()
	{
			coloringPicture.picture.type = CPKPicture.CPKColouringType.DRAW;
			coloringPicture.SelectedColor = Color.white;
		
			if (panelBrushSize.activeSelf) HideDrawBrushSize();
			
			if (panelEraserSize.activeSelf) HideEraserBrushSize();
			else ShowEraserBrushSize();		
			
	}
	
	void ResetDrawBtnClicked()
	{
			coloringPicture.picture.Clear();
	}

	
	/// <summary>
	/// Hides the brush background to mark it active and widens its icon box from 64 to 310.
	/// Applying the saved slider through BrushSliderChanaged brings the preview and the stroke size
	/// into line before the panel appears.
	/// </summary>
	void ShowDrawBrushSize()
	{
			Utility.FindGameObject(btnBrush, "Background").SetActive(false);
			Utility.FindGameObject(btnEraser, "Background").SetActive(true);
			
			brushIconBox.transform.localScale = new Vector3(310, brushIconBox.transform.localScale.y, brushIconBox.transform.localScale.z);
			sliderBrush.GetComponent<UISlider>().sliderValue = savedSliderBrushSize;
			BrushSliderChanaged();
			panelBrushSize.SetActive(true);
	}
	
	void HideDrawBrushSize()
	{
			Utility.FindGameObject(btnBrush, "Background").SetActive(true);
			Utility.FindGameObject(btnEraser, "Background").SetActive(true);
		
			brushIconBox.transform.localScale = new Vector3(64, brushIconBox.transform.localScale.y, brushIconBox.transform.localScale.z);
			panelBrushSize.SetActive(false);
	}

	void ShowEraserBrushSize()
	{
			Utility.FindGameObject(btnBrush, "Background").SetActive(true);
			Utility.FindGameObject(btnEraser, "Background").SetActive(false);
		
			eraserIconBox.transform.localScale = new Vector3(310, eraserIconBox.transform.localScale.y, eraserIconBox.transform.localScale.z);
			sliderEraser.GetComponent<UISlider>().sliderValue = savedSliderEraserSize;
			EraserSliderChanaged();
			panelEraserSize.SetActive(true);
	}
	
	void HideEraserBrushSize()
	{
			Utility.FindGameObject(btnBrush, "Background").SetActive(true);
			Utility.FindGameObject(btnEraser, "Background").SetActive(true);
		
			eraserIconBox.transform.localScale = new Vector3(64, eraserIconBox.transform.localScale.y, eraserIconBox.transform.localScale.z);
			panelEraserSize.SetActive(false);
	}	
	
	/// <summary>
	/// Maps slider 0..1 to a size of 10..40: at 0.5 both the preview scale and brushSize are 25,
	/// and at 0.99 the float 39.7 truncates to 39.
	/// </summary>
	void BrushSliderChanaged()
	{
			float value = sliderBrush.GetComponent<UISlider>().sliderValue; // 0.0~1.0f
			float spxValue = 10 + 30*value;
			brushSize.transform.localScale = new Vector3(spxValue, spxValue, brushSize.transform.localScale.z);
			coloringPicture.picture.brushSize = (int)spxValue;
			savedSliderBrushSize = value;
	}
	
	void BrushCloseClicked()
	{
			HideDrawBrushSize();
	}
	
	
	/// <summary>
	/// Writes the same picture.brushSize as the brush slider, so whichever size panel was applied
	/// last sets the stroke width.
	/// </summary>
	void EraserSliderChanaged()
	{
			float value = sliderEraser.GetComponent<UISlider>().sliderValue; // 0.0~1.0f
			float spxValue = 10 + 30*value;
			eraserSize.transform.localScale = new Vector3(spxValue, spxValue, eraserSize.transform.localScale.z);
			coloringPicture.picture.brushSize = (int)spxValue;
			savedSliderEraserSize = value;
	}
	
	void EraserCloseClicked()
	{
			HideEraserBrushSize();
	}
	
	/// <summary>
	/// Tapping the dimming texture calls HelpClicked, which hides both help objects again.
	/// </summary>
	public void ShowHelp0()
	{
		// 非表示にしていたものを全部だすよ。
		panelHelpAlpha.SetActive(true);
		panelHelp0Top_Btn.SetActive(true);
	}
	
	/***
	 * 1度"ShowHelp0()"してから呼ぶこと
	 */
	public void HideHelp()
	{
		panelHelpAlpha.SetActive(false);
		panelHelp0Top_Btn.SetActive(false);
	}
	
	public void HelpClicked()
	{
		HideHelp();
	}

	/// <summary>
	/// Closes a popup by destroying the uiRoot of the PopupManager on the sender's parent.
	/// </summary>
	private void PopupBtnClicked(GameObject sender)
	{
			GameObject obj = sender.transform.parent.gameObject;
			PopupManager pm = obj.GetComponent<PopupManager>();
			Destroy(pm.uiRoot);
	}
}
