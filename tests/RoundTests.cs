/*
 * Drives whole rounds against the twelve players and checks knock-outs, the win, revive and failed
 * panels, and what each one saves through UserHelper. Players are found by their MiniPlayer
 * component among Engine.objects, and the human is the one whose head sprite is active. Right
 * answers come from the same word.db the game reads. A loss is reached with play(false), which
 * stops as soon as the revive panel shows.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    private static List<MiniPlayer> players()
    {
        return Engine.objects.Select(o => o.GetComponent<MiniPlayer>()).Where(p => p != null).ToList();
    }

    private static MiniPlayer me()
    {
        // Null once the player is knocked out, which the revive tests rely on.
        return players().SingleOrDefault(p => p.HeadSprite.gameObject.activeSelf);
    }

    private static GameObject hazard()
    {
        // The first object tagged as one of the four hazards, or null until one appears.
        return Engine.objects.FirstOrDefault(o => new[] { "elephant", "keng", "stone", "waves" }.Contains(o.tag));
    }

    [Fact]
    public void aRoundKnocksOutTheWrongSideUntilThePlayerWinsAndBanksTheCoins()
    {
        click("play");
        wait(3);
        Assert.Equal(12, players().Count);
        Assert.NotNull(me());
        wait(8);
        Assert.Equal("Question1", text("tip"));
        Assert.All(players(), p => Assert.Equal(p.TargetVector, p.transform.localPosition));
        wait(2);
        bool truth = answer(text("question"));
        click(truth ? "TRUE" : "FALSE");
        while (hazard() == null)
        {
            wait(0.1f);
        }
        wait(1.5f);
        Assert.True(hazard().GetComponent<AudioSource>().isPlaying);
        // While the hazard sound plays, at least one wrong-side player is still above y -1.5 or
        // already scaled down.
        Assert.Contains(players(), p => p.Result != truth && (p.transform.position.y > -1.5f || p.transform.localScale.x < 1));
        wait(2);
        Assert.All(players(), p => Assert.Equal(truth, p.Result));
        // One right answer is worth 10 coins to the default character.
        Assert.Equal(10, Engine.objects.Single(o => o.name == "coin").GetComponent<MainCoinScript>().CoinValue);

        play(true);
        // play(true) answers every later question right, so the round ends with the player alone.
        Assert.Equal(new[] { me() }, players());
        wait(4.5f);
        Assert.Equal(("LV2", "0/1"), (text("winLevel"), text("winLevelText")));
        wait(2.5f);
        int coins = int.Parse(text("winCoins"));
        // The win panel adds a fixed bonus of 50 and shows right answers as coins / 10, so 40
        // coins shows 4; the save then holds 90.
        Assert.Equal(("50", (coins / 10).ToString()), (text("winBonus"), text("winCorrect")));
        wait(5);
        Assert.Equal("shareSuccessScence", scenes());
        UserHelper userHelper = new UserHelper();
        Assert.Equal((coins + 50, 1, 1), (userHelper.getCoins(), userHelper.getWinGameCount(), userHelper.getAllGameCount()));
    }

    [Fact]
    public void theWinVideoDoublesTheCoinsAndNextBanksThem()
    {
        click("play");
        play(true);
        wait(7);
        int coins = int.Parse(text("winCoins"));
        click("winVideo");
        Assert.Equal((coins * 2).ToString(), text("winCoins"));
        Assert.False(shown("winVideo"));
        click("winNext");
        Assert.Equal("shareSuccessScence", scenes());
        // After the video, the save holds exactly twice the panel's coins.
        Assert.Equal(coins * 2, new UserHelper().getCoins());
    }

    [Fact]
    public void aLossRevivedWithCoinsPutsThePlayerBackAndTheRoundGoesOn()
    {
        restart(userHelper => userHelper.setCoins(150));
        // A round where the player is knocked out from a place other than the first on its side.
        UnityEngine.Random.InitState(3);
        click("play");
        play(false);
        Assert.True(shown("revive"));
        Assert.Null(me());
        click("reviveCoins");
        Assert.False(shown("revive"));
        Assert.NotNull(me());
        // A coin revive costs 100, so 150 leaves 50.
        Assert.Equal(50, new UserHelper().getCoins());
        wait(4.5f);
        // Back alone on its side, the player sees the AIs split over both.
        Assert.Equal(2, players().Where(p => p != me()).Select(p => p.Result).Distinct().Count());
        play(true);
        Assert.True(shown("win"));
    }

    [Fact]
    public void reviveWithTooFewCoinsOpensTheShopWhereAPurchaseRevives()
    {
        click("play");
        play(false);
        click("reviveCoins");
        Assert.Equal("mainScence,ShopScence", scenes());
        // Choosing a pack neither revives nor adds coins; only the billing callback does.
        click("100coins");
        Assert.True(shown("revive"));
        paid("100coins");
        Assert.False(shown("revive"));
        Assert.NotNull(me());
        // The 100 bought coins go straight into the revive, so the balance is back to 0.
        Assert.Equal(0, new UserHelper().getCoins());
        click("closeShop");
        Assert.Equal("mainScence", scenes());
    }

    [Fact]
    public void aRewardedVideoRevivesThePlayerOnceAndASecondLossEndsTheRound()
    {
        click("play");
        play(false);
        click("reviveVideo");
        Assert.False(shown("revive"));
        Assert.NotNull(me());
        play(false);
        // The video revive is offered once; the second loss skips the revive panel and goes to the
        // failed share page.
        Assert.Equal("shareFailedScence", scenes());
    }

    [Fact]
    public void closingTheReviveAfterEarningCoinsShowsTheFailedPanelWhichBanksThem()
    {
        click("play");
        play(true, false);
        click("reviveClose");
        // One right answer and then a wrong one: the failed panel shows the 10 coins earned before
        // the loss.
        Assert.Equal(("10", "1"), (text("failedCoins"), text("failedCorrect")));
        Assert.Equal(10, new UserHelper().getCoins());
        click("failedNext");
        Assert.Equal("shareFailedScence", scenes());
    }

    [Fact]
    public void rightAnswersEarnElevenCoinsForTheCharactersTypeAndAreRecordedByType()
    {
        restart(userHelper =>
        {
            userHelper.addUnlockPlayer("history");
            userHelper.setUserTag("history");
        });
        click("play");
        play(true);
        AnswerVo[] answers = new UserHelper().getAnswers();
        int history = answers.Single(vo => vo.type == 2).winCount;
        Assert.True(history > 0);
        // The history character earns 10 per right answer of any type plus 1 per right history
        // answer; 5 right with 2 history gives 52.
        Assert.Equal(answers.Sum(vo => vo.winCount) * 10 + history, Engine.objects.Single(o => o.name == "coin").GetComponent<MainCoinScript>().CoinValue);
        using (SqliteConnection connection = new SqliteConnection("Data Source=" + data + "/word.db"))
        {
            connection.Open();
            SqliteDataReader used = new SqliteCommand("SELECT question FROM word WHERE isUse = 1", connection).ExecuteReader();
            List<string> questions = new List<string>();
            while (used.Read())
            {
                questions.Add(used.GetString(0));
            }
            // Every question shown in the round, and no other, is marked used in the bank.
            Assert.Equal(asked.OrderBy(q => q), questions.OrderBy(q => q));
        }
    }
}
