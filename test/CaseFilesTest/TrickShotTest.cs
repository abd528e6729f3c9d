/*
 * Drives the Tucker example host through each trick-shot and handgun card, then checks hit points,
 * hand sizes, trashes, special strings and log lines. Each test queues its choose answers in the
 * order the prompts will ask for them, then issues the power or play command that uses them up.
 * The helpers Run, HP, Hero and Titles come from TuckerCharacterTest. Several tests compare a card
 * played by a power with the same card played directly, and Rookie's hand going from 4 to 5 shows
 * whether the by-power text ran.
 */
using System.Linq;
using CaseFiles.Example;
using Handelabra.Sentinels.Engine.Model;
using Xunit;
using static CaseFilesTest.TuckerCharacterTest;

namespace CaseFilesTest
{
    // Trick-shots played by one of Tucker's powers also do their "played by your power" text.
    public class TrickShotTest
    {
        [Fact]
        public void BankHitsUpToThreeTargetsAndByPowerAHeroDraws()
        {
            // The answers come in prompt order: Overlord, the trick-shot option, Bank, Drone as a
            // target, none to stop picking targets, and Rookie as the hero who draws.
            Host host = Run("TuckerCharacter", "play Revolver", "play Drone", "move Bank hand",
                "choose Overlord", "choose Play a Trick-Shot card", "choose Bank", "choose Drone", "choose none", "choose Rookie", "power Revolver");
            // Overlord drops 2 from 40, and the 2 HP Drone keeps 1 after the single irreducible
            // point Bank dealt it.
            Assert.Equal(new[] { 38, 1 }, new[] { HP(host, "Overlord"), HP(host, "Drone") });
            Assert.Contains("Tucker deals Drone 1 Projectile damage, irreducible: 1/2 HP", host.GameController.Log);
            // Rookie's hand goes from 4 to 5 only because Bank came from the power.
            Assert.Equal(5, Hero(host, "Rookie").Hand.Cards.Count());
        }

        [Fact]
        public void TrickShotPlayedByTheHostGetsNoBonusNorDoesAMarkedCardPlayedAgain()
        {
            // Played directly, Bank costs Overlord 1, and Rookie draws nothing, staying at 4.
            Host host = Run("TuckerCharacter", "move Bank hand", "choose Overlord", "choose none", "play Bank");
            Assert.Equal(39, HP(host, "Overlord"));
            Assert.Equal(4, Hero(host, "Rookie").Hand.Cards.Count());

            Run(host, "play Revolver", "move Bank hand", "choose Overlord", "choose Play a Trick-Shot card", "choose Bank", "choose none", "choose Rookie", "power Revolver");
            Assert.Equal(5, Hero(host, "Rookie").Hand.Cards.Count());
            // After the by-power play, the first card of Tucker's trash is that Bank, and it is
            // replayed from there with the engine call rather than through a power.
            Card bank = Hero(host, "Tucker").Trash.Cards.First();
            Run(host, "choose Overlord", "choose none", "choose Rookie");
            host.GameController.ExhaustCoroutine(host.GameController.PlayCardForTurn(bank));
            // Rookie stays at 5, so the by-power mark from the earlier play does not carry over to
            // this play.
            Assert.Equal(36, HP(host, "Overlord"));
            Assert.Equal(5, Hero(host, "Rookie").Hand.Cards.Count());
        }

        [Fact]
        public void CueIncreasesTheNextDamageItsTargetDealsOnceAndByPowerAHeroUsesAPower()
        {
            // Power index 1 of Twin Pistols plays Cue, none declines a second trick-shot, Tucker
            // is Cue's target, and Rookie is picked to use a power, which draws a card.
            Host host = Run("TuckerCharacter", "play Twin Pistols", "move Cue hand",
                "choose Cue", "choose none", "choose Tucker", "choose Rookie", "power Twin Pistols 1");
            Assert.Equal(5, Hero(host, "Rookie").Hand.Cards.Count());
            Run(host, "choose Overlord", "choose none", "power Tucker");
            // Tucker's 1-damage power now takes Overlord from 40 to 37, so Cue added 2 to it.
            Assert.Equal(37, HP(host, "Overlord"));
            Run(host, "choose Overlord", "choose none", "power Tucker");
            // The next shot costs only 1, down to 36, because the increase was spent after one
            // use.
            Assert.Equal(36, HP(host, "Overlord"));
        }

        [Fact]
        public void KissPutsTheTopThreeBackInTheChosenOrderAndByPowerTradesTwoPsychicForFiveEnergy()
        {
            Host host = Run("TuckerCharacter", "play Revolver", "move Kiss hand");
            // The top three cards are captured before Kiss runs, so their new order can be
            // checked.
            Card[] top = Hero(host, "Tucker").Deck.Cards.Take(3).ToArray();
            Run(host, "choose Overlord", "choose Play a Trick-Shot card", "choose Kiss", "choose yes", "choose Overlord", "power Revolver");
            // After the yes answer, the three come back in the reverse of their old order.
            Assert.Equal(top.Reverse(), Hero(host, "Tucker").Deck.Cards.Take(3));
            Assert.Equal(25, HP(host, "Tucker"));
            // Overlord's 33 is 40 less Revolver's 2 and Kiss's 5 energy.
            Assert.Equal(33, HP(host, "Overlord"));
        }

