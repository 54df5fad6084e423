using System;
using System.Collections;
using System.Text;

namespace AlleLio.Html
{
	/// <summary>
	/// A piece of HTML that is either one leaf held in i_Content or a list of child fragments, each
	/// a single tag or the text between two tags.
	/// </summary>
	public class HtmlFragment
	{
		private string i_Content;
		private ArrayList i_ChildFragments = new ArrayList();

		/// <summary>
		/// Initializes a new instance of the <see cref="HtmlFragment"/> class.
		/// </summary>
		public HtmlFragment()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HtmlFragment"/> class.
		/// </summary>
		/// <param name="htmlText">Text of the HTML.</param>
		public HtmlFragment(string htmlText)
		{
			Content = htmlText;
		}

		/// <summary>
		/// Gets or sets the content.
		/// </summary>
		/// <value>The content.</value>
		public string Content
		{
			get
			{
				// A split fragment rebuilds its text from its children, so fragments added with
				// Insert show up here.
				if (i_Content == null)
				{
					StringBuilder builder = new StringBuilder();
					for (int i = 0; i < i_ChildFragments.Count; i++)
					{
						builder.Append(((HtmlFragment)i_ChildFragments[i]).Content);
					}
					return builder.ToString();
				}
				else
				{
					return i_Content;
				}
			}
			set
			{
				// Cleared first because Parse sets it only when the whole text turns out to be one
				// leaf.
				i_Content = null;
				Parse(value);
			}
		}
		
		/// <summary>
		/// Returns the index of the child fragment whose content equals the element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="ignoreCase">if set to <c>true</c> [ignore case].</param>
		/// <returns></returns>
		public int IndexOf(string element, bool ignoreCase)
		{
			for (int i = 0; i < i_ChildFragments.Count; i++)
			{
				if (String.Compare(element, ((HtmlFragment)i_ChildFragments[i]).Content, ignoreCase) == 0)
				{
					return i;
				}
			}
			return -1;
		}


		/// <summary>
		/// Inserts the specified pos.
		/// </summary>
		/// <param name="pos">The pos.</param>
		/// <param name="htmlText">Text of the HTML.</param>
		public void Insert(int pos, string htmlText)
		{
			// A leaf becomes the only child first, so that Content is built from the children.
			if (i_Content != null)
			{
				i_ChildFragments.Add(new HtmlFragment(i_Content));
				i_Content = null;
			}
			i_ChildFragments.Insert(pos, new HtmlFragment(htmlText));
		}

		/// <summary>
		/// Parses the specified HTML text.
		/// </summary>
		/// <param name="htmlText">Text of the HTML.</param>
		private void Parse(string htmlText)
		{
			i_ChildFragments.Clear();
			if (htmlText == null || htmlText == string.Empty)
			{
				return;
			}
			int startPos = 0;
			while (startPos >= 0 && startPos < htmlText.Length)
			{
				int openPos = htmlText.IndexOf("<", startPos);
				if (openPos < 0)
				{
					// Nothing was split off yet, so the whole text becomes a leaf; a child with
					// the same text would parse itself again without end.
					if (startPos == 0)
					{
						i_Content = htmlText.Substring(0, htmlText.Length);
					}
					else
					{
						i_ChildFragments.Add(new HtmlFragment(htmlText.Substring(startPos, htmlText.Length - startPos)));
					}
					startPos = -1;
				}
				else
				{
					int closePos = htmlText.IndexOf(">", openPos);
					// An unclosed '<' is kept as plain text together with everything after it.
					if (closePos < 0)
					{
						if (startPos == 0)
						{
							i_Content = htmlText.Substring(0, htmlText.Length);
						}
						else
						{
							i_ChildFragments.Add(new HtmlFragment(htmlText.Substring(startPos, htmlText.Length - startPos)));
						}
						startPos = -1;
					}
					else
					{
						if (openPos > startPos)
						{
							string before = htmlText.Substring(startPos, openPos - startPos);
							i_ChildFragments.Add(new HtmlFragment(before));
						}
						string element = htmlText.Substring(openPos, closePos - openPos + 1);
						// A text that is exactly one tag is a leaf for the same reason. Example:
						// "<b>x" gives the children "<b>" and "x".
						if (element.Length == htmlText.Length)
						{
							i_Content = element;
						}
						else
						{
							i_ChildFragments.Add(new HtmlFragment(element));
						}
						startPos = closePos + 1;
					}
				}
			}
		}
	}
}
