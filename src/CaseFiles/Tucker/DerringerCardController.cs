/*
 * Derringer's power offers to discard a card, then deals 3 projectile damage to one target, which
 * is irreducible only if a card was discarded; without a discard it then allows playing a
 * trick-shot card from hand. The yes/no answer and the discard come back through result lists that
 * the later steps read. The constructor adds a display of the trick-shot cards currently in hand.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace CaseFiles.Tucker
{
  public class DerringerCardController : CardController
  {
    public DerringerCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
    {
      SpecialStringMaker.ShowListOfCardsAtLocation(TurnTaker.ToHero().Hand, GameController.CardHasKeywordCriteria("trick-shot"));
    }

    public override IEnumerator UsePower(int index = 0)
    {
      IEnumerator powerRoutine;
      var yesNoResult = new List<YesNoCardDecision>();
      // With an empty hand no question is asked, so yesNoResult stays empty and DidPlayerAnswerYes
      // finds no yes.
      if (TurnTaker.ToHero().Hand.HasCards)
      {
        powerRoutine = GameController.MakeYesNoCardDecision(DecisionMaker, SelectionType.DiscardCardForIrreducible, Card, storedResults: yesNoResult, cardSource: GetCardSource());
        if (UseUnityCoroutines)
        {
          yield return GameController.StartCoroutine(powerRoutine);
        }
        else
        {
          GameController.ExhaustCoroutine(powerRoutine);
        }
      }

      var discardResult = new List<DiscardCardAction>();
      if (DidPlayerAnswerYes(yesNoResult))
      {
        powerRoutine = SelectAndDiscardCards(DecisionMaker, 1, false, storedResults: discardResult, responsibleTurnTaker: TurnTaker);
        if (UseUnityCoroutines)
        {
          yield return GameController.StartCoroutine(powerRoutine);
        }
        else
        {
          GameController.ExhaustCoroutine(powerRoutine);
        }
      }

      // If the player answers yes but no card is actually discarded, this is still false, so the
      // damage stays reducible and the trick-shot play is still offered.
      bool cardDiscarded = DidDiscardCards(discardResult);

      DamageSource dealDamageSource = new DamageSource(GameController, CharacterCard);
      powerRoutine = GameController.SelectTargetsAndDealDamage(DecisionMaker, dealDamageSource, 3, DamageType.Projectile, 1, false, 1, cardDiscarded, cardSource: GetCardSource());
      if (UseUnityCoroutines)
      {
        yield return GameController.StartCoroutine(powerRoutine);
      }
      else
      {
        GameController.ExhaustCoroutine(powerRoutine);
      }

      if (!cardDiscarded)
      {
        // The play is optional (true) and limited to hand cards with the trick-shot keyword.
        powerRoutine = GameController.SelectAndPlayCardFromHand(DecisionMaker, true, cardCriteria: GameController.CardHasKeywordCriteria("trick-shot"), cardSource: GetCardSource());
        if (UseUnityCoroutines)
        {
          yield return GameController.StartCoroutine(powerRoutine);
        }
        else
        {
          GameController.ExhaustCoroutine(powerRoutine);
        }
      }
    }
    /// <summary>
    /// Returns the same four discard-for-irreducible strings whatever decision is passed in.
    /// </summary>
    public override CustomDecisionText GetCustomDecisionText(IDecision decision)
    {
      return new CustomDecisionText("Would you like to discard a card to make this damage irreducible?", "Should they discard a card to make damage irreducible?", "Vote for discarding a card to make damage irreducible?", "Discard to make damage irreducibele?");
    }
  }
}
