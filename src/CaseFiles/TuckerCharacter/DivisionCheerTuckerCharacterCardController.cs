/*
 * A hero character card whose power discards cards and then lets hero players draw, with one extra
 * player drawing for each card discarded. Its three incapacitated abilities do one of the
 * following: let a hero play a card, shuffle an equipment card from a trash back into its deck, or
 * have the environment deal 1 cold damage to targets. Each routine first builds an engine
 * coroutine. It then either yields that coroutine through Unity or exhausts it synchronously, so
 * each step finishes before the next one starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker
{
    public class DivisionCheerTuckerCharacterCardController : TuckerBaseCharacterCardController
    {
        public DivisionCheerTuckerCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Default numerals handed to GetPowerNumeral at indexes 0 and 1. The values actually used
        /// come from that call.
        /// </summary>
        private const int PowerDiscardAmount = 2;
        private const int PowerPlayersDrawAmount = 1;

        public override IEnumerator UsePower(int index = 0)
        {
            int discardNumeral = GetPowerNumeral(0, PowerDiscardAmount);
            List<DiscardCardAction> discardResult = new List<DiscardCardAction>();
            // discardResult collects the discard actions so the power can count them once the
            // discard finishes.
            IEnumerator powerRoutine = GameController.SelectAndDiscardCards(DecisionMaker, discardNumeral, false, 0, discardResult);

            // The discard must complete before the count below reads discardResult. Otherwise the
            // number of drawing players would ignore the discards.
            if(UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(powerRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(powerRoutine);
            }

            // Discarding 2 cards with the default numerals gives 2 + 1 = 3 players. Discarding
            // nothing still gives 1.
            int numberOfPlayers = GetNumberOfCardsDiscarded(discardResult) + GetPowerNumeral(1, PowerPlayersDrawAmount);

            // Only non-null hero turn takers that are neither incapacitated nor out of game, and
            // that this card can see, are offered.
            SelectTurnTakersDecision selectTurnTakerDecision = new SelectTurnTakersDecision(GameController, DecisionMaker, new LinqTurnTakerCriteria((TurnTaker turnTaker) => turnTaker != null && turnTaker.IsHero && !turnTaker.IsIncapacitatedOrOutOfGame && GameController.IsTurnTakerVisibleToCardSource(turnTaker, GetCardSource()), "hero"), SelectionType.DrawCard, numberOfPlayers, false, cardSource: GetCardSource());

            // Each selected hero draws one card.
            powerRoutine = GameController.SelectTurnTakersAndDoAction(selectTurnTakerDecision, (TurnTaker turnTaker) => GameController.DrawCard(turnTaker.ToHero(), cardSource: GetCardSource()), null, GetCardSource());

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

        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            // An index outside 0 to 2 leaves this empty routine in place.
            IEnumerator incapRoutine = GameController.DoNothing();
            switch(index)
            {
                case 0:
                    {
                        incapRoutine = GameController.SelectHeroToPlayCard(DecisionMaker, false, true, false, null, null, null, false, true);
                        break;
                    }
                case 1:
                    {
                        // Candidates are cards with the equipment keyword in any trash that this
                        // card can see.
                        SelectCardDecision selectCardDecision = new SelectCardDecision(GameController, DecisionMaker, SelectionType.ShuffleCardFromTrashIntoDeck, GameController.FindCardsWhere((Card card) => card != null && card.IsInTrash && GameController.DoesCardContainKeyword(card, "equipment") && GameController.IsCardVisibleToCardSource(card, GetCardSource())), cardSource: GetCardSource());
                        // The chosen card goes back into its own native deck, not the decision
                        // maker's deck.
                        incapRoutine = GameController.SelectCardAndDoAction(selectCardDecision, (SelectCardDecision cardDecision) => GameController.ShuffleCardIntoLocation(DecisionMaker, cardDecision.SelectedCard, cardDecision.SelectedCard.NativeDeck));
                        break;
                    }
                case 2:
                    {
                        // Using the environment's turn taker as the source means the damage is not
                        // dealt by any hero.
                        DamageSource uncontrollableDamage = new DamageSource(GameController, FindEnvironment().TurnTaker);
                        // The count is taken when the ability is used. With 5 targets in play, up
                        // to 5 can each take 1 cold damage.
                        int numberOfTargets = GameController.FindTargetsInPlay().Count();

                        incapRoutine = GameController.SelectTargetsAndDealDamage(DecisionMaker, uncontrollableDamage, 1, DamageType.Cold, numberOfTargets, false, numberOfTargets, false, true, cardSource: GetCardSource());
                        break;
                    }
            }

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(incapRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(incapRoutine);
            }

            yield break;
        }
    }
}
