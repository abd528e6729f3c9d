// Stand-in for Handelabra's Sentinels of the Multiverse engine (the game's model), written from what the
// CaseFiles mod calls so that the mod runs here; it is not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Model
{
    public enum DamageType { Cold, Energy, Lightning, Melee, Projectile, Psychic, Radiant, Sonic }

    public enum SelectionType
    {
        DrawCard, ShuffleCardFromTrashIntoDeck, RevealCardsFromDeck, ImmuneToDamage, RevealCard, SearchDeck, MoveCard,
        DiscardCardForIrreducible, RemoveStatusEffect, DealDamageSelf, UseCardPower, PlayCard, PutIntoPlay, UsePower,
        MoveCardToHand, DiscardCard, DestroyCard, ReplaceCard, MoveCardToTrash, SelectTarget, GainHP, SelectFunction
    }

    public enum TriggerType
    {
        Hidden, IncreaseDamage, DestroySelf, StoreResults, AddStatusEffect, CreateStatusEffect, UsePower, DrawCard,
        ReduceDamage, MakeDamageNotRedirectable, DealDamage
    }

    public enum TriggerTiming { Before, After }

    public enum ActionDescription { DestroyCard }

    public enum Phase { Start, PlayCard, End }

    public enum Priority { High }

    public enum RevealedCardDisplay { Message }

    // A deck list as the game reads it from a deck's JSON resource.
    public class DeckDefinition
    {
        public string Name { get; set; }
        public string Kind { get; set; }
        public List<CardDefinition> Cards { get; set; } = new List<CardDefinition>();
        public List<CardDefinition> PromoCards { get; set; } = new List<CardDefinition>();
    }

    public class CardDefinition
    {
        public string Identifier { get; set; }
        public string Title { get; set; }
        public int Count { get; set; } = 1;
        public List<string> Keywords { get; set; } = new List<string>();
        public int? Hitpoints { get; set; }
        public bool Character { get; set; }
        public List<string> Powers { get; set; } = new List<string>();
        public List<string> IncapacitatedAbilities { get; set; } = new List<string>();
    }

    public class Card
    {
        public Card(CardDefinition definition, TurnTaker owner)
        {
            Definition = definition;
            Owner = owner;
            HitPoints = definition.Hitpoints;
        }

        public CardDefinition Definition { get; }
        public TurnTaker Owner { get; }
        public CardController Controller { get; internal set; }
        public Location Location { get; internal set; }
        public int? HitPoints { get; internal set; }
        public bool IsIncapacitated { get; internal set; }
        public string Identifier => Definition.Identifier;
        public string Title => Definition.Title;
        public int? MaximumHitPoints => Definition.Hitpoints;
        public bool IsTarget => MaximumHitPoints != null;
        public bool IsHeroCharacterCard => Definition.Character && Owner.IsHero;
        public bool IsEnvironment => Owner.IsEnvironment;
        public bool IsEnvironmentTarget => IsEnvironment && IsTarget;
        public bool IsInPlay => Location == Owner.PlayArea;
        public bool IsInTrash => Location == Owner.Trash;
        public Location NativeDeck => Owner.Deck;
        public override string ToString() => Title;
    }

    public class Location
    {
        internal readonly List<Card> cards = new List<Card>();

        public Location(TurnTaker owner, string name)
        {
            OwnerTurnTaker = owner;
            Name = name;
        }

        public TurnTaker OwnerTurnTaker { get; }
        public string Name { get; }
        public IEnumerable<Card> Cards => cards;
        public bool HasCards => cards.Count > 0;
        public override string ToString() => $"{OwnerTurnTaker.Name}'s {Name}";
    }

    public class TurnTaker
    {
        public TurnTaker(string identifier, string name, string kind)
        {
            Identifier = identifier;
            Name = name;
            Kind = kind;
            Deck = new Location(this, "deck");
            Trash = new Location(this, "trash");
            PlayArea = new Location(this, "play area");
        }

        public string Identifier { get; }
        public string Name { get; }
        public string Kind { get; }
        public bool IsHero => Kind == "hero";
        public bool IsEnvironment => Kind == "environment";
        public Card CharacterCard { get; internal set; }
        public Location Deck { get; }
        public Location Trash { get; }
        public Location PlayArea { get; }
        public virtual IEnumerable<Location> Locations => new[] { Deck, Trash, PlayArea };
        public bool IsIncapacitatedOrOutOfGame => CharacterCard?.IsIncapacitated == true;
        public HeroTurnTaker ToHero() => this as HeroTurnTaker;
        public override string ToString() => Name;
    }

    public class HeroTurnTaker : TurnTaker
    {
        public HeroTurnTaker(string identifier, string name, string kind) : base(identifier, name, kind)
        {
            Hand = new Location(this, "hand");
        }

        public Location Hand { get; }
        public override IEnumerable<Location> Locations => new[] { Hand, Deck, Trash, PlayArea };
    }

    public class Game
    {
        public Game()
        {
            Journal = new Journal(this);
        }

        public List<TurnTaker> TurnTakers { get; } = new List<TurnTaker>();
        public TurnTaker ActiveTurnTaker { get; internal set; }
        public int TurnIndex { get; internal set; } = 1;
        public Journal Journal { get; }
        public List<StatusEffect> StatusEffects { get; } = new List<StatusEffect>();
        public IEnumerable<Card> AllCards => TurnTakers.SelectMany(t => t.Locations).SelectMany(l => l.Cards);
    }

    // Card properties by key, each with the turn in which it was recorded.
    public class Journal
    {
        private readonly Dictionary<(Card, string), (object Value, int Turn)> entries = new Dictionary<(Card, string), (object, int)>();
        private readonly Game game;

        public Journal(Game game)
        {
            this.game = game;
        }

        public void RecordCardProperties(Card card, string key, object value) => entries[(card, key)] = (value, game.TurnIndex);
        public void RemoveCardProperties(Card card, string key) => entries.Remove((card, key));
        public (object Value, int Turn) Entry(Card card, string key) => entries.TryGetValue((card, key), out var entry) ? entry : default;
    }

    public class LinqCardCriteria
    {
        public LinqCardCriteria() : this(card => true, "card")
        {
        }

        public LinqCardCriteria(Func<Card, bool> criteria, string description, bool useCardsSuffix = true, bool useCardsPrefix = false, string singular = null, string plural = null, bool ignoreBattleZone = false)
        {
            Criteria = criteria;
            Description = description;
        }

        public LinqCardCriteria(LinqCardCriteria criteria, Func<Card, bool> additionalCriteria)
            : this(card => criteria.Criteria(card) && additionalCriteria(card), criteria.Description)
        {
        }

        public Func<Card, bool> Criteria { get; }
        public string Description { get; }
    }

    public class LinqTurnTakerCriteria
    {
        public LinqTurnTakerCriteria(Func<TurnTaker, bool> criteria, string description)
        {
            Criteria = criteria;
        }

        public Func<TurnTaker, bool> Criteria { get; }
    }

    public class DamageSource
    {
        public DamageSource(GameController gameController, Card card)
        {
            Card = card;
            TurnTaker = card.Owner;
        }

        public DamageSource(GameController gameController, TurnTaker turnTaker)
        {
            TurnTaker = turnTaker;
        }

        public Card Card { get; }
        public TurnTaker TurnTaker { get; }
        public override string ToString() => Card?.Title ?? TurnTaker.Name;
    }

    // What caused an action: a card, and the power of that card while the power is being used.
    public class CardSource
    {
        public CardSource(CardController cardController, Power powerSource)
        {
            CardController = cardController;
            PowerSource = powerSource;
        }

        public CardController CardController { get; }
        public Card Card => CardController.Card;
        public Power PowerSource { get; }
    }

    public class Power
    {
        public Power(CardController cardController, int index)
        {
            CardController = cardController;
            Index = index;
        }

        public CardController CardController { get; }
        public int Index { get; }
        public TurnTakerController TurnTakerController => CardController.TurnTakerController;
        public override string ToString() => CardController.Card.Title + (Index > 0 ? $" {Index}" : "");
    }

    public class TurnPhase
    {
        public TurnPhase(TurnTaker turnTaker, Phase phase)
        {
            TurnTaker = turnTaker;
            Phase = phase;
        }

        public TurnTaker TurnTaker { get; }
        public Phase Phase { get; }
    }
}
