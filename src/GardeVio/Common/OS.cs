/*
 * The store and device kind the SDK reports to the portal.
 */
namespace GardeVio.Common
{
	public enum OS
	{
		iOS = 1,
		Android = 2
	}
}
