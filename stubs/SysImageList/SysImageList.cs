// Stand-in for the Windows shell's system image list (SHGetFileInfo and the shell's image list
// of file-type icons), as the add-in calls it: SysImageList(Win32.SysImageListSize),
// IconIndex(path, forceLoadFromDisk[, state]), SysImageListHelper.SetTreeViewImageList and the
// Win32 constants. The shell's artwork is not here: each distinct file type (extension) and
// folder state gets one blank placeholder image, at an index that stays the same for that type.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WelneNex.Utils
{
	/// <summary>The shell constants the image list takes.</summary>
	public sealed class Win32
	{
		private Win32()
		{
		}

		/// <summary>Size of the icons in the list.</summary>
		public enum SysImageListSize
		{
			/// <summary>16 x 16</summary>
			smallIcons
		}

		/// <summary>The state an icon is asked for in.</summary>
		public enum ShellIconStateConstants
		{
			/// <summary>The plain icon.</summary>
			normal,
			/// <summary>A folder drawn open.</summary>
			openFolder
		}
	}

	/// <summary>
	/// An image list of file-type icons, filled as types are asked for. Index 0 is a blank entry
	/// that no type gets, so 0 keeps meaning "no icon found" to the callers.
	/// </summary>
	public class SysImageList : IDisposable
	{
		private readonly ImageList m_ImageList;
		private readonly Hashtable m_IndexByType = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private readonly object m_Lock = new object();

		public SysImageList(Win32.SysImageListSize size)
		{
			m_ImageList = new ImageList();
			m_ImageList.ColorDepth = ColorDepth.Depth32Bit;
			m_ImageList.ImageSize = new Size(16, 16);
			m_ImageList.Images.Add(BlankImage());
		}

		/// <summary>The list the tree views draw from.</summary>
		public ImageList ImageList
		{
			get { return m_ImageList; }
		}

		/// <summary>The icon of a file or folder in its plain state.</summary>
		public int IconIndex(string fileName, bool forceLoadFromDisk)
		{
			return IconIndex(fileName, forceLoadFromDisk, Win32.ShellIconStateConstants.normal);
		}

		/// <summary>
		/// The index of the icon of <paramref name="fileName"/>'s type. With
		/// <paramref name="forceLoadFromDisk"/> the path is looked at on disk, so a folder gets the
		/// folder icon (open or closed by <paramref name="iconState"/>); without it only the name
		/// counts, so a pattern such as "*.txt" names the type. Files are told apart by extension.
		/// </summary>
		public int IconIndex(string fileName, bool forceLoadFromDisk, Win32.ShellIconStateConstants iconState)
		{
			if (fileName == null)
				throw new ArgumentNullException("fileName");

			string type;
			if (forceLoadFromDisk && Directory.Exists(fileName))
				type = iconState == Win32.ShellIconStateConstants.openFolder ? "<folder open>" : "<folder>";
			else
				type = Path.GetExtension(fileName);

			lock (m_Lock)
			{
				object index = m_IndexByType[type];
				if (index != null)
					return (int)index;

				m_ImageList.Images.Add(BlankImage());
				int newIndex = m_ImageList.Images.Count - 1;
				m_IndexByType[type] = newIndex;
				return newIndex;
			}
		}

		public void Dispose()
		{
			m_ImageList.Dispose();
		}

		private static Bitmap BlankImage()
		{
			Bitmap image = new Bitmap(16, 16);
			using (Graphics graphics = Graphics.FromImage(image))
				graphics.Clear(Color.Transparent);
			return image;
		}
	}

	/// <summary>Puts a SysImageList on controls.</summary>
	public sealed class SysImageListHelper
	{
		private SysImageListHelper()
		{
		}

		/// <summary>
		/// Sets the list as the tree view's node images, or as its state images when
		/// <paramref name="forStateImages"/> is true.
		/// </summary>
		public static void SetTreeViewImageList(TreeView treeView, SysImageList sysImageList, bool forStateImages)
		{
			if (treeView == null)
				throw new ArgumentNullException("treeView");
			if (sysImageList == null)
				throw new ArgumentNullException("sysImageList");

			if (forStateImages)
				treeView.StateImageList = sysImageList.ImageList;
			else
				treeView.ImageList = sysImageList.ImageList;
		}
	}
}