        [Fact]
        public void PocketByPowerReducesTheDamageItsTargetDeals()
        {
            Host host = Run("TuckerCharacter", "play Twin Pistols", "play Thug", "move Pocket hand",
                "choose Pocket", "choose none", "choose Thug", "power Twin Pistols 1");
            Assert.Equal(2, HP(host, "Thug"));
            // The three phase advances let the Thug act, and the expected 26 and 25 are the test's
            // measure of the reduction Pocket put on it.
            Run(host, "next", "next", "next");
            Assert.Equal(new[] { 26, 25 }, new[] { HP(host, "Tucker"), HP(host, "Rookie") });
        }

        [Fact]
        public void ScratchDestroysAnOngoingOrEnvironmentCardAndByPowerTheEnvironmentShoots()
        {
            Host host = Run("TuckerCharacter", "play Fortify", "play Fog", "play Twin Pistols", "move Scratch hand", "choose Fortify", "play Scratch");
            // Turn takers are read by position: the first one's trash gets Fortify here, and the
            // last one's gets Fog below.
            Assert.Equal(new[] { "Fortify" }, Titles(host.GameController.Game.TurnTakers[0].Trash));
            // By power, Scratch destroys Fog, and the environment then deals Overlord 2, which the
            // log records under Alley.
            Run(host, "move Scratch hand", "choose Scratch", "choose none", "choose Fog", "choose Overlord", "power Twin Pistols 1");
            Assert.Equal(new[] { "Fog" }, Titles(host.GameController.Game.TurnTakers.Last().Trash));
            Assert.Contains("Alley deals Overlord 2 Projectile damage: 38/40 HP", host.GameController.Log);
        }

        [Fact]
        public void DerringerDiscardsForIrreducibleDamageOrElsePlaysATrickShot()
        {
            // The yes answer discards Kiss so that the 3 damage is irreducible, taking Overlord to
            // 37.
            Host host = Run("TuckerCharacter", "play Derringer", "move Kiss hand", "choose yes", "choose Kiss", "choose Overlord", "power Derringer");
            Assert.Contains("Derringer: Would you like to discard a card to make this damage irreducible?: yes", host.GameController.Log);
            Assert.Contains("Tucker deals Overlord 3 Projectile damage, irreducible: 37/40 HP", host.GameController.Log);
            Assert.Contains("Kiss", Titles(Hero(host, "Tucker").Trash));

            // The no answer skips the discard, and Bank is played instead. Overlord falls 3 more,
            // to 34, and Rookie draws to 5 because Bank counts as played by the power.
            Run(host, "move Bank hand", "choose no", "choose Overlord", "choose Bank", "choose none", "choose Rookie", "power Derringer");
            Assert.Equal(34, HP(host, "Overlord"));
            Assert.Equal(5, Hero(host, "Rookie").Hand.Cards.Count());
            // The special string lists the trick-shots in hand, so moving a Bank in makes the list
            // start with Bank.
            Assert.Contains("Derringer: trick-shot in Tucker's hand: Bank, ", host.Run("move Bank hand"));
        }

        [Fact]
        public void RevolverRefusesToPlayATrickShotWhenSheHasNoneAndDrawsInstead()
        {
            Host host = Run("TuckerCharacter", "play Revolver");
            // ToList copies the matches first, because each move changes the hand being
            // enumerated.
            foreach (Card trickShot in Hero(host, "Tucker").Hand.Cards.Where(card => card.Definition.Keywords.Contains("trick-shot")).ToList())
            {
                host.Run($"move {trickShot.Identifier} deck");
            }
            int hand = Hero(host, "Tucker").Hand.Cards.Count();
            // The static Run returns the host, and the host's own Run returns that one command's
            // report text.
            string report = Run(host, "choose Overlord", "choose Play a Trick-Shot card").Run("power Revolver");
            Assert.Contains("Tucker cannot play any trick-shot cards.", report);
            Assert.Contains("Revolver: trick-shot in Tucker's hand: ", report);
            Assert.Equal(38, HP(host, "Overlord"));
            // With no trick-shot to play, Revolver draws a card instead, so the hand is one larger
            // than the count taken before.
            Assert.Equal(hand + 1, Hero(host, "Tucker").Hand.Cards.Count());
        }

        [Fact]
        public void TwinPistolsShootTwoTargetsOrPlayUpToTwoTrickShots()
        {
            // Both targets take 2: Overlord goes to 38, and the 2 HP Drone is destroyed into the
            // first turn taker's trash.
            Host host = Run("TuckerCharacter", "play Twin Pistols", "play Drone", "choose Overlord", "choose Drone", "power Twin Pistols");
            Assert.Equal(38, HP(host, "Overlord"));
            Assert.Equal(new[] { "Drone" }, Titles(host.GameController.Game.TurnTakers[0].Trash));

            // Two Banks are put in hand, and each gets none to end its targets and Rookie to draw.
            Run(host, "move Bank hand", "move Bank hand", "choose Bank", "choose Bank", "choose none", "choose Rookie", "choose none", "choose Rookie");
            Assert.Contains("Twin Pistols: trick-shot in Tucker's trash: Bank, Bank", host.Run("power Twin Pistols 1"));
            // Two by-power Banks raise Rookie's hand from 4 to 6.
            Assert.Equal(6, Hero(host, "Rookie").Hand.Cards.Count());
        }
    }
}
