/*
 * Holds the helpers that the other test classes import, plus tests of Tucker's own power, her
 * incapacitated abilities and the host's error messages. Run builds a Host for a character card or
 * reuses one, sends the commands in order and drops their report strings, returning the host so
 * calls can chain. HP, Titles and Hero then read state by title or name.
 */
using System.Linq;
using CaseFiles;
using CaseFiles.Example;
using Handelabra.Sentinels.Engine.Model;
using Xunit;

namespace CaseFilesTest
{
    // Each test drives the example host as a player would: queued answers, then a command.
    public class TuckerCharacterTest
    {
        internal static Host Run(string characterCard, params string[] commands) => Run(new Host(characterCard), commands);

        internal static Host Run(Host host, params string[] commands)
        {
            foreach (string command in commands)
            {
                host.Run(command);
            }
            return host;
        }

        /// <summary>
        /// The card is looked up in a play area, and HitPoints.Value throws if that card has no HP.
        /// </summary>
        internal static int HP(Host host, string title) => host.Find(title, "play area").HitPoints.Value;
        internal static string[] Titles(Location location) => location.Cards.Select(card => card.Title).ToArray();
        /// <summary>
        /// First throws when no turn taker has the name, and the cast fails for a turn taker that
        /// is not a hero.
        /// </summary>
        internal static HeroTurnTaker Hero(Host host, string name) => (HeroTurnTaker)host.GameController.Game.TurnTakers.First(turnTaker => turnTaker.Name == name);

        [Fact]
        public void PowerDealsOneProjectileThenPlaysAHandgunOrSaysThereIsNone()
        {
            // Tucker's power deals Overlord 1 and plays the chosen Revolver from hand.
            Host host = Run("TuckerCharacter", "move Revolver hand", "choose Overlord", "choose Revolver", "power Tucker");
            Assert.Equal(39, HP(host, "Overlord"));
            Assert.Contains("Revolver", Titles(Hero(host, "Tucker").PlayArea));

            // Every handgun leaves the hand; ToList copies them first because moving changes the
            // hand.
            foreach (Card handgun in Hero(host, "Tucker").Hand.Cards.Where(card => card.Definition.Keywords.Contains("handgun")).ToList())
            {
                host.Run($"move {handgun.Identifier} deck");
            }
            host.Run("move Derringer hand");
            // With Derringer the only handgun in hand, the special string names just that card.
            Assert.Contains("handgun in Tucker's hand: Derringer", host.Tucker.Controller.SpecialStringMaker.GetSpecialStrings());
            host.Run("move Derringer deck");
            host.Run("choose Overlord");
            host.Run("power Tucker");
            Assert.Equal(38, HP(host, "Overlord"));
            // With no handgun in hand, the damage still lands (38), and the play step logs why
            // nothing was played.
            Assert.Contains("Tucker: PlayCard: Tucker has no handgun in hand to play", host.GameController.Log);
        }

        [Fact]
        public void IncapacitatedAbilitiesPlayHealAndRecoverAOneShot()
        {
            // incap 0 lets Rookie play Toolkit.
            Host host = Run("TuckerCharacter", "move Toolkit hand", "choose Rookie", "choose Toolkit", "incap 0");
            Assert.True(host.Tucker.IsIncapacitated);
            Assert.Contains("Toolkit", Titles(Hero(host, "Rookie").PlayArea));

            host.Run("choose Rookie");
            host.Run("play Sharp Tongue");
            Assert.Equal(23, HP(host, "Rookie"));
            // incap 1 heals 2, from 23 to 25, but the second use adds only 1 because Rookie is
            // capped at 26 HP.
            host.Run("incap 1");
            Assert.Equal(25, HP(host, "Rookie"));
            host.Run("incap 1");
            Assert.Equal(26, HP(host, "Rookie"));

            host.Run("move Pep Talk trash");
            int hand = Hero(host, "Rookie").Hand.Cards.Count();
            // incap 2 returns Pep Talk from Rookie's trash, leaving the trash empty and the hand
            // one larger.
            host.Run("incap 2");
            Assert.Empty(Hero(host, "Rookie").Trash.Cards);
            Assert.Equal(hand + 1, Hero(host, "Rookie").Hand.Cards.Count());
        }

        [Fact]
        public void NotImplementedRoutinePutsItsMessageInTheLog()
        {
            Host host = new Host();
            // ExhaustCoroutine runs the routine to completion, so its log line exists before the
            // check.
            host.GameController.ExhaustCoroutine(host.Tucker.Controller.NotImplementedRoutine());
            Assert.Equal("Oops! This wasn't implemented yet...", host.GameController.Log.Last());
        }

        [Fact]
        public void HostSaysWhyItCannotRunACommand()
        {
            Host host = new Host();
            // Each error report ends in a newline.
            Assert.Equal("No card in play named Revolver\n", host.Run("power Revolver"));
            Assert.Equal("No card named Nobody (or no such place)\n", host.Run("play Nobody"));
            Assert.StartsWith("Unknown command", host.Run("shuffle"));
        }
    }
}
