using UnityEngine;

/// <summary>
/// Demo that puts one button per ImageProcess filter and shows the result on the cube. Every button
/// passes the untouched tex, so filters never stack; each press replaces the previous result.
/// </summary>
public class Example : MonoBehaviour {

	/// <summary>
	/// Both fields are set in the Inspector. If cube is unassigned, Update throws every frame. If
	/// tex is unassigned, the filter calls get null.
	/// </summary>
	public Texture2D tex; 
    public GameObject cube;
	// Update is called once per frame
	void Update () {
        // Turns one degree about the local Y axis per frame, so the spin speed follows the frame
        // rate.
        cube.transform.Rotate(Vector3.up);
	}

    /// <summary>
    /// OnGUI can run several times per frame, but GUI.Button returns true only for the event of the
    /// click itself. So each press runs its filter once.
    /// </summary>
    void OnGUI(){
        // The first column sits at x = 2, with 200 by 22 pixel buttons stacked every 22 pixels so
        // they touch. Button n starts at y = 2 + 22n.
        if (GUI.Button(new Rect(2, 2, 200, 22), "Contrast"))
        {
            //After pressing the button, we will get the contrast of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetContrast(tex, 0.3f);
        }

        if (GUI.Button(new Rect(2, 24, 200, 22), "Mean"))
        {
            //After pressing the button, we will get the blur mean of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetBoxBlur(tex);
        }

        if (GUI.Button(new Rect(2, 46, 200, 22), "Colorize"))
        {
            //After pressing the button, we will get the colorized of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetColorize(tex, 0.8f, 0.3f, 0.5f, false);
        }

        if (GUI.Button(new Rect(2, 68, 200, 22), "Blur"))
        {
            //After pressing the button, we will get the blur of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetBlur(tex, 4);
        }
        
        if (GUI.Button(new Rect(2, 90, 200, 22), "Decrease Colour Depth"))
        {
            //After pressing the button, we will get the decrease colour depth of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetDecreaseColourDepth(tex, 48f);
        }
        
        if (GUI.Button(new Rect(2, 112, 200, 22), "Edge Detection"))
        {
            //After pressing the button, we will get the edge detection of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetEdgeDetection(tex);
        }
        
        if (GUI.Button(new Rect(2, 134, 200, 22), "Edge Enhance"))
        {
            //After pressing the button, we will get the edge enhance of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetEdgeEnhance(tex);
        }
        
        if (GUI.Button(new Rect(2, 156, 200, 22), "Emboss"))
        {
            //After pressing the button, we will get the emboss of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetEmboss(tex);
        }
        
        if (GUI.Button(new Rect(2, 178, 200, 22), "Emboss 2"))
        {
            //After pressing the button, we will get the emboss 2 of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetEmboss2(tex);
        }
        
        if (GUI.Button(new Rect(2, 200, 200, 22), "Flip"))
        {
            //After pressing the button, we will get flip of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetFlip(tex,true,true);
        }
        
        if (GUI.Button(new Rect(2, 222, 200, 22), "Gaussian Blur"))
        {
            //After pressing the button, we will get the gaussian blur of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetGaussianBlur(tex, 32f);
        }
        
        if (GUI.Button(new Rect(2, 244, 200, 22), "Grayscale"))
        {
            //After pressing the button, we will get the grayscale of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetGrayscale(tex);
        }
        
        if (GUI.Button(new Rect(2, 266, 200, 22), "Negative"))
        {
            //After pressing the button, we will get the negative of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetNegative(tex);
        }

        if (GUI.Button(new Rect(2, 288, 200, 22), "Noise"))
        {
            //After pressing the button, we will get the noise of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetNoise(tex, 16f);
        }
        
        if (GUI.Button(new Rect(2, 310, 200, 22), "Noise 2"))
        {
            //After pressing the button, we will get the noise 2 of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetNoise2(tex);
        }
        
        if (GUI.Button(new Rect(2, 332, 200, 22), "Pixelate"))
        {
            //After pressing the button, we will get the pixelate of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetPixelate(tex,10);
        }
        
        if (GUI.Button(new Rect(2, 354, 200, 22), "Sepia"))
        {
            //After pressing the button, we will get the sepia of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetSepia(tex);
        }

        if (GUI.Button(new Rect(2, 376, 200, 22), "Sharpen"))
        {
            //After pressing the button, we will get the sharpen of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetSharpen(tex,10f);
        }
        
        if (GUI.Button(new Rect(2, 398, 200, 22), "Red"))
        {
            //After pressing the button, we will get only red channel of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetOnlyRed(tex);
        }

        if (GUI.Button(new Rect(2, 420, 200, 22), "Green"))
        {
            //After pressing the button, we will get only green channel of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetOnlyGreen(tex);
        }
        
        if (GUI.Button(new Rect(2, 442, 200, 22), "Blue"))
        {
            //After pressing the button, we will get only blue channel of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetOnlyBlue(tex);
        }

        if (GUI.Button(new Rect(2, 464, 200, 22), "Rotate Channels"))
        {
            //After pressing the button, we will get rotation channels of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetRotateChannels(tex);
        }
        
        // This is index 22 in the first column: 2 + 22 * 22 = 486. The column ends at 508 pixels,
        // so a short game view clips it.
        if (GUI.Button(new Rect(2, 486, 200, 22), "Treshold"))
        {
            //After pressing the button, we will get treshold calculations of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetTreshold(tex, 200);
        }

        // The second column starts at x = 202, right where the 200 pixel wide first column ends at
        // 2 + 200. Its rows follow the same 22 pixel step.
        if (GUI.Button(new Rect(202, 2, 200, 22), "Gamma"))
        {
            //After pressing the button, we will get the gamma of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetGamma(tex, 0.2d, 2d, 5d);
        }
        
        if (GUI.Button(new Rect(202, 24, 200, 22), "Brightness"))
        {
            //After pressing the button, we will get the brightness of the texture
            cube.renderer.material.mainTexture = ImageProcess.SetBrightness(tex, 0.2f);
        }
    }
}
