namespace AlleLio.Base.Controls
{
	/// <summary>
	/// Modi, in welchen ein ConfigStoreControl darstellbar ist.
	/// </summary>
	public enum ConfigStoreViewMode
	{
		/// <summary>
		/// The display modes in which a config store control can be shown.
		/// </summary>
		DefaultMode,
		RegistryMode
	}
}
