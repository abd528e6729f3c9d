/*
 * Drives a game from a text console. The constructor builds a GameController for four fixed decks
 * and runs the first turn. Main passes each input line to Run, which turns the first word into an
 * engine coroutine, runs it to completion with ExhaustCoroutine and returns Report. Report prints
 * only the log entries added since its previous call, then each turn taker's targets and non-deck
 * locations, the status effects and the special strings of Tucker's cards. The "choose" command
 * only queues an answer and returns empty output, without running a coroutine or a report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace CaseFiles.Example
{
    // The example host: does the game's part for the CaseFiles mod on the stand-in engine (stubs/SentinelsEngine).
    // It sets up the stand-in villain, Tucker, the stand-in hero and the stand-in environment, starts Tucker's turn,
    // then runs one command a line and prints the log lines it caused and the state.
    public class Host
    {
        /// <summary>
        /// Number of log entries already printed. Report skips that many and then sets it to the
        /// log's length, so each entry is shown once.
        /// </summary>
        private int printed;

        public Host(string characterCard = "TuckerCharacter")
        {
            GameController = new GameController(new[] { "SentinelsEngine.Overlord", "CaseFiles.Tucker", "SentinelsEngine.Rookie", "SentinelsEngine.Alley" }, characterCard);
            // Runs the first turn before any command, so the first Report already includes the log
            // lines that turn produced.
            GameController.ExhaustCoroutine(GameController.NextTurn());
        }

        public GameController GameController { get; }
        /// <summary>
        /// Looked up by turn-taker identifier; First throws if no turn taker has that identifier.
        /// </summary>
        public Card Tucker => GameController.Game.TurnTakers.First(turnTaker => turnTaker.Identifier == "CaseFiles.Tucker").CharacterCard;

        public static void Main(string[] args)
        {
            // The first command-line argument, when given, chooses the character card passed to
            // the constructor.
            Host host = new Host(args.FirstOrDefault() ?? "TuckerCharacter");
            Console.Write(host.Report());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Echoes each command with a "> " prefix before its output.
                Console.WriteLine($"> {line}");
                Console.Write(host.Run(line));
            }
        }

        // The first card with that title or identifier in the named kinds of location (any location when none are named).
        public Card Find(string name, params string[] locations)
            => GameController.Game.TurnTakers.SelectMany(turnTaker => turnTaker.Locations).Where(location => locations.Length == 0 || locations.Contains(location.Name))
                .SelectMany(location => location.Cards).FirstOrDefault(card => card.Title.Equals(name, StringComparison.OrdinalIgnoreCase) || card.Identifier == name);

        public string Run(string line)
        {
            // Splits at the first space only, so the command is the first word and the rest stays
            // whole, e.g. "power Tucker 1" gives "power" and "Tucker 1".
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            string[] parts = argument.Split(' ');
            // A trailing number counts only when something comes before it, so "Tucker 1" gives
            // name "Tucker" and number 1, while "1" alone stays the name.
            bool numbered = int.TryParse(parts.Last(), out int number) && parts.Length > 1;
            string name = numbered ? string.Join(" ", parts.SkipLast(1)) : argument;
            IEnumerator routine = null;
            switch (words[0])
            {
                case "play":
                    // play searches by the whole argument, trailing number included.
                    Card card = Find(argument, "hand", "deck", "trash");
                    routine = card == null ? null : GameController.PlayCardForTurn(card);
                    break;
                case "power":
                    Card source = Find(name, "play area");
                    // Without a trailing number, power index 0 is used.
                    routine = source == null ? null : GameController.UsePower(new Power(source.Controller, numbered ? number : 0));
                    break;
                case "incap":
                    // Incapacitates Tucker only if not already incapacitated; the argument then
                    // picks the incapacitated ability.
                    if (!Tucker.IsIncapacitated)
                    {
                        GameController.Incapacitate(Tucker);
                    }
                    routine = GameController.UseIncapacitatedAbility(Tucker, int.Parse(argument));
                    break;
                case "choose":
                    GameController.QueueAnswer(argument);
                    return "";
                case "move":
                    // The last word names the destination and is removed from the search places,
                    // e.g. "move Foo trash" looks for Foo in hand, deck and play area.
                    Card moved = Find(string.Join(" ", parts.SkipLast(1)), new[] { "hand", "deck", "trash", "play area" }.Where(place => place != parts.Last()).ToArray());
                    // A card that wasn't found or a place name the owner lacks leaves the
                    // destination null, so no move is run.
                    Location destination = moved?.Owner.Locations.FirstOrDefault(location => location.Name == parts.Last());
                    routine = destination == null ? null : GameController.MoveCard(null, moved, destination);
                    break;
                case "next":
                    routine = GameController.NextTurn();
                    break;
                default:
                    return $"Unknown command: {line}\n";
            }
            if (routine == null)
            {
                return words[0] == "power" ? $"No card in play named {name}\n" : $"No card named {name} (or no such place)\n";
            }
            GameController.ExhaustCoroutine(routine);
            return Report();
        }

        // The log lines since the last report, then the state.
        public string Report()
        {
            StringBuilder text = new StringBuilder();
            foreach (string entry in GameController.Log.Skip(printed))
            {
                text.AppendLine($"  {entry}");
            }
            printed = GameController.Log.Count;
            foreach (TurnTaker turnTaker in GameController.Game.TurnTakers)
            {
                string targets = string.Join(", ", turnTaker.PlayArea.Cards.Where(card => card.IsTarget).Select(card => $"{card} {card.HitPoints}/{card.MaximumHitPoints}"));
                // Decks are left out; each other location lists its cards, or "-" when empty.
                string places = string.Join(" | ", turnTaker.Locations.Where(location => location != turnTaker.Deck).Select(location => $"{location.Name}: {Titles(location.Cards)}"));
                text.AppendLine($"{turnTaker.Name} [{targets}] {places}");
            }
            text.AppendLine($"Status effects: {Titles(GameController.Game.StatusEffects)}");
            // Hand and play area are joined, and Distinct keeps a card from printing its special
            // strings twice.
            IEnumerable<Card> tuckerCards = Tucker.Owner.ToHero().Hand.Cards.Concat(Tucker.Owner.PlayArea.Cards);
            foreach (Card card in tuckerCards.Distinct())
            {
                foreach (string special in card.Controller.SpecialStringMaker.GetSpecialStrings())
                {
                    text.AppendLine($"{card}: {special}");
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Joins the items' string forms with commas, or gives "-" for an empty sequence.
        /// </summary>
        private static string Titles<T>(IEnumerable<T> items) => items.Any() ? string.Join(", ", items) : "-";
    }
}
