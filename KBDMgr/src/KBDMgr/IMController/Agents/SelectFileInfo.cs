/*
 * Holds the details of one selected file or application as plain settable properties, with no
 * checks on any value. Only IsApplication is given a value at construction, false; every other
 * property keeps its type default until a caller sets it.
 */
namespace KBDMgr.IMController.Agents
{
    public class SelectFileInfo
    {
        private string m_displayName;
        private string m_FullName;
        private string m_fileID;
        private string m_filePath;
        private bool m_IsApplication;
        private AppType _type;

        public SelectFileInfo()
        {
            this.IsApplication = false;
        }

        public string DisplayName
        {
            get
            {
                return this.m_displayName;
            }
            set
            {
                this.m_displayName = value;
            }
        }

        /// <summary>
        /// The constructor assigns through this property rather than the field, so anything added
        /// to the setter also runs at construction.
        /// </summary>
        public bool IsApplication
        {
            get
            {
                return this.m_IsApplication;
            }
            set
            {
                this.m_IsApplication = value;
            }
        }

        /// <summary>
        /// FileID, FilePath, DisplayName and FullName are stored independently. Setting one never
        /// changes another, so keeping them consistent is up to the caller.
        /// </summary>
        public string FileID
        {
            get
            {
                return this.m_fileID;
            }
            set
            {
                this.m_fileID = value;
            }
        }
        public string FilePath
        {
            get
            {
                return this.m_filePath;
            }
            set
            {
                this.m_filePath = value;
            }
        }

        public string FullName
        {
            get
            {
                return this.m_FullName;
            }
            set
            {
                this.m_FullName = value;
            }
        }

        /// <summary>
        /// set or get APP type of selected.
        /// </summary>
        public AppType Type
        {
            get { return _type; }
            set { _type = value; }
        }
    }
}
