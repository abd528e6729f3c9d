/*
 * A one-shot card that makes its owner's character deal 2 melee damage to one chosen target and
 * then offers an optional use of a power from a handgun card. The damage is resolved fully before
 * the power choice, and each step runs its engine coroutine by yielding under Unity or exhausting
 * it otherwise.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker;

public class PistolWhipCardController : CardController
{
    public PistolWhipCardController(Card card, TurnTakerController turnTakerController)
        : base(card, turnTakerController)
    {
        // Lists the handgun cards in play so the player can see whether the follow-up power will
        // have anything to use.
        SpecialStringMaker.ShowListOfCardsAtLocation(TurnTaker.PlayArea,
            HandelabraGameEngineExtensions.CardHasKeywordCriteria(GameController, "handgun"));
    }

    public override IEnumerator Play()
    {
        var damageSource = new DamageSource(GameController, CharacterCard);
        // The damage comes from the character card, not this card, for 2 melee damage to a single
        // target.
        var playRoutine = GameController.SelectTargetsAndDealDamage(
            DecisionMaker,
            damageSource,
            2,
            DamageType.Melee,
            1,
            false,
            1,
            cardSource: GetCardSource());
        if (UseUnityCoroutines)
        {
            yield return GameController.StartCoroutine(playRoutine);
        }
        else
        {
            GameController.ExhaustCoroutine(playRoutine);
        }

        // Only powers on cards with the "handgun" keyword qualify; optional lets the player skip,
        // and with no handgun in play there is nothing to choose.
        playRoutine = SelectAndUsePower(
            CharacterCardController,
            optional: true,
            powerCriteria: (power => power != null && GameController.DoesCardContainKeyword(power.CardController.Card, "handgun")));
        if (UseUnityCoroutines)
        {
            yield return GameController.StartCoroutine(playRoutine);
        }
        else
        {
            GameController.ExhaustCoroutine(playRoutine);
        }
    }
}
