/*
 * A trick-shot card whose normal play has the character deal 2 lightning damage to one target.
 * When the card was played through its owner's power, the chosen target is saved in the journal
 * under a card property, and the power-play routine later reads it back to reduce that target's
 * outgoing damage by 1 until the owner's next turn starts. The journal entry carries the target
 * between the two routines and is removed once read.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker;

public class PocketCardController : TrickShotCardController
{
    public PocketCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
    {
    }

    /// <summary>
    /// Journal property key shared by the write in NormalPlayRoutine and the read and removal in
    /// PlayedByYourPowerRoutine.
    /// </summary>
    private const string TargetSelected = "TargetSelected";

    protected override IEnumerator NormalPlayRoutine()
    {
        var damageSource = new DamageSource(GameController, CharacterCard);
        var selectCardResult = new List<SelectCardDecision>();
        // selectCardResult captures which target was picked so it can be saved afterwards.
        var playRoutine = GameController.SelectTargetsAndDealDamage(
            DecisionMaker,
            damageSource,
            2,
            DamageType.Lightning,
            1,
            false,
            1,
            false,
            false,
            false,
            null,
            selectCardResult,
            cardSource: GetCardSource());
        if (UseUnityCoroutines)
        {
            yield return GameController.StartCoroutine(playRoutine);
        }
        else
        {
            GameController.ExhaustCoroutine(playRoutine);
        }

        // The target is recorded only for power-driven plays, the only case whose follow-up reads
        // it.
        if (IsPropertyTrue(PlayedByYourPower))
        {
            var card = GetSelectedCard(selectCardResult);
            Journal.RecordCardProperties(Card, TargetSelected, card);
        }
    }

    protected override IEnumerator PlayedByYourPowerRoutine()
    {
        // If NormalPlayRoutine recorded nothing, card is null and no reduction is applied.
        var card = GameController.GetCardPropertyJournalEntryCard(Card, TargetSelected);
        if (card != null)
        {
            // Lowers damage dealt by the recorded card by 1; it ends at the start of this turn
            // taker's next turn, or earlier if that card is destroyed.
            var reduceDamageStatusEffect = new ReduceDamageStatusEffect(1);
            reduceDamageStatusEffect.SourceCriteria.IsSpecificCard = card;
            reduceDamageStatusEffect.CardSource = Card;
            reduceDamageStatusEffect.CardDestroyedExpiryCriteria.Card = card;
            reduceDamageStatusEffect.UntilStartOfNextTurn(TurnTaker);
            var playRoutine = GameController.AddStatusEffect(reduceDamageStatusEffect, true, GetCardSource());

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(playRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(playRoutine);
            }
        }

        // Runs whether or not a card was found, so a stale target is never reused by a later play.
        Journal.RemoveCardProperties(Card, TargetSelected);
    }
}
