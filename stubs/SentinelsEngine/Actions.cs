// Stand-in for Handelabra's Sentinels of the Multiverse engine (actions, decisions and their results), written
// from what the CaseFiles mod calls so that the mod runs here; it is not the real engine.
// Parameters named unusedN stand where the mod passes a constant or null that the stand-in has no rule for.
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Model
{
    public abstract class GameAction
    {
        protected GameAction(CardSource cardSource)
        {
            CardSource = cardSource;
        }

        public CardSource CardSource { get; }
    }

    public class PlayCardAction : GameAction
    {
        public PlayCardAction(Card cardToPlay, CardSource cardSource) : base(cardSource)
        {
            CardToPlay = cardToPlay;
        }

        public Card CardToPlay { get; }
    }

    public class DestroyCardAction : GameAction
    {
        public DestroyCardAction(CardController cardToDestroy, CardSource cardSource) : base(cardSource)
        {
            CardToDestroy = cardToDestroy;
        }

        public CardController CardToDestroy { get; }
        public bool WasCardDestroyed { get; internal set; }
    }

    public class PhaseChangeAction : GameAction
    {
        public PhaseChangeAction(TurnPhase toPhase) : base(null)
        {
            ToPhase = toPhase;
        }

        public TurnPhase ToPhase { get; }
    }

    public class DealDamageAction : GameAction
    {
        public DealDamageAction(DamageSource damageSource, Card target, int amount, DamageType damageType, bool isIrreducible, CardSource cardSource) : base(cardSource)
        {
            DamageSource = damageSource;
            Target = target;
            Amount = amount;
            DamageType = damageType;
            IsIrreducible = isIrreducible;
        }

        public DamageSource DamageSource { get; }
        public Card Target { get; }
        public int Amount { get; internal set; }
        public DamageType DamageType { get; }
        public bool IsIrreducible { get; }
        public bool IsRedirectable { get; internal set; } = true;
    }

    public class DiscardCardAction : GameAction
    {
        public DiscardCardAction(CardSource cardSource) : base(cardSource)
        {
        }
    }

    public class MoveCardAction : GameAction
    {
        public MoveCardAction(CardSource cardSource) : base(cardSource)
        {
        }
    }

    public interface IDecision
    {
    }

    public class SelectCardDecision : IDecision
    {
        public SelectCardDecision(GameController gameController, HeroTurnTakerController hero, SelectionType selectionType, IEnumerable<Card> choices, bool isOptional = false, bool unused6 = false, object unused7 = null, object unused8 = null, object unused9 = null, object unused10 = null, object unused11 = null, bool unused12 = false, bool unused13 = true, CardSource cardSource = null, object unused15 = null)
        {
            SelectionType = selectionType;
            Choices = choices;
            IsOptional = isOptional;
            CardSource = cardSource;
        }

        internal SelectCardDecision(Card selectedCard)
        {
            SelectedCard = selectedCard;
        }

        public SelectionType SelectionType { get; }
        public IEnumerable<Card> Choices { get; }
        public bool IsOptional { get; }
        public CardSource CardSource { get; }
        public Card SelectedCard { get; internal set; }
    }

    public class SelectCardsDecision : IDecision
    {
        public SelectCardsDecision(GameController gameController, HeroTurnTakerController hero, Func<Card, bool> criteria, SelectionType selectionType, int? numberOfCards, bool isOptional, int? requiredDecisions, CardSource cardSource = null)
        {
            Criteria = criteria;
            SelectionType = selectionType;
            NumberOfCards = numberOfCards;
            RequiredDecisions = isOptional ? 0 : requiredDecisions ?? numberOfCards;
        }

        public Func<Card, bool> Criteria { get; }
        public SelectionType SelectionType { get; }
        public int? NumberOfCards { get; }
        public int? RequiredDecisions { get; }
    }

    public class SelectTurnTakerDecision : IDecision
    {
        public SelectTurnTakerDecision(GameController gameController, HeroTurnTakerController hero, IEnumerable<TurnTaker> choices, SelectionType selectionType, CardSource cardSource = null)
        {
            Choices = choices;
            SelectionType = selectionType;
            CardSource = cardSource;
        }

        public IEnumerable<TurnTaker> Choices { get; }
        public SelectionType SelectionType { get; }
        public CardSource CardSource { get; }
        public TurnTaker SelectedTurnTaker { get; internal set; }
    }

    public class SelectTurnTakersDecision : IDecision
    {
        public SelectTurnTakersDecision(GameController gameController, HeroTurnTakerController hero, LinqTurnTakerCriteria criteria, SelectionType selectionType, int? numberOfTurnTakers, bool isOptional, int? requiredDecisions = null, bool unused8 = true, bool unused9 = false, object unused10 = null, object unused11 = null, object unused12 = null, CardSource cardSource = null, object unused14 = null)
        {
            Criteria = criteria;
            SelectionType = selectionType;
            NumberOfTurnTakers = numberOfTurnTakers;
            RequiredDecisions = isOptional ? 0 : requiredDecisions ?? numberOfTurnTakers;
        }

        public LinqTurnTakerCriteria Criteria { get; }
        public SelectionType SelectionType { get; }
        public int? NumberOfTurnTakers { get; }
        public int? RequiredDecisions { get; }
    }

    public class SelectLocationDecision : IDecision
    {
        public SelectLocationDecision(GameController gameController, HeroTurnTakerController hero, IEnumerable<LocationChoice> choices, SelectionType selectionType, CardSource cardSource = null)
        {
            Choices = choices;
            SelectionType = selectionType;
            CardSource = cardSource;
        }

        public IEnumerable<LocationChoice> Choices { get; }
        public SelectionType SelectionType { get; }
        public CardSource CardSource { get; }
    }

    public class SelectTargetDecision : IDecision
    {
        public Card SelectedCard { get; internal set; }
    }

    public class SelectFunctionDecision : IDecision
    {
        public SelectFunctionDecision(GameController gameController, HeroTurnTakerController hero, List<Function> choices, bool isOptional, object unused5 = null, string noSelectableFunctionMessage = null, List<Card> associatedCards = null, CardSource cardSource = null)
        {
            Choices = choices;
            IsOptional = isOptional;
            NoSelectableFunctionMessage = noSelectableFunctionMessage;
            CardSource = cardSource;
        }

        public List<Function> Choices { get; }
        public bool IsOptional { get; }
        public string NoSelectableFunctionMessage { get; }
        public CardSource CardSource { get; }
    }

    public class YesNoCardDecision : IDecision
    {
        public bool Answer { get; internal set; }
    }

    public class UsePowerDecision : IDecision
    {
        public Power SelectedPower { get; internal set; }
    }

    // One option of a SelectFunctionDecision: its text, whether it may be chosen, and what it says when it may not.
    public class Function
    {
        public Function(HeroTurnTakerController hero, string description, SelectionType selectionType, Func<IEnumerator> action, bool allowed = true, string cannotMessage = null)
        {
            Description = description;
            Action = action;
            Allowed = allowed;
            CannotMessage = cannotMessage;
        }

        public string Description { get; }
        public Func<IEnumerator> Action { get; }
        public bool Allowed { get; }
        public string CannotMessage { get; }
        public override string ToString() => Description;
    }

    public class MoveCardDestination
    {
        public MoveCardDestination(Location location, bool unused2 = false, bool unused3 = false, bool unused4 = false)
        {
            Location = location;
        }

        public Location Location { get; }
        public override string ToString() => Location.Name;
    }

    public class LocationChoice
    {
        public LocationChoice(Location location)
        {
            Location = location;
        }

        public Location Location { get; }
        public override string ToString() => Location.OwnerTurnTaker.Name;
    }

    // The wording of a card's decision: for its player, for the others, for a vote, and short.
    public class CustomDecisionText
    {
        public CustomDecisionText(string text, string othersText, string voteText, string shortText)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
