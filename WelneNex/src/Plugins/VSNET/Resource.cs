using System.Drawing;

namespace WelneNex.Plugins.VSNET
{
	/// <summary>
	/// The tab pictures of the add-in's tool windows. The artwork is not here: each is a blank
	/// 16x16 placeholder image.
	/// </summary>
	internal sealed class Resource
	{
		private Resource()
		{
		}

		/// <summary>Tab picture of the Build Info window.</summary>
		internal static Bitmap information
		{
			get { return BlankImage(); }
		}

		/// <summary>Tab picture of the Build Log window.</summary>
		internal static Bitmap build_log_view
		{
			get { return BlankImage(); }
		}

		/// <summary>Tab picture of the Console Explorer window.</summary>
		internal static Bitmap console_view
		{
			get { return BlankImage(); }
		}

		private static Bitmap BlankImage()
		{
			Bitmap image = new Bitmap(16, 16);
			using (Graphics graphics = Graphics.FromImage(image))
				graphics.Clear(Color.Transparent);
			return image;
		}
	}
}
