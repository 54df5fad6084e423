using System;

namespace AlleLio.Processing
{
	/// <summary>
	/// Tags a component with a description and a section name. Both getters return an empty string
	/// in place of null.
	/// </summary>
	public class ServerComponentAttribute : Attribute  
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ServerComponentAttribute"/> class.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="sectionName">Name of the section.</param>
		public ServerComponentAttribute(string description, string sectionName)
		{
			i_Description = description;
			i_SectionName = sectionName;
		}
		#endregion

		#region Members
		private string i_Description;
		private string i_SectionName;

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get
			{
				return(i_Description != null ? i_Description : string.Empty);
			}
			set
			{
				i_Description = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the section.
		/// </summary>
		/// <value>The name of the section.</value>
		public string SectionName
		{
			get
			{
				return(i_SectionName != null ? i_SectionName : string.Empty);
			}
			set
			{
				i_SectionName = value;
			}
		}
		#endregion
		
		#region Overrides
		/// <summary>
		/// Converts to string.
		/// </summary>
		/// <returns>A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.</returns>
		public override string ToString ()
		{
			// Unlike Description, this falls back to a fixed German text saying that no component
			// description exists.
			return i_Description != null ? i_Description : "Keine Komponentenbeschreibung vorhanden";
		}		
		#endregion
	}
}
