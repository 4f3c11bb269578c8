using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace FileDialog_GUI
{
    /// <summary>
    /// Repesentation of a file or directory within a FileDialog GUI
    /// </summary>
    public class classTreeItem
    {
        /// <summary>
        /// A class to store TreeItems in a binary search tree structure.
        /// The 'key' string is the path variable upon initial generation.  It is put into all caps and trimmed.
        /// </summary>
        public class classBinTree
        {
            /// <summary>
            /// Represents a tree item within the binary tree
            /// </summary>
            public class classBinTreeItem
            {
                //Pointers to other TreeItems
                public classBinTreeItem left = null;
                public classBinTreeItem right = null;
                public classBinTreeItem parent = null;
                public string key = "";
                public classTreeItem cTI = null;
                public classBinTreeItem()
                {
                }
                /// <summary>
                /// Stores the item by reference. Insert passes a key that is already uppercased and
                /// trimmed.
                /// </summary>
                public classBinTreeItem(string strKey, ref classTreeItem _cTI)
                {
                    key = strKey;
                    cTI = _cTI;
                }
            }
            //Root of binary tree
            private classBinTreeItem cRoot = null;
            //Storage for tree traversal results that can be returned
            private List<classBinTreeItem> lstBinTreeTraversalResults = new List<classBinTreeItem>();
            /// <summary>
            /// Initializes a new instance of the <see cref="classBinTree"/> class.
            /// </summary>
            public classBinTree()
            {
            }
            /// <summary>
            /// Searches for a specific path, returns a TreeItem if found. Returns null if not found.
            /// </summary>
            /// <param name="strPath">Path to search for</param>
            /// <returns></returns>
            public classTreeItem Search(string strPath)
            {
                //Trim and put into all caps, this is how the path is stored within the tree.
                strPath = strPath.ToUpper().Trim();
                //Start at tree's root
                classBinTreeItem cCurrentPosition = cRoot;
                // Keys are uppercased and trimmed on both insert and search, so " c:\data" finds
                // "C:\DATA". Both use the same string.Compare, which keeps the ordering
                // consistent.
                while (cCurrentPosition != null)
                {
                    //Compare string values
                    int i = string.Compare(strPath, cCurrentPosition.key);
                    //If new path is greater move to the right
                    if (i > 0) cCurrentPosition = cCurrentPosition.right;
                    //if new path is less move to the left
                    else if (i < 0) cCurrentPosition = cCurrentPosition.left;
                    //if not less and not greater then we found it!
                    else return cCurrentPosition.cTI;
                }
                //Not found
                return null;
            }
            /// <summary>
            /// Inserts a given instance of classTreeItem into the tree
            /// </summary>
            public void Insert(ref classTreeItem cTI_New)
            {
                //Duh
                if (cTI_New == null) return;
                //If root isn't initialized then assign initial root
                if (cRoot == null)
                {
                    cRoot = new classBinTreeItem(cTI_New.strPath.ToUpper().Trim(), ref cTI_New);
                }
                else
                {
                    //Else we have to find our spot within the tree
                    //Start at the root
                    classBinTreeItem cCurrentPosition = cRoot;
                    //Path to be added
                    string strAdd = cTI_New.strPath.ToUpper().Trim();
                    // Greater keys descend right and smaller keys left until an empty slot is
                    // filled or an equal key is met.
                    while (true)
                    {
                        //Compare strings
                        int i = string.Compare(strAdd, cCurrentPosition.key);
                        //If new is greater go to the right
                        if (i > 0)
                        {
                            //If right point is not null then go there and continue searching.
                            if (cCurrentPosition.right != null) cCurrentPosition = cCurrentPosition.right;
                            //else initialize the right child and exit
                            else { cCurrentPosition.right = new classBinTreeItem(strAdd, ref cTI_New); cCurrentPosition.right.parent = cCurrentPosition; break; }
                        }
                        //if new string is less then go to left
                        else if (i < 0)
                        {
                            //If left point is not null then go there and continue searching.
                            if (cCurrentPosition.left != null) cCurrentPosition = cCurrentPosition.left;
                            //else initialize the left child and exit
                            else { cCurrentPosition.left = new classBinTreeItem(strAdd, ref cTI_New); cCurrentPosition.left.parent = cCurrentPosition; break; }
                        }
                        //else the dang thing exists in the tree already. How quaint of you.
                        else
                        {
                            //If there is a parent then update the parent to point to the replacement Tree Item.
                            if (cCurrentPosition.parent != null)
                            {
                                // A duplicate key below the root gets a fresh node in its parent's
                                // slot. The new node takes over the old node's children, so later
                                // searches return the newest item.
                                classBinTreeItem cTI_Newer = new classBinTreeItem(strAdd, ref cTI_New);
                                if (object.ReferenceEquals(cCurrentPosition.parent.left, cCurrentPosition))
                                    cCurrentPosition.parent.left = cTI_Newer;
                                else
                                    cCurrentPosition.parent.right = cTI_Newer;
                                cTI_Newer.left = cCurrentPosition.left;
                                cTI_Newer.right = cCurrentPosition.right;
                                cTI_Newer.parent = cCurrentPosition.parent;
                            }
                            // When the duplicate is the root, nothing changes and the item already
                            // stored stays.
                            break;
                        }//if else
                    }
                }
            }
            public List<classBinTreeItem> Traverse()
            {
                // The same list instance is cleared and refilled on every call, so a list kept by
                // a caller changes on the next Traverse.
                lstBinTreeTraversalResults.Clear();
                Traverse_Recurse(ref cRoot);
                return lstBinTreeTraversalResults;
            }
            private void Traverse_Recurse(ref classBinTreeItem cBin)
            {
                if (cBin == null) return;
                // The right subtree is visited first, so results come out in descending key order.
                Traverse_Recurse(ref cBin.right);
                lstBinTreeTraversalResults.Add(cBin);
                Traverse_Recurse(ref cBin.left);
            }
        }    

        /// <summary>
        /// enum of TreeItem type, either a file or a directory. Default is file
        /// </summary>
        public enum enuTreeItemType { file, directory, _num }
        /// <summary>
        /// Trre Item type, file or directory (file by default)
        /// </summary>
        public enuTreeItemType eTreeItemType = enuTreeItemType.file;
        /// <summary>
        /// Parent of this TreeItem. Is null by default or if this TreeItem is currently the root.
        /// </summary>
        public classTreeItem Parent = null;
        /// <summary>
        /// If item is a directory then this list is the contents of the directory
        /// </summary>
        public List<classTreeItem> lstContent = null;
        /// <summary>
        /// Name of the tree item to be displayed
        /// </summary>
        public string strName = "";
        /// <summary>
        /// Full path of the TreeItem
        /// </summary>
        public string strPath = "";
        /// <summary>
        /// If item is a file this contains information about the file
        /// </summary>
        public FileInfo fileInfo = null;
        /// <summary>
        /// When a directory is being drawn, this is the resulting button of the tree item
        /// </summary>
        public classButton btn = null;
        /// <summary>
        /// Used for formatting purposes, this number is the parent count
        /// </summary>
        public int intNumParents = 0;
        /// <summary>
        /// A reference to the FileDialog GUI that this instance of the tree item belongs to
        /// </summary>
        private FileDialog_GUI fdParent = null;
        /// <summary>
        /// View mode of the treeItem when being drawn
        /// </summary>
        private classDraw_Content.enuViewStyle _eViewStyle = classDraw_Content.enuViewStyle.Medium_icons;
        /// <summary>
        /// If this item is a directory and is expanded
        /// </summary>
        private bool bolExpanded = false;
        /// <summary>
        /// private constructer for use within the 'new' shared function
        /// </summary>
        /// <param name="_fdParent"></param>
        private classTreeItem(ref FileDialog_GUI _fdParent)
        {
            //Save parent
            fdParent = _fdParent;
        }
        /// <summary>
        /// Shared function for initializing a new instance of a TreeItem. First checks parent to see if this tree item already exist within its bin tree.
        /// </summary>
        /// <param name="_fdParent">The FileDialog_GUI instance that the resulting tree item will belong to</param>
        /// <param name="strPath">The unique path of the resulting tree item</param>
        /// <returns></returns>
        public static classTreeItem New(ref FileDialog_GUI _fdParent, string strPath)
        {
            //Existing instance of the tree item
            classTreeItem cTI = null;
            //If the parent is not null then check parent's bin tree to see if this item already exist
            if (_fdParent != null) if (_fdParent.TI_BinTree != null)
                {
                    //Search
                    cTI = _fdParent.TI_BinTree.Search(strPath);
                    //If found return the existing tree item
                    if (cTI != null) return cTI;
                }
            //Create new
            cTI = new classTreeItem(ref _fdParent);
            // A new item is not inserted into the bin tree here; the caller must call Insert. An
            // existing item is returned unchanged, and setDirContents then overwrites its Parent,
            // name and depth.
            cTI.strPath = strPath;
            return cTI;
        }
        /// <summary>
        /// Getter/Setter for the view style that the TreeItem will be drawn in
        /// </summary>
        public classDraw_Content.enuViewStyle eViewStyle
        {
            get
            {
                return _eViewStyle;
            }
            set
            {
                // Only a real change flags the redraw. fdParent and its drawers must exist,
                // although New accepts a null dialog.
                if (_eViewStyle != value)
                {
                    //Save value
                    _eViewStyle = value;
                    //Assure that the parent regions will be re-drawn
                    fdParent.cDrawer_DirTree.Refreshed = false;
                    fdParent.regContent.IsRefreshed = false;
                }
            }
        }
        /// <summary>
        /// Getter/Setter for if the item (when a directory) is expanded
        /// </summary>
        public bool Expanded
        {
            get { return bolExpanded; }
            // Every assignment flags both regions and the tree drawer, even if the value is
            // unchanged.
            set
            {
                //Save value
                bolExpanded = value;
                //Assure that the parent regions will be re-drawn
                fdParent.cDrawer_DirTree.Refreshed = false;
                fdParent.regDirTree.IsRefreshed = false;
                fdParent.regContent.IsRefreshed = false;
            }
        }
        /// <summary>
        /// This function determines the content of the TreeItem if it is a directory. If this instance of the tree item is a file, this function is simply ignored.<para/>
        /// This function calls the New shared function from this class to create a new instance of a TreeItem and Insert it into the parent's binTree.<para/>
        /// There is an overloaded version of this function so that a TreeItem's called is passed as a reference to avoid duplication 
        /// </summary>
        public void setDirContents()
        {
            //No calling child to compare to
            classTreeItem cCallingChild = null;
            //Pass call to overloaded instance
            setDirContents(ref cCallingChild);
        }
        /// <summary>
        /// This function determines the content of the TreeItem if it is a directory. If this instance of the tree item is a file, this function is simply ignored.<para/>
        /// This function calls the New shared function from this class to create a new instance of a TreeItem and Insert it into the parent's binTree.<para/>
        /// Parameter 'cCallingChild' is a referenece to the tree item that had called this function for the purposes of expanding the list of the parent.  This is a just in case measure to prevence create tons off duplicates of the calling chilld.  If the calling child's path matches a found direciory from the directory's value 'strPath' then that child is simply added to the list instaed of calling the 'New' shared function.
        /// </summary>
        /// <param name="cCallingChild">Currently called child that called this function, if so</param>
        public void setDirContents(ref classTreeItem cCallingChild)
        {
            //Clear the list of contents
            lstContent = new List<classTreeItem>();
            //We like try/catch clauses
            try
            {
                //Each sub directory within the directory strPath
                var subDirs = Directory.GetDirectories(strPath).ToList();
                // Directories are added before files, so lstContent lists subdirectories first.
                for (int i = 0; i < subDirs.Count; i++)
                {
                    // The match ignores case. A matching calling child is reused as is rather than
                    // looked up or recreated.
                    if (cCallingChild == null || string.Compare(cCallingChild.strPath.ToUpper(), subDirs[i].ToUpper()) != 0)
                    {
                        //Create a new tree item instance for the sub directory
                        classTreeItem cTI = classTreeItem.New(ref fdParent, subDirs[i]);
                        //Set the parent to 'this'
                        cTI.Parent = this;
                        //Set the name to the directory name (sub directory name only, not the full path)
                        cTI.strName = subDirs[i].Substring(strPath.Length + ((subDirs[i][strPath.Length] == Path.DirectorySeparatorChar) ? 1 : 0));
                        // Depth is one more than this item's.
                        cTI.intNumParents = intNumParents + 1;
                        cTI.eTreeItemType = enuTreeItemType.directory;
                        //Insert instance into the parent's tree
                        fdParent.TI_BinTree.Insert(ref cTI);
                        //Add the sub directory to this directories list of contents
                        lstContent.Add(cTI);
                    }
                    else
                    {
                        // The calling child keeps its existing Parent, name and depth.
                        lstContent.Add(cCallingChild);
                    }
                }
            }
            catch (Exception)
            { /*Private folders or drives that don't exist do not get added*/ }
            //We like try/catch clauses            
            try
            {
                //Each file within the directory strPath
                List<FileInfo> lstFiles = new List<FileInfo>();
                // This is a separate try, so a failure listing subdirectories still lets files be
                // listed. On an exception, lstContent keeps whatever was added before it.
                DirectoryInfo directoryInfo = new DirectoryInfo(strPath);
                string strValue = "*.*";
                List<FileInfo> files = directoryInfo.GetFiles(strValue).ToList();
                for (int i = 0; i < files.Count; i++)
                {
                    //Create a new tree item instance for the file
                    classTreeItem cTI = classTreeItem.New(ref fdParent, files[i].FullName);
                    //Set the parent to 'this'
                    cTI.Parent = this;
                    //Set the name to the file name (not the full path)
                    cTI.strName = files[i].Name;
                    cTI.intNumParents = intNumParents + 1;
                    cTI.eTreeItemType = enuTreeItemType.file;
                    // Only file items carry FileInfo; directory items leave it null.
                    cTI.fileInfo = files[i];
                    //Insert instance into the parent's tree
                    fdParent.TI_BinTree.Insert(ref cTI);
                    //Add the file to this directories list of contents
                    lstContent.Add(cTI);
                }
                //Files contains all files of the main directory  (that we can access)    
                lstFiles.AddRange(files);
            }
            catch (Exception)
            { /*Private folders or drives that don't exist do not get added*/}
        }
    }
}
