/*
 * Wraps a CPKPicture on the same object. It forwards the selected color and drawing mode to it,
 * loads the chosen line picture from disk and saves the result as a PNG. The layer children stay
 * hidden until the CPKPicture reports that it has loaded, and Update then reveals them once.
 */
using UnityEngine;
using System.IO;
using System;

public class ColouringPicture : MonoBehaviour
{
		public enum DrawMode
		{
				Draw,
				Fill
		}
		
		private DItem pictureItem;
		public CPKPicture picture;
		
		private Color mSelectedColor;
		
		
		public Color[] colors;

		private bool pictureLoadCheck = false;

		
		private DrawMode mDrawingMode;


		void OnDestroy()
		{
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
		}	



		void Awake()
		{
				// The SelectedColor setter writes through to this reference, so it must be set
				// before any caller assigns a color.
				picture = this.gameObject.GetComponent<CPKPicture>();
				pictureLoadCheck = false;
				
				mDrawingMode = DrawMode.Fill;
		}

		// Use this for initialization
		void Start()
		{
				Utility.FindGameObject(this.gameObject, "Fill Layer 1").SetActive(false);
				Utility.FindGameObject(this.gameObject, "Fill Layer 2").SetActive(false);
				Utility.FindGameObject(this.gameObject, "Draw Layer").SetActive(false);
				Utility.FindGameObject(this.gameObject, "Lines").SetActive(false);
				Utility.FindGameObject(this.gameObject, "Border").SetActive(false);

				
				if (AppManager.Instance.coloringSelectedLineBackground != null) {
						SetPicture(AppManager.Instance.coloringSelectedLineBackground);
				}


		}
		
		void Update()
		{
				// The flag is cleared after the first reveal; Border stays hidden.
				if (pictureLoadCheck && picture.loaded)
				{
					Utility.FindGameObject(this.gameObject, "Fill Layer 1").SetActive(true);
					Utility.FindGameObject(this.gameObject, "Fill Layer 2").SetActive(true);
					Utility.FindGameObject(this.gameObject, "Draw Layer").SetActive(true);
					Utility.FindGameObject(this.gameObject, "Lines").SetActive(true);
					
					pictureLoadCheck = false;
				}
		}

		/// <summary>
		/// The currently selected color.
		/// </summary>
		public Color SelectedColor
		{
				get{ return mSelectedColor; }
				// Every assignment also becomes the CPKPicture brush color.
				set{ 
						mSelectedColor = value;
						picture.brushColor = mSelectedColor;
				}
		}
		
		public void SetPicture(DItem di)
		{
				pictureItem = di;
				LoadPicture(di.itemPath + di.itemName);
				
		}
		
		private void LoadPicture(string filepath)
		{
				Texture2D tex = Utility.LoadTextureFile(filepath);
				picture.LoadPicture(tex); // CPKPictureにも設定しておく
				// Wider images are scaled to width 480 with the aspect kept, so 960 by 1280
				// becomes 480 by 640; narrower images keep their pixel size.
				if (tex.width > 480)
				{
					float ratio = (480f/tex.width);
					float height = tex.height*ratio;
					gameObject.transform.localScale = new Vector3(480f, height, 1f);
				}
				else
				{
					gameObject.transform.localScale = new Vector3(tex.width, tex.height, 1f);
				}
				pictureLoadCheck = true;
		}

		
		public DrawMode DrawingMode
		{
				set {
						mDrawingMode = value;
						if (mDrawingMode == DrawMode.Draw) {
								picture.type = CPKPicture.CPKColouringType.DRAW;
						}
						else if (mDrawingMode == DrawMode.Fill) {
								picture.type = CPKPicture.CPKColouringType.FILL;
						}
				}
				get {
						return mDrawingMode;
				}
		}

public string SavePicture()
{
		// Overwrites the same file under Globals.basePath on every save and returns its path.
		string savePath = Globals.basePath + "coloredlinebg.png";
		
		byte[] byte_date = picture.picture.EncodeToPNG();
		File.WriteAllBytes(savePath, byte_date);
		byte_date = null;
		
		return savePath;
}

public Texture2D GetPicture()
{
	return picture.texture;
}


}
