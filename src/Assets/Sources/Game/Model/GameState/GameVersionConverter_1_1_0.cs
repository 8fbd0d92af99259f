/*
 * Converts to 1.1.0 by turning bragging on and deleting owned armor whose damage has reached its
 * durability.
 */
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3.Game.Server
{
    public class GameVersionConverter_1_1_0 : IGameVersionConverter
    {
        public GameState Convert(GameState gameState, IReference reference)
        {
            gameState.gameSettingsData.BraggingEnabled = true;

            // Clean broken armor (based on sufferDamage)
            var allArmorRef = reference.GetAll<ArmorRef>();
            foreach (ArmorRef armorRef in allArmorRef)
            {
                var armor = gameState.Inventory.GetArmor(armorRef.id);
                // Damage is rounded half up before the comparison: 99.5 against durability 100
                // becomes 100 and is removed, while 99.4 becomes 99 and stays.
                if (armor!=null && ((int)(armor.SufferedDamage + 0.5f) >= armorRef.durability))
                {
                    // RemoveArmor also clears the equipped slot if this was the worn armor.
                    gameState.Inventory.RemoveArmor(armor.Id);
                }
            }

            return gameState;
        }
    }
}
