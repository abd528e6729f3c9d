/*
 * A trick shot card that overrides two play routines of TrickShotCardController. NormalPlayRoutine
 * reveals cards from the owner's deck and returns them to that deck in an order the player picks.
 * PlayedByYourPowerRoutine offers a trade. If the player agrees, the owner's character card deals
 * itself 2 psychic damage and then deals 5 energy damage to one other target.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;

namespace CaseFiles.Tucker
{
    public class KissCardController : TrickShotCardController
    {
        public KissCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        protected override IEnumerator NormalPlayRoutine()
        {
            // There is one destination per card handled, three in all. Each entry is the same
            // deck, so the cards are reordered rather than moved elsewhere.
            List<MoveCardDestination> destinations = new List<MoveCardDestination>
            {
                new MoveCardDestination(base.TurnTaker.Deck, false, false, false),
                new MoveCardDestination(base.TurnTaker.Deck, false, false, false),
                new MoveCardDestination(base.TurnTaker.Deck, false, false, false)
            };
            IEnumerator playRoutine = base.RevealCardsFromDeckToMoveToOrderedDestinations(base.DecisionMaker, base.TurnTaker.Deck, destinations, false, false, null, false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(playRoutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(playRoutine);
            }
            yield break;
        }

        protected override IEnumerator PlayedByYourPowerRoutine()
        {
            List<YesNoCardDecision> yesNoResult = new List<YesNoCardDecision>();

            //Do you want to deal 2 damage to yourself to get the bonus?
            IEnumerator playRoutine = base.GameController.MakeYesNoCardDecision(base.DecisionMaker, SelectionType.DealDamageSelf, base.Card, null, yesNoResult, null, GetCardSource());
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(playRoutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(playRoutine);
            }
            // Declining skips both the self-damage and the 5 damage, so the bonus is reached only
            // by agreeing to pay.
            if (base.DidPlayerAnswerYes(yesNoResult))
            {
                // Deal 2 damage to yourself
                playRoutine = base.GameController.DealDamageToSelf(base.HeroTurnTakerController, (Card card) => card == base.CharacterCard, 2, DamageType.Psychic, false, null, false, null, null, GetCardSource());
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(playRoutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(playRoutine);
                }
                // Then deal 5 damage to another target
                DamageSource damageSource = new DamageSource(base.GameController, base.CharacterCard);
                // The 5 damage follows whether or not the self-damage was actually dealt. The
                // target filter excludes the character card, so the 5 cannot be aimed back at the
                // dealer, and the count argument 1 picks one target.
                playRoutine = base.GameController.SelectTargetsAndDealDamage(DecisionMaker, damageSource, 5, DamageType.Energy, 1, false, 1, false, false, false, (Card card) => card != CharacterCard, null, null, null, null, false,
                   null, null, false, null, GetCardSource());
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(playRoutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(playRoutine);
                }
            }
            yield break;
        }
    }
}
