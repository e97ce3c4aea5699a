/*
 * Describes one node of a file or recipe tree shown in a WPF view, with its display text, icon,
 * paths, file info, child nodes and name/value parameters. Nodes nest through Children to form the
 * tree. Only the IsExpanded and IsVisible setters call FirePropertyChanged from the base class.
 * Every other setter just stores its value, so it raises no change notification.
 */
using Cimetrix.CimControlFramework.WPFGuiCommon.Framework;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media;

namespace TALTALOR.Common.Base
{
    public class FileTreeModel : BaseNotifyPropertyChanged
    {
        private ImageSource icon;
        public ImageSource Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        private string displayName = "";
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }


        private string recipeFullPath = string.Empty;
        public string RecipeFullPath
        {
            get { return recipeFullPath; }
            set { recipeFullPath = value; }
        }

        private string path = "";
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        private string toolTips = "";
        public string ToolTips
        {
            get { return toolTips; }
            set { toolTips = value; }
        }

        private bool isExpanded = false;
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                // Raises the notification on every set, even when the new value equals the old
                // one.
                FirePropertyChanged(() => IsExpanded);
            }
        }

        private bool isEnabled = true;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        /// <summary>
        /// Stays null until a caller assigns it; nothing here fills it from Path or FileName.
        /// </summary>
        private FileSystemInfo fileSystemInfo = null;
        public FileSystemInfo FileSystemInfo
        {
            get { return fileSystemInfo; }
            set { fileSystemInfo = value; }
        }

        private string fileName = "";
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        private bool _isVisible = true;
        public bool IsVisible
        {
            get => _isVisible; set
            {
                _isVisible = value;
                // Same pattern as IsExpanded: the setter stores the value, then notifies.
                FirePropertyChanged(() => IsVisible);
            }
        }
        /// <summary>
        /// Null until assigned, so code that builds the tree must create the collection before
        /// adding child nodes.
        /// </summary>
        private ObservableCollection<FileTreeModel> children;
        public ObservableCollection<FileTreeModel> Children
        {
            get { return children; }
            set { children = value; }
        }
        /// <summary>
        /// Also null until assigned, unlike the string fields, which start empty.
        /// </summary>
        private ObservableCollection<FileTressParameter> parameters;
        public ObservableCollection<FileTressParameter> Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }
    }
     
}
