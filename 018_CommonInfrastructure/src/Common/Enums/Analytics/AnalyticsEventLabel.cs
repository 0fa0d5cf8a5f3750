/*
 * Labels attached to analytics events. Each member carries a Description attribute holding the
 * text for that label, and this text often differs from the member name. No values are set
 * explicitly, so each member's number is its position counting from 0. Inserting or reordering
 * members shifts every number after it, so anything that stores the number instead of the name or
 * text would then read a different label.
 */
using System.ComponentModel;

namespace Common.Enums.Analytics;

public enum AnalyticsEventLabel
{
    [Description("")]
    Empty,
    [Description("Quantity")]
    Quantity,
    [Description("Apply")]
    Apply,
    [Description("Cancel")]
    Cancel,
    [Description("Time")]
    Time,
    [Description("Save To Disk")]
    SaveToDisk,
    /// <summary>
    /// The text is Mail, without the ShareTo prefix; ShareToWebPages below likewise reports
    /// WebPages.
    /// </summary>
    [Description("Mail")]
    ShareToMail,
    [Description("WebPages")]
    ShareToWebPages,
    [Description("Exporting")]
    Exporting,
    [Description("Export Window")]
    ExportWindow,
    [Description("non-RAW")]
    NonRAW,
    [Description("RAW")]
    RAW,
    [Description("Processed")]
    Processed,
    [Description("Canceled")]
    Canceled,
    [Description("Increase")]
    Increase,
    [Description("Decrease")]
    Decrease,
    [Description("Select")]
    Select,
    [Description("Deselect")]
    Deselect,
    [Description("Select percent")]
    SelectPercent,
    [Description("Flip")]
    Flip,
    [Description("Image Mapping")]
    ImageMapping,
    [Description("Rotate")]
    Rotate,
    [Description("Reset")]
    Reset,
    [Description("Erase")]
    Erase,
    [Description("Custom")]
    Custom,
    [Description("Reset All")]
    ResetAll,
    [Description("New Adjustment Layer")]
    NewAdjustmentLayer,
    [Description("New Image Layer")]
    NewImageLayer,
    [Description("Stamped Layer")]
    StampedLayer,
    [Description("Folders")]
    Folders,
    [Description("Name")]
    Name,
    [Description("Calendar")]
    Calendar,
    [Description("Folder")]
    Folder,
    [Description("Subfolder")]
    Subfolder,
    [Description("Album")]
    Album,
    [Description("Show")]
    Show,
    [Description("Hide")]
    Hide,
    [Description("Click")]
    Click,
    [Description("Catalog")]
    Catalog,
    /// <summary>
    /// Templates reports Presets, the same text as the Presets member, so the two cannot be told
    /// apart by text alone.
    /// </summary>
    [Description("Presets")]
    Templates,
    /// <summary>
    /// Template members report as Preset in their text: CustomTemplate becomes Custom Preset and
    /// AllTemplates becomes All Presets.
    /// </summary>
    [Description("Custom Preset")]
    CustomTemplate,
    [Description("Edit")]
    Edit,
    [Description("Export")]
    Export,
    [Description("Overlays")]
    Overlays,
    [Description("From Disk")]
    FromDisk,
    /// <summary>
    /// None is an ordinary mid-list label with a nonzero value; the zero default of an unset label
    /// is Empty.
    /// </summary>
    [Description("None")]
    None,
    [Description("My Collection")]
    MyCollection,
    [Description("All Presets")]
    AllTemplates,
    [Description("Crop AI")]
    CropAI,
    [Description("Fill")]
    Fill,
    [Description("Invert")]
    Invert,
    [Description("Clear")]
    Clear,
    [Description("Copy")]
    Copy,
    [Description("Paste")]
    Paste,
    [Description("Show Mask")]
    ShowMask,
    [Description("Hide Mask")]
    HideMask,
    [Description("Dodge & Burn")]
    DodgeBurn,
    /// <summary>
    /// Several tool labels report text unlike their names, such as Bokeh as Portrait Bokeh AI and
    /// CloneStamp as Clone.
    /// </summary>
    [Description("Portrait Bokeh AI")]
    Bokeh,
    [Description("Clone")]
    CloneStamp,
    [Description("Augmented Sky AI")]
    AugmentedSky,
    [Description("Sky AI")]
    SkyReplacement,
    [Description("Studio Light")]
    StudioLight,
    /// <summary>
    /// TextureOverlay reports Overlay in the singular, while Overlays above reports Overlays; both
    /// differ from Texture further down.
    /// </summary>
    [Description("Overlay")]
    TextureOverlay,
    [Description("Mood")]
    Mood,
    [Description("Tools")]
    Tools,
    [Description("Edits")]
    Edits,
    [Description("Presets")]
    Presets,
    [Description("Essentials")]
    Essentials,
    [Description("Creative")]
    Creative,
    [Description("Portrait")]
    Portrait,
    /// <summary>
    /// Professional reports the short text Pro.
    /// </summary>
    [Description("Pro")]
    Professional,
    [Description("My Account")]
    MyAccount,
    [Description("Sign Out")]
    SignOut,
    [Description("Quick Access")]
    QuickAccess,
    [Description("My Software")]
    MySoftware,
    [Description("My Settings")]
    MySettings,
    [Description("Contact Evderia")]
    ContactEvderia,
    [Description("About Sydalin Neo")]
    AboutSydalinAI,
    [Description("Check For Updates")]
    CheckForUpdates,
    [Description("User Guide")]
    UserGuide,
    [Description("Sydalin Neo Insiders")]
    SydalinInsiders,
    [Description("Evderia Blog")]
    EvderiaBlog,
    [Description("Refer & Earn")]
    ReferEarn,
    [Description("Sydalin Marketplace")]
    SydalinMarketplace,
    [Description("Video Tutorial")]
    VideoTutorial,
    [Description("Terms Of Use")]
    TermsOfUse,
    [Description("Provide Feedback")]
    ProvideFeedback,
    [Description("Show Clippings")]
    ShowClippings,
    [Description("Hide Clippings")]
    HideClippings,
    [Description("Time To Export")]
    TimeToExport,
    /// <summary>
    /// Email's text is lowercase, unlike most labels; Open, Close, Next, Back and Done below are
    /// lowercase too.
    /// </summary>
    [Description("email")]
    Email,
    [Description("Membership")]
    Membership,
    [Description("Referral Program")]
    ReferralProgram,
    [Description("Join Membership")]
    JoinMembership,
    [Description("Texture")]
    Texture,
    /// <summary>
    /// Blend reports Effect Selection, a text unrelated to its member name.
    /// </summary>
    [Description("Effect Selection")]
    Blend,
    [Description("Get More Texture")]
    GetMoreTextures,
    [Description("Revert to Original")]
    RevertToOriginal,
    [Description("Connect")]
    Connect,
    [Description("Export Success")]
    ExportSuccess,
    [Description("Get More Objects")]
    GetMoreObjects,
    [Description("Portrait Background")]
    PortraitBackground,
    [Description("Mask AI")]
    MaskAi,
    [Description("Background Removal AI")]
    BackgroundRemovalAI,
    /// <summary>
    /// The Tab members report their text without the Tab prefix, so TabGlow reports Glow.
    /// </summary>
    [Description("Masking")]
    TabMasking,
    [Description("Adjustments")]
    TabAdjustments,
    [Description("Neon")]
    TabNeon,
    [Description("Glow")]
    TabGlow,
    [Description("Properties")]
    TabProperties,
    [Description("Invert Linear Gradient")]
    InvertLinearGradient,
    [Description("Invert Radial Gradient")]
    InvertRadialGradient,
    [Description("Portrait Background Refinement Mode")]
    PortraitBackgroundRefinementMode,
    [Description("Background Removal AI Refinement Mode")]
    BackgroundRemovalRefinementMode,
    [Description("Portrait Background Transparency")]
    PortraitBackgroundTransparency,
    [Description("Background Removal AI Transparency")]
    BackgroundRemovalTransparency,
    /// <summary>
    /// MaskSetting reports Mask actions, and Extensions below reports Extras.
    /// </summary>
    [Description("Mask actions")]
    MaskSetting,
    [Description("Extras")]
    Extensions,
    [Description("Upgrade")]
    Upgrade,
    [Description("Additional Photo Options")]
    AdditionalPhotoOptions,
    [Description("Left")]
    Left,
    [Description("Right")]
    Right,
    [Description("Photo")]
    Photo,
    [Description("Settings")]
    Settings,
    [Description("Info")]
    Info,
    [Description("open")]
    Open,
    [Description("close")]
    Close,
    [Description("next")]
    Next,
    [Description("back")]
    Back,
    [Description("done")]
    Done,
    [Description("Poor")]
    Poor,
    [Description("Average")]
    Average,
    [Description("Excellent")]
    Excellent,
    [Description("Ask Me Later")]
    AskLater,
    [Description("Aperty")]
    Aperty,
    /// <summary>
    /// AutoDevelop reports Autodevelop, with a lowercase d.
    /// </summary>
    [Description("Autodevelop")]
    AutoDevelop,
    [Description("Preferences")]
    Preferences,
    [Description("Sydalin Mobile")]
    SydalinMobile,
    [Description("New Space")]
    NewSpace,
    /// <summary>
    /// New labels added after ExistingSpace leave the numbers of all earlier labels unchanged.
    /// </summary>
    [Description("Existing Space")]
    ExistingSpace,
}
