// Stand-in decks of the stand-in engine (not cards of the real game): the card controllers of the stand-in hero
// and environment that have text; their other cards get a plain CardController.
using System.Collections;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace SentinelsEngine.Rookie
{
    public class RookieCharacterCardController : HeroCharacterCardController
    {
        public RookieCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator UsePower(int index = 0) => DrawCard(HeroTurnTaker);
    }
}

namespace SentinelsEngine.Alley
{
    // At the end of the environment's turn, this card deals each hero character 2 melee damage.
    public class ThugCardController : CardController
    {
        public ThugCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers() => AddEndOfTurnTrigger(turnTaker => turnTaker == TurnTaker, action => DealEachHeroDamage(), TriggerType.DealDamage);

        private IEnumerator DealEachHeroDamage()
        {
            foreach (Card hero in GameController.FindTargetsInPlay().Where(card => card.IsHeroCharacterCard))
            {
                yield return GameController.DealDamage(new DamageSource(GameController, Card), hero, 2, DamageType.Melee, false, null, GetCardSource());
            }
        }
    }
}
