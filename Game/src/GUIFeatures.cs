/*
 * Runs a paged showcase of immediate-mode GUI controls, one page at a time, picked by
 * currentScreen. Update rebuilds two matrices whenever matrixAngle or the screen width changes.
 * Both matrices put the origin at the screen centre, so every rect is given relative to the
 * centre. OnGUI draws the current page under the rotatable matrix, then switches to the unrotated
 * overlayMatrix for the fixed chrome: boxes, title, Prev/Next, dots and frame. Prev/Next change
 * currentScreen and then call PageChange, which resets per-page state such as the window position
 * or the fade start time.
 */
using UnityEngine;

public class GUIFeatures : MonoBehaviour {
	
	/// <summary>
	/// Only used when no frame texture is assigned: Awake fills a 1x1 texture with this colour, and
	/// OnGUI stretches it into bars.
	/// </summary>
	public Color frameColor = new Color(0.1f, 0.1f, 0.1f, 1f);
	
	public GUISkin mySkin;
	public GUIStyle myStyle;
	public Texture2D logo; 
	public Texture2D[] bgImgs = new Texture2D[0];
	
	public Texture2D frame;
	
	/// <summary>
	/// Translates to the screen centre and rotates by matrixAngle about Z; overlayMatrix has the
	/// same translation with no rotation.
	/// </summary>
	public Matrix4x4 matrix = Matrix4x4.identity;
	public Matrix4x4 overlayMatrix = Matrix4x4.identity;
	public float matrixAngle;
	/// <summary>
	/// Cached from the last rebuild so Update only recalculates on a change; screen height is not
	/// compared.
	/// </summary>
	private float prevMatrixAngle;
	private int prevScreenWidth;
	
	public int currentScreen;
	/// <summary>
	/// Awake replaces this with a zero-filled array sized to screenTitle, so the page count follows
	/// screenTitle and every page offset starts at (0,0).
	/// </summary>
	public Vector2[] screenOffset = new Vector2[0];
	public string[] screenTitle = new string[0];
	
	public bool checkbox = true;
	public bool radiobutton = true;
	
	public float soundSlider = 0.5f;
	public float musicSlider = 0.3f;
	public float unnamedSlider = 0.75f;
	public float namedSlider = 0.35f;
	public float onOffSlider = 1.0f;
	public float onOffSlider2;
	public string myString = "Username";
	public string myPassword = "Password";
	
	public Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Kept in windowStartRect as a position relative to the page offset, so the window can be put
	/// back after it is closed or dragged.
	/// </summary>
	public Rect windowRect = new Rect(-5, -113, 240, 220);
	Rect windowStartRect;
	public bool showWindow = true;
	public bool showPopupWindow = true;
	
	public int toolbarInt = 0;
	string[] toolbarStrings = new string[] {"Button 1", "Button 2", "Button 3"};

	public float timeOffset;
	public Vector2 offset = Vector2.zero;
	
	public float hSlider = 0.333f;
	
	void Awake() {
		// Must run before the first OnGUI, which indexes screenOffset by currentScreen.
		screenOffset = new Vector2[screenTitle.Length];
		RecalculateMatrix();
		
		windowStartRect = windowRect;
		
		if(!frame) {
			frame = new Texture2D(1, 1);
			Color[] pixels = frame.GetPixels();
			for(int i = 0; i < pixels.Length; i++) {
				pixels[i] = frameColor;
			}
			frame.SetPixels(pixels);
			frame.Apply();
		}
	}
	
	void Update() {
		// Runs every frame, but the matrices are only rebuilt when the angle or width differs from
		// the cached values.
		if(matrixAngle != prevMatrixAngle || prevScreenWidth != Screen.width) {
			RecalculateMatrix();
		}
	}
	
	private void RecalculateMatrix() {
		prevScreenWidth = Screen.width;
		prevMatrixAngle = matrixAngle;
		
		Quaternion rotation = Quaternion.identity;
		
		// Rounding keeps the centre on whole pixels; an 800x600 screen gives a translation of
		// (400, 300).
		overlayMatrix.SetTRS(new Vector3 (Mathf.Round(Screen.width * 0.5f), 
			Mathf.Round(Screen.height * 0.5f),
			0), rotation, Vector3.one);
		
		// Rotation is applied only after overlayMatrix is set, so the overlay stays upright
		// whatever matrixAngle is.
		rotation.eulerAngles = new Vector3(0, 0, matrixAngle);
		
		matrix.SetTRS(new Vector3 (Mathf.Round(Screen.width * 0.5f), 
			Mathf.Round(Screen.height * 0.5f),
			0), rotation, Vector3.one);
	}
	
