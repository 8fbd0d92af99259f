using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
	public interface IGameVersionConverter
	{
		GameState Convert(GameState gameState, IReference reference);
	}
}
