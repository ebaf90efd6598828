/*
 * A slide-in side panel holding the color buttons and a Done button. Awake sets the tween
 * directions, wires the tab and Done buttons, and requests asset paths from the web bridge; the
 * reply preloads a done sound. SelectPaletteOC rebuilds the buttons from the palette, evens out
 * their best-fit font sizes after a frame, scrolls to the top and slides the tray in. Done is
 * enabled by the first ChangeLayerByColorFillingOC. A level change, ResetButtonDone and
 * EndActivityOC disable it again, and EndActivityOC also hides the tray.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using DG.Tweening;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Settings;
using System.Collections.Generic;
using System.Collections;
using TMPro;
using System.Runtime.CompilerServices;

using CYDAVIK.UnityAudio.V1;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Art.V1.PaintByMVC
{	
	public class SideTray : PopInMenu,
	IMonoListener<SetLevelDifficultyOC>,
	IMonoListener<SelectPaletteOC>,
	IMonoListener<EndActivityOC>,
	IMonoListener<ChangeLayerByColorFillingOC>
	{
		private const string PREFAB_NAME = "PaintByToolboxPanel";
		private const float TWEEN_IN_DURATION = 0.5f;
		private const float TWEEN_OUT_DURATION = 0.5f;
		/// <summary>
		/// PaintByViewBuilder.ScaleUI reads these widths to size the tray for the detected device
		/// type.
		/// </summary>
		public  const float TABLET_WIDTH = 182f;
		public  const float PHONE_WIDTH = 250f;

		private const int DEFAULT_FONT_SIZE = 22;
		private const int SCROLL_BAR_SIZE = 14;
		private const int PADDING_FROM_TOP_BORDER = 20;

		[SerializeField] private Transform m_colorButtonsContainer;
		[SerializeField] private Button m_tab;
		[SerializeField] private Button m_done;	
		[SerializeField] private TextMeshProUGUI m_levelLabel;

		private bool m_firstPainted;

		private bool m_wordsToolbox;
		private AssetBundle m_assetBundle;
		private SoundConfigParamObject m_doneSound;

		private Action m_onTabButtonClick;

		public event Action OnTabButtonClick
		{
			// Synchronized makes add and remove lock on the instance, so concurrent subscriptions
			// do not lose handlers.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{ m_onTabButtonClick += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{ m_onTabButtonClick -= value; }
		}


		public static SideTray Create(Transform parent, AssetBundle assetBundle)
		{
			GameObject sideTrayPrefab = null;
			sideTrayPrefab = Resources.Load<GameObject>(PREFAB_NAME);
			GameObject sideTrayObject = Instantiate(sideTrayPrefab);
			// Instantiate names the copy with a "(Clone)" suffix. Renaming it lets Find locate the
			// tray with GameObject.Find.
			sideTrayObject.name = PREFAB_NAME;
			SideTray sideTray = sideTrayObject.GetComponent<SideTray>();
			// With worldPositionStays false the prefab keeps its local layout under the new
			// parent.
			sideTrayObject.transform.SetParent( parent, false );
			sideTray.m_assetBundle = assetBundle;
			return sideTray;
		}

		public static SideTray Find()
		{
			GameObject sideTrayObject = GameObject.Find( PREFAB_NAME );
			SideTray sideTray = null;

			if( sideTrayObject != null )
			{
				sideTray = sideTrayObject.GetComponent<SideTray>();
			}

			return sideTray;
		}

		private void RaiseEvent_OnTabButtonClick()
		{
			if( m_onTabButtonClick != null )
			{
				m_onTabButtonClick();
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////////

		private void Awake()
		{
			m_isCloseButtonRequired = false;

			base.Awake();

 			DOTween.Init();

			m_inDirection  = Direction.IN_FROM_RIGHT;
			m_outDirection = Direction.OUT_TO_RIGHT;

			m_isInitialized = true;

    		RectTransform rt = GetComponent<RectTransform>();
    		// Only the world x is reset to 0; y and z keep their prefab values.
    		rt.position = new Vector3(0,rt.position.y,rt.position.z);

			m_done.onClick.AddListener( OnDoneButton );
			m_tab.onClick.AddListener( RaiseEvent_OnTabButtonClick );

			// find the button container
			m_colorButtonsContainer = GetComponentInChildren<ToggleGroup>().transform;

			// get the sound assets and done sound
			GetSoundAssets();
		}

		private void GetSoundAssets()
		{
			var payload = new Dictionary<string, string>
			{
				["arguments"] = "[[\"ArtToolBox\"]]"
			};

			// The request is asynchronous. m_doneSound stays null until the reply arrives, which
			// is why OnDoneButton checks it.
			WebClientBridge.Instance.SendRequest<CYDAVIKWebServicesResponse<AssetPathPayload>>("unity_get_assets", payload, this.OnSoundAssetsReceived);
		}

		private void OnSoundAssetsReceived(CYDAVIKWebServicesResponse<AssetPathPayload> payload)
		{		
			m_doneSound = new SoundConfigParamObject();
			m_doneSound.m_groupType  = AudioGroupType.ROLLOVER_AUDIO;
			// The clip path is the content URL joined with the "done" entry listed under
			// "ArtToolBox".
			m_doneSound.m_pathToClip = ActivityControllerBase.contentUrl + payload.m_payload.assetInfo["ArtToolBox"]["done"];
			m_doneSound.m_uniqueId   = ActivityControllerBase.BuildAudioUniqueId("done");
			m_doneSound.m_tag        = "activitycontrolleraudio";

			UnityAudioPlayerController.instance.PreloadSound(m_doneSound, null, 0);
		}

		private void OnDoneButton()
		{
			// Done does nothing until something has been painted, on top of the button's
			// interactable state.
			if (m_firstPainted)
			{
				Facade.instance.Run(new EndActivityIC());

				if (m_doneSound != null)
				{
					UnityAudioPlayerController.instance.PlaySound(m_doneSound, null, null);
				}
			}
		}

		public void ResetButtonDone()
		{
			m_done.interactable = false;
			m_firstPainted = false;
		}


		public override void Show()
		{
			// Show runs only while the tray's world x is negative.
			if( transform.position.x < 0 )
			{
				base.Show();
			}
		}

		public override void Hide()
		{
			base.Hide();
		}


		protected override void InFromRight()
		{
			base.InFromRight();

			RectTransform tr = GetComponent<RectTransform>();
			// Tweens the anchored position to (0,0) over 0.5 s. OutToRight tweens it to one tray
			// width to the right.
			ShortcutExtensions46.DOAnchorPos(tr, new Vector2(0,0), TWEEN_IN_DURATION, false );
		}

		protected override void OutToRight()
		{
			base.OutToRight();

			RectTransform rt = GetComponent<RectTransform>();
			ShortcutExtensions46.DOAnchorPos(rt, new Vector2(rt.rect.width,0), TWEEN_OUT_DURATION, false );
		}

		void OnDestroy()
		{
			m_doneSound = null;
		}

		public float HandleOC( SelectPaletteOC command )
		{
			// destory any existing
			for( int i = 0; i < m_colorButtonsContainer.childCount; ++i )
			{
				// Destroy takes effect at the end of the frame, so childCount and the indices stay
				// stable while this loop runs.
				Transform t = m_colorButtonsContainer.GetChild( i );
				Destroy( t.gameObject );
			}

			// create new ones based on the command
			ColorInfoContainer grp = command.palette;

			// The flag is set just before it is tested, so every palette uses the words prefab and
			// centered alignment.
			m_wordsToolbox = true;
			if( m_wordsToolbox )
			{
				var vlg = GetComponentInChildren<VerticalLayoutGroup>();
				vlg.childAlignment = TextAnchor.MiddleCenter;
			}

			// make a list to track buttons
			List<ColorButton> listColorButton = new List<ColorButton>();

			foreach( var so in grp.children.Values)
			{
				ColorInfo ci = so as ColorInfo;
				ColorButton colorButton = ColorButton.Create(ci.color,ci.name, DEFAULT_FONT_SIZE, ci.id, m_assetBundle, m_wordsToolbox );
				colorButton.transform.SetParent( m_colorButtonsContainer );
				// Each new button is scaled to 1.1 in every axis after being parented to the
				// container.
				colorButton.transform.localScale = new Vector3(1.1f,1.1f,1.1f);

				listColorButton.Add( colorButton );
			}

			StartCoroutine( ScaleColorButtonFont( listColorButton ) );

			// move palette to top
			MoveColorTrayDown();
			SetButtonPadding(grp.children.Count);

			// animate the tray in
			InFromRight();

			return 0.0f;
		}

		private IEnumerator ScaleColorButtonFont( List<ColorButton> listColorButton )
		{
			//Need to wait until the end of the frame in order to get correct 'fontSizeUsedForBestFit' 
			yield return new WaitForEndOfFrame();

			// find smallest  size by iteration
			int minFontSize = DEFAULT_FONT_SIZE;
			foreach( ColorButton colorButton in listColorButton )
			{
				int fontSize = colorButton.GetFontSizeUsedForBestFit();

				Debug.LogError("fontSize = " + fontSize);

				if( fontSize < minFontSize )
				{
					minFontSize = fontSize;
				}
			}

			// set max size to smallest
			foreach( ColorButton colorButton in listColorButton )
			{
				colorButton.SetMaxFontSizeUsedForBestFit( minFontSize );
			}
		}

		private void MoveColorTrayDown()
		{
			ScrollRect scrollComponent = GetComponentInChildren<ScrollRect>();

			if( scrollComponent != null )
			{
				Canvas.ForceUpdateCanvases();
				// Forcing a canvas update first makes the content size current. A vertical
				// normalized position of 1 is the top.
				scrollComponent.verticalNormalizedPosition = 1f; // gets to top

				Canvas.ForceUpdateCanvases();
			}
		}


		private void SetButtonPadding(int colorsCount)
		{	
			var vlgComp = GetComponentInChildren<VerticalLayoutGroup>();

			// With more than five colors, the negative left padding is one scroll-bar width (14).
			// Both branches keep 20 pixels of top padding.
			if (vlgComp != null && colorsCount > 5)
			{
				// this will leave space for the palette never to be seen
				vlgComp.padding = new RectOffset(-SCROLL_BAR_SIZE,0,PADDING_FROM_TOP_BORDER,0);
			}
			else 
			{
				vlgComp.padding = new RectOffset(0,0,PADDING_FROM_TOP_BORDER,0);
			}
		}

		public void SetLevel( int level )
		{
			m_levelLabel.text = level.ToString();
		}

		public float HandleOC( EndActivityOC command )
		{
			m_done.interactable = false;
			Hide();
			return 0.0f;
		}

		public float HandleOC( SetLevelDifficultyOC command )
		{
			m_done.interactable = false;
			// The difficulty is zero-based but shown one-based, so 0 displays as "1".
			m_levelLabel.text = (command.levelDifficulty+1).ToString();
			return 0.0f;
		}

		public float HandleOC(ChangeLayerByColorFillingOC command)
		{
			// Only the first fill changes state; later fills leave Done as it is.
			if (!m_firstPainted)
			{
				m_firstPainted = true;
				m_done.interactable = true;
			}
			return 0f;
		}
	}
}
