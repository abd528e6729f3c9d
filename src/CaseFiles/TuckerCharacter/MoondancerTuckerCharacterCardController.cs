/*
 * Defines a hero character card. Its power deals radiant damage to one selected target and then
 * lets the player play a trick-shot card from hand. Its three incapacitated abilities let a hero
 * draw, reveal a card from a hero or environment deck, or make a hero immune to psychic damage.
 * Each ability first builds a coroutine and then runs it through the same Unity-or-exhaust branch.
 * The constructor shows the trick-shot cards in hand as a list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker
{
    public class MoondancerTuckerCharacterCardController : TuckerBaseCharacterCardController
    {
        public MoondancerTuckerCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowListOfCardsAtLocation(TurnTaker.ToHero().Hand, GameController.CardHasKeywordCriteria("trick-shot"));
        }

        private const int PowerDamageAmount = 1;

        public override IEnumerator UsePower(int index = 0)
        {
            DamageSource damageSource = new DamageSource(GameController, CharacterCard);

            // Reading the amount through GetPowerNumeral at index 0 lets effects that change power
            // numerals replace the default of 1.
            int damageNumeral = GetPowerNumeral(0, PowerDamageAmount);

            IEnumerator powerRoutine = GameController.SelectTargetsAndDealDamage(DecisionMaker, damageSource, damageNumeral, DamageType.Radiant, 1, false, 1, true, cardSource: GetCardSource());

            // Under Unity the routine is yielded so the engine steps it frame by frame; otherwise
            // ExhaustCoroutine runs it to completion before the next step.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(powerRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(powerRoutine);
            }

            // This is built only after the damage routine has finished, so the trick-shot play
            // always follows the damage.
            powerRoutine = SelectAndPlayCardFromHand(HeroTurnTakerController, true, null, GameController.CardHasKeywordCriteria("trick-shot"));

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
            // DoNothing is the default, so an index other than 0, 1 or 2 still yields a valid,
            // empty routine instead of null.
            IEnumerator incapRoutine = DoNothing();

            switch(index)
            {
                case 0:
                    {
                        incapRoutine = GameController.SelectHeroToDrawCard(DecisionMaker, cardSource: GetCardSource());
                        break;
                    }
                case 1:
                    {
                        // The filter drops null, villain, incapacitated and out-of-game turn
                        // takers, so only active hero and environment decks are offered.
                        SelectLocationDecision selectLocationDecision = new SelectLocationDecision(GameController, DecisionMaker, FindTurnTakersWhere((TurnTaker turnTaker) => turnTaker != null && (turnTaker.IsHero || turnTaker.IsEnvironment) && !turnTaker.IsIncapacitatedOrOutOfGame).Select((TurnTaker turnTaker) => new LocationChoice(turnTaker.Deck)), SelectionType.RevealCardsFromDeck, cardSource: GetCardSource());

                        incapRoutine = GameController.SelectLocationAndDoAction(selectLocationDecision, (Location location) => RevealCard_DiscardItOrPutItOnDeck(DecisionMaker, TurnTakerController, location, false, false));
                        break;
                    }
                case 2:
                    {
                        // Only active heroes qualify, so an incapacitated hero cannot be chosen
                        // for the immunity.
                        IEnumerable<TurnTaker> choices = base.FindTurnTakersWhere((TurnTaker turnTaker) => turnTaker != null && turnTaker.IsHero && !turnTaker.IsIncapacitatedOrOutOfGame);
                        SelectTurnTakerDecision selectTurnTakerDecision = new SelectTurnTakerDecision(GameController, DecisionMaker, choices, SelectionType.ImmuneToDamage, cardSource: GetCardSource());

                        incapRoutine = GameController.SelectTurnTakerAndDoAction(selectTurnTakerDecision, (TurnTaker turnTaker) => AddStatusEffect(ImmuneToPsychicDamage(turnTaker), true));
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

        private ImmuneToDamageStatusEffect ImmuneToPsychicDamage(TurnTaker turnTaker)
        {
            // The effect is tied to the chosen hero's character card, not the turn taker, so it
            // protects only that card.
            Card card = turnTaker.CharacterCard;
            ImmuneToDamageStatusEffect immuneToDamageStatusEffect = new ImmuneToDamageStatusEffect();
            immuneToDamageStatusEffect.TargetCriteria.IsSpecificCard = card;
            immuneToDamageStatusEffect.DamageTypeCriteria.AddType(DamageType.Psychic);
            immuneToDamageStatusEffect.CardSource = Card;
            // The effect ends early if the protected character card is destroyed.
            immuneToDamageStatusEffect.CardDestroyedExpiryCriteria.Card = card;
            // Otherwise the effect lasts until the start of this card owner's next turn, not the
            // chosen hero's turn.
            immuneToDamageStatusEffect.UntilStartOfNextTurn(TurnTaker);
            return immuneToDamageStatusEffect;
        }
    }
}
