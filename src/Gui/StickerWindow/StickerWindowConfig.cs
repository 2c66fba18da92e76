using System.Drawing;

namespace Quest.Toad.Gui.StickerWindow
{
	/// <summary>
	/// Sticker window configuration
	/// </summary>
	public struct StickerWindowConfig
	{
		// internal default value
		private static StickerWindowConfig ms_default = new StickerWindowConfig
			{
			    DisableParent = DefaultBoolean.True,
			    Caption = new CaptionConfig
			        {
			            ShowCaption = DefaultBoolean.True,
			            ShowCollapseButton = DefaultBoolean.False,
			            Collapsed = DefaultBoolean.False,
			            ShowCloseButton = DefaultBoolean.True
			        },
			    ShowBorder = DefaultBoolean.True,
			    ShowShadow = DefaultBoolean.False,
			    Sizable = DefaultBoolean.True,
			    Movable = DefaultBoolean.True,
			    AnimationOpen = new AnimationConfig
			        {
			            ShowAnimation = DefaultBoolean.False,
			            LocationEffect = Animations.AnimationLocationEffect.LineMove,
			            SizeEffect = Animations.AnimationSizeEffect.SlideFromLeftTopCorner,
			            Point = AnimationPoint.ParentTopLeftCorner,
			            StepFactor = 8,
			            StepPeriod = 10
			        },
			    AnimationClose = new AnimationConfig
			        {
			            ShowAnimation = DefaultBoolean.False,
			            LocationEffect = Animations.AnimationLocationEffect.LineMove,
			            SizeEffect = Animations.AnimationSizeEffect.SlideFromRightBottomCorner,
			            Point = AnimationPoint.ParentBottomRightCorner,
			            StepFactor = 8,
			            StepPeriod = 10
			        },
			    VAlign = VAlignment.Center,
			    HAlign = HAlignment.Center
			};

		/// <summary>
		/// Gets or sets the global StickerWindow default configuration. 
		/// </summary>
		/// <value>The default config.</value>
		public static StickerWindowConfig Default
		{
			// Setting Default resolves the new value against the current one, so members left as
			// Default keep their previous global value.
			get { return ms_default; }
			set { ms_default = value.Resolve(ms_default); }
		}

		private DefaultBoolean m_showBorder;
		private DefaultBoolean m_sizable;
		private DefaultBoolean m_movable;
		private DefaultBoolean m_showShadow;
		private Point m_startPoint;

		private bool m_useStartPoint;
		private DefaultBoolean m_disableParent;

