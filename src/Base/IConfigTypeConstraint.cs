/*
 * Contract exposing a single read-only Type property, CreatedConfigType.
 */
namespace AlleLio.Base
{
	using System;

	public interface IConfigTypeConstraint
	{
		Type CreatedConfigType
		{
			get;
		}
	}
}
