namespace AlleLio.Base.Controls
{
	/// <summary>
	/// Modi, in welchen ein ConfigStoreControl darstellbar ist.
	/// </summary>
	public enum ConfigStoreViewMode
	{
		/// <summary>
		/// Modules are added from a library chosen in a file dialog.
		/// </summary>
		DefaultMode,
		/// <summary>
		/// Modules are chosen from those registered under a registry key.
		/// </summary>
		RegistryMode
	}
}
