/*
 * A card that, when played, may return a handgun from its owner's play area to hand. If a card
 * actually moved, it heals the owner's character card by 3, and then another hero may use a power.
 * The constructor's text lists handgun cards in that play area, the same location and keyword that
 * Play searches. movedCardResult carries the result of the move step to the healing check.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker
{
    public class HolsterCardController : CardController
    {
        public HolsterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // This position is where a Handgun would go. Show the Handgun.
            SpecialStringMaker.ShowListOfCardsAtLocation(base.TurnTaker.PlayArea, base.GameController.CardHasKeywordCriteria("handgun", false, false, null, null, false, false, false, null), null);
        }

        public override IEnumerator Play()
        {
            // The move routine fills this list. If nothing is moved, for example when no handgun
            // is in play, DidMoveCard returns false and no HP is gained.
            List<MoveCardAction> movedCardResult = new List<MoveCardAction>();
            IEnumerator playRoutine = base.GameController.SelectCardFromLocationAndMoveIt(base.DecisionMaker, base.TurnTaker.PlayArea, base.GameController.CardHasKeywordCriteria("handgun", false, false, null, null, false, false, false, null),
                new MoveCardDestination[]
                {
                    new MoveCardDestination(base.TurnTaker.ToHero().Hand, false, false, false)
                }, false, true, false, true, null, false, false, null, false, false, movedCardResult, null, GetCardSource());
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(playRoutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(playRoutine);
            }
            // If a Handgun was moved then it gives Tucker 3 HP
            if (base.DidMoveCard(movedCardResult))
            {
                // The healing goes to the owner's character card, not to the handgun.
                playRoutine = base.GameController.GainHP(base.CharacterCard, 3, null, null, GetCardSource(null));
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(playRoutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(playRoutine);
                }
            }
            // Then another hero may use a power.
            playRoutine = base.GameController.SelectHeroToUsePower(base.DecisionMaker, false, true, false, null, null, new LinqTurnTakerCriteria((TurnTaker turnTaker) => turnTaker != null && !(turnTaker == TurnTaker), "another hero"), true, true, GetCardSource(null));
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
    }
}
