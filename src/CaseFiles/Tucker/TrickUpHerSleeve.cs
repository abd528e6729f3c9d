/*
 * Gives a hero card three behaviours that centre on "trick-shot" cards. Its power lets the player
 * take trick-shot cards from the hero's trash into hand and then pay for them. The cost is either
 * discarding as many cards as were taken or destroying this card. At the end of each of the
 * owner's turns, the top card of the deck is revealed. The player then puts it in hand (only if it
 * is a trick-shot), puts it back on the deck, or discards it. The constructor makes the trick-shot
 * cards in the trash visible to the player.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Tucker
{
    public class TrickUpHerSleeveCardController : CardController
    {
        public TrickUpHerSleeveCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // Shows the trick-shot cards now in this hero's trash, which is the same pool the
            // power draws from.
            SpecialStringMaker.ShowListOfCardsAtLocation(TurnTaker.Trash, GameController.CardHasKeywordCriteria("trick-shot"), null);
        }
        public override void AddTriggers()
        {
            // Fires only at the end of this card owner's own turn.
            AddEndOfTurnTrigger((TurnTaker tt) => tt != null && tt == TurnTaker, EndOfTurnResponse, TriggerType.DrawCard);
        }
        
        public override IEnumerator UsePower(int index = 0)
        {
            // Only trick-shot cards in this hero's own trash can be picked, up to 3 of them. The
            // required count is 0, so the player may take fewer, or none at all.
            SelectCardsDecision selectCardsDecision = new SelectCardsDecision(GameController, DecisionMaker, (Card card) => card != null && TurnTaker.Trash.Cards.Contains(card) && GameController.DoesCardContainKeyword(card, "trick-shot"), SelectionType.MoveCardToHand, 3, false, 0, cardSource: GetCardSource());
            List<SelectCardDecision> selectCardResult = new List<SelectCardDecision>();
            // Moves each chosen card into the hero's hand and records the selections in
            // selectCardResult.
            IEnumerator powerRoutine = GameController.SelectCardsAndDoAction(selectCardsDecision, (SelectCardDecision selectCardDecision) => GameController.MoveCard(DecisionMaker, selectCardDecision.SelectedCard, TurnTaker.ToHero().Hand), selectCardResult, cardSource: GetCardSource());
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(powerRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(powerRoutine);
            }
            // The cost depends on how many cards were actually taken. Example: taking 2 cards
            // offers "Discard 2 cards", which needs exactly 2 discards, or destroying this card.
            // Taking 0 cards skips the cost entirely.
            int numberOfCardsToDiscard = GetNumberOfCardsSelected(selectCardResult);
            if(numberOfCardsToDiscard > 0)
            {
                // Gives the singular or plural word for the option text, so a count of 1 reads
                // "Discard 1 card".
                string cards = numberOfCardsToDiscard == 1 ? "card" : "cards";
                List<Function> options = new List<Function>()
                {
                    new Function(DecisionMaker, $"Discard {numberOfCardsToDiscard} {cards}", SelectionType.DiscardCard, () => GameController.SelectAndDiscardCards(DecisionMaker, numberOfCardsToDiscard, false, numberOfCardsToDiscard, cardSource: GetCardSource())),
                    new Function(DecisionMaker, "Destroy this card", SelectionType.DestroyCard, () => GameController.DestroyCard(DecisionMaker, Card, cardSource: GetCardSource()))
                };
                SelectFunctionDecision decision = new SelectFunctionDecision(GameController, DecisionMaker, options, true, cardSource: GetCardSource());
                powerRoutine = GameController.SelectAndPerformFunction(decision);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(powerRoutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(powerRoutine);
                }
            }
            yield break;
        }
        
        /// <summary>
        /// Reveals exactly one card from the top of this hero's deck, collecting it in the cards
        /// list.
        /// </summary>
        private IEnumerator EndOfTurnResponse(PhaseChangeAction phaseChangeAction)
        {
            List<Card> cards = new List<Card>();
            IEnumerator responseRoutine = GameController.RevealCards(TurnTakerController, TurnTaker.Deck, 1, cards, false, RevealedCardDisplay.Message, cardSource: GetCardSource());
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(responseRoutine);
            }
            else
            {
                GameController.ExhaustCoroutine(responseRoutine);
            }
            // When nothing was revealed, the response ends without offering a choice.
            Card card = GetRevealedCard(cards);
            if(card != null)
            {
                // The option's flag makes "Put card in hand" available only when the revealed card
                // has the trick-shot keyword. "Replace card" returns it to the deck, and "Discard
                // card" sends it to the trash.
                List<Function> options = new List<Function>()
                {
                    new Function(DecisionMaker, "Put card in hand", SelectionType.MoveCard, () => GameController.MoveCard(DecisionMaker, card, TurnTaker.ToHero().Hand, cardSource: GetCardSource()), card != null && GameController.DoesCardContainKeyword(card, "trick-shot")),
                    new Function(DecisionMaker, "Replace card", SelectionType.ReplaceCard, () => GameController.MoveCard(DecisionMaker, card, TurnTaker.ToHero().Deck, cardSource: GetCardSource())),
                    new Function(DecisionMaker, "Discard card", SelectionType.MoveCardToTrash, () => GameController.MoveCard(DecisionMaker, card, TurnTaker.ToHero().Trash, showMessage: true, cardSource: GetCardSource()))
                };
                // The revealed card is passed along with the decision so that it is tied to the
                // choice being made.
                SelectFunctionDecision decision = new SelectFunctionDecision(GameController, DecisionMaker, options, false, null, null, new List<Card>(){ card }, GetCardSource());
                
                responseRoutine = GameController.SelectAndPerformFunction(decision);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(responseRoutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(responseRoutine);
                }
            }
            yield break;
        }
    }
}
