namespace QuameNix.WebControls
{
	/// <summary>
	/// Kind of browser requesting the page.
	/// </summary>
	public enum UserAgentType
	{
		/// <summary>
		/// The numeric values are explicit; any code that stores or compares them as integers
		/// depends on them staying fixed.
		/// </summary>
		IE = 0,
		Firefox = 1,
		Unknow = 2,
	}

	/// <summary>
	/// Vertical placement.
	/// </summary>
	public enum VerticalPosition
	{
		Top = 0,
		Bottom = 1,
	}

	/// <summary>
	/// Alignment of a column's header or content.
	/// </summary>
	public enum WebColumnAlign
	{
		Left = 0,
		Center = 1,
		Right = 2,
	}

	/// <summary>
	/// What a column shows.
	/// </summary>
	public enum WebColumnType
	{
		Text = 0,
		Image = 1,
		ImageAndText = 2,
	}
}
