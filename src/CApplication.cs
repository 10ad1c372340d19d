/*
 * Runs a colouring scene built around a CPKPicture. Start looks up named scene objects, colours
 * the palette swatches, stacks a column of thumbnails from textures, and sets the brush colour,
 * size 22 and draw mode. On a mouse click, Update raycasts the cursor against the colliders of the
 * swatches, brush sizes, mode buttons, thumbnails and a spinning cube, and the handlers write
 * their choice into picture. Choosing a thumbnail sets nextPicture; Update then loads it with the
 * picture's layers hidden and ignores clicks until picture.loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CApplication : MonoBehaviour {
	/// <summary>
	/// Laid out in array order, but only the first four become clickable, because CheckPictures
	/// looks up Picture-1 to Picture-4.
	/// </summary>
	public Texture2D[] textures;
	public Color[] colors;
	public int[] sizes;
	public Texture2D draw_normal;
	public Texture2D draw_over;
	public Texture2D fill_normal;
	public Texture2D fill_over;
	public Texture2D brush_normal;
	public Texture2D brush_selected;
	public Material solidMaterial;
	public Material borderMaterial;
	public CPKPicture picture;

	private GameObject pointer;
	private GameObject draw;
	private GameObject fill;
	private GameObject cube;
	private GameObject pictureContainer;
	private Texture2D nextPicture;
	/// <summary>
	/// Seconds since the pending load began; a value of 0 also marks that LoadPicture has not been
	/// called yet.
	/// </summary>
	private float nextTime = 0;
	/// <summary>
	/// 1-based palette index that matches the Color-N object names.
	/// </summary>
	private int currentColor = 1;
	private String mode = "draw";
	private float rot;

	/// <summary>
	/// Height-to-width ratio of each thumbnail in creation order; entry i-1 belongs to the holder
	/// Picture-i.
	/// </summary>
	private List<float> pictureRatio = new List<float>();

	/// <summary>
	/// Builds each thumbnail from three cubes under one holder, with width fixed at 1.85 and height
	/// scaled by the texture's aspect. For a 512×256 texture the ratio is 0.5 and the height 0.925,
	/// and the returned 1.225 is the vertical step to the next thumbnail.
	/// </summary>
	private float CreatePicture(float py, Texture2D texture) {
		// create picture holder
		GameObject holder = new GameObject();
		holder.transform.parent = pictureContainer.transform;
		
		// create parts
		GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
		GameObject back = GameObject.CreatePrimitive(PrimitiveType.Cube);
		GameObject border = GameObject.CreatePrimitive(PrimitiveType.Cube);

		// calculate image ratio
		float width = 1.85f;
		float ratio = (float) texture.height/texture.width;
		float height = width * ratio;
		
		// set picture parent
		obj.transform.parent = holder.transform;
		border.transform.parent = holder.transform;
		back.transform.parent = holder.transform;
		
		// transform picture part of container
		obj.transform.localPosition = new Vector3( 0, 0, 0);
		obj.transform.localScale = new Vector3(1, 1, 0.01f);
		obj.transform.localRotation = Quaternion.Euler(0, 0, 180);
		obj.renderer.material = solidMaterial;
		// Reading renderer.material yields a per-renderer material instance, so each thumbnail
		// gets its own texture without changing solidMaterial itself.
		obj.renderer.material.mainTexture = texture;
		obj.name = "Picture";
		
		// transform full back part of picture container
		back.transform.localPosition = new Vector3( 0, 0, 0);
		back.transform.localScale = new Vector3(1, 1, 0.01f);
		back.renderer.material = solidMaterial;
		back.renderer.material.color = picture.backgroundColor;
		back.name = "Back";
		
		// transform border part of container
		border.transform.localPosition = new Vector3( 0, 0, 0.002f);
		// Placed 0.002 further along z and 4% larger, the border shows as a 2% rim on each side of
		// the picture.
		border.transform.localScale = new Vector3(1.04f, 1.04f, 0.01f);
		border.renderer.material = borderMaterial;
		border.renderer.material.color = picture.borderColor;
		border.name = "Border";
		
		// transform holder with picture ratio
		holder.transform.position = new Vector3(-6.2f, 2.3f-py, -0.1f);
		holder.transform.localScale = new Vector3(width, height, 0.1f);
		pictureRatio.Add(ratio);
		// Named from the count just added, so the first holder is Picture-1, which matches
		// pictureRatio[0].
		holder.name = "Picture-" + pictureRatio.Count;
		holder.AddComponent<BoxCollider>();
		
		// returns height running container size
		return height+0.3f;
	}
	
	private void SetPictures() {
		pictureContainer = new GameObject();
		pictureContainer.name = "Pictures";
		// Find(...).gameObject throws if no object named Application exists, so the scene must
		// contain one.
		pictureContainer.transform.parent = GameObject.Find("Application").gameObject.transform;

		float py = 0;
		for (int i=0; i<textures.Length; i++) {
			// py sums each returned height plus the 0.3 gap, e.g. two 512×256 textures give
			// holders at y 2.3 and 1.075.
			py += CreatePicture(py, textures[i]);
		}
	}

	private void SetColors() {
		for (int i=1; i<=8; i++) {
			GameObject brush = GameObject.Find("Color-"+i);
			// Skips swatches that have no scene object or lie beyond the palette; with five
			// colors, Color-6 to Color-8 keep their scene colour.
			if (brush != null && colors.Length >= i) {
				brush.renderer.material.color = colors[i-1];
			}
		}
	}
	
	private void SetBrushColors() {
		for (int i=1; i<=4; i++) {
			GameObject brush = GameObject.Find("Brush-"+i);
			if (brush != null) {
				// Falls back to gray when currentColor points past the end of the palette, and the
				// picture's brush colour below follows the same rule.
				if (colors.Length >= currentColor) {
					brush.renderer.material.color = colors[currentColor-1];
				} else {
					brush.renderer.material.color = Color.gray;
				}
			}
		}
		
		if (colors.Length >= currentColor) {
			picture.brushColor = colors[currentColor-1];
		} else {
			picture.brushColor = Color.gray;
		}
	}
	
	private void SetModeMenuItems() {
		if (mode == "draw") {
			draw.renderer.material.mainTexture = draw_over;
			fill.renderer.material.mainTexture = fill_normal;
		} else {
			draw.renderer.material.mainTexture = draw_normal;
			fill.renderer.material.mainTexture = fill_over;
		}
	}
	
	// Use this for initialization
	void Start () {
		// Each lookup throws if the named object is missing, so Pointer, Draw, Fill and Cube must
		// exist in the scene.
		pointer = GameObject.Find("Pointer").gameObject;
		draw = GameObject.Find("Draw").gameObject;
		fill = GameObject.Find("Fill").gameObject;
		cube = GameObject.Find("Cube").gameObject;

		SetColors();
		SetPictures();
		SetBrushColors();
		
		// Size 22 is the value CheckBrushes gives slot 3, which is why Brush-3 starts marked as
		// selected.
		picture.brushSize = 22;
		GameObject.Find("Brush-3").gameObject.renderer.material.mainTexture = brush_selected;
		
		mode = "draw";
		picture.type = CPKPicture.CPKColouringType.DRAW;
		SetModeMenuItems();
		
		Screen.showCursor = false;
           if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
           {
               pointer.gameObject.active = false;
           }
	}

	void CheckColors() {
		for (int i=1; i<=8; i++) {
			GameObject brush = GameObject.Find("Color-"+i);
			if (brush != null) {
				RaycastHit hit;
				
				// The first swatch under the cursor wins and the loop stops there.
				if (brush.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) {
					currentColor = i;
					SetBrushColors();
					break;
				}
			}
		}
	}
	
	void CheckPictures() {
		for (int i=1; i<=4; i++) {
			GameObject holder = GameObject.Find("Picture-"+i);
			if (holder != null) {
				RaycastHit hit;
				
				if (holder.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) {
					// Setting nextPicture makes Update start the load on its next run and suspends
					// all click handling until picture.loaded.
					nextPicture = holder.transform.FindChild("Picture").renderer.material.mainTexture as Texture2D;
					picture.transform.Find("Fill Layer 1").gameObject.active = false;
					picture.transform.Find("Fill Layer 2").gameObject.active = false;
					picture.transform.Find("Draw Layer").gameObject.active = false;
					picture.transform.Find("Lines").gameObject.active = false;
					// Width is fixed at 9 and height scaled by the thumbnail ratio, e.g. a ratio
					// of 0.5 gives 9 by 4.5.
					picture.transform.localScale = new Vector3( 9, 9*pictureRatio[i-1], 1);
				}
			}
		}
	}
	
	void CheckBrushes() {
		for (int i=1; i<=4; i++) {
			GameObject brush = GameObject.Find("Brush-"+i);
			if (brush != null) {
				RaycastHit hit;

				if (brush.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) {
					switch (i) {
						case 1:
							picture.brushSize = 8;
							break;
						case 2:
							picture.brushSize = 14;
							break;
						case 3:
							picture.brushSize = 22;
							break;
						case 4:
							picture.brushSize = 36;
							break;
					}
					
					// This loop has no null check, so once any brush is hit all four Brush objects
					// must exist.
					for (int j=1; j<=4; j++) {
						brush = GameObject.Find("Brush-"+j);
						if (j == i) {
							brush.renderer.material.mainTexture = brush_selected;
						} else {
							brush.renderer.material.mainTexture = brush_normal;
						}
					}

					break;
				}
			}
		}
	}
	
	void CheckMode() {
		RaycastHit hit;
		
		// Draw is tested first; fill is tested only when the draw button was not hit.
		if (draw.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) {
			mode = "draw";
			picture.type = CPKPicture.CPKColouringType.DRAW;
			SetModeMenuItems();
		} else if (fill.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) {
			mode = "fill";
			picture.type = CPKPicture.CPKColouringType.FILL;
			SetModeMenuItems();
		}
	}
	
	void CheckCubeImageTransfer() {
		RaycastHit hit;
		
		if (cube.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) {
			cube.renderer.material.mainTexture = picture.texture;
		}
	}
	
	void Update () {
		if (nextPicture != null) {
			// Because nextTime is 0 only until the first pending frame, LoadPicture is called once
			// per chosen picture.
			if (nextTime == 0)
				picture.LoadPicture(nextPicture);
			nextTime += Time.deltaTime;
			// Once loading is done, the layers hidden in CheckPictures are shown again and the
			// pending state is reset.
			if (picture.loaded) {
				picture.transform.Find("Fill Layer 1").gameObject.active = true;
				picture.transform.Find("Fill Layer 2").gameObject.active = true;
				picture.transform.Find("Draw Layer").gameObject.active = true;
				picture.transform.Find("Lines").gameObject.active = true;
				nextPicture = null;
				nextTime = 0;
			}
		} else if (Input.GetMouseButtonDown(0)) {
			// All five checks run on each click, so one click may hit more than one control.
			CheckColors();
			CheckBrushes();
			CheckMode();
			CheckPictures();
			CheckCubeImageTransfer();
		}
		
		// Turns the cube 45 degrees per second on all three axes at once.
		rot += Time.deltaTime*45;
		cube.transform.rotation = Quaternion.Euler(new Vector3(rot, rot, rot));
		
           if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
           {
               // have pointer follow mouse in X and Y
               Vector3 mp = Camera.main.ScreenToViewportPoint(Input.mousePosition) + new Vector3(-0.5f, -0.5f, 0);
               pointer.transform.position = new Vector3(mp.x * 15.3f, mp.y * 11.4f, -0.1f) + new Vector3(0, -0.05f, 0);
           }
	}
}
