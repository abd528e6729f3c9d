/*
 * Provides two powers, chosen by index. Power 0 has the hero character deal 2 projectile damage to
 * up to two targets, and power 1 plays up to two trick-shot cards from hand. The constructor
 * displays the trick-shot cards in the hero's trash.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker
{
    public class TwinPistolsCardController : CardController
    {
        public TwinPistolsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowListOfCardsAtLocation(this.TurnTaker.Trash, GameController.CardHasKeywordCriteria("trick-shot"), null);
        }
        public override IEnumerator UsePower(int index = 0)
        {
            // Starts as DoNothing, so any index other than 0 or 1 still runs a valid routine that
            // has no effect.
            IEnumerator powerRoutine = DoNothing();
            switch (index)
            {
                case 0:
                    {
                        // DealDamage 2 {Projectile}
                        DamageSource source = new DamageSource(GameController, CharacterCard);
                        // Asks for 2 targets with a required count of 0, so the player may hit
                        // fewer targets.
                        powerRoutine = GameController.SelectTargetsAndDealDamage(DecisionMaker, source, 2, DamageType.Projectile, 2, false, 0, cardSource: GetCardSource());
                        break;
                    }
                case 1:
                    {
                        // Plays up to two cards from hand, none required, and only cards with the
                        // trick-shot keyword can be chosen.
                        powerRoutine = GameController.SelectAndPlayCardsFromHand(DecisionMaker, 2, false, 0, GameController.CardHasKeywordCriteria("trick-shot"), false, null, GetCardSource());
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // Runs whichever routine the switch picked, yielding it under Unity and exhausting it
            // otherwise.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(powerRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(powerRoutine);
            }
            yield break;
        }
    }
}
