/*
 * Drives the Coloring and ColouringDemo scenes through scripted clicks, taps and drags, then
 * checks the colouring texture pixel by pixel and the scene state that results. Most tests start
 * from EnterColoring, which writes a generated 600x400 line picture into the game's data folder,
 * hands it to AppManager and loads the scene. At and Drag turn picture pixels into the screen
 * coordinates the command strings take, and Px reads one pixel back. One test reaches Coloring the
 * long way, from Intro through the Designer, and another loads the separate ColouringDemo scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ColoringTests
{
	// 600x400 line art: a 4 px frame and a cross (x 299..301, y 199..201) making four regions; shown 480x320,
	// so picture pixel (x, y) lies at screen (0.8x, 325 + 0.8y) (the picture's centre is at screen y 485).
	static Texture2D LineArt(int w, int h)
	{
		// Built in memory with no mipmaps; Apply at the end uploads the SetPixel writes before the
		// PNG is encoded.
		Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
			{
				// With w=600 and h=400 the frame is 4 px on each edge and the cross is where
				// |x-300|<2 or |y-200|<2, so columns 299..301 and rows 199..201; pixel 298 is
				// still white, so each region's interior reaches 4..298 by 4..198.
				bool line = x < 4 || y < 4 || x >= w - 4 || y >= h - 4 || Math.Abs(x - w / 2) < 2 || Math.Abs(y - h / 2) < 2;
				tex.SetPixel(x, y, line ? Color.black : Color.white);
			}
		tex.Apply();
		return tex;
	}

	static DItem WriteLineArt(Game game, int w, int h)
	{
		// The file name carries the width, so the 200x100 picture written later does not overwrite
		// the 600x400 one.
		string path = Path.Combine(game.Data, "line_" + w + ".png");
		File.WriteAllBytes(path, LineArt(w, h).EncodeToPNG());
		return DItem.CreateItem(path);
	}

	static Game EnterColoring()
	{
		Game game = new Game(null, server: false);
		// The line picture is handed over through AppManager before Load, so it is already set
		// when the scene starts.
		AppManager.Instance.coloringSelectedLineBackground = WriteLineArt(game, 600, 400);
		game.Load("Coloring");
		return game;
	}

	static ColouringPicture Picture() { return GameObject.Find("ColouringPicture").GetComponent<ColouringPicture>(); }

	/// <summary>
	/// Invariant formatting keeps the decimal point in the command string whatever the current
	/// culture; for example At("tap", 150, 100) gives "tap 120 405".
	/// </summary>
	static string At(string cmd, float px, float py) { return FormattableString.Invariant($"{cmd} {px * 0.8f} {325 + py * 0.8f}"); }

	static string Drag(float x1, float y1, float x2, float y2)
	{
		// Same mapping as At for both ends: Drag(320, 300, 560, 300) becomes "drag 256 565 448
		// 565".
		return FormattableString.Invariant($"drag {x1 * 0.8f} {325 + y1 * 0.8f} {x2 * 0.8f} {325 + y2 * 0.8f}");
	}

	/// <summary>
	/// GetPixels32 lists rows from the bottom, so picture pixel (x, y) sits at index y * width + x.
	/// </summary>
	static Color32 Px(CPKPicture pic, int x, int y) { return pic.texture.GetPixels32()[y * pic.texture.width + x]; }

	static readonly Color32 White = Color.white, Black = Color.black;

	[Fact]
	public void EnteringLoadsTheLinePictureSelectsColourFiveAndShowsHelpOnlyTheFirstTime()
	{
		using (var game = EnterColoring())
		{
			ColouringPicture cp = Picture();
			Assert.True(cp.picture.loaded);
			Assert.Equal(600, cp.picture.picture.width);
			// 600x400 at 0.8 screen pixels per picture pixel gives the 480x320 scale.
			Assert.Equal(new Vector3(480f, 320f, 1f), cp.transform.localScale);
			foreach (string layer in new[] { "Fill Layer 1", "Fill Layer 2", "Draw Layer", "Lines" })
				Assert.True(cp.transform.Find(layer).gameObject.activeSelf);
			Assert.False(cp.transform.Find("Border").gameObject.activeSelf);
			Assert.Equal(cp.colors[5], cp.picture.brushColor);
			// The help panel appears on the first entry; one click on its texture closes it, and
			// the reload below checks it stays away.
			Assert.NotNull(game.Find("ColoringMenu/PanelHelpAlpha"));
			game.Run("click PanelHelpAlpha/Texture");
			Assert.Null(game.Find("ColoringMenu/PanelHelpAlpha"));

			game.Load("Coloring");
			Assert.True(Picture().picture.loaded);
			Assert.Null(game.Find("ColoringMenu/PanelHelpAlpha"));
		}
	}

	[Fact]
	public void FillTapColoursOnlyTheTappedRegionAndATapOnALineChangesNothing()
	{
		using (var game = EnterColoring())
		{
			CPKPicture pic = Picture().picture;
			Color32 sample = Picture().colors[5];
			// Screen (120, 405) is picture (150, 100), inside the lower-left region; the fill
			// spreads to that region's corners (4, 4) and (297, 197) but stops at the black cross
			// and leaves the neighbouring regions white.
			game.Run(At("tap", 150, 100));
			Assert.Equal(sample, Px(pic, 150, 100));
			Assert.Equal(sample, Px(pic, 4, 4));
			Assert.Equal(sample, Px(pic, 297, 197));
			Assert.Equal(Black, Px(pic, 299, 100));
			Assert.Equal(Black, Px(pic, 150, 200));
			Assert.Equal(White, Px(pic, 302, 100));
			Assert.Equal(White, Px(pic, 150, 202));

			Color32[] before = pic.texture.GetPixels32();
			// Picture (300, 300) is on the cross's vertical line, so the fill finds nothing to
			// colour and every pixel stays as it was.
			game.Run(At("tap", 300, 300));
			Assert.Equal(before, pic.texture.GetPixels32());
		}
	}

	[Fact]
	public void BrushSliderSetsTheStrokeWidthEraserPaintsWhiteWithItsOwnSizeAndClearRestores()
	{
		using (var game = EnterColoring())
		{
			CPKPicture pic = Picture().picture;
			Color32[] blank = pic.texture.GetPixels32();
			game.Run("click BtnBrush");
			Assert.NotNull(game.Find("PanelBrushSize/SliderBrush"));
			Assert.Equal(CPKPicture.CPKColouringType.DRAW, pic.type);
			Assert.Equal(25, pic.brushSize);
			// Dragging from the slider's centre at x 240 to 390, half its 300 px width to the
			// right, sets the maximum size of 40.
			game.Run("drag 240 100 390 100");      // the slider (300 px wide at screen y 100) to its right end
			Assert.Equal(40, pic.brushSize);
			game.Run(Drag(320, 300, 560, 300));
			Color32 sample = Picture().colors[5];
			// The stroke runs along picture row 300, so a 40 px brush should cover about rows
			// 280..320 in column 440; the range allows one pixel either way.
			Assert.InRange(Enumerable.Range(250, 100).Count(y => Px(pic, 440, y).Equals(sample)), 39, 41);

			game.Run("click BtnEraser");
			Assert.Null(game.Find("PanelBrushSize/SliderBrush"));
			Assert.NotNull(game.Find("PanelEraserSize/SliderBrush"));
			// The eraser keeps its own size of 25 rather than the brush's 40.
			Assert.Equal(25, pic.brushSize);
			game.Run(Drag(400, 250, 400, 350));
			// The vertical eraser stroke at x 400 should clear about 25 columns of row 300,
			// roughly 388..412, while column 380 keeps the earlier stroke's colour.
			Assert.InRange(Enumerable.Range(350, 100).Count(x => Px(pic, x, 300).Equals(White)), 24, 26);
			Assert.Equal(sample, Px(pic, 380, 300));

			game.Run("click BtnClear");
			// Clear brings every pixel back to the state read before any drawing.
			Assert.Equal(blank, pic.texture.GetPixels32());
		}
	}

	[Fact]
	public void SampleButtonsAndThePaletteSelectColoursAndTheLastEightPickedAreKept()
	{
		using (var game = EnterColoring())
		{
			ColouringPicture cp = Picture();
			game.Run("click ColorSelectRoot/12");
			Assert.Equal(cp.colors[12], cp.picture.brushColor);
			game.Run("click ColorSelectRoot/29");
			GameObject colorRoot = game.Find("PalletteMenu/Color");
			// Sample 29 slides the palette menu in instead of changing the brush; the test waits
			// for the slide to end at x -480.
			Assert.True(game.Until(() => colorRoot.transform.localPosition.x == -480f));
			Assert.Equal(cp.colors[12], cp.picture.brushColor);

			Texture2D palette = game.Find("SprPalette").GetComponent<UITexture>().mainTexture as Texture2D;
			game.Run("tap 100 60");
			// Screen tap (100, 60) lands on palette pixel (100, 30); that colour becomes the brush
			// and the first kept custom colour.
			Assert.Equal(palette.GetPixel(100, 30), cp.picture.brushColor);
			Assert.Single(AppManager.Instance.customColors);
			game.Run("click BtnEraser");
			game.Run("click BtnFill");                 // the picked colour comes back, not the last sample
			Assert.Equal(palette.GetPixel(100, 30), cp.picture.brushColor);
			// Only slot 0 holds a colour so far, so slot 3 gives white.
			game.Run("click DefinedColorRoot/3");      // no colour kept there yet
			Assert.Equal(Color.white, cp.picture.brushColor);

			// Eight more picks at palette (140..420, 70) make nine in all; only the last eight
			// stay, so slot k holds pick k+1: slot 0 is x 140, slot 2 is x 220 and slot 7 is x
			// 420.
			for (int i = 1; i <= 8; i++) game.Run("tap " + (100 + 40 * i) + " 100");
			Assert.Equal(8, AppManager.Instance.customColors.Count);
			Assert.Equal(palette.GetPixel(140, 70), AppManager.Instance.customColors[0]);
			Assert.Equal(palette.GetPixel(420, 70), game.Find("DefinedColorRoot/7/Background").GetComponent<UISprite>().color);
			game.Run("click DefinedColorRoot/2");
			Assert.Equal(palette.GetPixel(220, 70), cp.picture.brushColor);
		}
	}

	// As the Player goes: Intro -> package -> avatar -> Designer -> background/line tab -> the line picture.
	static void ColoringFromDesigner(Game game)
	{
		game.Run("click BotMenu4_Background");
		game.Run("click BackgroundTab2_Line");
		game.Run("click PanelItemScroll/Grid/0");
		// Frames(5) gives the new scene a few updates before the test reads objects from it.
		Assert.True(game.Until(() => Engine.CurrentScene == "Coloring"));
		game.Frames(5);
	}

	[Fact]
	public void NextHandsTheScreenToTheDesignerAsBackgroundAndPrevAndEscapeGoBack()
	{
		using (var game = new Game("Intro"))
		{
			Assert.True(game.Until(() => game.Find("PanelPackageScroll/Grid/0") != null));
			game.Run("click PanelPackageScroll/Grid/0");
			Assert.True(game.Until(() => game.Find("TexCharacter1") != null));
			game.Run("click TexCharacter1");
			Assert.True(game.Until(() => Engine.CurrentScene == "Designer"));
			game.Frames(5);
			ColoringFromDesigner(game);
			// Reached from the Designer, the picture is shown 480x630 rather than the 480x320 of a
			// direct load.
			Assert.Equal(new Vector3(480f, 630f, 1f), Picture().transform.localScale);

			game.Run("click BtnNext");
			Assert.True(game.Until(() => Engine.CurrentScene == "Designer"));
			Assert.True(game.Until(() => game.Find("WorkRoom/SprBackground").GetComponent<tk2dSpriteFromTexture>().texture != null));
			Texture bg = game.Find("WorkRoom/SprBackground").GetComponent<tk2dSpriteFromTexture>().texture;
			// The finished picture comes back as a 480x800 background, and prevSceneMode records
			// that Coloring was the last scene.
			Assert.Equal(480, bg.width);
			Assert.Equal(800, bg.height);
			Assert.Null(AppManager.Instance.savedBackgroundTex);
			Assert.Equal(Globals.SceneMode.Coloring, AppManager.Instance.prevSceneMode);

			ColoringFromDesigner(game);
			game.Run("key escape");
			Assert.True(game.Until(() => Engine.CurrentScene == "Designer"));
			ColoringFromDesigner(game);
			game.Run("click BtnPrev");
			Assert.True(game.Until(() => Engine.CurrentScene == "Designer"));
			// Leaving by BtnPrev, unlike BtnNext, resets prevSceneMode to None.
			Assert.Equal(Globals.SceneMode.None, AppManager.Instance.prevSceneMode);
		}
	}

	[Fact]
	public void ColouringDemoListsPicturesLoadsAClickedOneColoursItAndShowsItOnTheCube()
	{
		using (var game = new Game("ColouringDemo", server: false))
		{
			CApplication app = GameObject.Find("Application").GetComponent<CApplication>();
			for (int i = 0; i < 3; i++)
			{
				GameObject holder = game.Find("Pictures/Picture-" + (i + 1));
				Assert.Same(app.textures[i], holder.transform.Find("Picture").renderer.material.mainTexture);
				Assert.Null(holder.transform.Find("Back").renderer.material.mainTexture);
				Assert.Equal(app.picture.borderColor, holder.transform.Find("Border").renderer.material.color);
			}
			Vector3 left = game.Find("BordLeft").transform.position, right = game.Find("BordRight").transform.position;
			// Positions are rounded to three decimals, so tiny float drift does not fail the
			// comparison.
			Assert.Equal(new[] { -7.5f, -12.5f, 7.5f, -12.5f }, new[] { left.x, left.y, right.x, right.y }.Select(v => (float)Math.Round(v, 3)));

			// world -> screen: 32 px a unit around (240, 400)
			game.Run("tap 41 405");                 // Picture-2: four boxes
			Assert.Same(app.textures[1], app.picture.picture);
			Assert.True(app.picture.transform.Find("Lines").gameObject.activeSelf);
			game.Run("tap 48 208");                 // Color-1
			game.Run("tap 448 304");                // Fill
			Assert.Equal(CPKPicture.CPKColouringType.FILL, app.picture.type);
			game.Run("tap 140 310");                // the picture's bottom-left box
			// Index 30 * 256 + 30 is pixel (30, 30) of the 256-wide texture, inside the tapped
			// box; (200, 200), in another box, stays white.
			Assert.Equal((Color32)Color.red, app.picture.texture.GetPixels32()[30 * 256 + 30]);
			Assert.Equal(White, app.picture.texture.GetPixels32()[200 * 256 + 200]);
			game.Run("tap 448 544");                // Brush-1, then Draw
			game.Run("tap 448 352");
			Assert.Equal(8, app.picture.brushSize);
			Assert.Same(app.brush_selected, game.Find("Brush-1").renderer.material.mainTexture);
			// The chosen brush shows the selected texture while the others keep the normal one.
			Assert.Same(app.brush_normal, game.Find("Brush-3").renderer.material.mainTexture);
			Assert.Equal(CPKPicture.CPKColouringType.DRAW, app.picture.type);
			game.Run("tap 240 96");                 // Cube
			Assert.Same(app.picture.texture, game.Find("Cube").renderer.material.mainTexture);
		}
	}

	[Fact]
	public void ColouringPictureModesLinesOnTopAndPictureSize()
	{
		using (var game = EnterColoring())
		{
			ColouringPicture cp = Picture();
			CPKPicture pic = cp.picture;
			Color32[] before = pic.texture.GetPixels32();
			// The picture covers screen y 325..645 (325 + 0.8 * 400), so y 250 is outside it and
			// the tap changes nothing.
			game.Run("tap 240 250");                // below the picture
			Assert.Equal(before, pic.texture.GetPixels32());

			cp.DrawingMode = ColouringPicture.DrawMode.Draw;
			Assert.Equal(CPKPicture.CPKColouringType.DRAW, pic.type);
			cp.SelectedColor = Color.blue;
			pic.brushSize = 20;
			// In picture pixels this runs along x 150 from about y -94 to y 94; with brush size 20
			// the stroke should end near y 104, so y 90 is blue and y 120 stays white.
			game.Run("drag 120 250 120 400");       // from below into the picture, across its frame line
			Assert.Equal((Color32)Color.blue, Px(pic, 150, 4));
			Assert.Equal((Color32)Color.blue, Px(pic, 150, 90));
			// Row 1 is in the 4 px frame; it stays black while row 4, just inside the frame, turns
			// blue.
			Assert.Equal(Black, Px(pic, 150, 1));
			Assert.Equal(White, Px(pic, 150, 120));
			Assert.Equal(pic.texture, cp.GetPicture());
			Assert.True(File.Exists(cp.SavePicture()));

			cp.SetPicture(WriteLineArt(game, 200, 100));
			game.Frames(2);
			// After two frames the view takes the new picture's own 200x100 size.
			Assert.Equal(new Vector3(200f, 100f, 1f), cp.transform.localScale);
			Assert.Equal(White, Px(pic, 50, 20));
		}
	}
}
