/*
 * Plays an attack: the hero character card deals 1 sonic damage to one chosen target, and that
 * target then deals itself 2 psychic damage. While both hits resolve, a temporary trigger stops
 * this card's damage from being redirected. If the target is a hero character card and either hit
 * dealt damage, that hero's player then chooses to draw a card, play a card or use a power. Each
 * step reads the selection and damage lists filled by the step before it, so the order of the
 * steps matters.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker
{
    public class SharpTongueCardController : CardController
    {
        public SharpTongueCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }
        
        public override IEnumerator Play()
        {
            // Matches every damage action whose card source is this card, so both the sonic hit
            // and the self-damage below are covered. It is added inside Play, so it stays active
            // until the RemoveTrigger call further down.
            ITrigger tempTrigger = AddMakeDamageNotRedirectableTrigger((DealDamageAction dealDamageAction) => dealDamageAction != null && dealDamageAction.CardSource.Card == Card);
            
            DamageSource source = new DamageSource(GameController, CharacterCard);
            List<SelectCardDecision> selectCardResult = new List<SelectCardDecision>();
            List<DealDamageAction> targetDamageResult = new List<DealDamageAction>();
            // Deals 1 sonic damage to one target. The chosen target is stored in selectCardResult
            // and the damage in targetDamageResult, and both are read after the routine finishes.
            IEnumerator playRoutine = GameController.SelectTargetsAndDealDamage(DecisionMaker, source, 1, DamageType.Sonic, 1, false, 1, selectTargetsDecisionResults: selectCardResult, storedResultsTarget: targetDamageResult, cardSource: GetCardSource());
            // Either branch runs the routine to completion: under Unity it is yielded as a
            // coroutine, otherwise it is exhausted on the spot. The same pattern repeats after
            // each engine call below.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(playRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(playRoutine);
            }
            
            // When nothing was selected this is null, and the null checks below then skip the
            // self-damage and the hero's choice.
            Card targetedCard = GetSelectedCard(selectCardResult);
            List<DealDamageAction> selfDamageResult = new List<DealDamageAction>();
            if(targetedCard != null)
            {
                // The predicate matches only the selected target, so that card deals 2 psychic
                // damage to itself. The result is kept in selfDamageResult for the check below.
                playRoutine = GameController.DealDamageToSelf(DecisionMaker, (Card c) => c == targetedCard, 2, DamageType.Psychic, true, selfDamageResult, cardSource: GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(playRoutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(playRoutine);
                }
            }
            
            // Removing the trigger here, after both damage steps, keeps the no-redirect effect
            // limited to the damage from this play.
            RemoveTrigger(tempTrigger);
            
            // Example: if the sonic hit is reduced to 0 but the self-damage lands, the second
            // WasDamageDealt is true and the choice is still offered. A target that is not a hero
            // character card never gets the choice.
            if(targetedCard != null && targetedCard.IsHeroCharacterCard && (WasDamageDealt(targetDamageResult) || WasDamageDealt(selfDamageResult)))
            {
                // Finds the hero controller whose character card is the target, so the choice
                // below goes to that hero's player.
                HeroTurnTakerController selectedController = GameController.FindHeroTurnTakerControllers().Where((HeroTurnTakerController heroTurnTakerController) => heroTurnTakerController.CharacterCard == targetedCard).FirstOrDefault();
                string hero = selectedController.TurnTaker.Name;
                
                // Each option pairs an action with a flag saying whether that hero can currently
                // do it, plus text to show when it can't.
                List<Function> options = new List<Function>()
                {
                    // Hero must draw
                    new Function(selectedController, "Draw a card", SelectionType.DrawCard, () => GameController.DrawCard(selectedController.TurnTaker.ToHero(), false, null, true, null, GetCardSource()), CanDrawCards(selectedController), hero + " cannot play any cards or use any powers."),
                    // Hero must play a card
                    new Function(selectedController, "Play a card", SelectionType.PlayCard, () => GameController.SelectAndPlayCardFromHand(selectedController, true, null, null, false, false, true, GetCardSource()), CanPlayCardsFromHand(selectedController), hero + " cannot draw any cards or use any powers."),
                    // Hero must use a power
                    new Function(selectedController, "Use a power", SelectionType.UsePower, () => GameController.SelectAndUsePower(selectedController, true, null, 1, true, null, false, false, true, true, null, false, false, GetCardSource()), GameController.CanUsePowers(selectedController, GetCardSource(), true), hero + " cannot draw nor play any cards.")
                };
                // The final text describes the case where none of the three options is possible.
                SelectFunctionDecision decision = new SelectFunctionDecision(GameController, selectedController, options, true, null, hero + " cannot draw or play any cards, nor use any powers.", cardSource: GetCardSource());
                playRoutine = GameController.SelectAndPerformFunction(decision);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(playRoutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(playRoutine);
                }
            }
            
            yield break;
        }
    }
}
