/*
 * A card that rewards the first target its owner's character destroys each turn with a hero card
 * draw, and that can be given up at the start of a hero's turn for a damage boost. AddTriggers
 * registers both triggers. The destroy trigger's criteria method reads a per-turn flag, and its
 * response sets that flag before offering the draw, so the draw happens once per turn. The
 * start-of-turn response asks yes or no. On yes it adds a +1 damage status effect for that hero's
 * turn and then destroys this card.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;

namespace CaseFiles.Tucker
{
    public class Division6BadgeCardController : CardController
    {
        /// <summary>
        /// Key of the per-turn card property that marks the once-per-turn draw as used. The
        /// criteria method reads it and the response writes it, so both must use this same string.
        /// </summary>
        private const string TuckerDestroyedATargetThisTurn = "TuckerDestroyedATargetThisTurn";
        public Division6BadgeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The first time Tucker destroys a target each turn, a hero may draw a card
            AddTrigger<DestroyCardAction>(FirstTargetDestroyedThisTurnByTucker, FirstTargetDestroyedThisTurnResponse, TriggerType.Hidden, TriggerTiming.After, ActionDescription.DestroyCard, false, true, null, false, null, null, false, false);

            // At the start of a hero's turn, this card may be destroyed to increase that hero's damage this turn
            AddStartOfTurnTrigger((TurnTaker turnTaker) => turnTaker != null && turnTaker.IsHero && !turnTaker.IsIncapacitatedOrOutOfGame, StartOfHeroTurnResponse, new List<TriggerType>() { TriggerType.IncreaseDamage, TriggerType.DestroySelf});
        }


        private bool FirstTargetDestroyedThisTurnByTucker(DestroyCardAction destroyCardAction)
        {
            // Every condition must hold: the card really was destroyed, it was a target, and the
            // card that caused it shares this card's character card. The last check fails once the
            // flag is set, so after the first qualifying destruction in a turn, later ones in that
            // turn are ignored.
            return destroyCardAction != null && destroyCardAction.WasCardDestroyed && destroyCardAction.CardToDestroy.Card.IsTarget && destroyCardAction.CardSource.CardController.CharacterCard == CharacterCard && !HasBeenSetToTrueThisTurn(TuckerDestroyedATargetThisTurn);
        }

        /// <summary>
        /// The flag is set before the draw starts, so any destroy action that resolves during the
        /// draw already finds the flag set and cannot trigger a second draw.
        /// </summary>
        private IEnumerator FirstTargetDestroyedThisTurnResponse(DestroyCardAction destroyCardAction)
        {
            // Set the card property that Tucker destroyed a target this turn
            SetCardPropertyToTrueIfRealAction(TuckerDestroyedATargetThisTurn);

            // Ask any hero to draw a card
            IEnumerator responseRoutine = GameController.SelectHeroToDrawCard(DecisionMaker, false, true, false, null, null, null, GetCardSource());
            // Each engine routine is either yielded to the Unity coroutine runner or run to
            // completion at once. The same pattern repeats through all these files.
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

        private IEnumerator StartOfHeroTurnResponse(PhaseChangeAction phaseChangeAction)
        {
            List<YesNoCardDecision> yesNoResult = new List<YesNoCardDecision>();
            // The answer is written into yesNoResult, so this routine must finish before
            // DidPlayerAnswerYes reads the list below.
            IEnumerator responseRoutine = GameController.MakeYesNoCardDecision(DecisionMaker, SelectionType.RevealCard, Card, null, yesNoResult, null, GetCardSource());
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(responseRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(responseRoutine);
            }
            if (DidPlayerAnswerYes(yesNoResult))
            {
                // Put the effect on the beginning heroes turn to increase damage this turn
                Card beginningHero = phaseChangeAction.ToPhase.TurnTaker.CharacterCard;
                // Adds 1 to damage dealt by the character card of the hero whose turn is starting.
                // The effect ends when this turn is over, or earlier if that character card is
                // destroyed.
                IncreaseDamageStatusEffect increaseDamageStatusEffect = new IncreaseDamageStatusEffect(1);
                increaseDamageStatusEffect.SourceCriteria.IsSpecificCard = beginningHero;
                increaseDamageStatusEffect.CardDestroyedExpiryCriteria.Card = beginningHero;
                increaseDamageStatusEffect.CardSource = Card;
                increaseDamageStatusEffect.UntilThisTurnIsOver(base.Game);
                // The status effect is added before this card is destroyed, and the destroy step
                // is passed the phase change action as its cause.
                responseRoutine = GameController.AddStatusEffect(increaseDamageStatusEffect, true, GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(responseRoutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(responseRoutine);
                }

                // Destroy this card

                responseRoutine = GameController.DestroyCard(DecisionMaker, Card, false, null, null, null, phaseChangeAction, CharacterCard, null, null, null, GetCardSource());
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(responseRoutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(responseRoutine);
                }
            }

        }
    }
}
