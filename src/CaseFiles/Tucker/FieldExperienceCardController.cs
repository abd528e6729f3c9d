/*
 * A card with a passive and an active part. A trigger reduces by 1 the damage that environment
 * targets deal to the owner's character card. The power lets the player pick an environment target
 * in play. The selected card is handed to RemoveEndOfTurnEffectsResponse, which adds a status
 * effect stopping that card's end-phase effects until the start of the owner's next turn.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CaseFiles.Tucker
{
    public class FieldExperienceCardController : CardController
    {
        public FieldExperienceCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Reduce damage dealt to Tucker by environment targets by 1
            AddReduceDamageTrigger(IsEnvironmentTargetDamagingTucker, (DealDamageAction dealDamageAction) => 1);
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // Prevent the end of turn effects of one environment target
            SelectCardDecision selectCardDecision = new SelectCardDecision(GameController, DecisionMaker, SelectionType.RemoveStatusEffect, GameController.FindCardsWhere((Card card) => card != null && card.IsEnvironmentTarget && card.IsInPlay, true, GetCardSource(), null), true, false, null, null, null, null, null, false, true, GetCardSource(), null);
            // The candidates are environment targets in play at the moment the power is used. The
            // chosen card reaches the response through the SelectCardDecision's SelectedCard.
            IEnumerator powerRoutine = GameController.SelectCardAndDoAction(selectCardDecision, RemoveEndOfTurnEffectsResponse, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(powerRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(powerRoutine);
            }
        }

        private bool IsEnvironmentTargetDamagingTucker(DealDamageAction dealDamageAction)
        {
            // The source card is null-checked before IsEnvironmentTarget is read, so damage from a
            // source with no card is excluded rather than dereferenced. Only damage aimed at this
            // card's own character card is reduced.
            return dealDamageAction != null && dealDamageAction.DamageSource.Card != null && dealDamageAction.DamageSource.Card.IsEnvironmentTarget && dealDamageAction.Target == base.CharacterCard;
        }

        private IEnumerator RemoveEndOfTurnEffectsResponse(SelectCardDecision selectCardDecision)
        {
            // Remove the end of this turn effects from the selected card
            PreventPhaseEffectStatusEffect preventPhaseEffectStatusEffect = new PreventPhaseEffectStatusEffect(Phase.End);
            // The effect is tied to the one selected card, so other environment cards keep their
            // end-phase effects.
            preventPhaseEffectStatusEffect.CardCriteria.IsSpecificCard = selectCardDecision.SelectedCard;
            preventPhaseEffectStatusEffect.CardSource = Card;
            // The effect lasts until the start of the owner's next turn, so it covers the end
            // phase of the current turn and of every other turn before then.
            preventPhaseEffectStatusEffect.UntilStartOfNextTurn(TurnTaker);
            IEnumerator responseRoutine = AddStatusEffect(preventPhaseEffectStatusEffect, true);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(responseRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(responseRoutine);
            }
            yield break;
        }
    }
}
