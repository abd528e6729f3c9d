/*
 * Extension methods on the Sentinels engine's GameController and CardController that package
 * common card-effect steps. Each coroutine helper builds an inner engine routine and then either
 * yields it through StartCoroutine or runs it to completion with ExhaustCoroutine, depending on
 * UseUnityCoroutines, so the same code works in both modes. The hero-play and damage-boost helpers
 * chain two steps: a choice is written into a results list, then read back and acted on, and the
 * second step is skipped when nothing was chosen. The criteria helper builds a keyword filter that
 * selection methods can take.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles
{
  public static class HandelabraGameEngineExtensions
  {
    /// <summary>
    /// The filter rejects null cards before asking the engine about the keyword. The keyword string
    /// also serves as the criteria's description. When additionalCriteria is given, it is joined to
    /// the keyword criteria through the two-argument constructor.
    /// </summary>
    public static LinqCardCriteria CardHasKeywordCriteria(this GameController gameController, string keyword, bool useCardsSuffix = false, bool useCardsPrefix = false, string singular = null, string plural = null, bool ignoreBattleZone = false, bool evenIfUnderCard = false, bool evenIfFaceDown = false, Func<Card, bool> additionalCriteria = null)
    {
      Func<Card, bool> keywordFilter = (Card card) => card != null && gameController.DoesCardContainKeyword(card, keyword, evenIfUnderCard, evenIfFaceDown);
      LinqCardCriteria criteria = new LinqCardCriteria(keywordFilter, keyword, useCardsSuffix, useCardsPrefix, singular, plural, ignoreBattleZone);
      if (additionalCriteria != null)
      {
        criteria = new LinqCardCriteria(criteria, additionalCriteria);
      }

      return criteria;
    }

    /// <summary>
    /// A placeholder routine: it only shows a high-priority message attributed to this card and
    /// changes no game state.
    /// </summary>
    public static IEnumerator NotImplementedRoutine(this CardController cardController)
    {
      IEnumerator routine = cardController.GameController.SendMessageAction("Oops! This wasn't implemented yet...", Priority.High, cardController.GetCardSource());
      if (cardController.GameController.UseUnityCoroutines)
      {
        yield return cardController.GameController.StartCoroutine(routine);
      }
      else
      {
        cardController.GameController.ExhaustCoroutine(routine);
      }
    }

    // A reusable method for selecting a hero, and then having them play a card.
    public static IEnumerator SelectHeroToPlayCard(this GameController gameController, HeroTurnTakerController hero, bool optionalSelectHero = false, bool optionalPlayCard = true, bool allowAutoDecide = false, LinqTurnTakerCriteria heroCriteria = null, List<SelectTurnTakerDecision> storedResultsTurnTaker = null, List<PlayCardAction> storedResultsSelectCard = null, bool isPutIntoPlay = false, bool canBeCancelled = true, LinqCardCriteria cardCriteria = null, CardSource cardSource = null)
    {
      // A list is needed even when the caller passes none, because GetSelectedTurnTaker reads the
      // choice back from it below. A list the caller passes also receives the decision.
      if (storedResultsTurnTaker == null)
      {
        storedResultsTurnTaker = new List<SelectTurnTakerDecision>();
      }

      // Play the card normally, or put it into play if requested
      SelectionType cardType = SelectionType.PlayCard;
      // The same SelectionType drives the hero prompt, and isPutIntoPlay is passed on to the card
      // step, so both steps agree on playing versus putting into play.
      if (isPutIntoPlay)
      {
        cardType = SelectionType.PutIntoPlay;
      }

      // Select a turn taker
      IEnumerator coroutine = gameController.SelectHeroTurnTaker(hero, cardType, optionalSelectHero, allowAutoDecide, storedResultsTurnTaker, heroCriteria, cancellable: canBeCancelled, cardSource: cardSource);
      if (gameController.UseUnityCoroutines)
      {
        yield return gameController.StartCoroutine(coroutine);
      }
      else
      {
        gameController.ExhaustCoroutine(coroutine);
      }

      // Check for a selection
      TurnTaker selected = gameController.GetSelectedTurnTaker(storedResultsTurnTaker);
      // If no hero was chosen, the card step is skipped and the routine ends.
      if (selected != null)
      {
        // Have the selected hero play a card
        HeroTurnTakerController selectedHero = gameController.FindTurnTakerController(selected).ToHero();
        // storedResultsSelectCard is passed through unchanged and may be null.
        coroutine = gameController.SelectAndPlayCardFromHand(selectedHero, optionalPlayCard, storedResultsSelectCard, cardCriteria, isPutIntoPlay, cancellable: canBeCancelled, cardSource: cardSource);
        if (gameController.UseUnityCoroutines)
        {
          yield return gameController.StartCoroutine(coroutine);
        }
        else
        {
          gameController.ExhaustCoroutine(coroutine);
        }
      }
    }

    // A reusable method for selecting a target and increasing the next damage they deal.
    public static IEnumerator SelectTargetAndIncreaseNextDamageDealt(this GameController gameController, HeroTurnTakerController hero, int amountToIncrease, int numberOfUses = 1, LinqCardCriteria additionalCriteria = null, CardSource cardSource = null)
    {
      List<SelectTargetDecision> selectedTargetsResult = new List<SelectTargetDecision>();
      // An empty criteria is created so that its Criteria property can be read in the next call.
      if (additionalCriteria == null)
      {
        additionalCriteria = new LinqCardCriteria();
      }

      // The candidates are every target in play, narrowed by additionalCriteria.
      IEnumerator coroutine = gameController.SelectTargetAndStoreResults(hero, gameController.FindTargetsInPlay(), selectedTargetsResult, false, false, additionalCriteria.Criteria, cardSource: cardSource);
      if (gameController.UseUnityCoroutines)
      {
        yield return gameController.StartCoroutine(coroutine);
      }
      else
      {
        gameController.ExhaustCoroutine(coroutine);
      }

      // Only the first stored decision is used.
      SelectTargetDecision targetResult = selectedTargetsResult.FirstOrDefault();
      if (targetResult != null && targetResult.SelectedCard != null)
      {
        IncreaseDamageStatusEffect increasedDamage = new IncreaseDamageStatusEffect(amountToIncrease);
        // The identifier combines the selected card with the source card's Identifier.
        increasedDamage.Identifier = $"IncreaseNextDamageDealtBy{targetResult.SelectedCard}ThanksTo{cardSource.Card.Identifier}";
        // This limits the boost to damage dealt by the selected card.
        increasedDamage.SourceCriteria.IsSpecificCard = targetResult.SelectedCard;
        increasedDamage.NumberOfUses = numberOfUses;
        coroutine = gameController.AddStatusEffect(increasedDamage, true, cardSource);
        if (gameController.UseUnityCoroutines)
        {
          yield return gameController.StartCoroutine(coroutine);
        }
        else
        {
          gameController.ExhaustCoroutine(coroutine);
        }
      }
    }
  }
}
