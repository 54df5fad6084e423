namespace AlleLio.Processing
{
	/// <summary>
	/// A component that an <see cref="IServerComponentFactory"/> creates for the caller.
	/// </summary>
	public interface IServerComponent
	{
	}
}
