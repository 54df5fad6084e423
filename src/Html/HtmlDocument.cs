namespace AlleLio.Html
{
	/// <summary>
	/// Same parsing and content rules as HtmlFragment; it adds no members of its own.
	/// </summary>
	public class HtmlDocument : HtmlFragment
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HtmlDocument"/> class.
		/// </summary>
		public HtmlDocument()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HtmlDocument"/> class.
		/// </summary>
		/// <param name="htmlText">Text of the HTML.</param>
		public HtmlDocument(string htmlText)
			: base(htmlText)
		{

		}
	}
}
