/*
 * A card that returns equipment from heroes' trashes to their hands, then lets its owner search
 * their own deck for an equipment card. One predicate, HeroesWithEquipmentCardInTrash, drives both
 * the text shown on the card and the choice of heroes in Play, so the two agree on which heroes
 * qualify. Play runs three steps in order. It picks heroes and moves a card for each, asks a
 * yes/no question worded by GetCustomDecisionText, and on yes moves an equipment card from the
 * deck to hand or play area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker
{
    public class EvidenceStorageCardController : CardController
    {
        public EvidenceStorageCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // Show which heroes have Equipment in their trash
            SpecialStringMaker.ShowSpecialString(delegate ()
            {
                // The list is recomputed each time the text is requested. It is then sorted, so
                // the names read alphabetically whatever the turn order.
                string[] heroNames = (from turnTaker in this.GameController.FindTurnTakersWhere(this.HeroesWithEquipmentCardInTrash, null)
                                      select turnTaker.ToHero().Name).ToArray();
                Array.Sort(heroNames);
                // When no hero qualifies, a separate sentence is shown instead of a join over an
                // empty array.
                if (heroNames.Length == 0)
                {
                    return "There are no Heroes with Equipment cards in their trash.";
                }
                return "Heroes with Equipment cards in their trash: " + string.Join(", ", heroNames) + ".";
            }, null, null);
        }

        public override IEnumerator Play()
        {
            // Heroes are chosen from those matching the predicate, with 2 as the count argument.
            // For each chosen hero, one equipment card is moved from that hero's trash to that
            // same hero's hand, not the owner's.
            IEnumerator playRoutine = this.GameController.SelectTurnTakersAndDoAction(new SelectTurnTakersDecision(this.GameController, DecisionMaker, new LinqTurnTakerCriteria(this.HeroesWithEquipmentCardInTrash, "heroes with equipment in their trash"), SelectionType.MoveCard, 2, false, 0, true, false, null, null, null, GetCardSource(), null),
                (TurnTaker turnTaker) => this.GameController.SelectCardFromLocationAndMoveIt(DecisionMaker, turnTaker.Trash, this.GameController.CardHasKeywordCriteria("equipment", false, false, null, null, false, false, false, null),
                new MoveCardDestination[]
                {
                    new MoveCardDestination(turnTaker.ToHero().Hand, false, false, false)
                }, false, true, false, true, null, false, false, null, false, false, null, null, null), null, GetCardSource(null));
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(playRoutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(playRoutine);
            }
            List<YesNoCardDecision> yesNoResult = new List<YesNoCardDecision>();
            // The SearchDeck question has its text replaced by GetCustomDecisionText.
            playRoutine = base.GameController.MakeYesNoCardDecision(DecisionMaker, SelectionType.SearchDeck, base.Card, null, yesNoResult, null, GetCardSource(null));
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(playRoutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(playRoutine);
            }
            if (base.DidPlayerAnswerYes(yesNoResult))
            {
                // Only on yes, the player picks one equipment card from the owner's deck and sends
                // it to the owner's hand or play area.
                playRoutine = base.GameController.SelectCardFromLocationAndMoveIt(DecisionMaker, base.TurnTaker.Deck, base.GameController.CardHasKeywordCriteria("equipment", false, false, null, null, false, false, false, null),
                new MoveCardDestination[]
                {
                    new MoveCardDestination(base.TurnTaker.ToHero().Hand, false, false, false),
                    new MoveCardDestination(base.TurnTaker.ToHero().PlayArea, false, false, false)
                }, false, true, true, true, null, false, false, null, false, false, null, null, GetCardSource(null));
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

        private bool HeroesWithEquipmentCardInTrash(TurnTaker turnTaker)
        {
            // A hero qualifies only if it is still in the game, is visible to this card, and has
            // at least one card in its trash with the equipment keyword. The keyword is checked
            // through GameController rather than read from the card directly.
            return turnTaker != null && turnTaker.IsHero && !turnTaker.IsIncapacitatedOrOutOfGame && base.GameController.IsTurnTakerVisibleToCardSource(turnTaker, base.GetCardSource(null)) && turnTaker.Trash.Cards.Any((Card card) => card != null && GameController.DoesCardContainKeyword(card, "equipment", false, false));
        }

        public override CustomDecisionText GetCustomDecisionText(IDecision decision)
        {
            // The decision argument is ignored, so every decision that asks this card for custom
            // text gets the same four deck-search strings.
            return new CustomDecisionText("Would you like to search your deck for an equipment card?", "Should they search their deck", "Vote for searching their deck", "Search your deck");
        }
    }
}
