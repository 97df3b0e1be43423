/*
 * Shared enumerations and registry path constants the program reads by name: Windows versions,
 * application kinds, icon sizes, registry roots, button row kinds and order, setting indexes,
 * cloud app kinds and key mappings. Nothing here holds state or runs logic. Enums without explicit
 * values number their members from zero in declaration order, so inserting or reordering members
 * changes the integers behind every later member.
 */
namespace dfraddapp
{
    public enum WindowsVer
    {
        Win7,
        Win8,
        Win8_1,
    }

    public enum ApplicationType //DO NOT CHANGE THE CONSTANT DEFINE !!!, MUST SAME WITH INSTALLDD!!!
    {
        /// <summary>
        /// Values are pinned explicitly, so moving members within the enum keeps each number
        /// unchanged.
        /// </summary>
        Desktop = 0,
        Metro = 1,
        UIAccess = 2,
        MetroNoUri = 3,
    }

    public enum IconSize
    {
        Large,
        Small
    }

    public enum RegistryRoot
    {
        HKLM,
        HKCU,
        HKCR,
    }

    /// <summary>
    /// Relative registry key paths and value names; which root they are opened under is decided
    /// elsewhere.
    /// </summary>
    internal static class RegPath
    {
        public const string dotnetversionrelpath = @"Software\Microsoft\NET Framework Setup\NDP\v4\Full";
        public const string dotnetversionrelname = @"Release";
        public const string apppathname = "AppPath";
        public const string appwndtitle = @"WindowTitle";
        /// <summary>
        /// Contains a {0} placeholder, so it must be formatted with one value before use.
        /// </summary>
        public const string comserverregpath = @"\CLSID\{0}\InProcServer32";
        /// <summary>
        /// Null as a value name selects a key's default value in the .NET registry API.
        /// </summary>
        public const string comserverpathname = null;
        public const string metroappregpath = @"Software\Classes\ActivatableClasses\Package\";
        /// <summary>
        /// Takes one value through its {0} placeholder, inserted under metroappregpath.
        /// </summary>
        public const string metroappserverregpath = @"Software\Classes\ActivatableClasses\Package\{0}\Server";
        public const string metroapprepositorypath = @"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\Repository\Packages\";
        public const string metrosystemappdatapath = @"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\SystemAppData";
        public const string metroinstalledpathname = @"PackageRootFolder";
        public const string metroappusermodelidname = @"AppUserModelId";
        public const string metrobackgroundcolorname = @"BackgroundColor";

        public const string rowdefaultpath = @"Software\Evritra\SmartKey\Row";
        public const string rowdefaultname = "";
        public const string rowhomeapplistpath = @"Software\Evritra\SmartKey\Application\Row\Home";
        /// <summary>
        /// Each list path and its matching app path hold the same key string.
        /// </summary>
        public const string rowhomeapppath = @"Software\Evritra\SmartKey\Application\Row\Home";
        public const string rowfunctionapplistpath = @"Software\Evritra\SmartKey\Application\Row\Function";
        public const string rowfunctionapppath = @"Software\Evritra\SmartKey\Application\Row\Function";
        public const string rowwebbrowserapplistpath = @"Software\Evritra\SmartKey\Application\Row\WebBrowser";
        public const string rowwebbrowserapppath = @"Software\Evritra\SmartKey\Application\Row\WebBrowser";
        public const string rowwebconferenceapplistpath = @"Software\Evritra\SmartKey\Application\Row\WebConference";
        public const string rowwebconferenceapppath = @"Software\Evritra\SmartKey\Application\Row\WebConference";
        public const string rowappname = null;
        public const string rowapplistpath = @"Software\Evritra\SmartKey\Application\Row";

    }

    //dictate the row type of buttons
    public enum RowType
    {
        Home = 0,
        Function,
        WebBrowser,
        WebConference,
        /// <summary>
        /// Set to 4 explicitly, which is also the next value after WebConference (3).
        /// </summary>
        None = 4,
    }

    //dictate the order of the button rows
    public enum RowOrder
    {
        FIRST = 0,//!< first row and second row, totaly buttons: (*2)
        SECOND,   //!< the third row, must (*2)
        THIRD,    //!< the right row, do not *2
        FOURTH,   //!< the bottom row, do not *2
    }

    //used for thread index
    public enum Setting
    {
        /// <summary>
        /// Implicit values run from Row = 0 to None = 7, so each member maps to a fixed index.
        /// </summary>
        Row,
        Cloud,
        Voice,
        Camera,
        CameraSetting,
        CameraNoSuppApp,
        CameraPrivateMode,
        None,
    }

    //used for cloud app type
    public enum CloudAppType
    {
        /// <summary>
        /// Reach is 0 and None is 4; each member's integer follows its position.
        /// </summary>
        Reach,
        DropBox,
        SkyDrive,
        HighTail,
        None,
    }

    public enum KeyMap
    {
        /// <summary>
        /// Implicit values run from 0 for Home to 3 for Insert.
        /// </summary>
        Home,
        End,
        CapsLock,
        Insert,
    }
}
