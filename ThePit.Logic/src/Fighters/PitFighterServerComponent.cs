/*
 * Server-side state for one fighter: the owning fighter, a recycled flag and its AI controller.
 */
using ThePit.Logic.Battles;
namespace ThePit.Logic.Fighters
{
    public class PitFighterServerComponent
    {
        public readonly PitFighter Fighter;
        public bool IsRecycled;
        public IAiController AiController;
        public PitFighterServerComponent(PitFighter fighter)
        {
            this.Fighter = fighter;
        }
    }
}
