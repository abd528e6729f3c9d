/*
 * A hero card that shows which handgun cards are in its owner's play area and grants a power that
 * lets a hero play an equipment card. At the start of its owner's turn, if a handgun is in play,
 * the player is asked yes or no; a yes leads to an optional choice of a handgun power, and only
 * when a power was actually used is the owner's play-card phase blocked for the rest of that turn.
 * Each step runs its engine coroutine either by yielding it under Unity or by exhausting it at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker;

public class MarshalCardController : CardController
{
    public MarshalCardController(Card c, TurnTakerController ttc)
        : base(c, ttc)
    {
        // The special string lists the play-area cards that carry the "handgun" keyword, the same
        // keyword the start-of-turn check and power filter test.
        SpecialStringMaker.ShowListOfCardsAtLocation(TurnTaker.PlayArea,
            HandelabraGameEngineExtensions.CardHasKeywordCriteria(GameController, "handgun"));
    }

    public override void AddTriggers()
    {
        // Fires only at the start of this card's own owner's turn; the declared trigger types tell
        // the engine the response may use a power and create a status effect.
        AddStartOfTurnTrigger(
            (turnTaker) => turnTaker != null && turnTaker == TurnTaker,
            StartOfTurnResponse
            , new[] { TriggerType.CreateStatusEffect, TriggerType.UsePower });
    }

    public override IEnumerator UsePower(int index = 0)
    {
        // The engine selects a hero, who may then play one card matching the "equipment" keyword
        // criteria.
        var powerRoutine = HandelabraGameEngineExtensions.SelectHeroToPlayCard(
            GameController,
            DecisionMaker,
            false,
            true,
            false,
            null,
            null,
            null,
            false,
            true,
            HandelabraGameEngineExtensions.CardHasKeywordCriteria(GameController, "equipment"),
            GetCardSource());
        if (UseUnityCoroutines)
        {
            yield return GameController.StartCoroutine(powerRoutine);
        }
        else
        {
            GameController.ExhaustCoroutine(powerRoutine);
        }
    }

    private IEnumerator StartOfTurnResponse(PhaseChangeAction action)
    {
        var yesNoResult = new List<YesNoCardDecision>();
        IEnumerator startOfTurnRoutine;
        // With no handgun in the play area, no question is asked, yesNoResult stays empty and the
        // later checks skip the power and the penalty.
        if (TurnTaker.PlayArea.Cards.Any(card => card != null && GameController.DoesCardContainKeyword(card, "handgun")))
        {
            startOfTurnRoutine = GameController.MakeYesNoCardDecision(
                DecisionMaker,
                SelectionType.UseCardPower,
                Card,
                storedResults: yesNoResult,
                cardSource: GetCardSource());
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(startOfTurnRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(startOfTurnRoutine);
            }
        }
        
        var usePowerResult = new List<UsePowerDecision>();
        // A "no" answer or an empty result leaves usePowerResult empty, so no power is used and no
        // phase is blocked.
        if (DidPlayerAnswerYes(yesNoResult))
        {
            // Offers only powers whose card has the "handgun" keyword; optional lets the player
            // decline even after answering yes.
            startOfTurnRoutine = SelectAndUsePower(
                CharacterCardController,
                optional: true,
                powerCriteria: (power => power != null && GameController.DoesCardContainKeyword(power.CardController.Card, "handgun")),
                storedResults: usePowerResult,
                requireActiveOutput: false);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(startOfTurnRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(startOfTurnRoutine);
            }
        }
        // The penalty depends on a power really being used, not on the yes answer, so declining
        // the selection costs nothing.
        if (WasPowerUsed(usePowerResult))
        {
            // Blocks this turn taker's play-card phase; UntilThisTurnIsOver ends the effect when
            // the current turn ends, so the next turn is unaffected.
            var preventPlayPhase = new PreventPhaseActionStatusEffect();
            preventPlayPhase.ToTurnPhaseCriteria.TurnTaker = TurnTaker;
            preventPlayPhase.ToTurnPhaseCriteria.Phase = Phase.PlayCard;
            preventPlayPhase.CardSource = Card;
            preventPlayPhase.UntilThisTurnIsOver(GameController.Game);
            startOfTurnRoutine = AddStatusEffect(preventPlayPhase, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(startOfTurnRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(startOfTurnRoutine);
            }
        }
    }

    public override CustomDecisionText GetCustomDecisionText(IDecision decision)
    {
        // The decision argument is not examined, so every decision that asks this card for custom
        // text gets this handgun-power wording.
        return new CustomDecisionText("Would you like to use a power on a handgun card?",
            "Should they use a power", "Vote for using a power", "Use a power");
    }
}
