namespace WelneNex.Plugins.VSNET
{
	using System;
	using System.Windows.Forms;
	using System.Collections;

	using WelneNex.API;
	using WelneNex.Utils;

	/// <summary>
	/// This class is an implementation of the 'IComparer' interface.
	/// </summary>
	public class BuildListViewColumnSorter : System.Collections.IComparer
	{
		/// <summary>
		/// Specifies the column to be sorted
		/// </summary>
		private int ColumnToSort;
		/// <summary>
		/// Specifies the order in which to sort (i.e. 'Ascending').
		/// </summary>
		private System.Windows.Forms.SortOrder OrderOfSort;
		/// <summary>
		/// Case insensitive comparer object
		/// </summary>
		private System.Collections.CaseInsensitiveComparer ObjectCompare;

		/// <summary>
		/// Class constructor.  Initializes various elements
		/// </summary>
		public BuildListViewColumnSorter()
		{
			// Initialize the column to '0'
			ColumnToSort = 0;

			// Initialize the sort order to 'none'
			OrderOfSort = System.Windows.Forms.SortOrder.None;
    
			// Initialize the CaseInsensitiveComparer object
			ObjectCompare = new System.Collections.CaseInsensitiveComparer();
		}

		/// <summary>
		/// This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
		/// </summary>
		/// <param name="x">First object to be compared</param>
		/// <param name="y">Second object to be compared</param>
		/// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
		public int Compare(Object x, Object y)
		{
			int compareResult;

			// Cast the objects to be compared to ListViewItem objects
			ListViewItem listviewX,listviewY; 
			listviewX = (ListViewItem)x; 
			listviewY = (ListViewItem)y; 

			// Compare the two items
			compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text); 
			if( ColumnToSort == 0 && 
				listviewX.Tag is Build &&
				listviewY.Tag is Build )
			{
				Build buildX = (Build)listviewX.Tag;
				Build buildY = (Build)listviewY.Tag;

				// Comparing IDs rather than text keeps build numbers in numeric order, so build 9
				// sorts before build 10.
				compareResult = ObjectCompare.Compare( InternalAPIAccess.GetDatabaseID( buildX ), InternalAPIAccess.GetDatabaseID( buildY ) );
			}

			// Calculate correct return value based on object comparison
			if (OrderOfSort == System.Windows.Forms.SortOrder.Ascending)
			{
				// Ascending sort is selected, return normal result of compare operation
				return compareResult;
			}
			else if (OrderOfSort == System.Windows.Forms.SortOrder.Descending)
			{
				// Descending sort is selected, return negative result of compare operation
				return (-compareResult);
			}
			else
			{
				// Return '0' to indicate they are equal
				return 0;
			}
		}

		/// <summary>
		/// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
		/// </summary>
		public int SortColumn
		{
			set
			{
				ColumnToSort = value;
			}
			get
			{
				return ColumnToSort;
			}
		}
    
		/// <summary>
		/// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
		/// </summary>
		public System.Windows.Forms.SortOrder Order
		{
			set
			{
				OrderOfSort = value;
			}
			get
			{
				return OrderOfSort;
			}
		}    
	}
}
