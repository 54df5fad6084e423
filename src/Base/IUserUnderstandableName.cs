/*
 * Contract for one readable and writable UserUnderstandableName string property.
 */
namespace AlleLio.Base
{
	public interface IUserUnderstandableName
	{
        string UserUnderstandableName { get; set; }
	}
}