	/// <summary>
	/// Called after currentScreen has changed: page 3 puts the window back at its start position,
	/// and page 6 restarts the image fade from zero.
	/// </summary>
	private void PageChange() {
		if(currentScreen == 3) {
			windowRect = new Rect(offset.x + windowStartRect.x, offset.y + windowStartRect.y, windowStartRect.width, windowStartRect.height);
		} else if(currentScreen == 6) {
			timeOffset = Time.time;
		}
	}
	
	void OnGUI() {
		GUI.skin = mySkin;
		GUI.matrix = matrix;
		offset = Vector2.zero;
		
		Color col = GUI.color;
		
		// currentScreen must be a valid index into screenOffset here, or this line throws.
		offset = new Vector2(screenOffset[currentScreen].x, screenOffset[currentScreen].y);
		
		if(currentScreen == 0) { //LOGO
			GUI.DrawTexture(new Rect(offset.x - logo.width * 0.5f, offset.y - logo.height * 0.5f, logo.width, logo.height), logo);
		} else if(currentScreen == 1) { //BUTTONS / LABEL / TOGGLE / CHANGE FIELDS
			// Clicking the tiny button moves keyboard focus to the control named just below it.
			if(GUI.Button(new Rect(offset.x - 220, offset.y - 98, 140, 28), "Tiny Button", mySkin.GetStyle("ButtonTiny"))) {
				GUI.FocusControl ("MyButton");
			}
			GUI.SetNextControlName ("MyButton");
			GUI.Button(new Rect(offset.x - 220 + 150, offset.y - 98, 140, 40), "Button");
			GUI.Button(new Rect(offset.x - 220 + 300, offset.y - 98, 140, 52), "Big Button", mySkin.GetStyle("ButtonBig"));

			checkbox = GUI.Toggle(new Rect(offset.x - 220, offset.y - 40, 140, 26), checkbox, "Checkbox");
			radiobutton = GUI.Toggle(new Rect(offset.x - 220 + 150, offset.y - 40, 170, 26), radiobutton, "Radio Button", mySkin.GetStyle("RadioButton"));
			
			GUI.Label(new Rect(offset.x - 220, offset.y + 2, 215, 42), "Label");
			GUI.Label(new Rect(offset.x + 5, offset.y + 2, 215, 42), "SliderLabel", mySkin.GetStyle("SliderLabel"));
			
			myString = BlackishGUI.TextFieldWithX(new Rect(offset.x - 220, offset.y + 52, 215, 42), myString);
			myPassword = BlackishGUI.PasswordFieldWithX(new Rect(offset.x + 5, offset.y + 52, 215, 42), myPassword);
		} else if(currentScreen == 2) { //sliders
			onOffSlider = BlackishGUI.OnOffSwitchWithLabel(new Rect(offset.x - 220, offset.y - 98, 215, 42), onOffSlider, "Toggle", mySkin.GetStyle("onOffSlider"), mySkin.GetStyle("onOffSliderThumb"), mySkin.GetStyle("SliderLabel"));
			onOffSlider2 = BlackishGUI.OnOffSwitchWithLabel(new Rect(offset.x + 5, offset.y - 98, 215, 42), onOffSlider2, "Toggle", mySkin.GetStyle("onOffSlider"), mySkin.GetStyle("onOffSliderThumb"), mySkin.GetStyle("SliderLabel"));
			namedSlider = BlackishGUI.HorizontalSliderWithLabel(new Rect(offset.x - 220, offset.y - 48, 440, 42), 150, namedSlider, "Slider", mySkin.GetStyle("musicSlider"), mySkin.GetStyle("onOffSliderThumb"), mySkin.GetStyle("SliderLabel"));
			musicSlider = GUI.HorizontalSlider(new Rect(offset.x - 220, offset.y + 2, 440, 42), musicSlider, 0, 1, mySkin.GetStyle("musicSlider"), mySkin.GetStyle("musicSliderThumb"));
			soundSlider = GUI.HorizontalSlider(new Rect(offset.x - 220, offset.y + 52, 440, 42), soundSlider, 0, 1, mySkin.GetStyle("musicSlider"), mySkin.GetStyle("soundSliderThumb"));
		} else if(currentScreen == 3) { //BOX / WINDOWS
			GUI.Box(new Rect(offset.x - 220, offset.y - 98, 215, 190), "Box");
			
			if(showWindow) {
				// The returned rect is stored back so that a drag done inside DoWindow persists
				// into later frames.
				windowRect = GUI.Window(0, windowRect, DoWindow, "WINDOW");
			} else {
				if(GUI.Button(new Rect(offset.x + 35, offset.y - 20, 170, 42), "Show Window")) {
					windowRect = new Rect(offset.x + windowStartRect.x, offset.y + windowStartRect.y, windowStartRect.width, windowStartRect.height);
					showWindow = true;
				}
			}
		} else if(currentScreen == 4) { //POPUP
			if(showPopupWindow) {
				// The return value is discarded and the rect is rebuilt each frame, so the popup
				// stays at a fixed place.
				GUI.Window(1, new Rect(offset.x - 190, offset.y - 78, 400, 156), DoPopup, "This is a popup window!", mySkin.GetStyle("PopupWindow"));
			} else {
				if(GUI.Button(new Rect(offset.x - 85, offset.y - 20, 170, 42), "Open Popup")) {
					showPopupWindow = true;
				}
			}
		} else if(currentScreen == 5) {
			// Each width swings between 240 and 440 over time; the phase steps of 0.25 make the
			// four controls move out of step.
			soundSlider = GUI.HorizontalSlider(new Rect(offset.x - 220, offset.y - 98, 340 - Mathf.Sin(Time.realtimeSinceStartup) * 100, 42), soundSlider, 0, 1, mySkin.GetStyle("musicSlider"), mySkin.GetStyle("soundSliderThumb"));
			onOffSlider = BlackishGUI.OnOffSwitchWithLabel(new Rect(offset.x - 220, offset.y - 48, 340 - Mathf.Sin(Time.realtimeSinceStartup + 0.25f) * 100, 42), onOffSlider, "Toggle", mySkin.GetStyle("onOffSlider"), mySkin.GetStyle("onOffSliderThumb"), mySkin.GetStyle("SliderLabel"));
			GUI.Button(new Rect(offset.x - 220, offset.y + 2, 340 - Mathf.Sin(Time.realtimeSinceStartup + 0.5f) * 100, 42), "Button");
			
			myPassword = BlackishGUI.PasswordFieldWithX(new Rect(offset.x - 220, offset.y + 52, 340 - Mathf.Sin(Time.realtimeSinceStartup + 0.75f) * 100, 42), myPassword);
		} else if(currentScreen == 6) { //UNNAMED SLIDER / RADIO BUTTON / SWITCHING FIELDS 
			// The image index moves by 0.2 per second, while the alpha ping-pongs at 0.4 per
			// second. The image therefore switches every 5 seconds, exactly when alpha is back at
			// 0. Worked example: with 3 images, 10 s after entering the page, fadeSpeed is 2.
			// Repeat(2, 3) gives 2, so index is 1.5, which rounds to image 2. At that moment the
			// alpha is PingPong(4, 1) = 0.
			float fadeSpeed = (Time.time - timeOffset) * 0.2f;
			float index = -0.5f + Mathf.Repeat(fadeSpeed, bgImgs.Length);

			col = GUI.color;
			col.a = Mathf.PingPong((Time.time - timeOffset)*0.4f,1f);
			GUI.color = col;
			GUI.DrawTexture(new Rect(offset.x - 256, offset.y - 256, 512, 512), bgImgs[(int)Mathf.Clamp(Mathf.Round(index), 0, bgImgs.Length)]);
			// Restores full opacity so the controls drawn after the image are not faded.
			col.a = 1f;
			GUI.color = col;
			
			toolbarInt = GUI.Toolbar (new Rect(offset.x - 220, offset.y - 98, 440, 40), toolbarInt, toolbarStrings);
			namedSlider = BlackishGUI.HorizontalSliderWithLabel(new Rect(offset.x - 220, offset.y - 48, 440, 42), 150, namedSlider, "Slider", mySkin.GetStyle("musicSlider"), mySkin.GetStyle("onOffSliderThumb"), mySkin.GetStyle("SliderLabel"));
			
			checkbox = GUI.Toggle(new Rect(offset.x - 220, offset.y + 10, 140, 26), checkbox, "Checkbox");
			radiobutton = GUI.Toggle(new Rect(offset.x - 220 + 145, offset.y + 10, 170, 26), radiobutton, "Radio Button", mySkin.GetStyle("RadioButton"));
			hSlider = GUI.HorizontalSlider(new Rect(offset.x - 220 + 317, offset.y + 14, 120, 26), hSlider, 0, 1);
			
			myString = BlackishGUI.TextFieldWithX(new Rect(offset.x - 220, offset.y + 52, 215, 42), myString);
			myPassword = BlackishGUI.PasswordFieldWithX(new Rect(offset.x + 5, offset.y + 52, 215, 42), myPassword);
		} else if(currentScreen == 7) {
			if(GUI.Button(new Rect(offset.x - 220, offset.y + 52, 215, 42), "GameAssets.net")) {
				Application.OpenURL("http://GameAssets.net");
			}
			
			// The yellow background applies only to the next button and is then reset to white.
			GUI.backgroundColor = Color.yellow;
			if(GUI.Button(new Rect(offset.x + 5, offset.y + 52, 215, 42), "Buy GUISkin001")) {
				Application.OpenURL("https://sites.fastspring.com/blackishgames/instant/guiskin001");
			}
			GUI.backgroundColor = Color.white;
		}
		col.a = 1f;
		GUI.color = col;
		
		// From here on, everything is drawn without the page rotation.
		GUI.matrix = overlayMatrix;
		
		GUI.Box(new Rect(-300, -420, 600, 305), GUIContent.none);
		GUI.Box(new Rect(-300, 110, 600, 320), GUIContent.none);
		
		// Falls back to an empty title when screenTitle has no entry for the current page.
		string title = string.Empty;
		if(screenTitle.Length > currentScreen) {
			title = screenTitle[currentScreen];
		}
		GUI.Label(new Rect(offset.x - 220, offset.y - 160, 440, 42), title, myStyle);
		
		// Disables only the Prev button on the first page; GUI.enabled is set back to true right
		// after it.
		if(currentScreen <= 0) {
			GUI.enabled = false;
		}
		
		if(GUI.Button(new Rect(-220, 123, 60, 28), "Prev", mySkin.GetStyle("ButtonTiny"))) {
			currentScreen--;
			PageChange();
		}
		GUI.enabled = true;
		
		// Disables Next on the last page, where the last page is defined by the length of
		// screenTitle.
		if(currentScreen >= screenTitle.Length - 1) {
			GUI.enabled = false;
		}
		
		if(GUI.Button(new Rect(160, 123, 60, 28), "Next", mySkin.GetStyle("ButtonTiny"))) {
			currentScreen++;
			PageChange();
		}
		GUI.enabled = true;
		
		BlackishGUI.Dots(new Vector2(0, 138), screenOffset.Length, currentScreen);
		
		// Covers everything outside a central 480x320 area with four stretched frame bars: top,
		// bottom, left and right. On an 800x600 screen, the top and bottom bars are 140 high, and
		// the side bars are 160 wide.
		if(Screen.width != 480) {
			GUI.DrawTexture(new Rect(-Screen.width * 0.5f, -Screen.height * 0.5f, Screen.width, Screen.height * 0.5f - 160), frame);
			GUI.DrawTexture(new Rect(-Screen.width * 0.5f, 160, Screen.width, Screen.height * 0.5f - 160), frame);
			
			GUI.DrawTexture(new Rect(-Screen.width * 0.5f, -160, Screen.width * 0.5f - 240, 320), frame);
			GUI.DrawTexture(new Rect(240, -160, Screen.width * 0.5f - 240, 320), frame);
		}
	}
	
	/// <summary>
	/// Coordinates here are local to the window. The x button hides the window, and OnGUI then
	/// shows a button that reopens it at its start position.
	/// </summary>
	void DoWindow(int windowID) {
		if(GUI.Button(new Rect(197, 24, 30, 30), string.Empty, GUI.skin.GetStyle("xButton"))) {
			showWindow = false;
		}
		
		// A 195x140 viewport scrolls over 350x300 of content, so both scrollbars are needed to
		// reach the box.
		scrollPosition = GUI.BeginScrollView(new Rect(25, 55, 195, 140), scrollPosition, new Rect(0, 0, 350, 300));
		GUI.Box(new Rect(20, 100, 300, 100), "A Box within a ScrollView");
		GUI.EndScrollView();
		
		// Makes the whole window a drag handle; the controls above it get their clicks first.
		GUI.DragWindow();
	}
	
	/// <summary>
	/// Pressing Okay hides the popup until the Open Popup button on page 4 is pressed.
	/// </summary>
	void DoPopup(int windowID) {
		if(GUI.Button(new Rect(140, 96, 120, 42), "Okay")) {
			showPopupWindow = false;
		}
	}
}
