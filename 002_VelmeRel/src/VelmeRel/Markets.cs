namespace VelmeRel
{
	/// <summary>
	/// The store that the game is published on.
	/// </summary>
	public enum Markets
	{
		Bazaar
	}
}
