/*
 * Drives the menu layer of the design workroom. Awake looks up every widget by its scene name and
 * points each NGUI UIButtonMessage at this object under a handler name. SetLanguages then swaps in
 * language-specific atlases. Choosing a bottom menu runs the BottomMenuSelected setter, which
 * opens one tab strip and re-assigns that strip's remembered tab; that tab's setter lists png
 * files from the package folder into a scroll grid and locks entries while the package is
 * unbought. Grid clicks, item order buttons, zoom, face and background buttons go to the WorkRoom
 * component, or save the work items and load another scene. Popups add their camera to
 * WorkRoom.nGUICameras, PopupBtnClicked removes it, and the buy popup chains the CMD102 and CMD004
 * network callbacks; tips, one-time help overlays and a cropped screenshot save also run from
 * here.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

public class WorkRoomMenu : MonoBehaviour
{
    // -- System variables
    private StringBuilder sb = new StringBuilder();

    // -- Object references
    private GameObject anchorTop;
    /// <summary>
    /// Widget references are filled by name lookups in Awake and set back to null in OnDestroy. The
    /// three top bar buttons are wired to HomeButtonClicked, SaveButtonClicked and
    /// ShopButtonClicked.
    /// </summary>
    private GameObject sprTitleText;
	private GameObject topBtnHome;
	private GameObject topBtnSave;
	private GameObject topBtnShop;

	private GameObject anchorBottom;
	/// <summary>
	/// The six bottom menu buttons each carry a UICheckbox. Their *ButtonClicked handlers read its
	/// checked state to choose between opening their menu and closing to None.
	/// </summary>
	private GameObject dressMenuButton;
    private GameObject hairMenuButton;
    private GameObject accessoryMenuButton;
    private GameObject backgroundMenuButton;
    private GameObject decoMenuButton;
    private GameObject faceMenuButton;

    private GameObject anchorCenter;
    private GameObject anchorRight;

	/// <summary>
	/// Help overlay panels. panelHelpAlpha is the shared backdrop, and clicking its "Texture" child
	/// closes every overlay through HelpClicked. Each other panel holds one sprite named
	/// "SprHelp0", whose atlas SetLanguages replaces per language.
	/// </summary>
	private GameObject panelHelpAlpha;
	private GameObject panelHelp0Bot_Menu;
	private GameObject sprHelp0Bot_Menu;
	private GameObject panelHelp1Bot_DressTab;
	private GameObject sprHelp1Bot_DressTab;
	private GameObject panelHelp3Bot_BgTab;
    private GameObject sprHelp3Bot_BgTab;
	private GameObject panelHelp4Bot_FaceInput;
	private GameObject sprHelp4Bot_FaceInput;
	private GameObject panelHelp0Right_TipScale;
	private GameObject sprHelp0Right_TipScale;
	private GameObject panelHelp2Right_ItemMenu;
	private GameObject sprHelp2Right_ItemMenu;
	private GameObject panelHelp0Top_Btn;
	private GameObject sprHelp0Top_Btn;
    
	/// <summary>
	/// panelGuide holds the tip button, and selectorRoot holds the two zoom buttons.
	/// SaveButtonClicked hides both while the save question is open, and declining that question
	/// shows them again.
	/// </summary>
	private GameObject panelGuide;
    private GameObject selectorRoot;
    private GameObject btnZoomIn;
    private GameObject btnZoomOut;

	/// <summary>
	/// Item controller shown on the right while a work item is selected. lblBackNum and lblFrontNum
	/// are the "Label" children of the ToBack and ToFront buttons. They show WorkRoom's count of
	/// possible moves, or stay blank when no move is possible.
	/// </summary>
	private GameObject panelItemController;
    private GameObject btnItemToBack;
    private GameObject btnItemBack;
    private UILabel lblBackNum;
    private GameObject btnItemToFront;
    private GameObject btnItemFront;
    private UILabel lblFrontNum;
    private GameObject btnItemEdit;
    private GameObject btnItemDelete;

    /// <summary>
    /// Shared tab area. tabMenuScrollGrid is the parent of the instantiated thumbnails. At most one
    /// of the six *TabMenuRoot children is active at a time, chosen in the BottomMenuSelected
    /// setter.
    /// </summary>
    private GameObject tabMenuRoot;
    private GameObject tabMenuScroll;
    private GameObject tabMenuScrollGrid;

    private GameObject dressTabMenuRoot;
    private GameObject dressTab1_Stencil;
    private GameObject dressTab2_Dress;
    private GameObject dressTab3_Etc;

    private GameObject hairTabMenuRoot;
    private GameObject hairTab1_Stencil;
    private GameObject hairTab2_HairStyle;
    private GameObject hairTab3_HairDeco;

    private GameObject accessoryTabMenuRoot;
    private GameObject accessoryTab1_Stencil;
    private GameObject accessoryTab2_Jewerly;
    private GameObject accessoryTab3_BagShoes;
    private GameObject accessoryTab4_Etc;

    private GameObject backgroundTabMenuRoot;
    private GameObject backgroundTab1_Bg;
    private GameObject backgroundTab2_Line;
    private GameObject backgroundTab3_Load;
    /// <summary>
    /// Camera and gallery buttons of the background Load tab. They replace the grid on that tab and
    /// are hidden on every other background tab.
    /// </summary>
    private GameObject btnBackgroundCamera;
    private GameObject btnBackgroundGallery;

    private GameObject decoTabMenuRoot;
    private GameObject decoTab1_Sticker;
    private GameObject decoTab2_Frame;
    private GameObject decoTab3_SpeechBubble;
    private GameObject decoTab4_Text;
    /// <summary>
    /// Holds the twenty text colour buttons named "0" to "19", which Awake wires to
    /// TextColorSelected. Only the Text deco tab shows this root.
    /// </summary>
    private GameObject textInputRoot;

    private GameObject faceTabMenuRoot;
    private GameObject btnFaceCamera;
    private GameObject btnFaceGallery;
    /// <summary>
    /// Shown only once a face has been input, and then as the third of three face buttons.
    /// </summary>
    private GameObject btnFaceOff;

    /// <summary>
    /// Label shown when a tab yields no listable thumbnail. Start sets its text.
    /// </summary>
    private GameObject lblMessage;
    /// <summary>
    /// Area shown while a tab menu is open. Its "ReserveArea" child calls ReserveAreaClicked, so a
    /// tap outside the menu closes it.
    /// </summary>
    private GameObject panelReservedArea;

    private GameObject panelTip;
    private GameObject texTip;
    /// <summary>
    /// Index into tipFiles of the tip on screen. InitTipFiles resets it to 0, and TipLeftClicked
    /// and TipRightClicked wrap it at both ends.
    /// </summary>
    private int curTipFileIndex = 0;
    private UILabel labelPage;

    /// <summary>
    /// The scene object named "WorkRoom" and its WorkRoom component, both looked up in Awake.
    /// Nearly every user action here is passed on to this component.
    /// </summary>
    private GameObject workRoomObj;
    private WorkRoom workRoom;

    // -- Enumration
    public enum BottomMenu
    {
        /// <summary>
        /// None means no tab strip is open and every bottom button is unchecked.
        /// </summary>
        None,
        Dress,
        Hair,
        Accessory,
        Background,
        Deco,
        Face
    }
    /// <summary>
    /// Backing field of BottomMenuSelected. It is set only through the property, so the visible
    /// strip and the checkboxes stay in step with it.
    /// </summary>
    private BottomMenu mBottomMenuSelected = BottomMenu.None;

    /// <summary>
    /// The *TabClicked handlers map a tab object's tag "0", "1", ... to these members in
    /// declaration order. Reordering the members therefore changes which tab each button opens.
    /// </summary>
    public enum DressTapMenu
    {
        Stencil,
        Dress,
        Etc
    }
    /// <summary>
    /// Each tab field remembers the last tab of its menu, so reopening a menu returns to that tab.
    /// BottomMenuSelected re-assigns the field to its own value to rebuild the grid.
    /// </summary>
    private DressTapMenu mDressTabMenuSelected = DressTapMenu.Stencil;

    public enum HairTapMenu
    {
        Stencil,
        HairStyle,
        HairDeco
    }
    private HairTapMenu mHairTabMenuSelected = HairTapMenu.Stencil;

    /// <summary>
    /// Tags "0" to "3" map to Stencil, Jewelry, BagShoes and Etc. The BagShoes tab has its own lock
    /// positions in InitTabMenuScrollItem.
    /// </summary>
    public enum AccessoryTapMenu
    {
        Stencil,
        Jewelry,
        BagShoes,
        Etc
    }
    private AccessoryTapMenu mAccessoryTabMenuSelected = AccessoryTapMenu.Stencil;

    /// <summary>
    /// Load is the only background tab without a grid. It shows the camera and gallery buttons
    /// instead.
    /// </summary>
    public enum BackgroundTapMenu
    {
        Bg,
        Line,
        Load
    }
    private BackgroundTapMenu mBackgroundTabMenuSelected = BackgroundTapMenu.Bg;

    /// <summary>
    /// Text is the only deco tab without a grid. It shows textInputRoot instead.
    /// </summary>
    public enum DecoTapMenu
    {
        Sticker,
        Frame,
        Bubble,
        Text
    }
    private DecoTapMenu mDecoTabMenuSelected = DecoTapMenu.Sticker;

    /// <summary>
    /// Thumbnails currently in the grid, including the removal entry when there is one.
    /// ClearTabMenuItem destroys and empties the list before each rebuild, and the lock reordering
    /// renames entries through it.
    /// </summary>
    private List<GameObject> tabMenuScrollItemList = new List<GameObject>();
    /// <summary>
    /// Full paths of the tip png files for the selected package. InitTipFiles fills the list, and
    /// FreeTipFiles empties it.
    /// </summary>
    private List<string> tipFiles = new List<string>();

    // -- Enumration

    // -- System functions
    private void OnDestroy()
    {
        // Drops every widget and WorkRoom reference when this menu is destroyed, so none of them
        // stays reachable through this component.
        this.anchorTop = null;
        this.sprTitleText = null;
		this.topBtnHome = null;
		this.topBtnSave = null;
		this.topBtnShop = null;
		
        this.anchorBottom = null;
        this.dressMenuButton = null;
        this.hairMenuButton = null;
        this.accessoryMenuButton = null;
        this.backgroundMenuButton = null;
        this.decoMenuButton = null;
        this.faceMenuButton = null;
        
        this.anchorCenter = null;
        this.anchorRight = null;

		this.panelHelpAlpha = null;
		this.panelHelp0Bot_Menu = null;
		this.sprHelp0Bot_Menu = null;
		this.panelHelp1Bot_DressTab = null;
		this.sprHelp1Bot_DressTab = null;
		this.panelHelp3Bot_BgTab = null;
		this.sprHelp3Bot_BgTab = null;
		this.panelHelp4Bot_FaceInput = null;
		this.sprHelp4Bot_FaceInput = null;
		this.panelHelp0Right_TipScale = null;
		this.sprHelp0Right_TipScale = null;
		this.panelHelp2Right_ItemMenu = null;
		this.sprHelp2Right_ItemMenu = null;
		this.panelHelp0Top_Btn = null;
		this.sprHelp0Top_Btn = null;
		
        this.panelGuide = null;
        this.selectorRoot = null;
        this.btnZoomIn = null;
        this.btnZoomOut = null;

        this.panelItemController = null;
        this.btnItemToBack = null;
        this.btnItemBack = null;
        this.lblBackNum = null;
        this.btnItemToFront = null;
        this.btnItemFront = null;
        this.lblFrontNum = null;
        this.btnItemEdit = null;
        this.btnItemDelete = null;

        this.tabMenuRoot = null;
        this.tabMenuScroll = null;
        this.tabMenuScrollGrid = null;

        this.dressTabMenuRoot = null;
        this.dressTab1_Stencil = null;
        this.dressTab2_Dress = null;
        this.dressTab3_Etc = null;

        this.hairTabMenuRoot = null;
        this.hairTab1_Stencil = null;
        this.hairTab2_HairStyle = null;
        this.hairTab3_HairDeco = null;

        this.accessoryTabMenuRoot = null;
        this.accessoryTab1_Stencil = null;
        this.accessoryTab2_Jewerly = null;
        this.accessoryTab3_BagShoes = null;
        this.accessoryTab4_Etc = null;

        this.backgroundTabMenuRoot = null;
        this.backgroundTab1_Bg = null;
        this.backgroundTab2_Line = null;
        this.backgroundTab3_Load = null;
        this.btnBackgroundCamera = null;
        this.btnBackgroundGallery = null;

        this.decoTabMenuRoot = null;
        this.decoTab1_Sticker = null;
        this.decoTab2_Frame = null;
        this.decoTab3_SpeechBubble = null;
        this.decoTab4_Text = null;
        this.textInputRoot = null;

        this.faceTabMenuRoot = null;
        this.btnFaceCamera = null;
        this.btnFaceGallery = null;
        this.btnFaceOff = null;

        this.lblMessage = null;
        this.panelReservedArea = null;

        this.panelTip = null;
        this.texTip = null;
        this.labelPage = null;

        this.workRoomObj = null;
        this.workRoom = null;

        // The lists and the buffer are emptied before being dropped. The null checks make these
        // blocks do nothing once the fields are already null.
        if (this.tabMenuScrollItemList != null)
        {
            this.tabMenuScrollItemList.Clear();
            this.tabMenuScrollItemList = null;
        }
        if (this.tipFiles != null)
        {
            this.tipFiles.Clear();
            this.tipFiles = null;
        }

        if (this.sb != null)
        {
            this.sb.Remove(0, this.sb.Length);
            this.sb = null;
        }

        // Once the references are gone, unused assets are unloaded and a full garbage collection
        // is forced. Both run in the frame that destroys the menu.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
    // -- System functions

    // -- Functions
    private void SetLanguages()
    {
        // Maps the language code to an atlas variant. "eng", "chn_gan" and "jpn" each get their
        // own atlas, and any other code falls back to the atlas without a suffix. The text input
        // and help atlases below repeat the same mapping.
        string strLanguageCode = Utility.GetLanguage();
        UIAtlas atlas = null;
        if (strLanguageCode == "eng")
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasWorkRoomMenu_Eng");
        }
        else if (strLanguageCode == "chn_gan")
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasWorkRoomMenu_Chn_bun");
        }
        else if (strLanguageCode == "jpn")
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasWorkRoomMenu_Jpn");
        }
        else
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasWorkRoomMenu");
        }

        // Each button's "Background" child gets the chosen atlas. MakePixelPerfect then resizes
        // the sprite to its size in that atlas. All these references must already be filled, which
        // is why Awake calls this method last.
        Utility.FindGameObject(this.dressMenuButton, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.dressMenuButton, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.hairMenuButton, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.hairMenuButton, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.accessoryMenuButton, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.accessoryMenuButton, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.backgroundMenuButton, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.backgroundMenuButton, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.decoMenuButton, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.decoMenuButton, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.faceMenuButton, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.faceMenuButton, "Background").GetComponent<UISprite>().MakePixelPerfect();

        // Tabs behave as checkboxes, so both the normal "Background" sprite and the "Checkmark"
        // sprite shown when selected need the language atlas.
        Utility.FindGameObject(this.accessoryTab1_Stencil, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.accessoryTab1_Stencil, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.accessoryTab1_Stencil, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.accessoryTab1_Stencil, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.accessoryTab2_Jewerly, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.accessoryTab2_Jewerly, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.accessoryTab2_Jewerly, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.accessoryTab2_Jewerly, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.accessoryTab3_BagShoes, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.accessoryTab3_BagShoes, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.accessoryTab3_BagShoes, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.accessoryTab3_BagShoes, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.accessoryTab4_Etc, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.accessoryTab4_Etc, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.accessoryTab4_Etc, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.accessoryTab4_Etc, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();
		
		Utility.FindGameObject(this.backgroundTab1_Bg, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.backgroundTab1_Bg, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.backgroundTab1_Bg, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.backgroundTab1_Bg, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.backgroundTab2_Line, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.backgroundTab2_Line, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.backgroundTab2_Line, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.backgroundTab2_Line, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.backgroundTab3_Load, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.backgroundTab3_Load, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.backgroundTab3_Load, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.backgroundTab3_Load, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        // The Load tab buttons are plain buttons with only a "Background" sprite.
        Utility.FindGameObject(this.btnBackgroundCamera, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.btnBackgroundCamera, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.btnBackgroundGallery, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.btnBackgroundGallery, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.decoTab1_Sticker, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.decoTab1_Sticker, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.decoTab1_Sticker, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.decoTab1_Sticker, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.decoTab2_Frame, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.decoTab2_Frame, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.decoTab2_Frame, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.decoTab2_Frame, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.decoTab3_SpeechBubble, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.decoTab3_SpeechBubble, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.decoTab3_SpeechBubble, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.decoTab3_SpeechBubble, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.decoTab4_Text, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.decoTab4_Text, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.decoTab4_Text, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.decoTab4_Text, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();
		
		Utility.FindGameObject(this.dressTab1_Stencil, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.dressTab1_Stencil, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.dressTab1_Stencil, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.dressTab1_Stencil, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.dressTab2_Dress, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.dressTab2_Dress, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.dressTab2_Dress, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.dressTab2_Dress, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.dressTab3_Etc, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.dressTab3_Etc, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.dressTab3_Etc, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.dressTab3_Etc, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        // The face buttons are plain buttons, so only their "Background" sprites change.
        Utility.FindGameObject(this.btnFaceCamera, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.btnFaceCamera, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.btnFaceGallery, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.btnFaceGallery, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.btnFaceOff, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.btnFaceOff, "Background").GetComponent<UISprite>().MakePixelPerfect();
		
		Utility.FindGameObject(this.hairTab1_Stencil, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.hairTab1_Stencil, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.hairTab1_Stencil, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.hairTab1_Stencil, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.hairTab2_HairStyle, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.hairTab2_HairStyle, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.hairTab2_HairStyle, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.hairTab2_HairStyle, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.hairTab3_HairDeco, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.hairTab3_HairDeco, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.hairTab3_HairDeco, "Checkmark").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.hairTab3_HairDeco, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        // The six item controller buttons also carry language-dependent sprites.
        Utility.FindGameObject(this.btnItemToBack, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.btnItemToBack, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.btnItemBack, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.btnItemBack, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.btnItemToFront, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.btnItemToFront, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.btnItemFront, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.btnItemFront, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.btnItemEdit, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.btnItemEdit, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.btnItemDelete, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.btnItemDelete, "Background").GetComponent<UISprite>().MakePixelPerfect();
		
		// The title is itself a sprite, not a button with a "Background" child, so its UISprite is
		// changed directly.
		this.sprTitleText.GetComponent<UISprite>().atlas = atlas;
        this.sprTitleText.GetComponent<UISprite>().MakePixelPerfect();
		
		Utility.FindGameObject(this.topBtnHome, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.topBtnHome, "Background").GetComponent<UISprite>().MakePixelPerfect();
		
		Utility.FindGameObject(this.topBtnSave, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(this.topBtnSave, "Background").GetComponent<UISprite>().MakePixelPerfect();
		
		// The text input background uses its own atlas family, chosen by the same language codes.
		UIAtlas textInputAtlas = null;
        if (strLanguageCode == "eng")
        {
            textInputAtlas = Utility.GetAtlas("AtlasNGUI/AtlasTextInput_Eng");
        }
        else if (strLanguageCode == "chn_gan")
        {
            textInputAtlas = Utility.GetAtlas("AtlasNGUI/AtlasTextInput_Chn_bun");
        }
        else if (strLanguageCode == "jpn")
        {
            textInputAtlas = Utility.GetAtlas("AtlasNGUI/AtlasTextInput_Jpn");
        }
        else
        {
            textInputAtlas = Utility.GetAtlas("AtlasNGUI/AtlasTextInput");
        }

        Utility.FindGameObject(this.textInputRoot, "SprBg").GetComponent<UISprite>().atlas = textInputAtlas;
        Utility.FindGameObject(this.textInputRoot, "SprBg").GetComponent<UISprite>().MakePixelPerfect();
		
		// Help overlay sprites come from a third atlas family, chosen by the same language codes.
		UIAtlas helpAtlas = null;
        if (strLanguageCode == "eng")
        {
            helpAtlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp_Eng");
        }
        else if (strLanguageCode == "chn_gan")
        {
            helpAtlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp_Chn_bun");
        }
        else if (strLanguageCode == "jpn")
        {
            helpAtlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp_Jpn");
        }
        else
        {
            helpAtlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp");
        }

        // Each help panel's "SprHelp0" sprite gets the help atlas and is resized to match it.
        this.sprHelp0Bot_Menu.GetComponent<UISprite>().atlas = helpAtlas;
        this.sprHelp0Bot_Menu.GetComponent<UISprite>().MakePixelPerfect();
		this.sprHelp1Bot_DressTab.GetComponent<UISprite>().atlas = helpAtlas;
        this.sprHelp1Bot_DressTab.GetComponent<UISprite>().MakePixelPerfect();
		this.sprHelp3Bot_BgTab.GetComponent<UISprite>().atlas = helpAtlas;
        this.sprHelp3Bot_BgTab.GetComponent<UISprite>().MakePixelPerfect();
		this.sprHelp4Bot_FaceInput.GetComponent<UISprite>().atlas = helpAtlas;
        this.sprHelp4Bot_FaceInput.GetComponent<UISprite>().MakePixelPerfect();
		this.sprHelp0Right_TipScale.GetComponent<UISprite>().atlas = helpAtlas;
        this.sprHelp0Right_TipScale.GetComponent<UISprite>().MakePixelPerfect();
		this.sprHelp2Right_ItemMenu.GetComponent<UISprite>().atlas = helpAtlas;
        this.sprHelp2Right_ItemMenu.GetComponent<UISprite>().MakePixelPerfect();
		this.sprHelp0Top_Btn.GetComponent<UISprite>().atlas = helpAtlas;
        this.sprHelp0Top_Btn.GetComponent<UISprite>().MakePixelPerfect();
    }

    /// <summary>
    /// Runs before Start. It fixes the UIRoot height, resolves every widget by name, wires the
    /// button messages, sets the closed starting state and applies the language atlases. The steps
    /// run in that order because each one uses references found by the earlier ones.
    /// </summary>
    private void Awake()
    {
        UIRoot uiRoot = this.gameObject.GetComponent<UIRoot>();
        // The virtual screen height NGUI scales the interface to comes from
        // Utility.GetAppFixedManualHeight.
        uiRoot.manualHeight = Utility.GetAppFixedManualHeight();

        // Every lookup below searches by an exact object name under a given parent, so the scene
        // objects must keep these names.
        this.anchorTop = Utility.FindGameObject(this.gameObject, "AnchorTop");

        // The title and the three top buttons live under "PanelTopBar", not under "AnchorTop".
        GameObject topBar = Utility.FindGameObject(this.gameObject, "PanelTopBar");
        this.sprTitleText = Utility.FindGameObject(topBar, "SprTitleText");
		this.topBtnHome = Utility.FindGameObject(topBar, "TopBtnHome");
		this.topBtnSave = Utility.FindGameObject(topBar, "TopBtnSave");
		this.topBtnShop = Utility.FindGameObject(topBar, "TopBtnShop");
		
        this.anchorBottom = Utility.FindGameObject(this.gameObject, "AnchorBottom");

        // The six bottom buttons are children of "BottomMenu", inside "PanelBottomMenu".
        GameObject panelBottomMenu = Utility.FindGameObject(this.gameObject, "PanelBottomMenu");
        GameObject bottomMenu = Utility.FindGameObject(panelBottomMenu, "BottomMenu");

        this.dressMenuButton = Utility.FindGameObject(bottomMenu, "BotMenu1_Dress");
        this.hairMenuButton = Utility.FindGameObject(bottomMenu, "BotMenu2_Hair");
        this.accessoryMenuButton = Utility.FindGameObject(bottomMenu, "BotMenu3_Accessory");
        this.backgroundMenuButton = Utility.FindGameObject(bottomMenu, "BotMenu4_Background");
        this.decoMenuButton = Utility.FindGameObject(bottomMenu, "BotMenu5_Deco");
        this.faceMenuButton = Utility.FindGameObject(bottomMenu, "BotMenu6_Face");

        this.anchorCenter = Utility.FindGameObject(this.gameObject, "AnchorCenter");
        this.panelReservedArea = Utility.FindGameObject(this.anchorCenter, "PanelReserveArea");

        // The tip viewer: "TexTip" shows one tip image, and "LabelPage" shows its position as
        // "n/total".
        this.panelTip = Utility.FindGameObject(this.anchorCenter, "PanelTip");
        this.texTip = Utility.FindGameObject(this.panelTip, "TexTip");
        this.labelPage = Utility.FindGameObject(this.panelTip, "LabelPage").GetComponent<UILabel>();

        this.anchorRight = Utility.FindGameObject(this.gameObject, "AnchorRight");

        // The zoom buttons are looked up here and again when they are wired to their handlers.
        this.selectorRoot = Utility.FindGameObject(this.anchorRight, "SelectorRoot");
        this.btnZoomIn = Utility.FindGameObject(this.selectorRoot, "BtnZoomIn");
        this.btnZoomOut = Utility.FindGameObject(this.selectorRoot, "BtnZoomOut");

        // The item controller root is the scene object "ItemButtonRoot".
        this.panelItemController = Utility.FindGameObject(this.anchorRight, "ItemButtonRoot");
        this.btnItemToBack = Utility.FindGameObject(this.panelItemController, "BtnToBack");
        this.btnItemBack = Utility.FindGameObject(this.panelItemController, "BtnBack");
        // Both counters are the "Label" children of the ToBack and ToFront buttons, not of Back
        // and Front.
        this.lblBackNum = Utility.FindGameObject(this.btnItemToBack, "Label").GetComponent<UILabel>();
        this.btnItemToFront = Utility.FindGameObject(this.panelItemController, "BtnToFront");
        this.btnItemFront = Utility.FindGameObject(this.panelItemController, "BtnFront");
        this.lblFrontNum = Utility.FindGameObject(this.btnItemToFront, "Label").GetComponent<UILabel>();
        this.btnItemEdit = Utility.FindGameObject(this.panelItemController, "BtnEdit");
        this.btnItemDelete = Utility.FindGameObject(this.panelItemController, "BtnDelete");

        this.panelHelpAlpha = Utility.FindGameObject(this.gameObject, "PanelHelpAlpha");
		this.panelHelp0Bot_Menu = Utility.FindGameObject(this.gameObject, "PanelHelp0Bot_Menu");
		this.sprHelp0Bot_Menu = Utility.FindGameObject(panelHelp0Bot_Menu, "SprHelp0");
		this.panelHelp1Bot_DressTab = Utility.FindGameObject(this.gameObject, "PanelHelp1Bot_DressTab");
		this.sprHelp1Bot_DressTab = Utility.FindGameObject(panelHelp1Bot_DressTab, "SprHelp0");
		this.panelHelp3Bot_BgTab = Utility.FindGameObject(this.gameObject, "PanelHelp3Bot_BgTab");
		this.sprHelp3Bot_BgTab = Utility.FindGameObject(panelHelp3Bot_BgTab, "SprHelp0");
		this.panelHelp4Bot_FaceInput = Utility.FindGameObject(this.gameObject, "PanelHelp4Bot_FaceInput");
		this.sprHelp4Bot_FaceInput = Utility.FindGameObject(panelHelp4Bot_FaceInput, "SprHelp0");
		this.panelHelp0Right_TipScale = Utility.FindGameObject(this.gameObject, "PanelHelp0Right_TipScale");
		this.sprHelp0Right_TipScale = Utility.FindGameObject(panelHelp0Right_TipScale, "SprHelp0");
		this.panelHelp2Right_ItemMenu = Utility.FindGameObject(this.gameObject, "PanelHelp2Right_ItemMenu");
		this.sprHelp2Right_ItemMenu = Utility.FindGameObject(panelHelp2Right_ItemMenu, "SprHelp0");
		this.panelHelp0Top_Btn = Utility.FindGameObject(this.gameObject, "PanelHelp0Top_Btn");
		this.sprHelp0Top_Btn = Utility.FindGameObject(panelHelp0Top_Btn, "SprHelp0");
		// Clicking the dimmed backdrop of any help overlay calls HelpClicked, which hides every
		// help panel at once.
		UIButtonMessage uiBtnMsg = Utility.FindGameObject(this.panelHelpAlpha, "Texture").GetComponent<UIButtonMessage>();
		uiBtnMsg.target = this.gameObject;
		uiBtnMsg.functionName = "HelpClicked";

        GameObject leftRoot = Utility.FindGameObject(this.gameObject, "AnchorLeft");
        this.panelGuide = Utility.FindGameObject(leftRoot, "PanelGuide");

        // Every tab strip, the grid and the empty-list label sit under "TabMenuRoot". ShowTabMenu
        // and HideTabMenu slide this object as one piece.
        this.tabMenuRoot = Utility.FindGameObject(this.anchorBottom, "TabMenuRoot");

        this.tabMenuScroll = Utility.FindGameObject(this.tabMenuRoot, "PanelItemScroll");
        this.tabMenuScrollGrid = Utility.FindGameObject(this.tabMenuScroll, "Grid");

        this.dressTabMenuRoot = Utility.FindGameObject(this.tabMenuRoot, "DressTabMenu");
        this.dressTab1_Stencil = Utility.FindGameObject(this.dressTabMenuRoot, "DressTab1_Stencil");
        this.dressTab2_Dress = Utility.FindGameObject(this.dressTabMenuRoot, "DressTab2_Dress");
        this.dressTab3_Etc = Utility.FindGameObject(this.dressTabMenuRoot, "DressTab3_Etc");

        this.hairTabMenuRoot = Utility.FindGameObject(this.tabMenuRoot, "HairTabMenu");
        this.hairTab1_Stencil = Utility.FindGameObject(this.hairTabMenuRoot, "HairTab1_Stencil");
        this.hairTab2_HairStyle = Utility.FindGameObject(this.hairTabMenuRoot, "HairTab2_HairStyle");
        this.hairTab3_HairDeco = Utility.FindGameObject(this.hairTabMenuRoot, "HairTab3_HairDeco");

        this.accessoryTabMenuRoot = Utility.FindGameObject(this.tabMenuRoot, "AccessoryTabMenu");
        this.accessoryTab1_Stencil = Utility.FindGameObject(this.accessoryTabMenuRoot, "AccessoryTab1_Stencil");
        this.accessoryTab2_Jewerly = Utility.FindGameObject(this.accessoryTabMenuRoot, "AccessoryTab2_Jewerly");
        this.accessoryTab3_BagShoes = Utility.FindGameObject(this.accessoryTabMenuRoot, "AccessoryTab3_BagShoes");
        this.accessoryTab4_Etc = Utility.FindGameObject(this.accessoryTabMenuRoot, "AccessoryTab4_Etc");

        this.backgroundTabMenuRoot = Utility.FindGameObject(this.tabMenuRoot, "BackgroundTabMenu");
        this.backgroundTab1_Bg = Utility.FindGameObject(this.backgroundTabMenuRoot, "BackgroundTab1_Bg");
        this.backgroundTab2_Line = Utility.FindGameObject(this.backgroundTabMenuRoot, "BackgroundTab2_Line");
        this.backgroundTab3_Load = Utility.FindGameObject(this.backgroundTabMenuRoot, "BackgroundTab3_Load");
        this.btnBackgroundCamera = Utility.FindGameObject(this.backgroundTabMenuRoot, "BtnBackgroundCamera");
        this.btnBackgroundGallery = Utility.FindGameObject(this.backgroundTabMenuRoot, "BtnBackgroundGallery");

        this.decoTabMenuRoot = Utility.FindGameObject(this.tabMenuRoot, "DecoTabMenu");
        this.decoTab1_Sticker = Utility.FindGameObject(this.decoTabMenuRoot, "DecoTab1_Sticker");
        this.decoTab2_Frame = Utility.FindGameObject(this.decoTabMenuRoot, "DecoTab2_Frame");
        this.decoTab3_SpeechBubble = Utility.FindGameObject(this.decoTabMenuRoot, "DecoTab3_SpeechBubble");
        this.decoTab4_Text = Utility.FindGameObject(this.decoTabMenuRoot, "DecoTab4_Text");
        this.textInputRoot = Utility.FindGameObject(this.decoTabMenuRoot, "TextInputRoot");

        this.faceTabMenuRoot = Utility.FindGameObject(this.tabMenuRoot, "FaceTabMenu");
        this.btnFaceCamera = Utility.FindGameObject(this.faceTabMenuRoot, "BtnFaceCamera");
        this.btnFaceGallery = Utility.FindGameObject(this.faceTabMenuRoot, "BtnFaceGallery");
        this.btnFaceOff = Utility.FindGameObject(this.faceTabMenuRoot, "BtnFaceOff");
            
        // The empty-list label is found under the tab root, so it slides with the tab menu.
        this.lblMessage = Utility.FindGameObject(this.tabMenuRoot, "LblMessage");

        // GameObject.Find only returns active objects, so the WorkRoom object must be active when
        // this Awake runs.
        this.workRoomObj = GameObject.Find("WorkRoom");
        this.workRoom = this.workRoomObj.GetComponent<WorkRoom>();
		
		// UIButtonMessage sends functionName to target by name, so each string must match a method
		// of this class exactly. A renamed handler simply stops being called, with no compile
		// error. Handlers that take a GameObject parameter receive the clicked button.
		uiBtnMsg = this.topBtnHome.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "HomeButtonClicked";
		
		uiBtnMsg = this.topBtnSave.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "SaveButtonClicked";
		
		uiBtnMsg = this.topBtnShop.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "ShopButtonClicked";

        uiBtnMsg = this.dressMenuButton.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "DressButtonClicked";

        uiBtnMsg = this.hairMenuButton.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "HairButtonClicked";

        uiBtnMsg = this.accessoryMenuButton.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "AccessoryButtonClicked";

        uiBtnMsg = this.backgroundMenuButton.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "BackgroundButtonClicked";

        uiBtnMsg = this.decoMenuButton.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "DecoButtonClicked";

        uiBtnMsg = this.faceMenuButton.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "FaceButtonClicked";

        // All three dress tabs share one handler. It tells them apart by the clicked object's tag,
        // so each tab object needs the tag that matches its enum position.
        uiBtnMsg = this.dressTab1_Stencil.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "DressTabClicked";
        uiBtnMsg = this.dressTab2_Dress.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "DressTabClicked";
        uiBtnMsg = this.dressTab3_Etc.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "DressTabClicked";

        uiBtnMsg = this.hairTab1_Stencil.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "HairTabClicked";
        uiBtnMsg = this.hairTab2_HairStyle.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "HairTabClicked";
        uiBtnMsg = this.hairTab3_HairDeco.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "HairTabClicked";

        uiBtnMsg = this.accessoryTab1_Stencil.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "AccessoryTabClicked";
        uiBtnMsg = this.accessoryTab2_Jewerly.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "AccessoryTabClicked";
        uiBtnMsg = this.accessoryTab3_BagShoes.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "AccessoryTabClicked";
        uiBtnMsg = this.accessoryTab4_Etc.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "AccessoryTabClicked";

        uiBtnMsg = this.backgroundTab1_Bg.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "BackgroundTabClicked";
        uiBtnMsg = this.backgroundTab2_Line.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "BackgroundTabClicked";
        uiBtnMsg = this.backgroundTab3_Load.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "BackgroundTabClicked";

        uiBtnMsg = this.btnBackgroundCamera.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "BackgroundLoadCameraTabClicked";
        uiBtnMsg = this.btnBackgroundGallery.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "BackgroundLoadGalleryTabClicked";

        uiBtnMsg = this.decoTab1_Sticker.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "DecoTabClicked";
        uiBtnMsg = this.decoTab2_Frame.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "DecoTabClicked";
        uiBtnMsg = this.decoTab3_SpeechBubble.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "DecoTabClicked";
        uiBtnMsg = this.decoTab4_Text.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "DecoTabClicked";

        // The reset and save buttons of the text panel are looked up by name under the deco strip
        // and wired to TextResetClicked and TextSaveClicked.
        uiBtnMsg = Utility.FindGameObject(this.decoTabMenuRoot, "BtnTextReset").GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "TextResetClicked";
        uiBtnMsg = Utility.FindGameObject(this.decoTabMenuRoot, "BtnTextSave").GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "TextSaveClicked";

        // Wires the twenty colour buttons found under textInputRoot by the names "0" to "19".
        // TextColorSelected later reads the same name back as the colour index.
        for (int i = 0; i < 20; ++i)
        {
            uiBtnMsg = Utility.FindGameObject(this.textInputRoot, Convert.ToString(i)).GetComponent<UIButtonMessage>();
            uiBtnMsg.target = this.gameObject;
            uiBtnMsg.functionName = "TextColorSelected";
        }

        // The three face buttons map to the camera, gallery and face-off handlers.
        uiBtnMsg = this.btnFaceCamera.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "FaceCameraButtonClicked";
        uiBtnMsg = this.btnFaceGallery.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "FaceGalleryButtonClicked";
        uiBtnMsg = this.btnFaceOff.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "FaceOffButtonClicked";

        // Each order button has its own handler, and all four refresh the controller the same way
        // after a move.
        uiBtnMsg = this.btnItemToBack.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "ItemToBackClicked";
        uiBtnMsg = this.btnItemBack.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "ItemBackClicked";
        uiBtnMsg = this.btnItemToFront.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "ItemToFrontClicked";
        uiBtnMsg = this.btnItemFront.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "ItemFrontClicked";
        uiBtnMsg = this.btnItemEdit.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "ItemEditClicked";
        uiBtnMsg = this.btnItemDelete.GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "ItemDeleteClicked";

		// The tip button inside the guide panel opens the tip viewer.
		uiBtnMsg = Utility.FindGameObject(panelGuide, "BtnTip").GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "TipBtnClicked";
		
        uiBtnMsg = Utility.FindGameObject(this.selectorRoot, "BtnZoomIn").GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "ZoomInBtnClicked";

        uiBtnMsg = Utility.FindGameObject(this.selectorRoot, "BtnZoomOut").GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "ZoomOutBtnClicked";

        // The "ReserveArea" object under the centre anchor catches taps outside the open tab menu.
        uiBtnMsg = Utility.FindGameObject(this.anchorCenter, "ReserveArea").GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "ReserveAreaClicked";

        // Close, left and right buttons of the tip viewer.
        uiBtnMsg = Utility.FindGameObject(this.panelTip, "BtnClose").GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "TipCloseClicked";
        uiBtnMsg = Utility.FindGameObject(this.panelTip, "BtnLeft").GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "TipLeftClicked";
        uiBtnMsg = Utility.FindGameObject(this.panelTip, "BtnRight").GetComponent<UIButtonMessage>();
        uiBtnMsg.target = this.gameObject;
        uiBtnMsg.functionName = "TipRightClicked";

        // Setting None through the property deactivates all tab strips, unchecks the six bottom
        // buttons and starts HideTabMenu's tween, so the bottom area starts closed.
        this.BottomMenuSelected = BottomMenu.None;

        // The reserved area, tip viewer, item controller and empty-list label all start hidden and
        // appear only when their feature is used.
        this.panelReservedArea.SetActive(false);

        this.panelTip.SetActive(false);

        this.panelItemController.SetActive(false);
        this.lblMessage.SetActive(false);
        
        // Only the zoom-in button is visible at first. The two zoom buttons swap visibility on
        // every zoom.
        this.btnZoomOut.SetActive(false);
		
		// All help overlays start hidden. Start and the menu handlers show them once each, tracked
		// in PlayerPrefs.
		panelHelpAlpha.SetActive(false);
		panelHelp0Bot_Menu.SetActive(false);
		panelHelp1Bot_DressTab.SetActive(false);
		panelHelp3Bot_BgTab.SetActive(false);
		panelHelp4Bot_FaceInput.SetActive(false);
		panelHelp0Right_TipScale.SetActive(false);
		panelHelp2Right_ItemMenu.SetActive(false);
		panelHelp0Top_Btn.SetActive(false);
        
        // Must run last, because it changes sprites on objects found above.
        this.SetLanguages();
    }

    /// <summary>
    /// Starts the background music when sound is on and nothing is playing yet, and sets the
    /// empty-list message. On a package's first open it shows the tips; otherwise it shows the
    /// first help overlay if that was never shown.
    /// </summary>
    private void Start()
    {
        if (AppManager.Instance.isSound == (int)Globals.Toggle.On)
        {
            AudioClip clip = SoundManager.GetCurrentSong();
            if (clip == null)
            {
                StartCoroutine(this.LoadAudioClipFile());
            }
        }

        // The empty-list label takes its text from StringText by id, so the message follows the
        // app's language.
        this.lblMessage.GetComponent<UILabel>().text = StringText.Get(StringId.Str_NoDesignItem);

        // The tip flag is stored per package under the selected package code plus "_tip"; for
        // example, a package code "p1" uses the key "p1_tip". The flag is set to 1 before
        // TipBtnClicked runs, so the tips open by themselves only once per package.
        int firstUserOpen = PlayerPrefs.GetInt(AppManager.Instance.packageSelected + "_tip", 0);
        if (firstUserOpen == 0)
        {
            PlayerPrefs.SetInt(AppManager.Instance.packageSelected + "_tip", 1);
            this.TipBtnClicked();
        }
		else
		{
			// Shown here only when the tips were not opened. If they were, TipCloseClicked shows
			// this overlay when the tip panel closes, so a first-time user sees the tips first and
			// the help second.
			int helpTipShow = PlayerPrefs.GetInt("designer_help_0", 0);
	        if (helpTipShow == 0)
	        {
	            PlayerPrefs.SetInt("designer_help_0", 1);
	            this.ShowHelp0_MenuBtn();
	        }
		}
    }

    private IEnumerator LoadAudioClipFile()
    {
        WWW www = new WWW("file://" + Globals.itemPath + AppManager.Instance.packageSelected + "/" +
                Globals.strSound + "/bgm.wav");

        yield return www;

        AppManager.Instance.scDesignerBgm = null;
        AppManager.Instance.scDesignerBgm = www.audioClip;

        yield return null;

        // Playback starts only when the request produced a clip. SetIgnoreLevelLoad(true) is
        // undone by the SetIgnoreLevelLoad(false) call in PopupBtnClicked when the user returns to
        // the intro scene.
        if (AppManager.Instance.scDesignerBgm != null)
        {
            SoundManager.Play(AppManager.Instance.scDesignerBgm, true);
            SoundManager.SetIgnoreLevelLoad(true);
        }
    }

    /// <summary>
    /// In Unity the Android back button arrives as KeyCode.Escape. Escape does nothing while a
    /// loading or progress overlay is up, closes the open popup if there is one, and otherwise
    /// opens the return-home question.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (AppManager.Instance.IsLoading() || AppManager.Instance.IsProgressing())
            {
                return;
            }

            if (AppManager.Instance.IsPopup())
            {
                GameObject popup = Utility.FindGameObject(AppManager.Instance.GetPopup(), "PanelPopup");
                PopupManager pMgr = popup.GetComponent<PopupManager>();

                // The popup's camera was added to WorkRoom.nGUICameras when the popup opened. It
                // is removed before the popup goes away, as PopupBtnClicked does.
                this.workRoom.nGUICameras.Remove(Utility.FindGameObject(pMgr.uiRoot, "Camera").camera);

                AppManager.Instance.RemovePopup();

                return;
            }

            // With no popup open, Escape asks the same question as the home button.
            this.HomeButtonClicked();
        }
    }

    /// <summary>
    /// Response to CMD102, the package purchase sent from PopupBtnClicked. "-1" shows the
    /// disconnected message and "0" the unknown-error message. Any other text is parsed as JSON
    /// holding a CMD102 object with "ruby" and "result".
    /// </summary>
    private void CMD102CallBackBuyLifePackage(string strJSON)
    {
        if (strJSON == "-1")
        {
            Debug.Log("CMD102CallBack : strJSON = -1");
            AppManager.Instance.HideLoading();
            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkDisconnected, MsgType.Alert);
        }
        else if (strJSON == "0")
        {
            Debug.Log("CMD102CallBack : strJSON = 0");
            AppManager.Instance.HideLoading();
            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkUnKnownError, MsgType.Alert);
        }
        else
        {
            // Both fields must be present and parse as int, or the parse throws.
            JsonData jsonObjs = JsonMapper.ToObject(strJSON);
            // The ruby balance is updated from the reply before the result is checked, so it takes
            // the server's value whether the purchase succeeded or not.
            AppManager.Instance.userInfo.ruby = int.Parse(jsonObjs["CMD102"]["ruby"].ToString());

            int result = int.Parse(jsonObjs["CMD102"]["result"].ToString());
            // On result 1 the loading overlay stays up and CMD004 is requested to refresh package
            // data; CMD004CallBackRefreshPackage hides the overlay. Any other result shows the
            // ruby-lacking question, and confirming it opens ChargeRuby in PopupBtnClicked.
            if (result == 1)
            {
                NetworkManager.Request("CMD004", string.Empty, false, this.gameObject, "CMD004CallBackRefreshPackage");

                // A purchase tracking event is sent only when Globals.USE_PARTY_TRACK is set.
                if (Globals.USE_PARTY_TRACK)
                {
                    Partytrack.sendEvent(Globals.PT_TRK_EVENT_BUYPACKAGE);
                }
            }
            else
            {
                // The failure path hides the loading overlay itself, because no CMD004 request
                // follows.
                AppManager.Instance.HideLoading();
                Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_RubyLacked, MsgType.Select);
            }
        }
    }

    /// <summary>
    /// Response to CMD004 after a purchase. It copies the server's package fields onto the matching
    /// AppManager.packageItems entries, recomputes isLock for every package, then shows the
    /// purchase message with the selected package's name. "-1" and "0" are handled as in the CMD102
    /// callback.
    /// </summary>
    private void CMD004CallBackRefreshPackage(string strJSON)
    {
        if (strJSON == "-1")
        {
            Debug.Log("CMD004CallBack : strJSON = -1");
            AppManager.Instance.HideLoading();
            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkDisconnected, MsgType.Alert);
        }
        else if (strJSON == "0")
        {
            Debug.Log("CMD004CallBack : strJSON = 0");
            AppManager.Instance.HideLoading();
            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkUnKnownError, MsgType.Alert);
        }
        else
        {
            JsonData jsonObjs = JsonMapper.ToObject(strJSON);

            // The re-parsed CMD004 value only supplies the entry count. The fields are read from
            // jsonObjs directly.
            JsonData jsonPackage = JsonMapper.ToObject(jsonObjs["CMD004"].ToJson());

            for (int i = 0; i < jsonPackage.Count; ++i)
            {
                // Each server entry is matched to a local package by code, and break stops at the
                // first match. Entries with no local match are skipped. Every listed field must be
                // present, and the numeric ones must parse as int, or the parse throws.
                foreach (PackageItem item in AppManager.Instance.packageItems)
                {
                    if (item.code == jsonObjs["CMD004"][i]["code"].ToString())
                    {
                        item.name = jsonObjs["CMD004"][i]["name"].ToString();
                        item.type = jsonObjs["CMD004"][i]["type"].ToString();
                        item.isState = int.Parse(jsonObjs["CMD004"][i]["status"].ToString());
                        item.isBuy = int.Parse(jsonObjs["CMD004"][i]["is_buy"].ToString());
                        item.rubyPrice = int.Parse(jsonObjs["CMD004"][i]["ruby"].ToString());
                        item.cashPrice = int.Parse(jsonObjs["CMD004"][i]["price"].ToString());
                        item.sale = int.Parse(jsonObjs["CMD004"][i]["sale"].ToString());
                        item.iconUrl = jsonObjs["CMD004"][i]["icon_url"].ToString();
                        item.thumbUrl = jsonObjs["CMD004"][i]["thumb_url"].ToString();
                        item.previewUrl = jsonObjs["CMD004"][i]["sshot_url"].ToString();
                        item.zipUrl = jsonObjs["CMD004"][i]["package_url"].ToString();
                        item.zipCompSize = int.Parse(jsonObjs["CMD004"][i]["zip_size"].ToString());
                        item.zipDeCompSize = int.Parse(jsonObjs["CMD004"][i]["uncompress_size"].ToString());
                        break;
                    }
                }
            }

            // isLock becomes false when isBuy is 1 or isState is 3, and true otherwise. Both sides
            // of the Directory.Exists test set it by this same rule; for example, isBuy 0 with
            // isState 3 gives an unlocked package.
            for (int i = 0; i < AppManager.Instance.packageItems.Count; ++i)
            {
                if (Directory.Exists(Globals.itemPath + AppManager.Instance.packageItems[i].code))
                {
                    if (AppManager.Instance.packageItems[i].isBuy == 1)
                    {
                        AppManager.Instance.packageItems[i].isLock = false;
                    }
                    else
			        {
			            if (AppManager.Instance.packageItems[i].isState == 3)
			            {
			                AppManager.Instance.packageItems[i].isLock = false;
			            }
			            else
			            {
			                AppManager.Instance.packageItems[i].isLock = true;
			            }
			        }
                }
                else
                {
                    if (AppManager.Instance.packageItems[i].isBuy == 1)
			        {
			            AppManager.Instance.packageItems[i].isLock = false;
			        }
			        else
			        {
			            if (AppManager.Instance.packageItems[i].isState == 3)
			            {
			                AppManager.Instance.packageItems[i].isLock = false;
			            }
			            else
			            {
			                AppManager.Instance.packageItems[i].isLock = true;
			            }
			        }
                }
            }

            // Confirming this purchase message makes PopupBtnClicked rebuild the open tab, so the
            // thumbnails pick up the new lock state.
            AppManager.Instance.HideLoading();
            string[] param = new string[1];
            param[0] = AppManager.Instance.GetPackageItemToCode(AppManager.Instance.packageSelected).name;
            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_BuyedLifePackage, MsgType.Alert, param);
        }
    }

    /// <summary>
    /// Selects a bottom menu. The setter stores the value and hides all six tab strips, then either
    /// opens the chosen strip and rebuilds its grid, or, for None, slides the tab area away and
    /// unchecks every bottom button.
    /// </summary>
    public BottomMenu BottomMenuSelected
    {
        get { return this.mBottomMenuSelected; }
        set
        {
            this.mBottomMenuSelected = value;

            // Hiding every strip first guarantees that only the chosen one is active afterwards,
            // even when switching straight from one menu to another.
            this.dressTabMenuRoot.SetActive(false);
            this.hairTabMenuRoot.SetActive(false);
            this.accessoryTabMenuRoot.SetActive(false);
            this.backgroundTabMenuRoot.SetActive(false);
            this.decoTabMenuRoot.SetActive(false);
            this.faceTabMenuRoot.SetActive(false);

            switch (this.mBottomMenuSelected)
            {
                case BottomMenu.None:
                    this.HideTabMenu();
                    // The unchecking happens here because None is also reached from places other
                    // than the bottom buttons, such as a grid selection, the reserved area or the
                    // Load tab buttons.
                    this.dressMenuButton.GetComponent<UICheckbox>().isChecked = false;
                    this.hairMenuButton.GetComponent<UICheckbox>().isChecked = false;
                    this.accessoryMenuButton.GetComponent<UICheckbox>().isChecked = false;
                    this.backgroundMenuButton.GetComponent<UICheckbox>().isChecked = false;
                    this.decoMenuButton.GetComponent<UICheckbox>().isChecked = false;
                    this.faceMenuButton.GetComponent<UICheckbox>().isChecked = false;
                    break;
                case BottomMenu.Dress:
                    this.dressTabMenuRoot.SetActive(true);
                    // Assigning the property its own value re-runs its setter, which clears and
                    // refills the grid for the remembered tab.
                    this.DressTabMenuSelected = this.DressTabMenuSelected;
                    this.ShowTabMenu();
                    break;
                case BottomMenu.Hair:
                    this.hairTabMenuRoot.SetActive(true);
                    this.HairTabMenuSelected = this.HairTabMenuSelected;
                    this.ShowTabMenu();
                    break;
                case BottomMenu.Accessory:
                    this.accessoryTabMenuRoot.SetActive(true);
                    this.AccessoryTabMenuSelected = this.AccessoryTabMenuSelected;
                    this.ShowTabMenu();
                    break;
                case BottomMenu.Background:
                    this.backgroundTabMenuRoot.SetActive(true);
                    this.BackgroundTabMenuSelected = this.BackgroundTabMenuSelected;
                    this.ShowTabMenu();
                    break;
                case BottomMenu.Deco:
                    this.decoTabMenuRoot.SetActive(true);

                    // Deco picks its tab from the selection. A selected text item forces the Text
                    // tab. Any other selected item keeps the current tab, unless that tab is Text,
                    // which becomes Sticker. With nothing selected, Sticker is always used.
                    if (this.workRoom.curSelectedWorkItem != null)
                    {
                        if (this.workRoom.curSelectedWorkItem.GetComponent<WorkRoomItem>().designItem.itemType == "text")
                        {
                            this.DecoTabMenuSelected = DecoTapMenu.Text;
                        }
                        else if (this.DecoTabMenuSelected == DecoTapMenu.Text)
                        {
                            this.DecoTabMenuSelected = DecoTapMenu.Sticker;
                        }
                        else
                        {
                            this.DecoTabMenuSelected = this.DecoTabMenuSelected;
                        }
                    }
                    else
                    {
                        this.DecoTabMenuSelected = DecoTapMenu.Sticker;
                    }

                    this.ShowTabMenu();
                    break;
                case BottomMenu.Face:
                    // Face has no grid, so the empty-list label and the scroll are hidden and only
                    // the face buttons show.
                    this.lblMessage.SetActive(false);
                    this.tabMenuScroll.SetActive(false);
                    // With a face already input, three buttons sit at x -140, 0 and 140, all at y
                    // -115. Otherwise two buttons sit at x -100 and 100, which is the layout
                    // FaceOffButtonClicked restores.
                    if (AppManager.Instance.faceInputed == true)
                    {
                        this.btnFaceOff.SetActive(true);
                        this.btnFaceCamera.transform.localPosition = new Vector3(-140f, -115f, 0f);
                        this.btnFaceGallery.transform.localPosition = new Vector3(0f, -115f, 0f);
                        this.btnFaceOff.transform.localPosition = new Vector3(140f, -115f, 0f);
                    }
                    else
                    {
                        this.btnFaceOff.SetActive(false);
                        this.btnFaceCamera.transform.localPosition = new Vector3(-100f, -115f, 0f);
                        this.btnFaceGallery.transform.localPosition = new Vector3(100f, -115f, 0f);
                    }
                    this.faceTabMenuRoot.SetActive(true);
                    this.ShowTabMenu();
                    // Opening Face also selects the face work item in WorkRoom when one exists.
                    if (this.workRoom.faceWorkItem != null)
                    {
                        this.workRoom.SelectWorkRoomItem(this.workRoom.faceWorkItem);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Fills the grid from the png files in itemFilePath. For backgrounds and frames it first adds
    /// a removal entry, and for backgrounds and decorations it also merges a shared folder. A file
    /// is listed only if its name, before the first dot, splits on '_' into exactly nine parts
    /// whose second part is the selected avatar or 99. When the package is locked, entries are
    /// locked by position and renamed so the sorted grid shows unlocked ones first.
    /// </summary>
    private void InitTabMenuScrollItem(string itemFilePath, string itemPart, string itemType)
    {
        PackageItem pi = AppManager.Instance.GetPackageItemToCode(AppManager.Instance.packageSelected);

        bool isPackageLock = false;

        // Only an unbought package (isBuy 0) can be locked. For a bought package, isLock is
        // ignored.
        if (pi.isBuy == 0)
        {
            isPackageLock = pi.isLock;
        }

        // This first entry is named "999", is always unlocked and is not counted in i.
        // TabMenuScrollItemClicked treats a null design item on the Background menu or on the
        // Frame tab as removal of the background or frame.
        if (itemPart == "background" || itemType == "frame")
        {
            GameObject scrollItemAdd =
                (GameObject)GameObject.Instantiate(Utility.GetPrefab("TabMenuScrollItem"), Vector3.zero, Quaternion.identity);
            scrollItemAdd.transform.parent = this.tabMenuScrollGrid.transform;
            scrollItemAdd.transform.localScale = Vector3.one;
            scrollItemAdd.name = Convert.ToString(999);
            scrollItemAdd.GetComponent<TabMenuScrollItem>().targetObject = this.gameObject;
            scrollItemAdd.GetComponent<TabMenuScrollItem>().SetDesignItem("none_thumb");
			scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
			scrollItemAdd.GetComponent<TabMenuScrollItem>().NewFeatured = false;
            this.tabMenuScrollItemList.Add(scrollItemAdd);
        }

        string[] files = null;
        // Background lists merge the package folder with a shared folder built directly under
        // Globals.itemPath, with no package segment. The shared folder is the bg folder when
        // itemType is the literal "bg" and the line folder for any other type.
        if (itemPart == "background")
        {
            string[] files1 = Directory.GetFiles(itemFilePath);

            string[] files2 = null;

            if (itemType == "bg")
            {
                this.sb.Remove(0, this.sb.Length);
                this.sb.Append(Globals.itemPath);
                this.sb.Append(Globals.strBackground);
                this.sb.Append("/");
                this.sb.Append(Globals.strBgBg);
                this.sb.Append("/");

                if (Directory.Exists(this.sb.ToString()))
                {
                    files2 = Directory.GetFiles(this.sb.ToString());
                }
            }
            else
            {
                this.sb.Remove(0, this.sb.Length);
                this.sb.Append(Globals.itemPath);
                this.sb.Append(Globals.strBackground);
                this.sb.Append("/");
                this.sb.Append(Globals.strBgLine);
                this.sb.Append("/");

                if (Directory.Exists(this.sb.ToString()))
                {
                    files2 = Directory.GetFiles(this.sb.ToString());
                }
            }

            // When the shared folder exists, package files come first and shared files follow; for
            // example, 3 package files and 2 shared files give a 5-entry array with the shared
            // files at indexes 3 and 4. Without the shared folder, only the package folder is
            // listed.
            if (files2 != null)
            {
                files = new string[files1.Length + files2.Length];
                int fid = 0;
                for (int k = 0; k < files1.Length; ++k)
                {
                    files[fid++] = files1[k];
                }
                for (int k = 0; k < files2.Length; ++k)
                {
                    files[fid++] = files2[k];
                }
            }
            else
            {
                files = Directory.GetFiles(itemFilePath);
            }
        }
        else if (itemPart == "deco")
        {
            // Decorations merge the same way: the shared bubble folder for "bubble", the sticker
            // folder for "sticker", and the frame folder for any other type.
            string[] files1 = Directory.GetFiles(itemFilePath);

            string[] files2 = null;

            if (itemType == "bubble")
            {
                this.sb.Remove(0, this.sb.Length);
                this.sb.Append(Globals.itemPath);
                this.sb.Append(Globals.strDeco);
                this.sb.Append("/");
                this.sb.Append(Globals.strDecoBubble);
                this.sb.Append("/");

                Debug.Log("1 sb.ToString() = " + sb.ToString());

                if (Directory.Exists(this.sb.ToString()))
                {
                    files2 = Directory.GetFiles(this.sb.ToString());
                }
            }
            else if (itemType == "sticker")
            {
                this.sb.Remove(0, this.sb.Length);
                this.sb.Append(Globals.itemPath);
                this.sb.Append(Globals.strDeco);
                this.sb.Append("/");
                this.sb.Append(Globals.strDecoSticker);
                this.sb.Append("/");

                Debug.Log("2 sb.ToString() = " + sb.ToString());

                if (Directory.Exists(this.sb.ToString()))
                {
                    files2 = Directory.GetFiles(this.sb.ToString());
                }
            }
            else
            {
                this.sb.Remove(0, this.sb.Length);
                this.sb.Append(Globals.itemPath);
                this.sb.Append(Globals.strDeco);
                this.sb.Append("/");
                this.sb.Append(Globals.strDecoFrame);
                this.sb.Append("/");

                Debug.Log("3 sb.ToString() = " + sb.ToString());

                if (Directory.Exists(this.sb.ToString()))
                {
                    files2 = Directory.GetFiles(this.sb.ToString());
                }
            }

            if (files2 != null)
            {
                files = new string[files1.Length + files2.Length];
                int fid = 0;
                for (int k = 0; k < files1.Length; ++k)
                {
                    files[fid++] = files1[k];
                }
                for (int k = 0; k < files2.Length; ++k)
                {
                    files[fid++] = files2[k];
                }
            }
            else
            {
                files = Directory.GetFiles(itemFilePath);
            }
        }
        else
        {
            // Dress, hair and accessory tabs list only the package folder. Directory.GetFiles
            // throws if that folder does not exist.
            files = Directory.GetFiles(itemFilePath);
        }

        if (files != null)
        {
            if (files.Length > 0)
            {
				// The keys are full paths, which differ between the two merged folders, so Add
				// never meets a duplicate key here.
				Hashtable hashTable = new Hashtable();
                foreach (string fName in files)
                {
                    hashTable.Add(fName, File.GetLastWriteTime(fName));
                }
                // SortedList orders its entries by key, the full path, so the stored write times
                // play no part in the order. The loop walks from the last key to the first,
                // listing files in descending path order. i counts only the files actually listed.
                SortedList slist = new SortedList(hashTable);
                
                int i = 0;
                for (int j = slist.Count-1; j >= 0; --j)
                {
                    string fFullName = slist.GetKey(j).ToString();

                    // Paths are split on '/' because the folders are built with '/' separators.
                    // The last part is the bare file name.
                    string[] pathParts = fFullName.Split('/');
                    string fName = pathParts[pathParts.Length - 1];

                    string[] strEx = fName.Split('.');
                    if (strEx[1] == "png") // png 파일
                    {
                        // For example, a name that splits on '_' into nine parts with the selected
                        // avatar or 99 in its second part is listed. Any other part count or
                        // second part is skipped with no grid entry and no message.
                        string[] nameParts = strEx[0].Split('_');

                        if (nameParts.Length == 9)
                        {
                            if (nameParts[1] == AppManager.Instance.avatarSelected || nameParts[1] == "99")
                            {
                                GameObject scrollItemAdd =
                                    (GameObject)GameObject.Instantiate(Utility.GetPrefab("TabMenuScrollItem"),
                                                                        Vector3.zero,
                                                                        Quaternion.identity);
                                scrollItemAdd.transform.parent = this.tabMenuScrollGrid.transform;
                                scrollItemAdd.transform.localScale = Vector3.one;
                                // Items are first named by their listing position i. The lock
                                // reordering may rename them.
                                scrollItemAdd.name = Convert.ToString(i);
                                scrollItemAdd.GetComponent<TabMenuScrollItem>().targetObject = this.gameObject;
                                // DItem.CreateItem builds the design item from the full path. Its
                                // itemPart, avatarIndex and stencil fields drive the lock rules.
                                DItem di = DItem.CreateItem(fFullName);
                                scrollItemAdd.GetComponent<TabMenuScrollItem>().SetDesignItem(di);

                                // For a locked package, each lock depends on the item's part,
                                // avatar index, stencil flag and tab type, and on i, its position
                                // in the listing. Deco items and any other part always stay
                                // unlocked.
                                if (isPackageLock == true)
                                {
                                    if (di.itemPart == "dress")
                                    {
                                        // Dress, avatar 0: stencils stay free only at positions 0
                                        // and 4, etc items only at 0 and 1, and other dress items
                                        // only at 1, 2 and 5. For example, the fourth listed
                                        // stencil (i = 3) is locked.
                                        if (di.avatarIndex == "0")
                                        {
                                            if (di.stencil == "1")
                                            {
                                                if (i != 0 && i != 4)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                            else if (itemType == "etc")
                                            {
                                                if (i > 1)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                            else
                                            {
                                                if (i != 1 && i != 2 && i != 5)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Dress, any other avatar: stencils stay free at
                                            // positions 0 and 2, etc items at 0 and 1, and other
                                            // dress items at 0, 2 and 4.
                                            if (di.stencil == "1")
                                            {
                                                if (i != 0 && i != 2)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                            else if (itemType == "etc")
                                            {
                                                if (i > 1)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                            else
                                            {
                                                if (i != 0 && i != 2 && i != 4)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                        }
                                    }
                                    else if (di.itemPart == "hair")
                                    {
                                        // Hair applies one rule to stencils and to every other
                                        // type: only positions 0 and 1 stay free.
                                        if (di.stencil == "1")
                                        {
                                            if (i > 1)
                                            {
                                                scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                            }
                                            else
                                            {
                                                scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                            }
                                        }
                                        else
                                        {
                                            if (i > 1)
                                            {
                                                scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                            }
                                            else
                                            {
                                                scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                            }
                                        }
                                    }
                                    else if (di.itemPart == "accessory")
                                    {
                                        // Accessory, avatar 0: bag and shoe items stay free only
                                        // at positions 12 and 13, and stencils and other types
                                        // only at 0 and 1. With 12 or fewer bag and shoe files,
                                        // every one of them is locked.
                                        if (di.avatarIndex == "0")
                                        {
                                            if (di.stencil == "1")
                                            {
                                                if (i > 1)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                            else if (itemType == "bagshoes")
                                            {
                                                if (i != 12 && i != 13)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                            else
                                            {
                                                if (i > 1)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                        }
                                        else if (di.avatarIndex == "1")
                                        {
                                            // Accessory, avatar 1: bag and shoe items stay free
                                            // only at positions 6 and 7, and its other types
                                            // follow the rule of positions 0 and 1.
                                            if (di.stencil == "1")
                                            {
                                                if (i > 1)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                            else if (itemType == "bagshoes")
                                            {
                                                if (i != 6 && i != 7)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                            else
                                            {
                                                if (i > 1)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Any other avatar index: every accessory type stays
                                            // free only at positions 0 and 1.
                                            if (di.stencil == "1")
                                            {
                                                if (i > 1)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                            else
                                            {
                                                if (i > 1)
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                                }
                                                else
                                                {
                                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                                }
                                            }
                                        }
                                    }
                                    else if (di.itemPart == "background")
                                    {
                                        // Backgrounds keep the first three listed files, positions
                                        // 0 to 2, free whatever the stencil flag.
                                        if (di.stencil == "1")
                                        {
                                            if (i > 2)
                                            {
                                                scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                            }
                                            else
                                            {
                                                scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                            }
                                        }
                                        else
                                        {
                                            if (i > 2)
                                            {
                                                scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = true;
                                            }
                                            else
                                            {
                                                scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                            }
                                        }
                                    }
                                    else if (di.itemPart == "deco")
                                    {
                                        scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                    }
                                    else
                                    {
                                        scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                    }
                                }
                                else
                                {
                                    scrollItemAdd.GetComponent<TabMenuScrollItem>().Locked = false;
                                }

                                scrollItemAdd.GetComponent<TabMenuScrollItem>().NewFeatured = false;

                                this.tabMenuScrollItemList.Add(scrollItemAdd);

                                ++i;
                            }
                        }
                    }
                }

                // reposition item
                if (isPackageLock == true)
                {
                    // The renaming sets the sorted grid's order. Unlocked entries are numbered 0,
                    // 1, 2, ... in list order, and locked ones continue from the unlocked count.
                    // With more than 9 entries, numbers up to 9 get a leading zero so that sorting
                    // by name matches number order; for example, 12 entries with 4 unlocked become
                    // "00" to "03", then "04" to "11" for the locked ones.
                    GameObject go = null;
                    int unlockedCount = 0;

                    for (int j = 0; j < this.tabMenuScrollItemList.Count; ++j)
                    {
                        if (this.tabMenuScrollItemList[j].GetComponent<TabMenuScrollItem>().Locked == false)
                        {
                            go = tabMenuScrollItemList[j];

                            // The "999" removal entry is in this list, unlocked and first, so it
                            // is renamed as well and becomes "0" or "00".
                            if (this.tabMenuScrollItemList.Count > 9)
                            {
                                if (unlockedCount > 9)
                                {
                                    go.name = Convert.ToString(unlockedCount);
                                }
                                else
                                {
                                    go.name = "0" + Convert.ToString(unlockedCount);
                                }
                            }
                            else
                            {
                                go.name = Convert.ToString(unlockedCount);
                            }

                            tabMenuScrollItemList[j] = go;

                            ++unlockedCount;
                        }
                    }

                    // Locked entries are numbered in a second pass, so every locked name sorts
                    // after every unlocked one.
                    int lockedCount = 0;

                    for (int j = 0; j < this.tabMenuScrollItemList.Count; ++j)
                    {
                        if (this.tabMenuScrollItemList[j].GetComponent<TabMenuScrollItem>().Locked == true)
                        {
                            go = tabMenuScrollItemList[j];

                            go.name = Convert.ToString(unlockedCount + lockedCount);

                            if (this.tabMenuScrollItemList.Count > 9)
                            {
                                if (unlockedCount + lockedCount > 9)
                                {
                                    go.name = Convert.ToString(unlockedCount + lockedCount);
                                }
                                else
                                {
                                    go.name = "0" + Convert.ToString(unlockedCount + lockedCount);
                                }
                            }
                            else
                            {
                                go.name = Convert.ToString(unlockedCount + lockedCount);
                            }

                            tabMenuScrollItemList[j] = go;

                            ++lockedCount;
                        }
                    }
                }

                // i counts only listed png files, so a grid that holds just the removal entry
                // still shows the empty message and skips the layout calls.
                if (i > 0)
                {
                    this.lblMessage.SetActive(false);

                    // Sorting by name is turned on only for a locked package, where the renaming
                    // defines the order. Otherwise the grid keeps the order in which the entries
                    // were parented.
                    if (isPackageLock == true)
                    {
                        this.tabMenuScrollGrid.GetComponent<UIGrid>().sorted = true;
                    }
                    else
                    {
                        this.tabMenuScrollGrid.GetComponent<UIGrid>().sorted = false;
                    }

                    // Reposition lays out the new children, ResetPosition scrolls the panel back
                    // to its start, and Refresh redraws it. A tab switch therefore never keeps the
                    // previous scroll offset.
                    this.tabMenuScrollGrid.GetComponent<UIGrid>().Reposition();
                    this.tabMenuScroll.GetComponent<UIDraggablePanel>().ResetPosition();
                    this.tabMenuScroll.GetComponent<UIPanel>().Refresh();
                }
                else
                {
                    // Files were found, but none matched the name and avatar rules.
                    this.lblMessage.SetActive(true);
                }
            }
            else
            {
                // The listed folder, or the merged list, holds no files at all.
                this.lblMessage.SetActive(true);
            }
        }
        else
        {
            this.lblMessage.SetActive(true);
        }
    }

    /// <summary>
    /// Selecting a dress tab checks its tab button, clears the grid and lists the folder itemPath +
    /// package + "/" + dress + "/" + tab folder + "/". The part and type names are passed along so
    /// InitTabMenuScrollItem can apply its lock and merge rules. The hair, accessory, background
    /// and deco tab properties follow the same pattern.
    /// </summary>
    public DressTapMenu DressTabMenuSelected
    {
        get { return this.mDressTabMenuSelected; }
        set
        {
            this.mDressTabMenuSelected = value;
            // The scroll may have been hidden by the Face menu or the Load background tab, so it
            // is shown again before refilling.
            this.tabMenuScroll.SetActive(true);
            this.ClearTabMenuItem();

            switch (this.mDressTabMenuSelected)
            {
                case DressTapMenu.Stencil:
                    this.dressTab1_Stencil.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strDress);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strDressStencil);
                    this.sb.Append("/");

                    // The path string is built from sb before the call, so InitTabMenuScrollItem
                    // can clear sb for its own use without affecting itemFilePath.
                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strDress, Globals.strDressStencil);
                    break;
                case DressTapMenu.Dress:
                    this.dressTab2_Dress.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strDress);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strDressDress);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strDress, Globals.strDressDress);
                    break;
                case DressTapMenu.Etc:
                    this.dressTab3_Etc.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strDress);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strDressEtc);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strDress, Globals.strDressEtc);
                    break;
            }
        }
    }

    /// <summary>
    /// Hair tabs list the stencil, hairstyle and hairdeco folders under the package's hair folder.
    /// </summary>
    public HairTapMenu HairTabMenuSelected
    {
        get { return this.mHairTabMenuSelected; }
        set
        {
            this.mHairTabMenuSelected = value;
            this.tabMenuScroll.SetActive(true);
            this.ClearTabMenuItem();

            switch (this.mHairTabMenuSelected)
            {
                case HairTapMenu.Stencil:
                    this.hairTab1_Stencil.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strHair);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strHairStencil);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strHair, Globals.strHairStencil);
                    break;
                case HairTapMenu.HairStyle:
                    this.hairTab2_HairStyle.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strHair);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strHairHairstyle);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strHair, Globals.strHairHairstyle);
                    break;
                case HairTapMenu.HairDeco:
                    this.hairTab3_HairDeco.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strHair);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strHairHairdeco);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strHair, Globals.strHairHairdeco);
                    break;
            }
        }
    }

    /// <summary>
    /// Accessory tabs list four folders under the package's accessory folder. The bag-and-shoes
    /// type is what triggers the lock positions 12 and 13 or 6 and 7.
    /// </summary>
    public AccessoryTapMenu AccessoryTabMenuSelected
    {
        get { return this.mAccessoryTabMenuSelected; }
        set
        {
            this.mAccessoryTabMenuSelected = value;
            this.tabMenuScroll.SetActive(true);
            this.ClearTabMenuItem();

            switch (this.mAccessoryTabMenuSelected)
            {
                case AccessoryTapMenu.Stencil:
                    this.accessoryTab1_Stencil.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strAccessory);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strAccStencil);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strAccessory, Globals.strAccStencil);
                    break;
                case AccessoryTapMenu.Jewelry:
                    this.accessoryTab2_Jewerly.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strAccessory);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strAccJewerly);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strAccessory, Globals.strAccJewerly);
                    break;
                case AccessoryTapMenu.BagShoes:
                    this.accessoryTab3_BagShoes.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strAccessory);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strAccBagshoes);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strAccessory, Globals.strAccBagshoes);
                    break;
                case AccessoryTapMenu.Etc:
                    this.accessoryTab4_Etc.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strAccessory);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strAccEtc);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strAccessory, Globals.strAccEtc);
                    break;
            }
        }
    }

    /// <summary>
    /// Background tabs: Bg and Line list files, while Load shows the camera and gallery buttons
    /// instead of a grid. Those two buttons are therefore hidden at the start of every tab change.
    /// </summary>
    public BackgroundTapMenu BackgroundTabMenuSelected
    {
        get { return this.mBackgroundTabMenuSelected; }
        set
        {
            this.mBackgroundTabMenuSelected = value;
            this.btnBackgroundCamera.SetActive(false);
            this.btnBackgroundGallery.SetActive(false);
            this.tabMenuScroll.SetActive(true);
            this.ClearTabMenuItem();

            switch (this.mBackgroundTabMenuSelected)
            {
                case BackgroundTapMenu.Bg:
                    this.backgroundTab1_Bg.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strBackground);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strBgBg);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strBackground, Globals.strBgBg);
                    break;
                case BackgroundTapMenu.Line:
                    this.backgroundTab2_Line.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strBackground);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strBgLine);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strBackground, Globals.strBgLine);
                    break;
                // Load leaves the grid empty, because ClearTabMenuItem already ran, and hides both
                // the scroll and the empty-list label.
                case BackgroundTapMenu.Load:
                    this.lblMessage.SetActive(false);
                    this.tabMenuScroll.SetActive(false);
                    this.backgroundTab3_Load.GetComponent<UICheckbox>().isChecked = true;
                    this.btnBackgroundCamera.SetActive(true);
                    this.btnBackgroundGallery.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Deco tabs: Sticker, Frame and Bubble list files, while Text shows the colour buttons and
    /// leaves the grid cleared. The colour panel is hidden first, so only the Text tab ends up
    /// showing it.
    /// </summary>
    public DecoTapMenu DecoTabMenuSelected
    {
        get { return this.mDecoTabMenuSelected; }
        set
        {
            this.mDecoTabMenuSelected = value;
            this.textInputRoot.SetActive(false);
            this.tabMenuScroll.SetActive(true);
            this.ClearTabMenuItem();

            switch (this.mDecoTabMenuSelected)
            {
                case DecoTapMenu.Sticker:
                    this.decoTab1_Sticker.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strDeco);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strDecoSticker);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strDeco, Globals.strDecoSticker);
                    break;
                case DecoTapMenu.Frame:
                    this.decoTab2_Frame.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strDeco);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strDecoFrame);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strDeco, Globals.strDecoFrame);
                    break;
                case DecoTapMenu.Bubble:
                    this.decoTab3_SpeechBubble.GetComponent<UICheckbox>().isChecked = true;
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strDeco);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strDecoBubble);
                    this.sb.Append("/");

                    this.InitTabMenuScrollItem(this.sb.ToString(), Globals.strDeco, Globals.strDecoBubble);
                    break;
                case DecoTapMenu.Text:
                    this.decoTab4_Text.GetComponent<UICheckbox>().isChecked = true;
                    this.textInputRoot.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// DestroyImmediate removes the thumbnails at once. A deferred Destroy would keep them as
    /// children until the end of the frame, and the Reposition in InitTabMenuScrollItem would lay
    /// them out beside the new ones.
    /// </summary>
    private void ClearTabMenuItem()
    {
        foreach (GameObject go in this.tabMenuScrollItemList)
        {
            UnityEngine.Object.DestroyImmediate(go);
        }

        this.tabMenuScrollItemList.Clear();
    }

    /// <summary>
    /// Slides the tab area from its rest position up to y 250 and shows the reserved area behind
    /// it. ShowTabMenuEnd is called when the slide finishes.
    /// </summary>
    private void ShowTabMenu()
    {
        this.tabMenuRoot.SetActive(true);
        this.tabMenuRoot.transform.localPosition = Vector3.zero;

        TweenPosition tween = this.tabMenuRoot.GetComponent<TweenPosition>();

        tween.from = Vector3.zero;
        tween.to = new Vector3(0, 250, 0);
        tween.enabled = true;
        // Reset restarts the tween from its from value, so the slide plays again even if this
        // tween already finished once.
        tween.Reset();
        tween.eventReceiver = this.gameObject;
        tween.callWhenFinished = "ShowTabMenuEnd";

        this.panelReservedArea.SetActive(true);
    }

    /// <summary>
    /// After the slide-in, shows the Dress, Background or Face help overlay the first time that
    /// menu opens. This is tracked in the PlayerPrefs keys designer_help_1, designer_help_3 and
    /// designer_help_4.
    /// </summary>
    private void ShowTabMenuEnd()
    {
        // -- HELP
        if (this.BottomMenuSelected == BottomMenu.Dress)
        {
            int helpTipShow = PlayerPrefs.GetInt("designer_help_1", 0);
            if (helpTipShow == 0)
            {
                PlayerPrefs.SetInt("designer_help_1", 1);
                this.ShowHelp1_DressTab();
            }
        }
        else if (this.BottomMenuSelected == BottomMenu.Background)
        {
            int helpTipShow = PlayerPrefs.GetInt("designer_help_3", 0);
            if (helpTipShow == 0)
            {
                PlayerPrefs.SetInt("designer_help_3", 1);
                this.ShowHelp3_BgTab();
            }
        }
        else if (this.BottomMenuSelected == BottomMenu.Face)
        {
            int helpTipShow = PlayerPrefs.GetInt("designer_help_4", 0);
            if (helpTipShow == 0)
            {
                PlayerPrefs.SetInt("designer_help_4", 1);
                this.ShowHelp4_FaceMenu();
            }
        }
    }

    /// <summary>
    /// Slides the tab area back from wherever it is to the rest position and hides the reserved
    /// area. The tween has no finish callback, and the tab strips stay active unless the caller
    /// hides them.
    /// </summary>
    private void HideTabMenu()
    {
        TweenPosition tween = this.tabMenuRoot.GetComponent<TweenPosition>();

        tween.from = this.tabMenuRoot.transform.localPosition;
        tween.to = Vector3.zero;
        tween.enabled = true;
        tween.Reset();

        this.panelReservedArea.SetActive(false);
    }

    /// <summary>
    /// Receives the clicked thumbnail as sender. A locked thumbnail opens the buy-package question
    /// with the package name and formatted ruby price. Otherwise the design item goes to WorkRoom
    /// or to another scene, depending on the open menu and tab, and most paths close the menu with
    /// None.
    /// </summary>
    private void TabMenuScrollItemClicked(GameObject sender)
    {
        DItem designItem = sender.GetComponent<TabMenuScrollItem>().designItem;

        // Locked item: offer to buy the whole package with ruby
        if (sender.GetComponent<TabMenuScrollItem>().Locked == true)
        {
            string[] param = new string[2];
            param[0] = AppManager.Instance.GetPackageItemToCode(AppManager.Instance.packageSelected).name;
            param[1] = Utility.GetMoneyFormatString(AppManager.Instance.GetPackageItemToCode(AppManager.Instance.packageSelected).rubyPrice);

            GameObject popupMsg = Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_BuyLifePackage, MsgType.Select, param);

            // The popup's camera joins WorkRoom.nGUICameras. PopupBtnClicked removes it when one
            // of the popup's buttons is pressed.
            this.workRoom.nGUICameras.Add(Utility.FindGameObject(popupMsg, "Camera").camera);

            return;
        }

        if (this.BottomMenuSelected == BottomMenu.Dress)
        {
            // Stencil tabs leave the scene. The work item list is saved first, and the chosen item
            // is handed over as a new DItem from DItem.CreateItem in
            // AppManager.stencilSelectedItem. The hair and accessory branches do the same.
            if (this.DressTabMenuSelected == DressTapMenu.Stencil)
            {
                this.workRoom.SaveWorkRoomItemList();
                AppManager.Instance.stencilSelectedItem = DItem.CreateItem(designItem);
                Application.LoadLevel("Stencil");
            }
            else
            {
                // Other dress tabs add the item directly and close the menu.
                this.workRoom.AddWorkRoomItem(designItem, false);
                this.BottomMenuSelected = BottomMenu.None;
            }
        }
        else if (this.BottomMenuSelected == BottomMenu.Hair)
        {
            if (this.HairTabMenuSelected == HairTapMenu.Stencil)
            {
                this.workRoom.SaveWorkRoomItemList();
                AppManager.Instance.stencilSelectedItem = DItem.CreateItem(designItem);
                Application.LoadLevel("Stencil");
            }
            else
            {
                this.workRoom.AddWorkRoomItem(designItem, false);
                this.BottomMenuSelected = BottomMenu.None;
            }
        }
        else if (this.BottomMenuSelected == BottomMenu.Accessory)
        {
            if (this.AccessoryTabMenuSelected == AccessoryTapMenu.Stencil)
            {
                this.workRoom.SaveWorkRoomItemList();
                AppManager.Instance.stencilSelectedItem = DItem.CreateItem(designItem);
                Application.LoadLevel("Stencil");
            }
            else
            {
                this.workRoom.AddWorkRoomItem(designItem, false);
                this.BottomMenuSelected = BottomMenu.None;
            }
        }
        else if (this.BottomMenuSelected == BottomMenu.Background)
        {
            // A null design item removes the current background.
            if (designItem == null)
            {
                this.workRoom.RemoveBackground();
                this.BottomMenuSelected = BottomMenu.None;
            }
            else
            {
                if (this.BackgroundTabMenuSelected == BackgroundTapMenu.Bg)
                {
                    this.workRoom.ChangeBackground(designItem);
                    this.BottomMenuSelected = BottomMenu.None;
                }
                else if (this.BackgroundTabMenuSelected == BackgroundTapMenu.Line)
                {
                    // Line backgrounds open the Coloring scene with the chosen item in
                    // AppManager.coloringSelectedLineBackground, after saving the work items.
                    this.workRoom.SaveWorkRoomItemList();
                    AppManager.Instance.coloringSelectedLineBackground = designItem;
                    Application.LoadLevel("Coloring");
                }
                else
                {
                    // Any other background tab adds the item as an ordinary work item.
                    this.workRoom.AddWorkRoomItem(designItem, false);
                    this.BottomMenuSelected = BottomMenu.None;
                }
            }
        }
        else if (this.BottomMenuSelected == BottomMenu.Deco)
        {
            // On the Frame tab a null item removes the frame, and any other item replaces it.
            // Stickers and bubbles are added as work items.
            if (this.DecoTabMenuSelected == DecoTapMenu.Frame)
            {
                if (designItem == null)
                {
                    this.workRoom.RemoveFrame();
                    this.BottomMenuSelected = BottomMenu.None;
                }
                else
                {
                    this.workRoom.ChangeFrame(designItem);
                    this.BottomMenuSelected = BottomMenu.None;
                }
            }
            else
            {
                this.workRoom.AddWorkRoomItem(designItem, false);
                this.BottomMenuSelected = BottomMenu.None;
            }
        }
        else
        {
            // Any other menu value adds the item as a work item.
            this.workRoom.AddWorkRoomItem(designItem, false);
            this.BottomMenuSelected = BottomMenu.None;
        }
    }

    /// <summary>
    /// Asks for confirmation before leaving. The answer arrives in PopupBtnClicked under
    /// Msg_ReturnToAvatarSelect.
    /// </summary>
    private void HomeButtonClicked()
    {
		GameObject obj = Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_ReturnToAvatarSelect, MsgType.Select);
        this.workRoom.nGUICameras.Add(Utility.FindGameObject(obj, "Camera").camera);
    }

    /// <summary>
    /// Prepares a clean view before asking whether to save: it zooms out, blocks touch, deselects
    /// every item and hides the selector, the guide and the tab menu. PopupBtnClicked then either
    /// saves, or gives back touch, selector and guide.
    /// </summary>
    private void SaveButtonClicked()
    {
        this.ZoomOutBtnClicked();

        this.workRoom.touchEnabled = false;
        this.workRoom.DeSelectAllWorkRoomItem();

        this.selectorRoot.SetActive(false);
        this.panelGuide.SetActive(false);
        this.HideTabMenu();

        GameObject obj = Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_SaveDesign, MsgType.Select);
        this.workRoom.nGUICameras.Add(Utility.FindGameObject(obj, "Camera").camera);
    }

    /// <summary>
    /// Zooms out, hides this whole menu and opens the shop over it. The shop gets this object as
    /// parentView.
    /// </summary>
    private void ShopButtonClicked()
    {
        this.ZoomOutBtnClicked();
        this.gameObject.SetActive(false);
        GameObject shopMenu = (GameObject)GameObject.Instantiate(Utility.GetPrefab("ShopMenuMain"),
                                                                    Vector3.zero, Quaternion.identity);
        shopMenu.name = "ShopMenuMain";

        ShopMenuMain sScript = shopMenu.GetComponent<ShopMenuMain>();
        sScript.parentView = this.gameObject;
    }

    /// <summary>
    /// Plays the menu sound when sound is on, then reads the button's checkbox: checked opens
    /// Dress, unchecked closes to None. The five other bottom button handlers follow the same
    /// pattern for their own menus.
    /// </summary>
    private void DressButtonClicked()
    {
        if (AppManager.Instance.isSound == (int)Globals.Toggle.On)
        {
            SoundManager.PlaySFX(SoundManager.Load("menu_select"));
        }

        if (this.dressMenuButton.GetComponent<UICheckbox>().isChecked == true)
        {
            this.BottomMenuSelected = BottomMenu.Dress;
        }
        else
        {
            this.BottomMenuSelected = BottomMenu.None;
        }
    }

    private void HairButtonClicked()
    {
        if (AppManager.Instance.isSound == (int)Globals.Toggle.On)
        {
            SoundManager.PlaySFX(SoundManager.Load("menu_select"));
        }

        if (this.hairMenuButton.GetComponent<UICheckbox>().isChecked == true)
        {
            this.BottomMenuSelected = BottomMenu.Hair;
        }
        else
        {
            this.BottomMenuSelected = BottomMenu.None;
        }
    }

    private void AccessoryButtonClicked()
    {
        if (AppManager.Instance.isSound == (int)Globals.Toggle.On)
        {
            SoundManager.PlaySFX(SoundManager.Load("menu_select"));
        }

        if (this.accessoryMenuButton.GetComponent<UICheckbox>().isChecked == true)
        {
            this.BottomMenuSelected = BottomMenu.Accessory;
        }
        else
        {
            this.BottomMenuSelected = BottomMenu.None;
        }
    }

    private void BackgroundButtonClicked()
    {
        if (AppManager.Instance.isSound == (int)Globals.Toggle.On)
        {
            SoundManager.PlaySFX(SoundManager.Load("menu_select"));
        }

        if (this.backgroundMenuButton.GetComponent<UICheckbox>().isChecked == true)
        {
            this.BottomMenuSelected = BottomMenu.Background;
        }
        else
        {
            this.BottomMenuSelected = BottomMenu.None;
        }
    }

    private void DecoButtonClicked()
    {
        if (AppManager.Instance.isSound == (int)Globals.Toggle.On)
        {
            SoundManager.PlaySFX(SoundManager.Load("menu_select"));
        }

        if (this.decoMenuButton.GetComponent<UICheckbox>().isChecked == true)
        {
            this.BottomMenuSelected = BottomMenu.Deco;
        }
        else
        {
            this.BottomMenuSelected = BottomMenu.None;
        }
    }

    private void FaceButtonClicked()
    {
        if (AppManager.Instance.isSound == (int)Globals.Toggle.On)
        {
            SoundManager.PlaySFX(SoundManager.Load("menu_select"));
        }

        if (this.faceMenuButton.GetComponent<UICheckbox>().isChecked == true)
        {
            this.BottomMenuSelected = BottomMenu.Face;
        }
        else
        {
            this.BottomMenuSelected = BottomMenu.None;
        }
    }

    /// <summary>
    /// The tab's tag holds its index as text, "0" to "2". Convert.ToInt32 throws on a tag that is
    /// not a number, and any other number is ignored.
    /// </summary>
    private void DressTabClicked(GameObject sender)
    {
        int id = Convert.ToInt32(sender.tag);

        if (id == 0)
        {
            this.DressTabMenuSelected = DressTapMenu.Stencil;
        }
        else if (id == 1)
        {
            this.DressTabMenuSelected = DressTapMenu.Dress;
        }
        else if (id == 2)
        {
            this.DressTabMenuSelected = DressTapMenu.Etc;
        }
    }

    /// <summary>
    /// Hair tags "0" to "2" map to Stencil, HairStyle and HairDeco.
    /// </summary>
    private void HairTabClicked(GameObject sender)
    {
        int id = Convert.ToInt32(sender.tag);

        if (id == 0)
        {
            this.HairTabMenuSelected = HairTapMenu.Stencil;
        }
        else if (id == 1)
        {
            this.HairTabMenuSelected = HairTapMenu.HairStyle;
        }
        else if (id == 2)
        {
            this.HairTabMenuSelected = HairTapMenu.HairDeco;
        }
    }

    /// <summary>
    /// Accessory tags "0" to "3" map to Stencil, Jewelry, BagShoes and Etc.
    /// </summary>
    private void AccessoryTabClicked(GameObject sender)
    {
        int id = Convert.ToInt32(sender.tag);

        if (id == 0)
        {
            this.AccessoryTabMenuSelected = AccessoryTapMenu.Stencil;
        }
        else if (id == 1)
        {
            this.AccessoryTabMenuSelected = AccessoryTapMenu.Jewelry;
        }
        else if (id == 2)
        {
            this.AccessoryTabMenuSelected = AccessoryTapMenu.BagShoes;
        }
        else if (id == 3)
        {
            this.AccessoryTabMenuSelected = AccessoryTapMenu.Etc;
        }
    }

    /// <summary>
    /// Background tags "0" to "2" map to Bg, Line and Load.
    /// </summary>
    private void BackgroundTabClicked(GameObject sender)
    {
        int id = Convert.ToInt32(sender.tag);

        if (id == 0)
        {
            this.BackgroundTabMenuSelected = BackgroundTapMenu.Bg;
        }
        else if (id == 1)
        {
            this.BackgroundTabMenuSelected = BackgroundTapMenu.Line;
        }
        else if (id == 2)
        {
            this.BackgroundTabMenuSelected = BackgroundTapMenu.Load;
        }
    }

    /// <summary>
    /// Deco tags run "0" to "3". The Text tab opens the colour panel only while a text item is
    /// selected; otherwise it saves the work items and loads the TextFont scene.
    /// </summary>
    private void DecoTabClicked(GameObject sender)
    {
        int id = Convert.ToInt32(sender.tag);

        if (id == 0)
        {
            this.DecoTabMenuSelected = DecoTapMenu.Sticker;
        }
        else if (id == 1)
        {
            this.DecoTabMenuSelected = DecoTapMenu.Frame;
        }
        else if (id == 2)
        {
            this.DecoTabMenuSelected = DecoTapMenu.Bubble;
        }
        else if (id == 3)
        {
            if (this.workRoom.curSelectedWorkItem != null)
            {
                WorkRoomItem wr = this.workRoom.curSelectedWorkItem.GetComponent<WorkRoomItem>();
                if (wr.DesignItem.itemType == "text")
                {
                    this.DecoTabMenuSelected = DecoTapMenu.Text;
                }
                else
                {
                    this.workRoom.SaveWorkRoomItemList();
                    Application.LoadLevel("TextFont");
                }
            }
            else
            {
                this.workRoom.SaveWorkRoomItemList();
                Application.LoadLevel("TextFont");
            }
        }
    }

    private void TextResetClicked()
    {
    }

    private void TextSaveClicked()
    {
    }

    /// <summary>
    /// The clicked button's name is its colour index, "0" to "19", into WorkRoom.colors. The colour
    /// goes onto the selected item's label, and the index into its designItem.textColor. A work
    /// item must be selected when this runs.
    /// </summary>
    private void TextColorSelected(GameObject sender)
    {
        int id = Convert.ToInt32(sender.name);
        UILabel label = this.workRoom.curSelectedWorkItem.GetComponent<WorkRoomItem>().sprTexture.GetComponent<UILabel>();
        label.color = this.workRoom.colors[id];
        this.workRoom.curSelectedWorkItem.GetComponent<WorkRoomItem>().designItem.textColor = id;
    }

    /// <summary>
    /// Unloads unused assets and forces a collection, then calls AndroidInterface.OnTakeBackground
    /// and closes the menu at once. This method does not wait for any result of that call.
    /// </summary>
    private void BackgroundLoadCameraTabClicked()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();

        AndroidInterface.Instance.OnTakeBackground();

        this.BottomMenuSelected = BottomMenu.None;
    }

    /// <summary>
    /// Same as the camera button, but calls AndroidInterface.OnSelectBackground.
    /// </summary>
    private void BackgroundLoadGalleryTabClicked()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();

        AndroidInterface.Instance.OnSelectBackground();

        this.BottomMenuSelected = BottomMenu.None;
    }

    /// <summary>
    /// Saves the work item list, sets AppManager.faceCameraMode to 1 and loads Facing. The gallery
    /// button sets 2, and ItemEditClicked sets 3.
    /// </summary>
    private void FaceCameraButtonClicked()
    {
        this.workRoom.SaveWorkRoomItemList();
        AppManager.Instance.faceCameraMode = 1;
        Application.LoadLevel("Facing");
    }

    private void FaceGalleryButtonClicked()
    {
        this.workRoom.SaveWorkRoomItemList();
        AppManager.Instance.faceCameraMode = 2;
        Application.LoadLevel("Facing");
    }

    /// <summary>
    /// Removes the face from the workroom and returns the face strip to the two-button layout at x
    /// -100 and 100 used before any face is input.
    /// </summary>
    private void FaceOffButtonClicked()
    {
        this.workRoom.RemoveFace();
        this.btnFaceOff.SetActive(false);
        this.btnFaceCamera.transform.localPosition = new Vector3(-100f, -115f, 0f);
        this.btnFaceGallery.transform.localPosition = new Vector3(100f, -115f, 0f);
    }

    /// <summary>
    /// Called with the selected work item. It sets the controller buttons from WorkRoom's order
    /// checks and the item's type, then slides the panel to (0, 0, 0) and calls
    /// ShowItemControllerEnd when the slide finishes.
    /// </summary>
    public void ShowItemController(GameObject item)
    {
        DItem di = item.GetComponent<WorkRoomItem>().DesignItem;

        this.panelItemController.SetActive(true);

        // Back and ToBack share one enabled state, and so do Front and ToFront. Each counter shows
        // WorkRoom's count of possible moves, or is blank when the buttons are disabled.
        this.btnItemToBack.GetComponent<UIImageButton>().isEnabled = this.workRoom.ChangableOrderIndexToBack(item);
        if (this.btnItemToBack.GetComponent<UIImageButton>().isEnabled == true)
        {
            this.lblBackNum.text = Convert.ToString(this.workRoom.GetChangableCountToBack(item));
        }
        else
        {
            this.lblBackNum.text = string.Empty;
        }

        this.btnItemBack.GetComponent<UIImageButton>().isEnabled = this.btnItemToBack.GetComponent<UIImageButton>().isEnabled;

        this.btnItemToFront.GetComponent<UIImageButton>().isEnabled = this.workRoom.ChangableOrderIndexToFront(item);
        if (this.btnItemToFront.GetComponent<UIImageButton>().isEnabled == true)
        {
            this.lblFrontNum.text = Convert.ToString(this.workRoom.GetChangableCountToFront(item));
        }
        else
        {
            this.lblFrontNum.text = string.Empty;
        }

        this.btnItemFront.GetComponent<UIImageButton>().isEnabled = this.btnItemToFront.GetComponent<UIImageButton>().isEnabled;

        // Edit is enabled for stencil items and for a face once one has been input. Delete is
        // enabled for every item except a face that has not been input.
        if (di.stencil == "1")
        {
            this.btnItemEdit.GetComponent<UIImageButton>().isEnabled = true;
        }
        else if (di.itemType == "face")
        {
            if (AppManager.Instance.faceInputed == true)
            {
                this.btnItemEdit.GetComponent<UIImageButton>().isEnabled = true;
            }
            else
            {
                this.btnItemEdit.GetComponent<UIImageButton>().isEnabled = false;
            }
        }
        else
        {
            this.btnItemEdit.GetComponent<UIImageButton>().isEnabled = false;
        }

        if (di.itemType == "face")
        {
            if (AppManager.Instance.faceInputed == true)
            {
                this.btnItemDelete.GetComponent<UIImageButton>().isEnabled = true;
            }
            else
            {
                this.btnItemDelete.GetComponent<UIImageButton>().isEnabled = false;
            }
        }
        else
        {
            this.btnItemDelete.GetComponent<UIImageButton>().isEnabled = true;
        }

        // The slide starts from the panel's current position, so showing the panel while it is
        // still hiding reverses the move smoothly.
        TweenPosition tween = this.panelItemController.GetComponent<TweenPosition>();

        tween.from = this.panelItemController.transform.localPosition;
        tween.method = UITweener.Method.EaseIn;
        tween.to = new Vector3(0f, 0f, 0f);
        tween.eventReceiver = this.gameObject; // Tells OnFinished where to get called
        tween.callWhenFinished = "ShowItemControllerEnd"; // Function to call when tween ends
        tween.enabled = true;
        tween.Reset();
    }

    /// <summary>
    /// Shows the item menu help the first time the controller finishes sliding in. It is skipped
    /// while WorkRoom is restoring saved items or a bottom menu is open, and the flag is set only
    /// when the overlay actually shows.
    /// </summary>
    private void ShowItemControllerEnd()
    {
        if (this.workRoom.loadingSavedItem == false)
        {
            // help ( item menu )
            int helpTipShow = PlayerPrefs.GetInt("designer_help_2", 0);
            if (helpTipShow == 0 && this.BottomMenuSelected == BottomMenu.None)
            {
                PlayerPrefs.SetInt("designer_help_2", 1);
                this.ShowHelp2_ItemMenu();
            }
        }
    }

    /// <summary>
    /// Slides the controller to x 100, and FinishedHideItemController deactivates it when the slide
    /// ends. ShowItemController reactivates it and slides it back from wherever it stopped.
    /// </summary>
    public void HideItemController()
    {
        TweenPosition tween = this.panelItemController.GetComponent<TweenPosition>();

        tween.from = this.panelItemController.transform.localPosition;
        tween.method = UITweener.Method.EaseOut;
        tween.to = new Vector3(100f, 0f, 0f);
        tween.eventReceiver = this.gameObject; // Tells OnFinished where to get called
        tween.callWhenFinished = "FinishedHideItemController"; // Function to call when tween ends
        tween.enabled = true;
        tween.Reset();
    }

    private void FinishedHideItemController()
    {
        this.panelItemController.SetActive(false);
    }

    /// <summary>
    /// Acts only when its button is enabled. After the move it recomputes both button pairs and
    /// both counters from WorkRoom, because a move in one direction changes how far the item can go
    /// in the other.
    /// </summary>
    private void ItemToBackClicked()
    {
        if (this.btnItemToBack.GetComponent<UIImageButton>().isEnabled == true)
        {
            // Passes false; ItemToFrontClicked passes true to the same WorkRoom method.
            this.workRoom.ChangeOrderIndexWorkItem(this.workRoom.curSelectedWorkItem, false);

            this.btnItemToBack.GetComponent<UIImageButton>().isEnabled =
                    this.workRoom.ChangableOrderIndexToBack(this.workRoom.curSelectedWorkItem);
            if (this.btnItemToBack.GetComponent<UIImageButton>().isEnabled == true)
            {
                this.lblBackNum.text = Convert.ToString(this.workRoom.GetChangableCountToBack(this.workRoom.curSelectedWorkItem));
            }
            else
            {
                this.lblBackNum.text = string.Empty;
            }
            this.btnItemBack.GetComponent<UIImageButton>().isEnabled = this.btnItemToBack.GetComponent<UIImageButton>().isEnabled;

            this.btnItemToFront.GetComponent<UIImageButton>().isEnabled =
                    this.workRoom.ChangableOrderIndexToFront(this.workRoom.curSelectedWorkItem);
            if (this.btnItemToFront.GetComponent<UIImageButton>().isEnabled == true)
            {
                this.lblFrontNum.text = Convert.ToString(this.workRoom.GetChangableCountToFront(this.workRoom.curSelectedWorkItem));
            }
            else
            {
                this.lblFrontNum.text = string.Empty;
            }
            this.btnItemFront.GetComponent<UIImageButton>().isEnabled = this.btnItemToFront.GetComponent<UIImageButton>().isEnabled;
        }
    }

    /// <summary>
    /// Same refresh as ItemToBackClicked, but the move calls ChangeOrderTopIndexWorkItem with
    /// false.
    /// </summary>
    private void ItemBackClicked()
    {
        if (this.btnItemBack.GetComponent<UIImageButton>().isEnabled == true)
        {
            this.workRoom.ChangeOrderTopIndexWorkItem(this.workRoom.curSelectedWorkItem, false);

            this.btnItemToBack.GetComponent<UIImageButton>().isEnabled =
                    this.workRoom.ChangableOrderIndexToBack(this.workRoom.curSelectedWorkItem);
            if (this.btnItemToBack.GetComponent<UIImageButton>().isEnabled == true)
            {
                this.lblBackNum.text =  Convert.ToString(this.workRoom.GetChangableCountToBack(this.workRoom.curSelectedWorkItem));
            }
            else
            {
                this.lblBackNum.text = string.Empty;
            }
            this.btnItemBack.GetComponent<UIImageButton>().isEnabled = this.btnItemToBack.GetComponent<UIImageButton>().isEnabled;

            this.btnItemToFront.GetComponent<UIImageButton>().isEnabled =
                    this.workRoom.ChangableOrderIndexToFront(this.workRoom.curSelectedWorkItem);
            if (this.btnItemToFront.GetComponent<UIImageButton>().isEnabled == true)
            {
                this.lblFrontNum.text = Convert.ToString(this.workRoom.GetChangableCountToFront(this.workRoom.curSelectedWorkItem));
            }
            else
            {
                this.lblFrontNum.text = string.Empty;
            }
            this.btnItemFront.GetComponent<UIImageButton>().isEnabled = this.btnItemToFront.GetComponent<UIImageButton>().isEnabled;
        }
    }

    /// <summary>
    /// Same refresh, with the move calling ChangeOrderIndexWorkItem with true.
    /// </summary>
    private void ItemToFrontClicked()
    {
        if (this.btnItemToFront.GetComponent<UIImageButton>().isEnabled == true)
        {
            this.workRoom.ChangeOrderIndexWorkItem(this.workRoom.curSelectedWorkItem, true);

            this.btnItemToBack.GetComponent<UIImageButton>().isEnabled =
                    this.workRoom.ChangableOrderIndexToBack(this.workRoom.curSelectedWorkItem);
            if (this.btnItemToBack.GetComponent<UIImageButton>().isEnabled == true)
            {
                this.lblBackNum.text = Convert.ToString(this.workRoom.GetChangableCountToBack(this.workRoom.curSelectedWorkItem));
            }
            else
            {
                this.lblBackNum.text = string.Empty;
            }
            this.btnItemBack.GetComponent<UIImageButton>().isEnabled = this.btnItemToBack.GetComponent<UIImageButton>().isEnabled;

            this.btnItemToFront.GetComponent<UIImageButton>().isEnabled =
                    this.workRoom.ChangableOrderIndexToFront(this.workRoom.curSelectedWorkItem);
            if (this.btnItemToFront.GetComponent<UIImageButton>().isEnabled == true)
            {
                this.lblFrontNum.text = Convert.ToString(this.workRoom.GetChangableCountToFront(this.workRoom.curSelectedWorkItem));
            }
            else
            {
                this.lblFrontNum.text = string.Empty;
            }
            this.btnItemFront.GetComponent<UIImageButton>().isEnabled = this.btnItemToFront.GetComponent<UIImageButton>().isEnabled;
        }
    }

    /// <summary>
    /// Same refresh, with the move calling ChangeOrderTopIndexWorkItem with true.
    /// </summary>
    private void ItemFrontClicked()
    {
        if (this.btnItemFront.GetComponent<UIImageButton>().isEnabled == true)
        {
            this.workRoom.ChangeOrderTopIndexWorkItem(this.workRoom.curSelectedWorkItem, true);

            this.btnItemToBack.GetComponent<UIImageButton>().isEnabled =
                    this.workRoom.ChangableOrderIndexToBack(this.workRoom.curSelectedWorkItem);
            if (this.btnItemToBack.GetComponent<UIImageButton>().isEnabled == true)
            {
                this.lblBackNum.text = Convert.ToString(this.workRoom.GetChangableCountToBack(this.workRoom.curSelectedWorkItem));
            }
            else
            {
                this.lblBackNum.text = string.Empty;
            }
            this.btnItemBack.GetComponent<UIImageButton>().isEnabled = this.btnItemToBack.GetComponent<UIImageButton>().isEnabled;

            this.btnItemToFront.GetComponent<UIImageButton>().isEnabled =
                    this.workRoom.ChangableOrderIndexToFront(this.workRoom.curSelectedWorkItem);
            if (this.btnItemToFront.GetComponent<UIImageButton>().isEnabled == true)
            {
                this.lblFrontNum.text = Convert.ToString(this.workRoom.GetChangableCountToFront(this.workRoom.curSelectedWorkItem));
            }
            else
            {
                this.lblFrontNum.text = string.Empty;
            }
            this.btnItemFront.GetComponent<UIImageButton>().isEnabled = this.btnItemToFront.GetComponent<UIImageButton>().isEnabled;
        }
    }

    /// <summary>
    /// Resets the zoom without animation before leaving the scene. Face items open Facing in mode
    /// 3. Stencil items reopen the Stencil scene with a new DItem flagged editting and
    /// isSavedStencilPattern. Any other item does nothing here, and Edit is disabled for such items
    /// anyway.
    /// </summary>
    private void ItemEditClicked()
    {
        this.ZoomOutBtnClickedImmediatly();

        if (this.workRoom.curSelectedWorkItem.GetComponent<WorkRoomItem>().designItem.itemType == "face")
        {
            this.workRoom.SaveWorkRoomItemList();
            AppManager.Instance.faceCameraMode = 3;
            Application.LoadLevel("Facing");
        }
        else if (this.workRoom.curSelectedWorkItem.GetComponent<WorkRoomItem>().designItem.stencil == "1")
        {
            AppManager.Instance.stencilSelectedItem =
                    DItem.CreateItem(this.workRoom.curSelectedWorkItem.GetComponent<WorkRoomItem>().DesignItem);
            AppManager.Instance.stencilSelectedItem.editting = true;
            AppManager.Instance.stencilSelectedItem.isSavedStencilPattern = true;
            // The item is taken out of workRoomItemList before the list is saved, so the saved
            // list does not contain it while it is edited in the Stencil scene.
            this.workRoom.workRoomItemList.Remove(this.workRoom.curSelectedWorkItem);
            this.workRoom.SaveWorkRoomItemList();
            Application.LoadLevel("Stencil");
        }
    }

    /// <summary>
    /// Removes the selected work item through WorkRoom. This expects an item to be selected, which
    /// is true while the controller is showing.
    /// </summary>
    private void ItemDeleteClicked()
    {
        this.workRoom.RemoveWorkRoomItem(this.workRoom.curSelectedWorkItem);
    }

    /// <summary>
    /// The scale and rotate handlers act only while an item is selected.
    /// </summary>
    private void ItemScaleDownClicked()
    {
        if (this.workRoom.curSelectedWorkItem != null)
        {
            this.ItemScaleDownAnimation(this.workRoom.curSelectedWorkItem);
        }
    }

    private void ItemScaleUpClicked()
    {
        if (this.workRoom.curSelectedWorkItem != null)
        {
            this.ItemScaleUpAnimation(this.workRoom.curSelectedWorkItem);
        }
    }

    private void ItemRotateLeftClicked()
    {
        if (this.workRoom.curSelectedWorkItem != null)
        {
            this.ItemRotateLeftAnimation(this.workRoom.curSelectedWorkItem);
        }
    }

    private void ItemRotateRightClicked()
    {
        if (this.workRoom.curSelectedWorkItem != null)
        {
            this.ItemRotateRightAnimation(this.workRoom.curSelectedWorkItem);
        }
    }

    /// <summary>
    /// Each call scales the item by 0.95 on x and y through iTween; for example, a scale of 1.0
    /// becomes 0.95, then 0.9025 after a second call. ItemScaleUpAnimation grows it by 1.05 in the
    /// same way.
    /// </summary>
    private void ItemScaleDownAnimation(GameObject obj)
    {
        Hashtable ht = new Hashtable();

        ht.Add("x", 0.95f);
        ht.Add("y", 0.95f);
        ht.Add("speed", 0.2f);
        ht.Add("easetype", iTween.EaseType.linear);

        iTween.ScaleBy(obj, ht);
    }

    private void ItemScaleUpAnimation(GameObject obj)
    {
        Hashtable ht = new Hashtable();

        ht.Add("x", 1.05f);
        ht.Add("y", 1.05f);
        ht.Add("speed", 0.2f);
        ht.Add("easetype", iTween.EaseType.linear);

        iTween.ScaleBy(obj, ht);
    }

    /// <summary>
    /// Chains rotations: the new tween starts from the previous target and adds 2 degrees on z, so
    /// repeated taps build up, for example to targets 2, 4 and 6. The right rotation subtracts 2
    /// instead.
    /// </summary>
    private void ItemRotateLeftAnimation(GameObject obj)
    {
        TweenRotation tween = obj.GetComponent<TweenRotation>();

        tween.from = tween.to;
        tween.to = new Vector3(tween.to.x, tween.to.y, tween.to.z + 2.0f);
        tween.Reset();
        tween.enabled = true;
    }

    private void ItemRotateRightAnimation(GameObject obj)
    {
        TweenRotation tween = obj.GetComponent<TweenRotation>();

        tween.from = tween.to;
        tween.to = new Vector3(tween.to.x, tween.to.y, tween.to.z - 2.0f);
        tween.Reset();
        tween.enabled = true;
    }

    /// <summary>
    /// Swaps the zoom buttons and zooms the view to the face, body or foot area, following
    /// WorkRoom.selectedZoomMode. For any other mode value, only the buttons swap.
    /// </summary>
    public void ZoomInBtnClicked()
    {
        this.btnZoomIn.SetActive(false);
        this.btnZoomOut.SetActive(true);

        if (this.workRoom.selectedZoomMode == WorkRoom.ZoomMode.Face)
        {
            this.workRoom.CloseToFaceView();
        }
        else if (this.workRoom.selectedZoomMode == WorkRoom.ZoomMode.Body)
        {
            this.workRoom.CloseToCenterView();
        }
        else if (this.workRoom.selectedZoomMode == WorkRoom.ZoomMode.Foot)
        {
            this.workRoom.CloseToFootView();
        }
    }

    /// <summary>
    /// Swaps the buttons back, returns the view with animation and resets the zoom mode to Face.
    /// ZoomOutBtnClickedImmediatly does the same through ReturnToOriginalViewImmediatly.
    /// </summary>
    public void ZoomOutBtnClicked()
    {
        this.btnZoomIn.SetActive(true);
        this.btnZoomOut.SetActive(false);

        this.workRoom.ReturnToOriginalView();
        this.workRoom.selectedZoomMode = WorkRoom.ZoomMode.Face;
    }

    public void ZoomOutBtnClickedImmediatly()
    {
        this.btnZoomIn.SetActive(true);
        this.btnZoomOut.SetActive(false);

        this.workRoom.ReturnToOriginalViewImmediatly();
        this.workRoom.selectedZoomMode = WorkRoom.ZoomMode.Face;
    }

    /// <summary>
    /// Opens the tip viewer at the first tip. InitTipFiles lists the files and resets the index to
    /// 0 before the first page loads.
    /// </summary>
    private void TipBtnClicked()
    {
        this.InitTipFiles();
        StartCoroutine(this.LoadTipFile(this.curTipFileIndex));
    }

    /// <summary>
    /// Closing the tips releases the texture, then shows the first help overlay if it was never
    /// shown. This is how a first-time user gets the help after the automatic tips.
    /// </summary>
    private void TipCloseClicked()
    {
        this.FreeTipFiles();
		
		int helpTipShow = PlayerPrefs.GetInt("designer_help_0", 0);
        if (helpTipShow == 0)
        {
            PlayerPrefs.SetInt("designer_help_0", 1);
            this.ShowHelp0_MenuBtn();
        }
    }

    /// <summary>
    /// Wraps below 0 to the last tip; for example, with 5 tips, index 0 goes to 4 and the label
    /// reads "5/5".
    /// </summary>
    private void TipLeftClicked()
    {
        this.curTipFileIndex--;
        if (this.curTipFileIndex < 0)
        {
            this.curTipFileIndex = this.tipFiles.Count - 1;
        }

        StartCoroutine(this.LoadTipFile(this.curTipFileIndex));
    }

    /// <summary>
    /// Wraps past the end back to 0; for example, with 5 tips, index 4 goes to 0 and the label
    /// reads "1/5".
    /// </summary>
    private void TipRightClicked()
    {
        this.curTipFileIndex++;
        if (this.curTipFileIndex >= this.tipFiles.Count)
        {
            this.curTipFileIndex = 0;
        }

        StartCoroutine(this.LoadTipFile(this.curTipFileIndex));
    }

    /// <summary>
    /// Lists the png files in the package's tip folder in the order Directory.GetFiles returns
    /// them. It then shows the tip panel with the image hidden until the first load finishes.
    /// Directory.GetFiles throws if the folder does not exist.
    /// </summary>
    private void InitTipFiles()
    {
        this.tipFiles.Clear();

        this.sb.Remove(0, this.sb.Length);
        this.sb.Append(Globals.itemPath);
        this.sb.Append(AppManager.Instance.packageSelected);
        this.sb.Append("/");
        this.sb.Append(Globals.strTip);
        this.sb.Append("/");

        string[] files = Directory.GetFiles(this.sb.ToString());
        if (files.Length > 0)
        {
            foreach (string fFullName in files)
            {
                string[] pathParts = fFullName.Split('/');
                string fName = pathParts[pathParts.Length - 1];

                string[] strEx = fName.Split('.');
                if (strEx[1] == "png") // png 파일
                {
                    this.tipFiles.Add(fFullName);
                }
            }
        }

        files = null;

        this.curTipFileIndex = 0;
        this.panelTip.SetActive(true);
        this.texTip.SetActive(false);
    }

    /// <summary>
    /// Empties the list, drops the texture from the UITexture and hides the panel, then unloads
    /// assets that are no longer referenced.
    /// </summary>
    private void FreeTipFiles()
    {
        this.tipFiles.Clear();
        this.texTip.GetComponent<UITexture>().mainTexture = null;
        this.panelTip.SetActive(false);
        Resources.UnloadUnusedAssets();
    }

    private IEnumerator LoadTipFile(int index)
    {
        this.sb.Remove(0, this.sb.Length);
        this.sb.Append(index + 1);
        this.sb.Append("/");
        this.sb.Append(this.tipFiles.Count);
        this.labelPage.text = this.sb.ToString();

        WWW www = new WWW("file://" + this.tipFiles[index]);

        yield return www;

        // The image stays hidden while its texture is swapped. MakePixelPerfect runs one frame
        // later, and only then is the image shown.
        this.texTip.SetActive(false);
        this.texTip.GetComponent<UITexture>().mainTexture = www.texture;

        yield return null;

        this.texTip.GetComponent<UITexture>().MakePixelPerfect();
        this.texTip.SetActive(true);
    }

    /// <summary>
    /// A tap outside the open tab menu closes it through the same None path as the bottom buttons.
    /// </summary>
    private void ReserveAreaClicked()
    {
        this.BottomMenuSelected = BottomMenu.None;
    }

    /// <summary>
    /// Called from PopupBtnClicked after the work items were saved. The coroutine ends by loading
    /// the Shared scene.
    /// </summary>
    public void SaveWorkRoomDesign()
    {
        StartCoroutine(this.SavingProcess());
    }

    /// <summary>
    /// Captures one frame without this menu and crops it to the workroom area between two marker
    /// points. It scales the crop to 480 by 630, writes it as a png into the gallery folder and
    /// records the path in AppManager.savedWorkRoomScreenShotPath.
    /// </summary>
    private IEnumerator SavingProcess()
    {
        // Turning off this menu's own camera keeps its widgets out of the captured frame. The
        // camera is not turned back on, because the scene changes at the end.
        Utility.FindGameObject(this.gameObject, "Camera").camera.enabled = false;

        yield return new WaitForEndOfFrame();

        Texture2D workRoomFullScreen = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);

        yield return new WaitForEndOfFrame();

        // ReadPixels copies the frame only after WaitForEndOfFrame, when rendering is complete.
        // The progress overlay is created after the read, so it is not in the picture.
        workRoomFullScreen.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);

        GameObject loading = AppManager.Instance.ShowProgressing();

        this.workRoom.nGUICameras.Add(Utility.FindGameObject(loading, "Camera").camera);

        yield return new WaitForEndOfFrame();

        workRoomFullScreen.Apply();

        yield return null;

        Vector3 point1 = this.workRoom.workRoomCamera.WorldToScreenPoint(this.workRoom.pointTopLeft.transform.localPosition);
        Vector3 point2 = this.workRoom.workRoomCamera.WorldToScreenPoint(this.workRoom.pointBotRight.transform.localPosition);

        // Screen y grows upward, so the top-left point1 has the larger y. For example, point1
        // (100, 900) and point2 (580, 270) give a 480 by 630 crop read from x 100, y 270.
        Texture2D workRoomScreen = new Texture2D((int)(point2.x - point1.x),
                                                    (int)(point1.y - point2.y),
                                                    TextureFormat.ARGB32,
                                                    false);
        Color[] colors = workRoomFullScreen.GetPixels((int)(point1.x),
                                                        (int)(point2.y),
                                                        (int)(point2.x - point1.x), (int)(point1.y - point2.y));

        workRoomScreen.SetPixels(
                        0,
                        0,
                        (int)(point2.x - point1.x),
                        (int)(point1.y - point2.y),
                        colors);
        workRoomScreen.Apply();

        yield return null;

        /* scale 480x630 */
        Color32[] scaledColors = ScaleUnityTexture.ScaleLanczos(workRoomScreen.GetPixels32(),
                                                        (int)(point2.x - point1.x),
                                                        480,
                                                        630);
        // ScaleLanczos takes the crop pixels and the source width and returns 480 by 630 pixels.
        // The saved png is that size whatever the screen size.
        Texture2D scaledTexture = new Texture2D(480, 630, TextureFormat.RGBA32, false);
        scaledTexture.SetPixels32(scaledColors);
        scaledTexture.Apply();

        yield return null;

        // The gallery folder is created on the first save if it does not exist yet.
        if (Directory.Exists(Globals.galleryPath) == false)
        {
            Directory.CreateDirectory(Globals.galleryPath);
        }

        // The file name is the local time to the second plus ".png". Two saves within the same
        // second write the same name, and WriteAllBytes overwrites the earlier file.
        string filename = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png";
        byte[] bytes = scaledTexture.EncodeToPNG();
        File.WriteAllBytes(Globals.galleryPath + filename, bytes);
        bytes = null;

        yield return null;

        AppManager.Instance.savedWorkRoomScreenShotPath = Globals.galleryPath + filename;

        // The progress camera leaves nGUICameras before the overlay is hidden, mirroring how popup
        // cameras are removed.
        if (loading != null)
        {
            this.workRoom.nGUICameras.Remove(Utility.FindGameObject(loading, "Camera").camera);
            AppManager.Instance.HideProgressing();
        }

        Application.LoadLevel("Shared");
    }
	
	/// <summary>
	/// Help 0 shows the backdrop together with the bottom menu, right side and top button hints.
	/// Each other ShowHelp method shows the backdrop with exactly one hint and hides the rest.
	/// </summary>
	public void ShowHelp0_MenuBtn()
	{
		panelHelpAlpha.SetActive(true);
		panelHelp0Bot_Menu.SetActive(true);
		panelHelp1Bot_DressTab.SetActive(false);
		panelHelp3Bot_BgTab.SetActive(false);
		panelHelp4Bot_FaceInput.SetActive(false);
		panelHelp0Right_TipScale.SetActive(true);
		panelHelp2Right_ItemMenu.SetActive(false);
		panelHelp0Top_Btn.SetActive(true);
	}
	
	public void ShowHelp1_DressTab()
	{
		panelHelpAlpha.SetActive(true);
		panelHelp0Bot_Menu.SetActive(false);
		panelHelp1Bot_DressTab.SetActive(true);
		panelHelp3Bot_BgTab.SetActive(false);
		panelHelp4Bot_FaceInput.SetActive(false);
		panelHelp0Right_TipScale.SetActive(false);
		panelHelp2Right_ItemMenu.SetActive(false);
		panelHelp0Top_Btn.SetActive(false);
	}
	
	public void ShowHelp2_ItemMenu()
	{
		panelHelpAlpha.SetActive(true);
		panelHelp0Bot_Menu.SetActive(false);
		panelHelp1Bot_DressTab.SetActive(false);
		panelHelp3Bot_BgTab.SetActive(false);
		panelHelp4Bot_FaceInput.SetActive(false);
		panelHelp0Right_TipScale.SetActive(false);
		panelHelp2Right_ItemMenu.SetActive(true);
		panelHelp0Top_Btn.SetActive(false);
	}
	
	public void ShowHelp3_BgTab()
	{
		panelHelpAlpha.SetActive(true);
		panelHelp0Bot_Menu.SetActive(false);
		panelHelp1Bot_DressTab.SetActive(false);
		panelHelp3Bot_BgTab.SetActive(true);
		panelHelp4Bot_FaceInput.SetActive(false);
		panelHelp0Right_TipScale.SetActive(false);
		panelHelp2Right_ItemMenu.SetActive(false);
		panelHelp0Top_Btn.SetActive(false);
	}
	
	public void ShowHelp4_FaceMenu()
	{
		panelHelpAlpha.SetActive(true);
		panelHelp0Bot_Menu.SetActive(false);
		panelHelp1Bot_DressTab.SetActive(false);
		panelHelp3Bot_BgTab.SetActive(false);
		panelHelp4Bot_FaceInput.SetActive(true);
		panelHelp0Right_TipScale.SetActive(false);
		panelHelp2Right_ItemMenu.SetActive(false);
		panelHelp0Top_Btn.SetActive(false);
	}
		
	/// <summary>
	/// Hides the backdrop and all seven hint panels. Within this class, HelpClicked is its caller.
	/// </summary>
	public void HideHelp()
	{
		panelHelpAlpha.SetActive(false);
		panelHelp0Bot_Menu.SetActive(false);
		panelHelp1Bot_DressTab.SetActive(false);
		panelHelp3Bot_BgTab.SetActive(false);
		panelHelp4Bot_FaceInput.SetActive(false);
		panelHelp0Right_TipScale.SetActive(false);
		panelHelp2Right_ItemMenu.SetActive(false);
		panelHelp0Top_Btn.SetActive(false);
	}
	
	public void HelpClicked()
	{
		this.HideHelp();
	}

    /// <summary>
    /// Shared handler for every popup opened with this object as target. The popup is the pressed
    /// button's parent, its PopupManager.msgId tells which question was asked, and a button tag of
    /// "0" is the confirming choice. Whatever the answer, the popup's camera leaves nGUICameras and
    /// its root object is destroyed.
    /// </summary>
    private void PopupBtnClicked(GameObject sender)
    {
        GameObject popup = sender.transform.parent.gameObject;
        PopupManager pMgr = popup.GetComponent<PopupManager>();

        if (pMgr.msgId == MsgId.Msg_ReturnToAvatarSelect)
        {
            // Going home stops the music, undoes the ignore flag set in LoadAudioClipFile, records
            // Designer as the previous scene and loads "intro".
            if (sender.tag == "0")
            {
                SoundManager.StopMusic();
                SoundManager.SetIgnoreLevelLoad(false);
                AppManager.Instance.prevSceneMode = Globals.SceneMode.Designer;
                Application.LoadLevel("intro");
            }
        }
        else if (pMgr.msgId == MsgId.Msg_SaveDesign)
        {
            // Save confirmed: the work items are saved, then the screenshot coroutine starts.
            // Declining gives back the touch, selector and guide that SaveButtonClicked took away.
            if (sender.tag == "0")
            {
                this.workRoom.SaveWorkRoomItemList();
                this.SaveWorkRoomDesign();
            }
            else
            {
                this.workRoom.touchEnabled = true;
                this.selectorRoot.SetActive(true);
                this.panelGuide.SetActive(true);
            }
        }
        else if (pMgr.msgId == MsgId.Msg_BuyLifePackage)
        {
            if (sender.tag == "0")
            {
                // The loading overlay stays up through CMD102 and CMD004, and is hidden by
                // whichever callback ends the chain.
                AppManager.Instance.ShowLoading();

                /* 인생샷 추가 구매  (CMD102) */
                var bInfo = new JSONObject();
                // The request body is a JSON object holding the selected package's code.
                bInfo.AddField("code", AppManager.Instance.packageSelected);
                NetworkManager.Request("CMD102", bInfo.ToString(), false, this.gameObject, "CMD102CallBackBuyLifePackage");
            }
        }
        else if (pMgr.msgId == MsgId.Msg_BuyedLifePackage)
        {
            if (sender.tag == "0")
            {
                // Re-assigning the bottom menu rebuilds the open tab, so the thumbnails pick up
                // the new lock state. With None, it only closes the tab area again.
                this.BottomMenuSelected = this.BottomMenuSelected;
            }
        }
        else if (pMgr.msgId == MsgId.Msg_RubyLacked)
        {
            if (sender.tag == "0")
            {
                // Lacking ruby: confirming hides this menu and opens ChargeRuby with this object
                // as parentView, as the shop button does with its view.
                this.gameObject.SetActive(false);

                GameObject chargeRuby =
                        (GameObject)GameObject.Instantiate(Utility.GetPrefab("ChargeRuby"), Vector3.zero, Quaternion.identity);
                chargeRuby.name = "ChargeRuby";

                ChargeRuby cScript = chargeRuby.GetComponent<ChargeRuby>();
                cScript.parentView = this.gameObject;
            }
        }

        // Runs for every message id and every answer, including ones this method does not
        // otherwise handle.
        this.workRoom.nGUICameras.Remove(Utility.FindGameObject(pMgr.uiRoot, "Camera").camera);

        GameObject.Destroy(pMgr.uiRoot);
    }
    // -- Functions
}
