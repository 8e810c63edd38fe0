/*
 * Holds coin, diamond and progress figures, all as strings.
 */
namespace CNBEventLgger
{
	public class CNBGainCollectionModel
	{
		public string in_game_coins;
		public string in_game_diamonds;
		public string after_game_coins;
		public string after_game_diamonds;
		public string progress;
	}
}