		/// <summary>
		/// Gets or sets a value indicating whether a host form should be disabled when displaying a StickerWindow.
		/// </summary>
		/// <value><c>True</c> to disable the host form.</value>
		public DefaultBoolean DisableParent
		{
			get { return m_disableParent; }
			set { m_disableParent = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show a caption.
		/// </summary>
		/// <value><c>true</c> to show a caption (title bar).</value>
		public CaptionConfig Caption { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to show a border.
		/// </summary>
		/// <value><c>true</c> to show a border (title bar and borders).</value>
		public DefaultBoolean ShowBorder
		{
			get { return m_showBorder; }
			set { m_showBorder = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [sizable].
		/// </summary>
		/// <value><c>true</c> if [sizable]; otherwise, <c>false</c>.</value>
		public DefaultBoolean Sizable
		{
			get { return m_sizable; }
			set { m_sizable = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [movable].
		/// </summary>
		/// <value><c>true</c> if [movable]; otherwise, <c>false</c>.</value>
		public DefaultBoolean Movable
		{
			get { return m_movable; }
			set { m_movable = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [show shadow].
		/// </summary>
		/// <value><c>true</c> if [show shadow]; otherwise, <c>false</c>.</value>
		public DefaultBoolean ShowShadow
		{
			get { return m_showShadow; }
			set { m_showShadow = value; }
		}

		/// <summary>
		/// Gets or sets the animation open.
		/// </summary>
		/// <value>The animation open.</value>
		public AnimationConfig AnimationOpen { get; set; }

		/// <summary>
		/// Gets or sets the animation close.
		/// </summary>
		/// <value>The animation close.</value>
		public AnimationConfig AnimationClose { get; set; }

		/// <summary>
		/// Gets or sets the horizontal align.
		/// </summary>
		/// <value>The horizontal align.</value>
		public HAlignment HAlign { get; set; }

		/// <summary>
		/// Gets or sets the vertical align.
		/// </summary>
		/// <value>The vertical align.</value>
		public VAlignment VAlign { get; set; }

		/// <summary>
		/// Gets or sets the start point.
		/// </summary>
		/// <value>The start point.</value>
		public Point StartPoint
		{
			get { return m_startPoint; }
			// Setting a start point also sets UseStartPoint. Nothing here clears it again, so any
			// assignment, even Point.Empty, turns it on.
			set { m_startPoint = value; m_useStartPoint = true; }
		}

		/// <summary>
		/// Gets a value indicating whether [use start point].
		/// </summary>
		/// <value><c>true</c> if [use start point]; otherwise, <c>false</c>.</value>
		public bool UseStartPoint
		{
			get { return m_useStartPoint; }
		}

		/// <summary>
		/// Falls back to the global Default when unset. A value still Default after fallback counts
		/// as false.
		/// </summary>
		public bool RealDisableParent
		{
			get { return (DisableParent == DefaultBoolean.Default ? Default.DisableParent : DisableParent) == DefaultBoolean.True; }
		}


		/// <summary>
		/// Gets the caption configuration resolved against the default one.
		/// </summary>
		/// <value>The resolved caption configuration.</value>
		public CaptionConfig RealCaption
		{
			get
			{
				CaptionConfig def = Default.Caption;
				CaptionConfig caption = Caption;
				return caption.Resolve(def);
			}
		}

		/// <summary>
		/// Gets a value indicating whether to show a border, falling back to the default.
		/// </summary>
		/// <value><c>true</c> if a border is shown; otherwise, <c>false</c>.</value>
		public bool RealShowBorder
		{
			get { return (ShowBorder == DefaultBoolean.Default ? Default.ShowBorder : ShowBorder) == DefaultBoolean.True; }
		}

		/// <summary>
		/// Gets a value indicating whether the window is sizable, falling back to the default.
		/// </summary>
		/// <value><c>true</c> if sizable; otherwise, <c>false</c>.</value>
		public bool RealSizable
		{
			get { return (Sizable == DefaultBoolean.Default ? Default.Sizable : Sizable) == DefaultBoolean.True; }
		}

		/// <summary>
		/// Gets a value indicating whether the window is movable, falling back to the default.
		/// </summary>
		/// <value><c>true</c> if movable; otherwise, <c>false</c>.</value>
		public bool RealMovable
		{
			get { return (Movable == DefaultBoolean.Default ? Default.Movable : Movable) == DefaultBoolean.True; }
		}

		/// <summary>
		/// Gets a value indicating whether to show a shadow, falling back to the default.
		/// </summary>
		/// <value><c>true</c> if a shadow is shown; otherwise, <c>false</c>.</value>
		public bool RealShowShadow
		{
			get { return (ShowShadow == DefaultBoolean.Default ? Default.ShowShadow : ShowShadow) == DefaultBoolean.True; }
		}

		/// <summary>
		/// Gets the real horizontal align.
		/// </summary>
		/// <value>The real horizontal align.</value>
		public HAlignment RealHAlign
		{
			get { return (HAlign == HAlignment.Default ? Default.HAlign : HAlign); }
		}

		/// <summary>
		/// Gets the real vertical align.
		/// </summary>
		/// <value>The real vertical align.</value>
		public VAlignment RealVAlign
		{
			get { return (VAlign == VAlignment.Default ? Default.VAlign : VAlign); }
		}

		/// <summary>
		/// Gets the real animation open.
		/// </summary>
		/// <value>The real animation open.</value>
		public AnimationConfig RealAnimationOpen
		{
			get
			{
				AnimationConfig def = Default.AnimationOpen;
				AnimationConfig anim = AnimationOpen;
				return anim.Resolve(def);
			}
		}

		/// <summary>
		/// Gets the real animation close.
		/// </summary>
		/// <value>The real animation hide.</value>
		public AnimationConfig RealAnimationClose
		{
			get
			{
				AnimationConfig def = Default.AnimationClose;
				AnimationConfig anim = AnimationClose;
				return anim.Resolve(def);
			}
		}

		/// <summary>
		/// Resolves the specified default config.
		/// </summary>
		/// <param name="defaultConfig">The default config.</param>
		/// <returns></returns>
		public StickerWindowConfig Resolve(StickerWindowConfig defaultConfig)
		{
			DisableParent = (DisableParent == DefaultBoolean.Default ? defaultConfig.DisableParent : DisableParent);
			ShowBorder = (ShowBorder == DefaultBoolean.Default ? defaultConfig.ShowBorder : ShowBorder);
			Sizable = (Sizable == DefaultBoolean.Default ? defaultConfig.Sizable : Sizable);
			Movable = (Movable == DefaultBoolean.Default ? defaultConfig.Movable : Movable);
			ShowShadow = (ShowShadow == DefaultBoolean.Default ? defaultConfig.ShowShadow : ShowShadow);
			HAlign = (HAlign == HAlignment.Default ? defaultConfig.HAlign : HAlign);
			VAlign = (VAlign == VAlignment.Default ? defaultConfig.VAlign : VAlign);
			// Caption's Text is not merged; only its DefaultBoolean flags fall back.
			Caption = Caption.Resolve(defaultConfig.Caption);
			AnimationOpen = AnimationOpen.Resolve(defaultConfig.AnimationOpen);
			AnimationClose = AnimationClose.Resolve(defaultConfig.AnimationClose);
			return this;
		}
	}

	/// <summary>
	/// Sticker window caption configuration.
	/// </summary>
	public struct CaptionConfig
	{
		/// <summary>
		/// Empty caption
		/// </summary>
	    public static readonly CaptionConfig Empty = new CaptionConfig();

		/// <summary>
		/// Gets or sets a value indicating whether [show caption].
		/// </summary>
		/// <value><c>true</c> if [show caption]; otherwise, <c>false</c>.</value>
		public DefaultBoolean ShowCaption { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [show collapse button].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [show collapse button]; otherwise, <c>false</c>.
		/// </value>
		public DefaultBoolean ShowCollapseButton { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="CaptionConfig"/> is collapsed.
		/// </summary>
		/// <value><c>true</c> if collapsed; otherwise, <c>false</c>.</value>
		public DefaultBoolean Collapsed { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [show close button].
		/// </summary>
		/// <value><c>true</c> if [show close button]; otherwise, <c>false</c>.</value>
		public DefaultBoolean ShowCloseButton { get; set; }

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>The text.</value>
		public string Text { get; set; }
		
		/// <summary>
		/// Resolves the specified config.
		/// </summary>
		/// <param name="config">The config.</param>
		/// <returns></returns>
		public CaptionConfig Resolve(CaptionConfig config)
		{
			ShowCaption = ShowCaption == DefaultBoolean.Default ? config.ShowCaption : ShowCaption;
			ShowCollapseButton = ShowCollapseButton == DefaultBoolean.Default ? config.ShowCollapseButton : ShowCollapseButton;
			Collapsed = Collapsed == DefaultBoolean.Default ? config.Collapsed : Collapsed;
			ShowCloseButton = ShowCloseButton == DefaultBoolean.Default ? config.ShowCloseButton : ShowCloseButton;
			return this;
		}
	}
}
