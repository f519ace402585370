/*
 * Names of the game's messages about subscription, connection and returning to the store.
 */
namespace VelmeRel
{
	public enum Messages
	{
		CongratsOnSubscribe,
		CannotConnectToServerToFetchTime,
		ReturnToMarket,
		NoInternetAccess,
		UserCancellationOnMarket
	}
}
